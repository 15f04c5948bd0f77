// Stand-in for Android.App and AndroidX.AppCompat.App: activities with their lifecycle, the window, the application
// context and the [Activity] attribute; the host (AndroidHost) plays Android's part in starting them.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        FirstUser = 1,
        Ok = -1,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        internal static readonly Application Instance = new Application();

        public static Context Context => Instance;
    }

    public class Window : Java.Lang.Object
    {
        internal Graphics.Color StatusBarColor;
        internal Graphics.Color NavigationBarColor;

        public void SetStatusBarColor(Graphics.Color color)
        {
            // Only stores the color; on Android the status bar itself is recolored.
            StatusBarColor = color;
        }

        public void SetNavigationBarColor(Graphics.Color color)
        {
            // Only stores the color; on Android the navigation bar itself is recolored.
            NavigationBarColor = color;
        }
    }

    public class Activity : Context
    {
        internal Intent StartIntent;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal bool Finished;

        public Window Window { get; } = new Window();

        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            OnCreate(savedInstanceState);
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
        }

        public void StartActivity(Intent intent)
        {
            AndroidHost.StartActivity(this, intent, -1);
        }

        public void StartActivityForResult(Intent intent, int requestCode)
        {
            AndroidHost.StartActivity(this, intent, requestCode);
        }

        public void Finish()
        {
            AndroidHost.Finish(this);
        }

        internal void PerformCreate(bool persistable)
        {
            if (persistable)
            {
                // savedInstanceState is always null here because this stub never restores state,
                // and persistentState is always a new, empty bundle.
                OnCreate(null, new PersistableBundle());
            }
            else
            {
                OnCreate(null);
            }
        }

        internal void PerformStart() => OnStart();

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformStop() => OnStop();

        internal void PerformResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
    }
}
