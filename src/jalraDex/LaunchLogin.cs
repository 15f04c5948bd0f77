/*
 * Shows the email and password sign-in screen and runs the sign-in flow. The login button checks
 * the email format, a non-empty password and connectivity before calling DXAuth.Login.
 * OnLoginCompleted starts a 30-second watchdog, reads the User, and either passes that user to
 * LaunchStack.TransitionToMain or offers to resend the verification email. The forgot link
 * requests a password reset for the typed email. LaunchLoginForm holds the two required text
 * fields. UpdateLayout sets default sizes before the base layout runs the method that adds the
 * outer grid's columns.
 */
using TorvoVik.Data;
using TorvoVik.Data.Email;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using System;
using System.Collections.Generic;
using Xamarin.Forms;

using FireAuth = Plugin.FirebaseAuth.IUser;

namespace jalraDex
{
  public class LaunchLogin : LaunchPage
  {
    /// <summary>
    /// Seconds the watchdog waits before handing control to LaunchStack.HandleTimeout.
    /// </summary>
    const int LoginTimeout = 30;

    readonly DXGridLayout outerLayout;
    readonly DXStackLayout innerLayout;
    readonly LaunchLoginForm form;
    readonly DXIcon titleIcon;
    readonly DXLabel titleLbl;
    readonly DXButton loginBtn;

    /// <summary>
    /// The given username pre-fills the form; the app bar title is set and Start is called once the
    /// content is built.
    /// </summary>
    public LaunchLogin(string username)
    {
      BackgroundColor = DXStyle.Dark1;
      Padding = 0;

      outerLayout = new DXGridLayout()
      {
        Padding = 0,
        RowSpacing = 0,
        ColumnSpacing = 0
      };

      innerLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Horizontal = LayoutOptions.CenterAndExpand,
        Vertical = LayoutOptions.CenterAndExpand
      };

      DXStackLayout hLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 15.0,
        Margin = new Thickness(0, 0, 0, 20.0),
        Horizontal = LayoutOptions.Center
      };

      titleIcon = new DXIcon
      {
        Resource = "account_circle",
        IconColor = DXStyle.Light4,
        Margin = new Thickness(0, 3.0, 0, 0),
        Horizontal = LayoutOptions.Center,
        Vertical = LayoutOptions.Center
      };
      hLayout.Add(titleIcon);

      string title = DXString.Get("login.title");

      titleLbl = new DXLabel
      {
        Text = title,
        TextColor = DXStyle.Light4,
        FontResource = DXLabel.FontType.Roboto,
        Horizontal = LayoutOptions.Center,
        Vertical = LayoutOptions.Center
      };
      hLayout.Add(titleLbl);

      innerLayout.Add(hLayout);

      form = new LaunchLoginForm
      {
        Username = username,
        Margin = new Thickness(0, -25.0, 0, 0),
        Horizontal = LayoutOptions.CenterAndExpand,
        Vertical = LayoutOptions.StartAndExpand
      };
      innerLayout.Add(form);

      var forgotBtn = new DXTextButton
      {
        Text = DXString.Get("login.forgot"),
        TextColor = DXStyle.Action,
        Font = DXLabel.FontType.Roboto,
        Size = 14.0,
        Margin = DXUtils.Left(-5),
        Horizontal = LayoutOptions.Center,
        ButtonTapped = OnForgotTapped
      };

      innerLayout.Add(forgotBtn);

      loginBtn = new DXButton
      {
        Resource = "login.title",
        Type = DXButton.ButtonType.Positive,
        ButtonWd = 230.0,
        ButtonHt = 48.0,
        Horizontal = LayoutOptions.Center,
        ButtonTapped = OnLoginTapped
      };
      innerLayout.Add(loginBtn);

      // The inner stack sits in column 1; the columns themselves are added by the layout methods,
      // which set how wide this middle column is.
      outerLayout.Add(innerLayout, 1, 0);
      Content = outerLayout;

