// Stand-in for Android itself: starts the launcher activity named by the manifest, runs the activity lifecycle, starts
// the activities that intents name, hands picked files back to OnActivityResult, then runs the touch screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android.App
{
    public static class AndroidHost
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Queue<Action> pending = new Queue<Action>();
        static XElement manifest;

        internal static Activity Current => stack.LastOrDefault();

        internal static string PackageName => manifest?.Attribute("package")?.Value ?? Assembly.GetEntryAssembly()?.GetName().Name.ToLowerInvariant();

        // The app's generated Resource class (its ids).
        internal static Type ResourceClass => Assembly.GetEntryAssembly()?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && !t.IsNested);

        public static int Run(string[] args)
        {
            try
            {
                var path = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
                manifest = File.Exists(path) ? XDocument.Load(path).Root : null;
                Stubs.Host.Back = () => Current?.OnBackPressed();
                // The app's image URLs (DXImageModel) are built on this setting
                Environment.SetEnvironmentVariable("JALRADEX_STORAGE_URL", Stubs.Host.StorageUrl);
                Launch(new Intent { Component = FindLauncher() }, null, -1);
                RunPending();
                if (Xamarin.Forms.Platform.Android.Forms.IsInitialized)
                {
                    Stubs.Headless.PumpUntilIdle();
                }
                var prefix = Environment.GetEnvironmentVariable("JALRADEX_MAIL_HOST");
                Stubs.MailService.Start(string.IsNullOrEmpty(prefix) ? "http://127.0.0.1:8025/" : prefix);
                Stubs.TouchScreen.Run(Console.In, Console.Out);
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return 1;
            }
        }

        static IEnumerable<XElement> ManifestActivities => manifest?.Element("application")?.Elements("activity") ?? Enumerable.Empty<XElement>();

        // The activity whose intent filter says MAIN/LAUNCHER; without a manifest, the one marked MainLauncher.
        static Type FindLauncher()
        {
            if (manifest != null)
            {
                var launcher = ManifestActivities.FirstOrDefault(a => a.Elements("intent-filter").Any(f =>
                    f.Elements("action").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.action.MAIN") &&
                    f.Elements("category").Any(x => (string)x.Attribute(AndroidNs + "name") == "android.intent.category.LAUNCHER")));
                if (launcher == null)
                {
                    throw new InvalidOperationException("The manifest declares no launcher activity");
                }
                return FindType((string)launcher.Attribute(AndroidNs + "name"));
            }
            return AppTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No activity is marked MainLauncher");
        }

        static IEnumerable<Type> AppTypes()
        {
            var entry = Assembly.GetEntryAssembly();
            return AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == entry ? 0 : 1).SelectMany(a =>
            {
                try
                {
                    return a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    return e.Types.Where(t => t != null);
                }
            });
        }

        static Type FindType(string name)
        {
            if (name.StartsWith("."))
            {
                name = PackageName + name;
            }
            return AppTypes().FirstOrDefault(t => t.FullName == name && typeof(Activity).IsAssignableFrom(t))
                ?? throw new InvalidOperationException("Unable to find explicit activity class {" + name + "}; have you declared this activity in your AndroidManifest.xml?");
        }

        // Whether the manifest asks for the persistable OnCreate of this activity.
        static bool IsPersistable(Type type)
        {
            var entry = ManifestActivities.FirstOrDefault(a => (string)a.Attribute(AndroidNs + "name") == type.FullName);
            return (string)entry?.Attribute(AndroidNs + "persistableMode") == "persistAcrossReboots";
        }

        // Android runs a start after the caller's current callback returns.
        static void Post(Action action)
        {
            if (Xamarin.Forms.Platform.Android.Forms.IsInitialized)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(action);
            }
            else
            {
                pending.Enqueue(action);
            }
        }

        static void RunPending()
        {
            while (pending.Count > 0)
            {
                pending.Dequeue()();
            }
        }

        internal static void StartActivity(Activity caller, Intent intent, int requestCode)
        {
            // A chooser is skipped and its target is started directly, where Android would first
            // show the chooser.
            var target = intent.Action == Intent.ActionChooser ? intent.Target : intent;
            if (target?.Component != null)
            {
                Post(() => Launch(target, caller, requestCode));
            }
            else if (target?.Action == Intent.ActionGetContent)
            {
                Post(() => PickFile(caller, requestCode));
            }
            else
            {
                // Android throws ActivityNotFoundException here; this stub throws
                // InvalidOperationException with a similar message.
                throw new InvalidOperationException("No Activity found to handle Intent { act=" + target?.Action + " }");
            }
        }

        static void Launch(Intent intent, Activity caller, int requestCode)
        {
            if (manifest != null && !ManifestActivities.Any(a => (string)a.Attribute(AndroidNs + "name") == intent.Component.FullName))
            {
                throw new InvalidOperationException("Unable to find explicit activity class {" + intent.Component.FullName + "}; have you declared this activity in your AndroidManifest.xml?");
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.StartIntent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            var previous = Current;
            previous?.PerformPause();
            stack.Add(activity);
            Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = activity;
            activity.PerformCreate(IsPersistable(intent.Component));
            activity.PerformStart();
            activity.PerformResume();
            previous?.PerformStop();
        }

        // The system's file picker: it hands back the file given with `photo PATH`, or is cancelled.
        static void PickFile(Activity caller, int requestCode)
        {
            // Android would show a picker and later return a content URI. This stub answers at
            // once, giving the raw PhotoPath string as the result data, or Canceled when no path
            // is set.
            caller.PerformPause();
            caller.PerformStop();
            var path = Stubs.Host.PhotoPath;
            if (requestCode >= 0)
            {
                if (string.IsNullOrEmpty(path))
                {
                    caller.PerformResult(requestCode, Result.Canceled, null);
                }
                else
                {
                    caller.PerformResult(requestCode, Result.Ok, new Intent { Data = path });
                }
            }
            caller.PerformStart();
            caller.PerformResume();
        }

        internal static void Finish(Activity activity)
        {
            if (activity.Finished || !stack.Contains(activity))
            {
                return;
            }
            activity.Finished = true;
            var wasCurrent = activity == Current;
            if (wasCurrent)
            {
                activity.PerformPause();
            }
            stack.Remove(activity);
            if (activity.Caller != null && activity.RequestCode >= 0 && stack.Contains(activity.Caller))
            {
                // The result is always Canceled with no data, because this stub has no SetResult;
                // Android delivers whatever the finished activity set.
                activity.Caller.PerformResult(activity.RequestCode, Result.Canceled, null);
            }
            if (wasCurrent && Current != null)
            {
                Plugin.CurrentActivity.CrossCurrentActivity.Current.Activity = Current;
                Current.PerformStart();
                Current.PerformResume();
            }
            // No OnDestroy follows OnStop, unlike Android, which destroys a finished activity.
            activity.PerformStop();
        }
    }
}
