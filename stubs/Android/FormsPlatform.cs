// Stand-in for Xamarin.Forms.Platform.Android (+ AppCompat): Forms.Init installs the headless platform and creates the
// renderers registered with [assembly: ExportRenderer] for the elements it shows, on stand-in native views.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AndroidX.AppCompat.App;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public static class Forms
    {
        static readonly Dictionary<Type, Type> renderers = new Dictionary<Type, Type>();
        static readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> rendered = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        static string[] flags = new string[0];

        public static bool IsInitialized { get; private set; }

        internal static Context Context { get; private set; }

        /// <summary>
        /// The flags go into a field that nothing here reads. Unlike Xamarin.Forms, where SetFlags
        /// switches on experimental features, they change nothing in this stub.
        /// </summary>
        public static void SetFlags(params string[] flags)
        {
            if (IsInitialized)
            {
                throw new InvalidOperationException("SetFlags must be called before Init");
            }
            Forms.flags = flags;
        }

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            if (IsInitialized)
            {
                return;
            }
            Stubs.Headless.Init();
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var attribute in assembly.GetCustomAttributesData().Where(a => a.AttributeType == typeof(ExportRendererAttribute)))
                {
                    renderers[(Type)attribute.ConstructorArguments[0].Value] = (Type)attribute.ConstructorArguments[1].Value;
                }
            }
            Stubs.Host.ElementShown += OnElementShown;
            IsInitialized = true;
        }

        // Creates the renderer registered for the element's type (or the nearest base type that has one).
        static void OnElementShown(VisualElement element)
        {
            if (rendered.TryGetValue(element, out _))
            {
                return;
            }
            Type rendererType = null;
            for (var type = element.GetType(); type != null && rendererType == null; type = type.BaseType)
            {
                renderers.TryGetValue(type, out rendererType);
            }
            if (rendererType == null)
            {
                return;
            }
            var withContext = rendererType.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context) }, null);
            var renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { Context }) : Activator.CreateInstance(rendererType, true));
            rendered.Add(element, renderer);
            renderer.SetElement(element);
            element.SizeChanged += (sender, args) => Draw(renderer, element);
            Draw(renderer, element);
        }

        // A laid-out element's native view is drawn at its size in pixels.
        static void Draw(IVisualElementRenderer renderer, VisualElement element)
        {
            if (renderer is global::Android.Views.View view && element.Width > 0 && element.Height > 0)
            {
                var density = Context.Resources.DisplayMetrics.Density;
                view.Draw(new global::Android.Graphics.Canvas((int)Math.Round(element.Width * density), (int)Math.Round(element.Height * density)));
            }
        }
    }

    public class FormsAppCompatActivity : AppCompatActivity
    {
        Application application;
        bool started;
        bool sleeping;

        /// <summary>
        /// Xamarin.Forms also builds the native page for the application's MainPage here and sets
        /// it as the activity's content. This stub only keeps the application and makes it
        /// Application.Current; renderers come from the ElementShown handler that Forms.Init adds
        /// instead.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.Current = application;
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (started && !sleeping)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        public override void OnBackPressed()
        {
            if (application?.MainPage?.SendBackButtonPressed() == true)
            {
                return;
            }
            base.OnBackPressed();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= ForwardPropertyChanged;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += ForwardPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        void ForwardPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= ForwardPropertyChanged;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        protected ViewRenderer() : base(Forms.Context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }
    }

    // The text-showing renderers: their native view shows the element's text.
    public abstract class TextViewRenderer<TView, TNativeView> : ViewRenderer<TView, TNativeView> where TView : View where TNativeView : TextView
    {
        readonly BindableProperty[] shown;

        protected TextViewRenderer(Context context, params BindableProperty[] shown) : base(context)
        {
            this.shown = shown;
        }

        internal abstract TNativeView CreateNativeControl();

        internal abstract string TextOf(TView element);

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(CreateNativeControl());
                }
                Control.Text = TextOf(e.NewElement);
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (Control != null && shown.Any(p => p.PropertyName == e.PropertyName))
            {
                Control.Text = TextOf(Element);
            }
        }
    }

    public class LabelRenderer : TextViewRenderer<Label, TextView>
    {
        public LabelRenderer(Context context) : base(context, Label.TextProperty, Label.FormattedTextProperty)
        {
        }

        internal override TextView CreateNativeControl() => new TextView(Context);

        internal override string TextOf(Label element) => element.FormattedText?.ToString() ?? element.Text;
    }

    public class EntryRenderer : TextViewRenderer<Entry, EditText>
    {
        public EntryRenderer(Context context) : base(context, Entry.TextProperty)
        {
        }

        internal override EditText CreateNativeControl() => new EditText(Context);

        internal override string TextOf(Entry element) => element.Text;
    }

    public class EditorRenderer : TextViewRenderer<Editor, EditText>
    {
        public EditorRenderer(Context context) : base(context, Editor.TextProperty)
        {
        }

        internal override EditText CreateNativeControl() => new EditText(Context);

        internal override string TextOf(Editor element) => element.Text;
    }

    public class DatePickerRenderer : TextViewRenderer<DatePicker, EditText>
    {
        public DatePickerRenderer(Context context) : base(context, DatePicker.DateProperty, DatePicker.FormatProperty)
        {
        }

        internal override EditText CreateNativeControl() => new EditText(Context);

        internal override string TextOf(DatePicker element) => element.Date.ToString(element.Format);
    }

    public class TimePickerRenderer : TextViewRenderer<TimePicker, EditText>
    {
        public TimePickerRenderer(Context context) : base(context, TimePicker.TimeProperty, TimePicker.FormatProperty)
        {
        }

        internal override EditText CreateNativeControl() => new EditText(Context);

        internal override string TextOf(TimePicker element) => DateTime.Today.Add(element.Time).ToString(element.Format);
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self)
        {
            return new global::Android.Graphics.Color((byte)(255 * self.A) << 24 | (byte)(255 * self.R) << 16 | (byte)(255 * self.G) << 8 | (byte)(255 * self.B));
        }
    }

    public static class ContextExtensions
    {
        public static float ToPixels(this Context self, double dp)
        {
            return (float)Math.Round(dp * self.Resources.DisplayMetrics.Density);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    // The frame's native view is itself (a card view).
    public class FrameRenderer : FrameLayout, IVisualElementRenderer
    {
        public FrameRenderer(Context context) : base(context)
        {
        }

        protected FrameLayout Control => this;

        protected Frame Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= ForwardPropertyChanged;
            }
            Element = (Frame)element;
            if (Element != null)
            {
                Element.PropertyChanged += ForwardPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<Frame>(old, Element));
        }

        void ForwardPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
        }

        /// <summary>
        /// The AppCompat FrameRenderer of Xamarin.Forms is a CardView that also renders the frame's
        /// content and applies its corner radius, border and shadow. This stub only carries the
        /// background colour over, and it gives the frame's content no renderer.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            if (e.NewElement != null)
            {
                SetBackgroundColor(e.NewElement.BackgroundColor.ToAndroid());
            }
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == VisualElement.BackgroundColorProperty.PropertyName)
            {
                SetBackgroundColor(Element.BackgroundColor.ToAndroid());
            }
        }
    }
}
