// Stand-in for Android.Content, Android.OS, Android.Util, Android.Net and Android.Runtime: contexts, intents, bundles,
// the display's metrics and the resource tables (the stand-in display: 1080 x 2160 px at density 2.625).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public virtual Res.Resources Resources => Res.Resources.System;

        public virtual string PackageName => App.AndroidHost.PackageName;
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        internal const string ActionChooser = "android.intent.action.CHOOSER";

        internal Type Component;
        internal string Action;
        internal string MimeType;
        internal string Data;
        internal Intent Target;
        internal string Title;

        public Intent()
        {
        }

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public string DataString => Data;

        public Intent SetType(string type)
        {
            // Android's setType also clears any data set earlier; this stub only stores the MIME
            // type.
            MimeType = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            return new Intent { Action = ActionChooser, Target = target, Title = title };
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024,
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
        Sensor = 4,
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();

        // The platform's own resources that the app asks for by name (package "android").
        static readonly (string Type, string Name, int Id, object Value)[] platform =
        {
            ("dimen", "status_bar_height", 0x01050000, 24.0),
            ("dimen", "navigation_bar_height", 0x01050001, 48.0),
            ("bool", "config_showNavigationBar", 0x01110000, true),
        };

        public Util.DisplayMetrics DisplayMetrics { get; } = new Util.DisplayMetrics();

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (defPackage == "android")
            {
                // Only the three entries in the platform table exist here, with fixed dp sizes;
                // any other platform name gives 0, where Android would resolve it.
                return platform.FirstOrDefault(r => r.Type == defType && r.Name == name).Id;
            }
            if (defPackage != App.AndroidHost.PackageName)
            {
                return 0;
            }
            // The app's own resources: the constants of its generated Resource class.
            var kind = defType.Length == 0 ? defType : char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            var field = App.AndroidHost.ResourceClass?.GetNestedType(kind)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
            return field?.GetValue(null) is int id ? id : 0;
        }

        public int GetDimensionPixelSize(int id)
        {
            return (int)Math.Round((double)Find(id, "dimen") * DisplayMetrics.Density);
        }

        public bool GetBoolean(int id)
        {
            return (bool)Find(id, "bool");
        }

        static object Find(int id, string type)
        {
            foreach (var r in platform)
            {
                if (r.Id == id && r.Type == type)
                {
                    return r.Value;
                }
            }
            // Ids of the app's own resources also end up here, since only the platform table is
            // searched; Android would return their values.
            throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels => 1080;

        public int HeightPixels => 2160;

        public float Density => 2.625f;
    }
}

namespace Android.OS
{
    /// <summary>
    /// Empty, whereas Android's Bundle stores key and value pairs.
    /// </summary>
    public class Bundle : Java.Lang.Object
    {
    }

    public class PersistableBundle : Java.Lang.Object
    {
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;

        Uri(string text)
        {
            this.text = text;
        }

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }

        public override string ToString()
        {
            return text;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        static bool updated;

        // Lets the app's Resource class refresh the ids of its libraries' resources, once.
        public static void UpdateIdValues()
        {
            if (updated)
            {
                return;
            }
            updated = true;
            App.AndroidHost.ResourceClass?.GetMethod("UpdateIdValues", BindingFlags.Public | BindingFlags.Static)?.Invoke(null, null);
        }
    }
}
