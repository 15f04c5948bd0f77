/*
 * Runs scripted sessions of the program through AppRun, each with its own data folder. They check
 * the launch pages, the account, user and mail files those pages write, and what a later Run of
 * the same app shows. AlertTests instead drives the single program shared inside the test process
 * on its main thread. It checks that the shared alert shows only the buttons of its latest call.
 */
using System;
using System.IO;
using System.Linq;

using TorvoVik.UI.Alert;
using Xunit;

namespace jalraDex.Tests
{
    /// <summary>
    /// The launch pages as a new user meets them: creating an account, signing in, a reset mail,
    /// signing out, and a second start.
    /// </summary>
    public class LaunchTests
    {
        // SignUp up to the tap on Create Account, and the tap on OK that leads on to Sign In
        static readonly string[] Create = AppRun.SignUp.Take(7).ToArray();
        /// <summary>
        /// Both arrays are prefixes of SignUp, so changing the order or length of SignUp shifts
        /// what they cover.
        /// </summary>
        static readonly string[] CreateThenSignInPage = AppRun.SignUp.Take(8).ToArray();

        const string Success = "Congratulations, your account has been created!";

        [Fact]
        public void CreateWithBadEmailIsRefusedByTheForm()
        {
            using var app = new AppRun();
            // The email becomes "coach@example", which the form refuses before anything is
            // written, so accounts.json never appears.
            string output = app.Run(Create.Select(c => c.Replace("coach@example.com", "coach@example")).Append("screen").ToArray());

            Assert.Contains("\"Please enter a valid email address\"", output);
            Assert.DoesNotContain(Success, output);
            Assert.False(File.Exists(Path.Combine(app.Data, "auth", "accounts.json")));
        }

        [Fact]
        public void CreateWithTwoDifferentPasswordsIsRefusedByTheForm()
        {
            using var app = new AppRun();
            // Only the confirmation entry is swapped, so the first password stays as in SignUp and
            // the two entries differ by one character.
            string output = app.Run(Create.Select(c => c.StartsWith("type \"Password again\"") ? "type \"Password again\" Secret124!" : c)
                .Append("screen").ToArray());

            Assert.Contains("\"Both password entries must match\"", output);
            Assert.DoesNotContain(Success, output);
            Assert.False(File.Exists(Path.Combine(app.Data, "auth", "accounts.json")));
        }

        [Fact]
        public void CreateShowsSuccessSendsVerificationAndWritesTheUser()
        {
            using var app = new AppRun();
            string output = app.Run(Create.Append("screen").ToArray());

            Assert.Contains(Success, output);
            // Assert.Single also proves that creating the account writes exactly one mail.
            Assert.Contains("Verify your email", Assert.Single(app.Mails()));
            string users = File.ReadAllText(Path.Combine(app.Data, "firestore", "Users.json"));
            Assert.Contains("\"Username\": \"coach@example.com\"", users);
            Assert.Contains("\"AuthId\": \"", users);
        }

        [Fact]
        public void CreateForAnExistingAccountShowsItExists()
        {
            using var app = new AppRun();
            // The account is created, the test goes back from Sign In, and then runs the create
            // steps again with the same email.
            string output = app.Run(CreateThenSignInPage.Append("tap back").Concat(Create).Append("screen").ToArray());

            Assert.Contains("The account 'coach@example.com' already exists.", output);
        }

        [Fact]
        public void SignInWithWrongPasswordShowsTheError()
        {
            using var app = new AppRun();
            string output = app.Run(CreateThenSignInPage.Concat(new[] { "type Password Wrong1234", "tap SIGN IN", "screen" }).ToArray());

            Assert.Contains("\"Sign In Error\"", output);
            Assert.Contains("\"Either the account does not exist or the password is incorrect. Please try again.\"", output);
            Assert.DoesNotContain("Add New Organization", output);
        }

        [Fact]
        public void SignInWithEmptyPasswordAsksForAValidEmail()
        {
            using var app = new AppRun();
            // No password is typed, and the form answers with the combined email-and-password
            // message.
            string output = app.Run("tap USE EXISTING ACCOUNT", "type Email coach@example.com", "tap SIGN IN", "screen");

            Assert.Contains("\"Please enter a valid email address and password.\"", output);
        }

        [Fact]
        public void SignInWithTheRightPasswordShowsTheOrganizations()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignUp.Append("screen").ToArray());

