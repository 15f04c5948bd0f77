/*
 * Hosts the Xamarin.Forms app on Android. OnCreate records the activity in the static Current,
 * sets up Forms and the gesture, popup, cached-image, device and Essentials libraries, then loads
 * App. A caller that sets PickImageCompletion and starts an activity with PickImageCode gets the
 * picked item's data string, or null, through OnActivityResult. Back button presses do nothing.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using TorvoVik.Droid.Utils;

using MR.Gestures.Android;

using Plugin.CurrentActivity;

using System.Threading.Tasks;

using Syncfusion.XForms.Android.PopupLayout;

using Xamarin.Essentials;

using Xamarin.Forms;

using Xamarin.Forms.Platform.Android;

namespace jalraDex.Droid
{
    [Activity(Label = "jalraDex", Icon = "@mipmap/ic_launcher", Theme = "@style/MainTheme", MainLauncher = false, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Sensor)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Request code that OnActivityResult matches to route a result into PickImageCompletion.
        /// </summary>
        public const int PickImageCode = 1000;

        /*********************************************************************
        ** Public methods
        *********************************************************************/
        public static MainActivity Current { get; private set; }
        /// <summary>
        /// Must be set to a new, uncompleted source before each pick, because OnActivityResult
        /// calls SetResult on it and a completed source cannot take a second result.
        /// </summary>
        public TaskCompletionSource<string> PickImageCompletion { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set after base.OnCreate, so code reaching MainActivity.Current during the setup
            // below gets this instance.
            Current = this;

            // Flags have to be set before Forms.Init for them to apply.
            Forms.SetFlags("FastRenderers_Experimental");
            Forms.Init(this, savedInstanceState);
            MR.Gestures.Android.Settings.LicenseKey = "YOUR-MR-GESTURES-LICENSE-KEY";
            SfPopupLayoutRenderer.Init();
            FFImageLoading.Forms.Platform.CachedImageRenderer.Init(true);
            FFImageLoading.Forms.Platform.CachedImageRenderer.InitImageViewHandler();
            DXDeviceInterface_Droid.Init(this);
            Platform.Init(this, savedInstanceState);

            // Every library above is set up first, so App and its pages can use those renderers
            // and services.
            LoadApplication(new App());
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (requestCode == PickImageCode)
            {
                // Gives null when the pick was cancelled or returned no intent, so the awaiting
                // caller has to handle null.
                var filename = resultCode == Result.Ok && data != null ? data.DataString : null;
                PickImageCompletion.SetResult(filename);
            }
        }

        public override void OnBackPressed()
        {
            // This disables the hardware back button
        }
    }
}
