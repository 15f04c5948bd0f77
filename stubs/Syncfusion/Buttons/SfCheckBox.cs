// Stand-in for Syncfusion.XForms.Buttons (SfCheckBox, ToggleButton): a box and its text; a tap toggles it and raises StateChanged.
using System;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.XForms.Buttons
{
    public enum LineBreakMode
    {
        TailTruncation = 0
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }

    public class ToggleButton : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(ToggleButton), false,
            propertyChanged: (bindable, oldValue, newValue) => ((ToggleButton)bindable).OnIsCheckedChanged());

        public ToggleButton()
        {
            SfViews.OnTap(this, Toggle);
        }

        public bool? IsChecked
        {
            get => (bool?)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        public bool IsThreeState { get; set; }

        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>A tap: unchecked, checked, then (three-state only) indeterminate, and round again.</summary>
        void Toggle()
        {
            if (IsEnabled)
            {
                IsChecked = IsChecked == false ? true : IsChecked == true && IsThreeState ? (bool?)null : false;
            }
        }

        protected virtual void OnIsCheckedChanged()
        {
            StateChanged?.Invoke(this, new StateChangedEventArgs(IsChecked));
        }
    }

    public class SfCheckBox : ToggleButton
    {
        /// <summary>
        /// The box is a text label showing "[ ]", "[x]" or "[-]". Syncfusion's check box draws a
        /// box instead.
        /// </summary>
        readonly Label box = new Label { Text = "[ ]", VerticalTextAlignment = TextAlignment.Center };
        readonly Label text = new Label { VerticalTextAlignment = TextAlignment.Center, IsVisible = false };

        public SfCheckBox()
        {
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5 };
            layout.Children.Add(box);
            layout.Children.Add(text);
            Content = layout;
        }

        public string Text
        {
            get => text.Text;
            set
            {
                text.Text = value;
                text.IsVisible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>
        /// CornerRadius, CheckedColor and UncheckedColor are only stored, and nothing in this class
        /// applies them. Syncfusion's check box uses them to draw its box.
        /// </summary>
        public double CornerRadius { get; set; }
        public Color CheckedColor { get; set; }
        public Color UncheckedColor { get; set; }
        public Color TextColor { get => text.TextColor; set => text.TextColor = value; }
        public string FontFamily { get => text.FontFamily; set => text.FontFamily = value; }
        public FontAttributes FontAttributes { get => text.FontAttributes; set => text.FontAttributes = value; }
        public double FontSize { get => text.FontSize; set => text.FontSize = value; }
        public LineBreakMode LineBreakMode { get; set; }

        protected override void OnIsCheckedChanged()
        {
            box.Text = IsChecked == true ? "[x]" : IsChecked == false ? "[ ]" : "[-]";
            base.OnIsCheckedChanged();
        }
    }
}
