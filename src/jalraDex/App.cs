/*
 * Starts the app and supplies its English text table. The App constructor first registers the
 * Syncfusion license. It then initialises the string, tooltip and sport tables and the device,
 * spinner, resource, graphics, image and data layers. Next it makes the shell the main page and
 * calls LaunchStack.Launch(). Layout is pushed to the shell once from OnStart and again each time
 * the device's main display info changes, both through UpdateLayout. Strings_EN.Load builds the
 * text table handed to DXString.Init. It maps dotted keys, grouped by screen or data type, to
 * English text.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Essentials;

using TorvoVik.Data;
using TorvoVik.Utils;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Control;
using jalraDex;
using Syncfusion.Licensing;
using Xamarin.Forms.Shapes;

namespace jalraDex
{
    /// <summary>
    /// Application subclass whose constructor does all one-time setup. The lifecycle overrides only
    /// keep the shell's layout in step with the display.
    /// </summary>
    public class App : Xamarin.Forms.Application
    {
        /// <summary>
        /// As a public const, this value is copied into any assembly that reads it when that
        /// assembly is compiled. Changing it here needs those callers rebuilt to see the new value.
        /// </summary>
        public const string AppVersion = "1.3.6";
        /// <summary>
        /// Used only by the constructor's first statement. It is passed to the Syncfusion license
        /// provider before any other setup runs.
        /// </summary>
        private const string LicenseKey = "YOUR_SYNCFUSION_LICENSE_KEY";

        /// <summary>
        /// The steps run in a fixed sequence. The license comes first, then the text tables,
        /// device, spinner, resources, graphics, images and data. The shell becomes MainPage only
        /// after all of these, and LaunchStack.Launch() runs last. Any exception from one of these
        /// Init calls escapes the constructor.
        /// </summary>
        public App()
        {
            // Registered before the shell or any page is built, so every Syncfusion control
            // created later is made after registration.
            SyncfusionLicenseProvider.RegisterLicense(LicenseKey);

            // Each table comes from a fresh Load() call, so the dictionary given to DXString is
            // not shared with any other caller in this code. Strings_EN.Load below shows the shape
            // these tables take: dotted keys mapped to display text.
            DXString.Init(Strings_EN.Load());
            DXTooltip.Init(Tooltips_EN.Load());
            // Sports gets its own table from Sports_EN, separate from the general strings that
            // Strings_EN supplies.
            Sports.Init(Sports_EN.Load());
            // Runs before UpdateLayout can be reached, since the display event is only hooked
            // further down. So DXDevice.GetLayoutType is never called before this Init.
            DXDevice.Init();

            // The spinner is started before the heavier resource, graphics, image and data setup
            // below.
            DXSpinner.Instance.Start(true);

            // Given the App type itself rather than an instance. The call works here, before
            // MainPage has been assigned.
            DXResource.Init(typeof(App));
            DXGraphics.Init();
            DXImage.Init();

            // Data setup is given a fixed lowercase name string. It runs after all text and UI
            // layers are initialised and before the shell is shown.
            DXData.Init("jalradex");

            // The same Shell.Instance property is read again in UpdateLayout, so the main page and
            // the object receiving layout updates come from one source.
            var shell = Shell.Instance;
            this.MainPage = shell;

            // The handler ignores both the sender and the event data. It simply recomputes the
            // layout type from scratch, so rotation or any other display change goes through the
            // same path as OnStart. The subscription is made inside the constructor and is not
            // removed anywhere in this code.
            DeviceDisplay.MainDisplayInfoChanged += (object sender, DisplayInfoChangedEventArgs args) => UpdateLayout();

            // Called only after MainPage is set, so whatever it launches has the shell already in
            // place as the root page.
            LaunchStack.Launch();
        }

        /// <summary>
        /// The constructor does not call UpdateLayout, so this is where the first layout is
        /// applied. Later updates arrive only through the display-change handler.
        /// </summary>
        protected override void OnStart()
        {
            UpdateLayout();
        }

        protected override void OnResume()
        {
        }

        /***************************************************/

        private void UpdateLayout()
        {
            // Shared by OnStart and the display-change handler. It asks DXDevice for the current
            // layout type, always passing false, and forwards the result to the shell. It keeps no
            // state of its own, so calling it repeatedly just reapplies the current layout.
            var layout = DXDevice.GetLayoutType(false);
            var shell = Shell.Instance;
            // Re-reads Shell.Instance on every call rather than caching it in a field.
            shell.UpdateLayout(layout);
        }
    }

    /*******************************************/

    public static class Strings_EN
    {
        /// <summary>
        /// Builds and returns a new dictionary on every call, so callers own the result. Keys are
        /// dotted paths grouped by screen or data type. Text may hold up to three fill-in markers,
        /// used in the order '[]', '{}', '()'. Many list entries pack a lowercase token and a label
        /// into one value separated by '|'. Dictionary.Add throws on a repeated key, so a duplicate
        /// key anywhere below makes Load throw inside the App constructor.
        /// </summary>
        public static Dictionary<string, string> Load()
        {
            // Uses the default string comparer, so key lookups are case-sensitive. "Alert.ok"
            // would not find "alert.ok".
            var contents = new Dictionary<string, string>();

            // General

            contents.Add("alert.ok", "OK");
            // Generic dialog button and title words under the "alert." prefix, separate from the
            // form buttons further down.
            contents.Add("alert.cancel", "Cancel");
            contents.Add("alert.yes", "Yes");
            contents.Add("alert.no", "No");
            contents.Add("alert.delete", "Delete");
            contents.Add("alert.start", "Start");
            contents.Add("alert.end", "End");
            contents.Add("alert.error", "Error");
            // The '[]' marker takes a word placed before "Error", so a value of "Sync" reads "Sync
            // Error".
            contents.Add("alert.error.prefix", "[] Error");

            contents.Add("net.err.req", "Network Required");
            // The lowercase phrases in the next lines read as completions of this sentence's '[]'.
            // With net.err.sync it reads "A network connection is required to sync data."
            // net.err.form carries its own '[]' for the item being saved.
            contents.Add("net.err.base", "A network connection is required to []. Please check your connection and try again.");
            contents.Add("net.err.account", "login or create accounts");
            contents.Add("net.err.delete", "delete data");
            contents.Add("net.err.season", "create a new season");
            contents.Add("net.err.export", "export stats data");
            contents.Add("net.err.sync", "sync data");
            contents.Add("net.err.help", "watch help videos");
            contents.Add("net.err.image", "change images");
            contents.Add("net.err.form", "save this []");
            contents.Add("net.err.home", "open this season");
            contents.Add("net.err", "Network");
            // A standalone message with no marker, unlike net.err.base.
            contents.Add("net.err.idle", "Unable to reach the server. Please check your connection and try again.");

            contents.Add("email.address", "support@teamtracker.example");
            contents.Add("email.name", "jalraDex Support");

            // "billing.err" is a short title. The longer entries under it are full-sentence
            // messages for separate payment failures, including pending and cancelled states.
            contents.Add("billing.err", "Payment");
            contents.Add("billing.err.network", "Payment services require an active network connection. Please check your connection and try again.");
            contents.Add("billing.err.connect", "Unable to connect to payment services. Please check your network connection and try again.");
            contents.Add("billing.err.available", "Payment services are not currently available. Please try again in a little while.");
            contents.Add("billing.err.product", "Unable to retrieve product list.");
            contents.Add("billing.err.purchase", "An error occurred while trying to complete the purchase. Please try again.");
            contents.Add("billing.err.payment", "An error occurred processing payment. Please make sure your account has access to in-app purchases and that your payment info is up-to-date.");
            contents.Add("billing.err.pending", "Your payment is currently pending. You will have access as soon as the payment clears.");
            contents.Add("billing.err.cancel", "The payment task was cancelled.");
            contents.Add("billing.err.unknown", "An unknown error occurred accessing payment services. Please contact customer support at support@teamtracker.example.");

            // Launch Page

            contents.Add("launch.title", "Welcome to");
            // Launch-screen text. "launch.title" ends at "Welcome to", so it reads as the start of
            // a phrase.
            contents.Add("launch.info", "How would you like to get started?");
            contents.Add("launch.create", "Create New Account");
            contents.Add("launch.login", "Use Existing Account");

            // Create Account Page

            contents.Add("create.title", "Create Account");
            // These four values read in sequence as one sentence: "By tapping 'Create Account',
            // you agree to the Terms and Privacy Policy". Each piece has its own key.
            contents.Add("create.legal", "By tapping 'Create Account', you agree to the");
            contents.Add("create.terms", "Terms");
            contents.Add("create.and", "and");
            contents.Add("create.privacy", "Privacy Policy");

            contents.Add("create.username", "Email");
            contents.Add("create.password", "Password");
            contents.Add("create.password2", "Password again");
            contents.Add("create.first", "First name");
            contents.Add("create.last", "Last name");
            contents.Add("create.newsletter", "Signup for newsletter");

            contents.Add("create.success", "Congratulations, your account has been created! Please tap the link in the confirmation email then Sign In to begin.");
            contents.Add("create.err", "Account");
            // '[]' takes the account name that was entered, shown inside quotes.
            contents.Add("create.err.exists", "The account '[]' already exists. Please sign-in with that account or try a different username.");
            contents.Add("create.err.timeout", "Unable to connect to the network. Please check your connection and try again.");
            // The trailing "([])" puts its filled value in parentheses after the sentence. With a
            // value of 500 the message ends "try again. (500)".
            contents.Add("create.err.unknown", "An unknown error occurred. Please check your connection and try again. ([])");

            // Login Page

            contents.Add("login.title", "Sign In");
            contents.Add("login.forgot", "Forgot Password?");
            contents.Add("login.retry", "Retry");
            contents.Add("login.resend", "Resend");

            contents.Add("login.username", "Email");
            contents.Add("login.password", "Password");
            // '[]' here and in login.err.verify is the email address, shown in single quotes.
            contents.Add("login.verify", "A verification email was resent to '[]'. Please check your inbox or spam folder, then tap the verification link in the email.");

            contents.Add("login.err", "Sign In");
            contents.Add("login.err.empty", "Please enter a valid email address and password.");
            contents.Add("login.err.invalid", "Either the account does not exist or the password is incorrect. Please try again.");
            contents.Add("login.err.verify", "Email address '[]' has not been verified yet. Please check your inbox or spam folder for the email.");
            contents.Add("login.err.timeout", "Unable to connect to the network. Please check your connection and try again.");
            contents.Add("login.err.unknown", "An unknown error occurred. Please check your network connection and try again. ([])");
            contents.Add("login.err.sync", "There was an error synchronizing your cloud data. Please try again.");

            // "login.reset.err" names the "Forgot Password?" link text. That text matches
            // "login.forgot" exactly, so a change to one should be mirrored in the other.
            contents.Add("login.reset.title", "Reset Password");
            contents.Add("login.reset.msg", "An email with instructions for resetting your password has been sent to the address you provided.");
            contents.Add("login.reset.err", "To reset your password, enter your email address then tap 'Forgot Password?'");
            contents.Add("login.reset.err.invalid", "That account does not exist. Please try again or create a new account.");

            // Two progress texts, one for signing in and one for the data sync that follows.
            contents.Add("login.sync", "Signing in...");
            contents.Add("login.sync.user", "Syncing data...");

            // Card Collection Pages

            contents.Add("card.new", "Add New");
            contents.Add("card.analyze", "Analyze");
            contents.Add("card.edit", "Edit");
            contents.Add("card.no", "No");
            // Reads naturally with a plural type name in '[]', giving "No Teams Yet" from
            // team.plural.
            contents.Add("card.empty", "No [] Yet");

            // Form Pages

            contents.Add("form.new", "New");
            contents.Add("form.required", "Required");
            contents.Add("form.optional", "Optional");
            // A lone asterisk kept as its own entry, separate from the "Required" and "Optional"
            // words above.
            contents.Add("form.asterisk", "*");
            contents.Add("form.links", "Account Links");

            contents.Add("form.cancel", "Cancel");
            contents.Add("form.save", "Save");
            contents.Add("form.delete", "Delete");
            contents.Add("form.discard", "Discard");
            contents.Add("form.done", "Done");

            // The message asks the user to type the word DELETE in capitals. '[]' takes the kind
            // of record being deleted.
            contents.Add("form.delete.msg", "Type DELETE to confirm deletion of this []. Deleted data can NOT be restored.");
            contents.Add("form.cancel.title", "Discard Changes");
            contents.Add("form.cancel.msg", "Are you sure you want to cancel? Any unsaved changes will be discarded.");

            contents.Add("form.category", "Category");
            contents.Add("form.type", "Type");
            contents.Add("form.name", "Name");
            contents.Add("form.abbrev", "Abbreviation");
            contents.Add("form.desc", "Description");
            contents.Add("form.notes", "Notes");
            contents.Add("form.location", "Location");

            // Validation hints. '[]' is the field name throughout, and '{}' and '()' carry limits
            // where a rule has them.
            contents.Add("form.hint.required", "[] is a required field");
            contents.Add("form.hint.multi.min", "[] must have at least 1 value selected");
            contents.Add("form.hint.multi.max", "[] can have at most {} values selected");
            // Singular and plural pairs for character and digit counts, kept as separate keys
            // rather than one text with a marker.
            contents.Add("form.hint.character", "character");
            contents.Add("form.hint.characters", "characters");
            contents.Add("form.hint.digit", "digit");
            contents.Add("form.hint.digits", "digits");
            // '[]' takes the field and '{}' the minimum. Both this text and text.range end with a
            // trailing space.
            contents.Add("form.hint.text.minimum", "[] must be mininum {} ");
            contents.Add("form.hint.text.range", "[] must be {}-() ");
            contents.Add("form.hint.int.minimum", "[] must be greater than {}");
            // All three markers are used. Field "Jersey number", low 0 and high 99 give "Jersey
            // number must be between 0 and 99".
            contents.Add("form.hint.int.range", "[] must be between {} and ()");
            contents.Add("form.hint.email", "Please enter a valid email address");
            contents.Add("form.hint.emails", "Please enter valid email address(es)");
            contents.Add("form.hint.url", "Please enter a valid URL");
            contents.Add("form.hint.pswd", "Both password entries must match");
            contents.Add("form.hint.date", "End date must be after start date");
            contents.Add("form.hint.duration", "Please select a duration");
            // The "[]" marker takes the record's type and the "{}" marker the type it belongs to.
            contents.Add("form.err.unique", "Another [] in this {} already has that name. Please choose a different name.");

            // Long and short forms of the same image prompt, followed by the photo menu choices.
            contents.Add("form.image", "Tap image to edit");
            contents.Add("form.image.short", "Tap to edit");
            contents.Add("form.image.choose", "Choose Photo");
            // This choice is listed with the photo options, but its key starts with "video."
            // rather than "form.image.". Lookups must use the key exactly as written.
            contents.Add("video.local", "Choose Video");
            contents.Add("form.image.take", "Take Photo");
            contents.Add("form.image.clear", "Clear Photo");
            contents.Add("form.image.err.choose", "The app does not not have permission to access the photo gallery. Please turn on permission in your device Settings.");
            contents.Add("form.image.err.take", "The app does not not have permission to access the camera. Please turn on permission in your device Settings.");

            // Single-letter hour, minute and second suffixes with no space or number attached.
            contents.Add("form.time.hour", "h");
            contents.Add("form.time.min", "m");
            contents.Add("form.time.sec", "s");

            // Season Home Page

            contents.Add("home.title", "Season Home");
            contents.Add("home.roster", "Roster");

            contents.Add("home.sync", "Sync");
            // Confirmation text for the season re-sync action named by "home.sync".
            contents.Add("home.sync.msg", "Re-sync all data for this season? This may take a while.");

            // App Toolbar

            contents.Add("toolbar.settings", "Settings");
            contents.Add("toolbar.help", "Help");
            contents.Add("toolbar.account", "Account");

            // Settings Page

            contents.Add("settings.title", "Settings");
            contents.Add("settings.about", "About jalraDex");
            contents.Add("settings.version", "Version");

            contents.Add("settings.record", "Recording");
            contents.Add("settings.record.mode", "Display mode");
            // First of the '|' lists. A lowercase token comes before the bar and the label after
            // it. The numbered suffixes run from 0 without gaps, so a new entry takes the next
            // free number.
            contents.Add("settings.record.mode.0", "card|Card");
            contents.Add("settings.record.mode.1", "popup|Popup");

            contents.Add("settings.analyze", "Analyze");
            // Settings labels are grouped under the same "settings." prefix as their section
            // headings "settings.record", "settings.analyze" and "settings.general".
            contents.Add("settings.analyze.digits", "Decimal digits");

            contents.Add("settings.general", "General");
            contents.Add("settings.general.sample", "Sample organization");

            // About Page

            contents.Add("about.credits", "Product Design\nAlex Morgan");
            contents.Add("about.legal", "Copyright ©2009-2021 SolriVik, LLC. All Rights Reserved. 'jalraDex' is a trademark of SolriVik, LLC.");
            contents.Add("about.thanks", "Special thanks to Sam, Jordan, Riley, Casey, and all our users and testers that make this app possible.");

            // Help Page

            contents.Add("help.title", "Help");
            contents.Add("help.contact", "Contact us");
            contents.Add("help.subscribe", "Subscribe to newsletter");
            contents.Add("help.web", "www.teamtracker.example");
            contents.Add("help.facebook", "Facebook");
            contents.Add("help.youtube", "YouTube");
            // Two separate email failures: a send error and a device with no email configured.
            contents.Add("help.err", "An error occurred sending the email, please try again.");
            contents.Add("help.err.email", "Your device is not currently configured to send email. Please check your device settings.");

            // Account Page

            contents.Add("account.title", "Account");
            // The owner of organizations, as ShowUniqueError names it ("user" + ".singular").
            contents.Add("user.singular", "Account");
            contents.Add("account.logout", "Sign Out");
            contents.Add("account.logout.msg", "Are you sure you want to sign out from your account?");
            contents.Add("account.logout.err", "An error occurred while signing out. Please try again.");
            contents.Add("account.terms", "Terms of use");
            contents.Add("account.privacy", "Privacy policy");

            // Purchase Info Page

            contents.Add("purchase.title", "Purchase");
            // Labels for the purchase counters, which share the unit name "Team-Seasons" with the
            // messages below.
            contents.Add("purchase.units", "Team-Seasons");
            contents.Add("purchase.purchased", "Purchased");
            contents.Add("purchase.used", "Used");
            contents.Add("purchase.remaining", "Remaining");
            // The text starts with "%", so it follows a number directly. A value of 20 reads "20%
            // OFF".
            contents.Add("purchase.discount", "% OFF");

            contents.Add("purchase.trial", "Free Trial");
            // Trial, limit, ended and empty states each have a short title key plus a ".msg"
            // sentence. "purchase.end" has two sentence variants, ending in "season" and in
            // "activities".
            contents.Add("purchase.trial.msg", "Your 14 day Free Trial will start once you create your first season. You can purchase Team-Seasons at any time in the Account drawer.");
            contents.Add("purchase.limit", "Trial Limit");
            contents.Add("purchase.limit.msg", "You you can create one season for one team on the Free Trial. You will need to purchase a Team-Season to create another season.");
            contents.Add("purchase.end", "Trial Ended");
            contents.Add("purchase.end.msg", "Your Free Trial has ended. We hope you enjoyed the evaluation. You will need to purchase a Team-Season to create a new season.");
            contents.Add("purchase.end.msg2", "Your Free Trial has ended. We hope you enjoyed the evaluation. You will need to purchase a Team-Season to continue creating activities.");

            contents.Add("purchase.empty", "No Team-Seasons");
            contents.Add("purchase.empty.msg", "You have used all of your purchased Team-Seasons. You will need to make a new purchase to create a season.");

            contents.Add("purchase.detail1", "A Team-Season is one season for one team. Team-Seasons can be used for any team, in any sport, in your account.");
            contents.Add("purchase.detail2", "A Team-Season is considered used once at least one practice has been recorded within the season. A season cannot extend beyond one year.");

            contents.Add("purchase.success", "Purchase Complete");
            // '[]' takes one of the next two sentences. For a single Team-Season it uses
            // purchase.success.1. Otherwise it uses purchase.success.N, whose own '[]' takes the
            // count, so 3 reads "3 Team-Seasons have been added to your account."
            contents.Add("purchase.success.msg", "Congratulations, your purchase was successfully completed! []");
            contents.Add("purchase.success.1", "1 Team-Season has been added to your account.");
            contents.Add("purchase.success.N", "[] Team-Seasons have been added to your account.");

            contents.Add("purchase.err.product", "An error occurred retrieving product information.");
            contents.Add("purchase.err.season", "No Free Trial or valid purchase found for this season. Please contact customer support.");
            contents.Add("purchase.err.year", "A purchased Team-Season cannot last for longer that one full year.");

            // Help system

            contents.Add("help.0", "start|Getting Started");
            contents.Add("help.1", "home|Season Home");
            contents.Add("help.2", "stat|Practice Stats");

            // Each help entry holds five '|' fields: a token, a title, a minutes:seconds value, a
            // number and a hex string. This code only stores the fields and does not read or check
            // any of them.
            contents.Add("help.start.0", "welcome|Welcome|1:34|522033359|b39a057d8de27b6f57b2688d4bf44aed6a01ce3f");
            contents.Add("help.start.1", "team|Creating a team|1:39|522040739|c3948eb71496db33c86d76b3f86266d6000e5a21");
            contents.Add("help.start.2", "season|Starting a season|1:23|522040768|2d5eb822f2ebc2c0cd6ee946a52c192690e6c1d8");

            contents.Add("help.home.0", "roster|Roster|0:52|522040720|44ea45e8b03a12fb676fc19985d2b6baac30dc73");
            contents.Add("help.home.1", "metric|Metrics|6:00|522040628|bb72312d3b3f5f45501be6d95e10f3d704efbbf5");
            contents.Add("help.home.2", "drill|Drills|2:24|522040470|f2d84f0ec7de81f8bcb8f8bf26d808445c67dab3");
            contents.Add("help.home.3", "event|Events|3:30|522040556|4326f71371e976ad0dc0441ea9f44ff25061cbed");

            contents.Add("help.stat.0", "record|Recording|5:51|522040882|a06cfd0f16857a1207a1406cda46ff5ca0c1980c");
            contents.Add("help.stat.1", "analyze|Analyzing|5:06|522040792|2f40966b2710dd9248c971c5a129f79b1e3f8165");

            /*******************************************/

            // Organization

            contents.Add("organization.singular", "Organization");
            // Data types follow a "<type>.singular" and "<type>.plural" key pattern. This is the
            // same shape an existing comment describes for "user.singular".
            contents.Add("organization.plural", "Organizations");
            contents.Add("organization.mascot", "Mascot");
            contents.Add("organization.color", "Color");

            // Seven organization kinds, numbered 0 to 6, in the token|label form.
            contents.Add("organization.type.0", "club|Club");
            contents.Add("organization.type.1", "pro|Professional");
            contents.Add("organization.type.2", "college|College");
            contents.Add("organization.type.3", "high|High School");
            contents.Add("organization.type.4", "middle|Middle School");
            contents.Add("organization.type.5", "elem|Elementary School");
            contents.Add("organization.type.6", "rec|Recreational");

            // Team

            contents.Add("team.singular", "Team");
            contents.Add("team.plural", "Teams");
            contents.Add("team.gender", "Gender");
            contents.Add("team.level", "Level");
            contents.Add("team.sport", "Sport");
            contents.Add("team.league", "League");
            contents.Add("team.division", "Division");

            // Team - Gender

            contents.Add("team.gender.0", "mens|Men's");
            contents.Add("team.gender.1", "womens|Women's");
            contents.Add("team.gender.2", "boys|Boy's");
            contents.Add("team.gender.3", "girls|Girl's");
            contents.Add("team.gender.4", "coed|Coed");

            // Team - level

            contents.Add("team.level.hs.0", "varsity|Varsity");
            contents.Add("team.level.hs.1", "jv|Junior Varsity");
            contents.Add("team.level.hs.2", "fs|Frosh-Soph");
            contents.Add("team.level.hs.3", "soph|Sophomore");
            contents.Add("team.level.hs.4", "frosh|Freshman");

            // The club token is just the number and the label appends "U", so "18|18U" stores 18
            // and shows 18U.
            contents.Add("team.level.club.0", "18|18U");
            contents.Add("team.level.club.1", "17|17U");
            contents.Add("team.level.club.2", "16|16U");
            contents.Add("team.level.club.3", "15|15U");
            contents.Add("team.level.club.4", "14|14U");
            contents.Add("team.level.club.5", "13|13U");
            contents.Add("team.level.club.6", "12|12U");
            contents.Add("team.level.club.7", "11|11U");
            contents.Add("team.level.club.8", "10|10U");

            // Team - sport

            contents.Add("team.sport.0", "badminton|Badminton");
            contents.Add("team.sport.1", "baseball|Baseball");
            contents.Add("team.sport.2", "basketball|Basketball");
            contents.Add("team.sport.3", "bowling|Bowling");
            contents.Add("team.sport.4", "boxing|Boxing");
            contents.Add("team.sport.5", "crosscountry|Cross Country");
            contents.Add("team.sport.6", "discgolf|Disc Golf");
            contents.Add("team.sport.7", "fieldhockey|Field Hockey");
            contents.Add("team.sport.8", "flag|Flag Football");
            contents.Add("team.sport.9", "football|Football");
            contents.Add("team.sport.10", "golf|Golf");
            contents.Add("team.sport.11", "hockey|Hockey");
            contents.Add("team.sport.12", "lacrosse|Lacrosse");
            contents.Add("team.sport.13", "mma|MMA");
            contents.Add("team.sport.14", "pickleball|Pickleball");
            contents.Add("team.sport.15", "rowing|Rowing");
            contents.Add("team.sport.16", "rugby|Rugby");
            contents.Add("team.sport.17", "soccer|Soccer");
            contents.Add("team.sport.18", "softball|Softball");
            contents.Add("team.sport.19", "spikeball|Spikeball");
            contents.Add("team.sport.20", "swimming|Swimming");
            contents.Add("team.sport.21", "tennis|Tennis");
            contents.Add("team.sport.22", "trackfield|Track & Field");
            contents.Add("team.sport.23", "ultimate|Ultimate Frisbee");
            contents.Add("team.sport.24", "volleyball|Volleyball");
            contents.Add("team.sport.25", "waterpolo|Water Polo");
            contents.Add("team.sport.26", "wrestling|Wrestling");
            contents.Add("team.sport.27", "other|Other");

            // Season

            contents.Add("season.singular", "Season");
            contents.Add("season.plural", "Seasons");
            contents.Add("season.start", "Start Date");
            contents.Add("season.end", "End Date");
            contents.Add("season.result", "Result");

            // Season - seasons

            contents.Add("season.winter", "Winter");
            contents.Add("season.spring", "Spring");
            contents.Add("season.summer", "Summer");
            contents.Add("season.fall", "Fall");

            // Player

            contents.Add("player.singular", "Player");
            contents.Add("player.plural", "Players");
            contents.Add("player.roster", "Roster");
            contents.Add("player.first", "First name");
            contents.Add("player.last", "Last name");
            contents.Add("player.number", "Jersey number");
            contents.Add("player.alt", "Alternate number");
            contents.Add("player.position", "Position");
            contents.Add("player.nickname", "Nickname");
            contents.Add("player.height", "Height");
            contents.Add("player.year", "Year in school");

            // Player - year

            contents.Add("player.year.0", "senior|Senior");
            contents.Add("player.year.1", "junior|Junior");
            contents.Add("player.year.2", "soph|Sophomore");
            contents.Add("player.year.3", "red|Redshirt Freshman");
            contents.Add("player.year.4", "frosh|Freshman");
            contents.Add("player.year.5", "eigth|8th Grade");
            contents.Add("player.year.6", "seventh|7th Grade");
            contents.Add("player.year.7", "sixth|6th Grade");
            contents.Add("player.year.8", "fifth|5th Grade");

            // Roster-level rule message, worded without any marker.
            contents.Add("player.err.num", "The player's jersey number must be unique on the roster.");

            // Drill

            contents.Add("category.general", "General");
            contents.Add("category.other", "Other");

            contents.Add("practice.singular", "Practice");
            contents.Add("practice.plural", "Practices");

            contents.Add("drill.singular", "Drill");
            contents.Add("drill.plural", "Drills");
            contents.Add("drill.other", "Category");
            contents.Add("drill.groups", "Group count");
            contents.Add("drill.duration", "Duration");

            // Creating a Drill requires at least one Metric. The same pattern appears in
            // group.err.player for Players and event.err.drill for Drills.
            contents.Add("drill.err.metric", "You must have at least one Metric created before creating a Drill.");
            contents.Add("drill.err.exist", "This drill cannot be deleted because it was used in an activity on []."); 

            // Drill Builder

            contents.Add("drill.builder", "Drill Builder");
            contents.Add("drill.builder.preview", "Preview");
            contents.Add("drill.builder.add", "Add Metric");

            // Metric

            contents.Add("metric.singular", "Metric");
            contents.Add("metric.plural", "Metrics");
            contents.Add("metric.other", "Category");
            contents.Add("metric.short", "Short name");
            contents.Add("metric.type", "Type");
            contents.Add("metric.template", "Template");
            contents.Add("metric.color", "Color");
            contents.Add("metric.start", "Starting value");
            contents.Add("metric.min", "Minimum value");
            contents.Add("metric.max", "Maximum value");
            contents.Add("metric.step", "Increment");
            contents.Add("metric.add", "Increase by");
            contents.Add("metric.addSub", "Increase/decrease by"); 
            contents.Add("metric.reset", "Reset button");

            // Range rules: the maximum must exceed the minimum, and the step count must fall
            // between 1 and the '[]' limit.
            contents.Add("metric.max.msg", "The maximum value must be greater than the minimum value.");
            contents.Add("metric.step.msg", "There must be between 1 and [] increments within the value range."); 

            // '[]' takes the name of the drill that uses the metric, shown inside quotes.
            contents.Add("metric.err.exist", "This metric cannot be deleted because it's used in drill '[]'.");

            // Metric Builder

            contents.Add("metric.builder", "Metric Builder");
            contents.Add("metric.builder.preview", "Preview");

            // Group

            contents.Add("group.singular", "Group");
            contents.Add("group.plural", "Groups");
            contents.Add("group.sort", "Alphabetically sorted");

            contents.Add("group.builder", "Group Builder");
            contents.Add("group.builder.add", "Add Players");

            contents.Add("group.err.player", "You must have at least one Player on the roster before creating a Group.");

            // Coach

            contents.Add("coach.singular", "Coach");
            contents.Add("coach.plural", "Coaches");
            contents.Add("coach.first", "First name");
            contents.Add("coach.last", "Last name");
            contents.Add("coach.nickname", "Nickname");

            contents.Add("coach.type.0", "head|Head Coach");
            contents.Add("coach.type.1", "asst|Assistant Coach");
            contents.Add("coach.type.2", "manager|Manager");

            // Statistician

            contents.Add("statistician.singular", "Statistician");
            contents.Add("statistician.plural", "Statisticians");
            contents.Add("statistician.first", "First name");
            contents.Add("statistician.last", "Last name");
            contents.Add("statistician.nickname", "Nickname");

            // Statistician kinds, numbered 0 to 5. The "coach" and "player" tokens here are
            // separate from the coach and player types above.
            contents.Add("statistician.type.0", "coach|Coach");
            contents.Add("statistician.type.1", "player|Player");
            contents.Add("statistician.type.2", "parent|Parent");
            contents.Add("statistician.type.3", "student|Student");
            contents.Add("statistician.type.4", "volunteer|Volunteer");
            contents.Add("statistician.type.5", "official|Official");

            // Venue

            contents.Add("venue.singular", "Venue");
            contents.Add("venue.plural", "Venues");

            // Event

            contents.Add("event.singular", "Event");
            contents.Add("event.plural", "Events");
            contents.Add("event.date", "Date");
            contents.Add("event.start", "Start time");
            contents.Add("event.duration", "Duration");
            contents.Add("event.coach", "Coach");
            contents.Add("event.stat", "Statistician");
            contents.Add("event.venue", "Venue");

            // Event - types

            contents.Add("event.type.0", "practice|Practice");
            contents.Add("event.type.1", "scrimmage|Scrimmage");
            contents.Add("event.type.2", "game|Game");
            contents.Add("event.type.3", "tryout|Tryout");

            // Event - new/end

            contents.Add("event.new", "New Event");
            contents.Add("event.inprogress", "In Progress");
            // '[]' takes the event kind, as in "End Practice". record.end.title and record.end.msg
            // below use the same wording.
            contents.Add("event.end", "End []");
            contents.Add("event.end.msg", "Are you sure you want to end this []?");

            contents.Add("event.err.drill", "You must have at least one Drill created before creating an Event.");

            // Activity

            contents.Add("activity.singular", "Activity");
            contents.Add("activity.plural", "Activities");
            contents.Add("activity.start", "Start time");
            contents.Add("activity.duration", "Duration");
            contents.Add("activity.template", "Template");

            // Activity - types

            contents.Add("activity.type.0", "drill|Drill");
            contents.Add("activity.type.1", "scrimmage|Scrimmage");
            contents.Add("activity.type.2", "game|Game");
            contents.Add("activity.type.3", "tryout|Tryout");

            // Activity - assignment

            contents.Add("activity.assign", "Group assignment");
            // Five ways to fill groups for an activity. Tokens run from blank to previous,
            // numbered 0 to 4.
            contents.Add("activity.assign.0", "blank|Blank");
            contents.Add("activity.assign.1", "random|Random");
            contents.Add("activity.assign.2", "roster|Full Roster");
            contents.Add("activity.assign.3", "group|Saved Group");
            contents.Add("activity.assign.4", "previous|Previous Drill");
            contents.Add("activity.group", "Group");

            // Activity - new/end

            contents.Add("activity.new", "New Activity");
            contents.Add("activity.inprogress", "In Progress");

            // '[]' takes the parent event's kind. Both rules keep an activity inside the time span
            // of its event.
            contents.Add("activity.err.start", "Activity start time cannot be before the [] event start time.");
            contents.Add("activity.err.duration", "Activity end time cannot be after the [] event end time.");

            // Record - controls

            contents.Add("record.start", "Start");
            contents.Add("record.resume", "Resume");
            contents.Add("record.pause", "Pause");
            contents.Add("record.end", "End");
            contents.Add("record.undo", "Undo");
            contents.Add("record.remain", "Remaining");
            contents.Add("record.practice", "Practice");
            contents.Add("record.end.title", "End []");
            contents.Add("record.end.msg", "Are you sure you want to end this []?");
            contents.Add("record.group.title", "Select Players");

            // Record - metrics 

            contents.Add("record.metric.empty", "--");
            contents.Add("record.metric.add", "+");
            contents.Add("record.metric.sub", "-");
            contents.Add("record.metric.reset", "0");

            // Three-letter uppercase abbreviations. The grid keys below use longer mixed-case
            // forms of many of the same statistics.
            contents.Add("record.metric.count", "NUM");
            contents.Add("record.metric.total", "TTL");
            contents.Add("record.metric.min", "MIN");
            contents.Add("record.metric.max", "MAX");
            contents.Add("record.metric.avg", "AVG");

            contents.Add("record.metric.pct", "PCT");
            contents.Add("record.metric.att", "ATT");
            contents.Add("record.metric.success", "SUC");
            contents.Add("record.metric.err", "ERR");

            contents.Add("record.metric.eff", "EFF");

            // Analyze Page

            contents.Add("analyze.empty", "No Stats Found");
            contents.Add("analyze.career", "Career");

            // Grid header words. The add, sub, attempt and error headers reuse the symbols and
            // short forms used in recording.
            contents.Add("grid.player", "Player");

            contents.Add("grid.add", "+");
            contents.Add("grid.sub", "-");
            contents.Add("grid.attempt", "Att");
            contents.Add("grid.error", "Err");

            contents.Add("grid.count", "Count");
            contents.Add("grid.min", "Min");
            contents.Add("grid.max", "Max");
            contents.Add("grid.total", "Total");
            contents.Add("grid.average", "Average");

            contents.Add("grid.efficiency", "Efficiency");

            contents.Add("grid.elapsed", "Elapsed");

            // Percentage headers: a bare "%" plus error and success variants.
            contents.Add("grid.pct", "%");
            contents.Add("grid.pct.error", "Err %");
            contents.Add("grid.pct.success", "Success %");

            // Export

            contents.Add("export.item", "Export");
            // '[]' in export.success takes the report name. The other entries are the prompt and
            // the failure text.
            contents.Add("export.title", "Report Export");
            contents.Add("export.msg", "Please enter the destination email address for the export.");
            contents.Add("export.success", "Your [] report has been successfully emailed.");
            contents.Add("export.err", "An error occurred sending the report export email. Please try again.");

            // Plugin units

            contents.Add("units.feet", "Feet");
            contents.Add("units.inch", "Inches");

            // US unit words, with a ".us" suffix and ".abbrev" forms for short display. Length and
            // height use the same inch words.
            contents.Add("units.length.us", "inch");
            contents.Add("units.length.abbrev.us", "in");
            contents.Add("units.height.us", "inch");
            contents.Add("units.height.abbrev.us", "in");
            contents.Add("units.weight.us", "lb");
            contents.Add("units.speed.us", "mph");
            contents.Add("units.distance.short.us", "yards");
            contents.Add("units.distance.long.us", "miles");
            contents.Add("units.distance.short.abbrev.us", "yd");
            contents.Add("units.distance.long.abbrev.us", "mi");

            // Plugin names

            contents.Add("plugin.0", "count|Counter");
            contents.Add("plugin.1", "measure|Measure");
            contents.Add("plugin.2", "percent|Percent");
            contents.Add("plugin.3", "point|Points");
            contents.Add("plugin.4", "rating|Rating");
            contents.Add("plugin.5", "time|Time");

            // Plugin: Count

            contents.Add("plugin.count.0", "add|Add");
            contents.Add("plugin.count.1", "addSub|Add/Subtract");

            // Plugin: Measure

            contents.Add("plugin.measure.0", "length|Length");
            contents.Add("plugin.measure.1", "height|Height");
            contents.Add("plugin.measure.2", "weight|Weight");
            contents.Add("plugin.measure.3", "speed|Speed");
            contents.Add("plugin.measure.4", "distance|Distance");

            // Each units list offers a "short" and a "long" choice, so length and height can be
            // shown in inches or in feet and inches.
            contents.Add("plugin.measure.length.units", "Units");
            contents.Add("plugin.measure.length.units.0", "short|Inches");
            contents.Add("plugin.measure.length.units.1", "long|Feet & inches");

            contents.Add("plugin.measure.height.units", "Units");
            contents.Add("plugin.measure.height.units.0", "short|Inches");
            contents.Add("plugin.measure.height.units.1", "long|Feet & inches");

            contents.Add("plugin.measure.distance.units", "Units");
            contents.Add("plugin.measure.distance.units.0", "short|Yards");
            contents.Add("plugin.measure.distance.units.1", "long|Miles");

            // Plugin: Percent 
        
            contents.Add("plugin.percent.0", "success|Success %");
            contents.Add("plugin.percent.1", "error|Error %");
            contents.Add("plugin.percent.2", "convert|Conversion %");
            contents.Add("plugin.percent.3", "efficiency|Efficiency");

            contents.Add("plugin.percent.convert.label", "Conversion label");
            contents.Add("plugin.percent.efficiency.label", "Conversion label");

            // Plugin: Point

            contents.Add("plugin.point.0", "add|Add");
            contents.Add("plugin.point.1", "addSub|Add/Subtract");

            // Plugin: Rating

            contents.Add("plugin.rating.0", "plusMinus|+/-");
            contents.Add("plugin.rating.1", "range|Range");

            // Plugin: Time

            contents.Add("plugin.time.0", "stopwatch|Stopwatch");

            /*******************************************/

            return contents;
        }
    }
}
