// Stand-in for Syncfusion.SfNumericUpDown.XForms (SfNumericUpDown): a value with tappable - and + buttons that step it within its range.
using System;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.SfNumericUpDown.XForms
{
    public enum ParsingMode
    {
        Double = 0
    }

    public enum SpinButtonAlignment
    {
        Right = 0
    }

    /// <summary>
    /// Carries no values in this stub, unlike Syncfusion's ValueEventArgs, which gives the new
    /// value to the handler.
    /// </summary>
    public class ValueEventArgs : EventArgs
    {
    }

    public class UpDownButtonSettings
    {
        public View ButtonView { get; set; }
        public double ButtonWidth { get; set; } = -1;
        public double ButtonHeight { get; set; } = -1;
    }

    public class SfNumericUpDown : ContentView
    {
        readonly Label text = new Label { VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.FillAndExpand };
        readonly ContentView down;
        readonly ContentView up;
        object value = 0d;
        string formatString;
        string watermark;

        public SfNumericUpDown()
        {
            down = Button("-", -1);
            up = Button("+", 1);
            var layout = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
            layout.Children.Add(text);
            layout.Children.Add(down);
            layout.Children.Add(up);
            Content = layout;
            Update();
        }

        /// <summary>Kept as set; only the buttons keep to Minimum and Maximum.</summary>
        public object Value
        {
            get => value;
            set
            {
                this.value = value;
                Update();
            }
        }

        public double StepValue { get; set; } = 1;
        public double Minimum { get; set; } = double.MinValue;
        public double Maximum { get; set; } = double.MaxValue;

        /// <summary>Stepping past one end goes round to the other.</summary>
        public bool AutoReverse { get; set; }

        public string FormatString { get => formatString; set { formatString = value; Update(); } }
        public string Watermark { get => watermark; set { watermark = value; Update(); } }
        /// <summary>
        /// IsEditable, SpinButtonAlignment, ParsingMode, MaximumDecimalDigits, AllowNull,
        /// WatermarkColor and BorderColor are only stored in this stub: the value shows in a Label
        /// that cannot be typed into, whereas the Syncfusion control accepts typed input when
        /// IsEditable is set.
        /// </summary>
        public bool IsEditable { get; set; }
        public SpinButtonAlignment SpinButtonAlignment { get; set; }
        public ParsingMode ParsingMode { get; set; }
        public int MaximumDecimalDigits { get; set; }
        public bool AllowNull { get; set; }
        public Color TextColor { get => text.TextColor; set => text.TextColor = value; }
        public Color WatermarkColor { get; set; }
        public Color BorderColor { get; set; }
        public string FontFamily { get => text.FontFamily; set => text.FontFamily = value; }
        public FontAttributes FontAttribute { get => text.FontAttributes; set => text.FontAttributes = value; }
        public double FontSize { get => text.FontSize; set => text.FontSize = value; }
        public UpDownButtonSettings IncrementButtonSettings { set => Apply(up, "+", value); }
        public UpDownButtonSettings DecrementButtonSettings { set => Apply(down, "-", value); }

        /// <summary>Raised when a tap on - or + changes the value.</summary>
        public event EventHandler<ValueEventArgs> ValueChanged;

        ContentView Button(string sign, int direction)
        {
            var button = new ContentView { Content = new Label { Text = sign, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center } };
            SfViews.OnTap(button, () => Step(direction));
            return button;
        }

        static void Apply(ContentView button, string sign, UpDownButtonSettings settings)
        {
            var grid = new Grid();
            if (settings.ButtonView != null)
            {
                SfViews.Detach(settings.ButtonView);
                grid.Children.Add(settings.ButtonView);
            }
            grid.Children.Add(new Label { Text = sign, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center });
            button.Content = grid;
            button.WidthRequest = settings.ButtonWidth;
            button.HeightRequest = settings.ButtonHeight;
        }

        void Step(int direction)
        {
            if (!IsEnabled)
            {
                return;
            }
            double old = value == null ? 0 : Convert.ToDouble(value);
            double next = old + direction * StepValue;
            if (next > Maximum)
            {
                next = AutoReverse ? Minimum : Maximum;
            }
            else if (next < Minimum)
            {
                next = AutoReverse ? Maximum : Minimum;
            }
            if (value != null && next == old)
            {
                return;
            }
            Value = next;
            ValueChanged?.Invoke(this, new ValueEventArgs());
        }

        void Update()
        {
            text.Text = value == null ? watermark : Convert.ToDouble(value).ToString(string.IsNullOrEmpty(formatString) ? "G" : formatString);
        }
    }
}