            Assert.Contains("\"Add New Organization\"", output);
            Assert.Contains("\"Organizations\"", output);
        }

        [Fact]
        public void ForgotPasswordWritesAResetMail()
        {
            using var app = new AppRun();
            string output = app.Run(CreateThenSignInPage.Concat(new[] { "tap Forgot Password?", "wait 1", "screen" }).ToArray());

            Assert.Contains("\"An email with instructions for resetting your password has been sent to the address you provided.\"", output);
            // Last is used because the verification mail from creating the account is written
            // first.
            string reset = app.Mails().Last();
            Assert.Contains("Reset your password", reset);
            Assert.Contains("\"to\": \"coach@example.com\"", reset);
        }

        [Fact]
        public void ForgotPasswordForNoSuchAccountSaysSo()
        {
            using var app = new AppRun();
            // No account was ever created, so no reset mail may be written at all.
            string output = app.Run("tap USE EXISTING ACCOUNT", "type Email nobody@example.com", "tap Forgot Password?", "wait 1", "screen");

            Assert.Contains("\"That account does not exist. Please try again or create a new account.\"", output);
            Assert.Empty(app.Mails());
        }

        [Fact]
        public void SignOutReturnsToTheLaunchPageAlsoOnTheNextStart()
        {
            using var app = new AppRun();
            string output = app.Run(AppRun.SignUp.Concat(new[] { "tap more", "tap Account", "tap SIGN OUT", "tap SIGN OUT", "wait 1", "screen" }).ToArray());
            // app.Run is called a second time on the same AppRun, and the launch page must show
            // there as well.
            string again = app.Run("screen");

            // Only the output after the last screen command is searched, because the launch page
            // also shows in earlier output of the same run.
            Assert.Contains("\"USE EXISTING ACCOUNT\"", output.Substring(output.LastIndexOf("> screen")));
            Assert.Contains("\"USE EXISTING ACCOUNT\"", again);
        }

        [Fact]
        public void SecondStartReturnsWhereTheUserWas()
        {
            using var app = new AppRun();
            // The first Run leaves a signed-in user on a new season, and the second Run must come
            // back to that season's page.
            app.Run(AppRun.NewSeason);
            string again = app.Run("screen");

            Assert.Contains("\"Season Home\"", again);
            Assert.Contains("\"Fall 2026\"", again);
            Assert.Contains("\"Roster\"", again);
        }

        [Fact]
        public void ForgotPasswordOfflineShowsItsErrorOnce()
        {
            using var app = new AppRun();
            // Going offline makes the reset request fail. Waiting 61 seconds lets the 60-second
            // timer run out before the last screen.
            string output = app.Run(CreateThenSignInPage.Concat(new[]
            {
                "offline on", "tap Forgot Password?", "wait 1", "screen", "tap OK", "wait 61", "screen"
            }).ToArray());

            // Once at once, and not again when the 60-second timer runs out
            Assert.Equal(1, CardPageRun.Count(output, "An unknown error occurred."));
        }
    }

    /// <summary>The shared alert, shown one after another in the running program.</summary>
    [Collection(InProcess.Collection)]
    public class AlertTests
    {
        // The top popup as the screen shows it after the alerts, then closed
        static string Popup(Action show)
        {
            try
            {
                // The alerts are raised on the program's main thread, where Run also pumps until
                // the program is idle.
                InProcess.Run(() => { show(); return 0; });
                string screen = InProcess.Touch("screen");
                // Only the text from the last "popup " onward belongs to the top popup. A button
                // from an earlier popup in the dump could otherwise satisfy the assertion.
                return screen.Substring(screen.LastIndexOf("popup "));
            }
            finally
            {
                // Dismissing in finally leaves no alert for the next test in the shared program,
                // even when the show or the screen command throws.
                InProcess.Run(() => { DXAlert.Dismiss(); return 0; });
            }
        }

        [Fact]
        public void AnOkAlertAfterACancelOnlyOneShowsItsOk()
        {
            string popup = Popup(() =>
            {
                // The cancel-only alert is shown and dismissed first, so the OK alert is the
                // second use of the shared alert. The assertion checks that its OK button comes
                // back.
                DXAlert.ShowCancel("login.reset.title", "login.reset.msg");
                DXAlert.Dismiss();
                DXAlert.ShowOk("login.reset.title", "login.reset.msg");
            });

            Assert.Contains("DXShape \"OK\"", popup);
        }

        [Fact]
        public void AnOkCancelAlertAfterADestroyOneShowsCancel()
        {
            string popup = Popup(() =>
            {
                // The destroy alert gets "alert.end" for a button. The OK/Cancel alert shown after
                // it must show CANCEL and no END left over.
                DXAlert.ShowDestroy("login.reset.title", "login.reset.msg", "alert.end", "alert.ok", null, null);
                DXAlert.Dismiss();
                DXAlert.ShowOkCancel("login.reset.title", "login.reset.msg", null);
            });

            Assert.Contains("DXShape \"CANCEL\"", popup);
            Assert.DoesNotContain("DXShape \"END\"", popup);
        }
    }
}
