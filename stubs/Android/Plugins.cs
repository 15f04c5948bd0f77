// Stand-in for the Android halves of the libraries and plugins: Plugin.CurrentActivity, MR.Gestures.Android,
// FFImageLoading's Android platform, Syncfusion's Android renderers and Xamarin.Essentials' Platform.Init.
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
    }

    public static class CrossCurrentActivity
    {
        // The host sets Activity as each activity comes to the front, as the plugin's lifecycle callbacks do.
        public static ICurrentActivity Current { get; } = new CurrentActivity();

        sealed class CurrentActivity : ICurrentActivity
        {
            public Activity Activity { get; set; }
        }
    }
}

namespace MR.Gestures.Android
{
    public static class Settings
    {
        // Taken and kept; it unlocks nothing.
        public static string LicenseKey { get; set; }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        // The Forms CachedImage stand-in shows itself; there is no native image view to set up.
        public static void Init(bool? enableFastRenderer)
        {
        }

        public static void InitImageViewHandler()
        {
        }
    }
}

namespace Syncfusion.XForms.Android.PopupLayout
{
    public static class SfPopupLayoutRenderer
    {
        // The Forms popup stand-in opens over the page by itself; there is no native renderer to set up.
        public static void Init()
        {
        }
    }
}

namespace Syncfusion.XForms.Android.ComboBox
{
    // The native combo box: a frame around the edit text that shows the selection.
    public class NativeComboBox : FrameLayout
    {
        readonly EditText autoEditText;

        public NativeComboBox(Context context) : base(context)
        {
            autoEditText = new EditText(context);
            AddView(autoEditText);
        }

        public EditText GetAutoEditText()
        {
            return autoEditText;
        }
    }

    public class SfComboBoxRenderer : ViewRenderer<global::Syncfusion.XForms.ComboBox.SfComboBox, NativeComboBox>
    {
        public SfComboBoxRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<global::Syncfusion.XForms.ComboBox.SfComboBox> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new NativeComboBox(Context));
            }
        }
    }
}

namespace Syncfusion.SfNumericUpDown.XForms.Droid
{
    // The native numeric box: the edit text that shows the value.
    public class NativeNumericUpDown : FrameLayout
    {
        public NativeNumericUpDown(Context context) : base(context)
        {
            AddView(new EditText(context));
        }
    }

    public class SfNumericUpDownRenderer : ViewRenderer<global::Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown, NativeNumericUpDown>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<global::Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new NativeNumericUpDown(Context));
            }
        }
    }
}

namespace Xamarin.Essentials
{
    public static partial class Platform
    {
        internal static Activity Activity;

        public static void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
        }
    }
}
