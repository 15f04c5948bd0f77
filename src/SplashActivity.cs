/*
 * Launcher activity shown with the splash theme. Each time it resumes it starts MainActivity, and
 * back presses are ignored, so the user cannot leave this screen with the back button.
 */
using Android.App;
using Android.Content;
using AndroidX.AppCompat.App;
using Android.OS;

[Activity(Theme = "@style/MainTheme.Splash", MainLauncher = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, Label = "jalraDex", Icon = "@mipmap/ic_launcher")]
public class SplashActivity: AppCompatActivity
{
    public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
    {
        base.OnCreate(savedInstanceState, persistentState);
    }

    protected override void OnResume()
    {
        base.OnResume();
        LaunchMain();
    }

    /// <summary>
    /// The intent is disposed as soon as StartActivity has taken it.
    /// </summary>
    void LaunchMain()
    {
        using (var intent = new Intent(Application.Context, typeof(jalraDex.Droid.MainActivity)))
            StartActivity(intent);
    }

    public override void OnBackPressed()
    {
    }
}