      Shell.Instance.AppBar.Title = title;
      Start();
    }

    #region Event Methods

    void OnLoginTapped()
    {
      string username = form.Username;
      string password = form.Password;

      // Local checks run first, so an invalid email or empty password shows an error without any
      // network call.
      if (DXEmail.IsValid(username) && !string.IsNullOrEmpty(password))
      {
        if (DXData.HasConnection())
        {
          DXSpinner.Instance.Start("login.sync", false);
          DXAuth.Login(username, password, OnLoginCompleted);
        }
        else
        {
          DXAlert.ShowNetworkError("net.err.account");
        }
      }
      else
      {
        DXAlert.ShowError("login.err", "login.err.empty");
      }
    }

    /// <summary>
    /// On success a one-shot timer and the awaited login share the timeout and synced flags through
    /// the closure: the timer marks a timeout only if synced is still false, and a login that
    /// finishes after that skips the transition.
    /// </summary>
    async void OnLoginCompleted(DXAuth.AuthResult result, string resultStr, FireAuth authUser)
    {
      switch (result)
      {
        case DXAuth.AuthResult.Success:
          bool timeout = false;
          bool synced = false;

          Device.StartTimer(TimeSpan.FromSeconds(LoginTimeout), () =>
          {
            if (!synced)
            {
              timeout = true;
              LaunchStack.HandleTimeout();
            }
            // Returning false stops the timer after its single firing.
            return false;
          });

          User user = await User.ReadByAuth(resultStr);

          // Only verified accounts log in; for unverified ones the spinner stops and an alert
          // offers to resend verification to the stored username.
          if (authUser.IsEmailVerified)
          {
            await user.Login();
            
            if (!timeout)
            {
              // Set before the transition, so a watchdog firing while it runs leaves it alone.
              synced = true;
              Stop();
              await LaunchStack.TransitionToMain(user);
            }
          }
          else
          {
            DXSpinner.Instance.Stop();

            string email = user.Username;
            string title = DXString.Get("login.err");
            string msg = DXString.Get("login.err.verify", email);
            DXAlert.ShowRawPositiveCancel(title, msg, "login.resend", () => OnResendTapped(authUser, email));
          }

          // Set on both the verified and the unverified path, so a timer firing later does
          // nothing.
          synced = true;
          break;

        case DXAuth.AuthResult.ErrorNotFound:
        // An unknown account and a wrong password both show the same invalid-login message.
        case DXAuth.AuthResult.ErrorPassword:
          DXAlert.ShowError("login.err", "login.err.invalid");
          DXSpinner.Instance.Stop();
          break;

        case DXAuth.AuthResult.ErrorTimeout:
          DXAlert.ShowError("login.err", "login.err.timeout");
          DXSpinner.Instance.Stop();
          break;

        default:
          // Any other result shows the unknown-error message together with resultStr.
          DXAlert.ShowError("login.err", "login.err.unknown", resultStr);
          DXSpinner.Instance.Stop();
          break;
      }
    }

    void OnResendTapped(FireAuth authUser, string email)
    {
      // Requests a new verification email, then shows a message naming the address it was sent to.
      DXAuth.VerifyEmail(authUser);

      string title = DXString.Get("login.resend");
      string msg = DXString.Get("login.verify", email);
      DXAlert.ShowOkRaw(title, msg);
    }

    void OnForgotTapped(object sender)
    {
      string email = form.Username;
      DXSpinner spinner = DXSpinner.Instance;

      // The spinner starts before validation; it stops here on invalid input, otherwise in
      // OnPasswordReset.
      spinner.Start(true);

      if (string.IsNullOrEmpty(email) || !DXEmail.IsValid(email))
      {
        DXAlert.ShowOk("login.reset.title", "login.reset.err");
        spinner.Stop();
      }
      else
      {
        DXAuth.ResetPassword(email, OnPasswordReset);
      }
    }

    void OnPasswordReset(DXAuth.AuthResult result)
    {
      switch (result)
      {
        case DXAuth.AuthResult.Success:
          DXAlert.ShowOk("login.reset.title", "login.reset.msg");
          break;
        case DXAuth.AuthResult.ErrorNotFound:
          DXAlert.ShowError("login.reset.title", "login.reset.err.invalid");
          break;
        default:
          DXAlert.ShowNeutral("login.reset.title", "login.err.unknown");
          break;
      }
      // The spinner stops after every result branch.
      DXSpinner.Instance.Stop();
    }
    #endregion

    /// <summary>
    /// Empty override: changes to form controls trigger nothing on this page.
    /// </summary>
    protected override void OnControlChanged(DXFormControl control) { }

    #region Overridden methods

    /// <summary>
    /// Outer columns are cleared first so the layout method adds a fresh set; the sizes set here
    /// are defaults that MobilePortrait replaces, so they must be set before the base layout runs.
    /// </summary>
    public override void UpdateLayout(LayoutType type)
    {
      outerLayout.Clear();

      innerLayout.Spacing = 24;

      titleIcon.Size = 36;
      titleLbl.FontSize = 36;

      loginBtn.WidthRequest = 110;
      loginBtn.HeightRequest = 48;

      base.UpdateLayout(type);
      form.UpdateLayout(type);
    }

    protected override void Landscape()
    {
      // A 25/50/25 split gives the login column half the width.
      outerLayout.AddStarColumn(25);
      outerLayout.AddStarColumn(50);
      outerLayout.AddStarColumn(25);
    }

    protected override void Portrait()
    {
      // A 20/60/20 split widens the login column to 60% in portrait.
      outerLayout.AddStarColumn(20);
      outerLayout.AddStarColumn(60);
      outerLayout.AddStarColumn(20);
    }

    protected override void MobilePortrait()
    {
      innerLayout.Spacing = 16;

      titleIcon.Size = 28;
      titleLbl.FontSize = 28;

      loginBtn.WidthRequest = 100;
      loginBtn.HeightRequest = 42;

      // On phones the login column fills all but two 5-unit gutters.
      outerLayout.AddFixedColumn(5);
      outerLayout.AddStarColumn();
      outerLayout.AddFixedColumn(5);
    }
    #endregion
  }

  /// <summary>
  /// Grid holding a single vertical stack with the username and password fields.
  /// </summary>
  public class LaunchLoginForm : DXGridLayout
  {
    readonly List<DXFormControl> controls;
    readonly DXStackLayout innerLayout;
    readonly DXTextField username;
    readonly DXTextField password;

    public string Username
    {
      get { return username.Text; }
      set { username.Text = value; }
    }

    public string Password { get { return password.Text;} }

    public LaunchLoginForm()
    {
      BackgroundColor = DXStyle.Light4;
      RowSpacing = 16;
      ColumnSpacing = 40;

      controls = new List<DXFormControl>();

      innerLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Spacing = 16
      };

      username = new DXTextField
      {
        Key = "username",
        Title = "login.username",
        Text = null,
        MinLength = 3,
        MaxLength = 64,
        Type = FieldType.Email,
        Hint = HintType.Email,
        Help = "login.user"
      };
      Add(innerLayout, username);

      password = new DXTextField
      {
        Key = "password",
        Title = "login.password",
        Text = null,
        MinLength = 1,
        MaxLength = 64,
        Type = FieldType.Password,
        Hint = HintType.None,
        Help = "login.pswd"
      };
      Add(innerLayout, password);

      Add(innerLayout, 0, 0);
    }

    /// <summary>
    /// Each control is marked required, put in the Normal state and initialized before it is
    /// tracked and shown.
    /// </summary>
    void Add(DXStackLayout list, DXFormControl control)
    {
      control.IsRequired = true;
      control.SetState(DXFormControl.ControlState.Normal);
      control.Init();

      controls.Add(control);
      list.Add(control);
    }

    public bool IsValid()
    {
      // True only when both fields pass their own checks.
      return username.IsValid() && password.IsValid();
    }

    public override void UpdateLayout(LayoutType type)
    {
      // Default padding of 36 is set before the base layout, so MobilePortrait can replace it with
      // 20 horizontal and 32 vertical.
      Padding = 36;
      base.UpdateLayout(type);
    }

    protected override void MobilePortrait()
    {
      Padding = new Thickness(20, 32);
    }
  }
}
