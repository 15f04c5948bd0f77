/*
 * Form field holding an integer that can be changed only through the plus and minus buttons of a
 * Syncfusion SfNumericUpDown. Its settings are write-only setters forwarded to the inner control.
 * The constructor starts it with a range of 0 to 0, a step of 1, no looping and a plain number
 * format. A value change reports focus, reports the change and raises NumberChanged. It also marks
 * the next tap so that tap does not raise ControlTapped; other taps on the field do raise it.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    public class DXStepper : DXFormControl
    {
        readonly DXStepper_Control stepper;

        /// <summary>
        /// A value change sets this flag and every tap clears it, so only the first tap after a
        /// value change is swallowed.
        /// </summary>
        bool ignoreTap = false;

        public System.Action NumberChanged { get; set; }
        public System.Action<DXStepper> ControlTapped { get; set; }

        /// <summary>
        /// Convert.ToInt32 rounds halves to the even neighbour, so a value of 2.5 reads as 2 and
        /// 3.5 as 4.
        /// </summary>
        public int Number { get { return System.Convert.ToInt32 (stepper.Value); } set { stepper.Value = value; } }

        public int Step { set { stepper.StepValue = value; } }
        public int MinValue { set { stepper.Minimum = value; } }
        public int MaxValue { set { stepper.Maximum = value; } }
        public bool IsLooping { set { stepper.AutoReverse = value; } }

        /// <summary>
        /// With +#;-#;0, 3 shows as +3, -2 as -2 and 0 as 0. Setting false switches to N0, which
        /// adds digit grouping, for example 1234 as 1,234 in an English culture.
        /// </summary>
        public bool IsPlusMinus { set { Format = value ? "+#;-#;0" : "N0"; } }
        public string Format { set { stepper.FormatString = value; } }

        public DXStepper () : base (false)
        {
            bool iOS = Utils.DXDevice.IsIOS;
            bool tablet = Utils.DXDevice.IsTablet;
            bool newAndroid = !iOS ? Utils.DXDevice.Version.Major >= 9 : false;
            double buttonWidth = 26;

            Syncfusion.SfNumericUpDown.XForms.UpDownButtonSettings incrementButtonSetting = new Syncfusion.SfNumericUpDown.XForms.UpDownButtonSettings
            {
                ButtonView = new TorvoVik.UI.Control.DXIcon
                {
                    Resource = "plus_square",
                    IconColor = DXStyle.Dark4
                },
                ButtonWidth = buttonWidth,
                ButtonHeight = buttonWidth
            };

            Syncfusion.SfNumericUpDown.XForms.UpDownButtonSettings decrementButtonSetting = new Syncfusion.SfNumericUpDown.XForms.UpDownButtonSettings
            {
                ButtonView = new TorvoVik.UI.Control.DXIcon
                {
                    Resource = "minus_square",
                    IconColor = DXStyle.Dark4
                },
                ButtonWidth = buttonWidth,
                ButtonHeight = buttonWidth
            };

            // Left and top margins depend on the platform: -3 and 1 on iOS, -10 and 5 on Android
            // tablets, and -5 and 5 on other Android devices. IsEditable false leaves the spin
            // buttons as the only way to change the value.
            stepper = new DXStepper_Control
            {
                HeightRequest = 36,
                Margin = new Thickness (iOS ? -3 : tablet ? -10 : -5, iOS ? 1 : 5, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Start,
                IsEditable = false,
                SpinButtonAlignment = Syncfusion.SfNumericUpDown.XForms.SpinButtonAlignment.Right,
                ParsingMode = Syncfusion.SfNumericUpDown.XForms.ParsingMode.Double,
                FormatString = "n0",
                MaximumDecimalDigits = 2,
                AllowNull = false,

                BackgroundColor = DXStyle.Light4,
                TextColor = DXStyle.Dark1,
                WatermarkColor = DXStyle.Dark4,
                BorderColor = DXStyle.Transparent,
                FontFamily = "Roboto",
                FontAttribute = FontAttributes.None,
                FontSize = 17,

                IncrementButtonSettings = incrementButtonSetting,
                DecrementButtonSettings = decrementButtonSetting
            };

            stepper.ValueChanged += OnValueChanged;
            Tapped += OnTapped;

            // These defaults go through the setters, so IsPlusMinus false replaces the
            // initialiser's n0 format with N0.
            MinValue = 0;
            MaxValue = 0;
            Step = 1;
            IsLooping = false;
            IsPlusMinus = false;
        }

        public int GetInt ()
        {
            return System.Convert.ToInt32 (GetObject ());
        }

        public override void SetColor (Color color)
        {
            base.SetColor (color);

            stepper.BackgroundColor = color;
        }

        public override void SetDisabled (bool disabled)
        {
            base.SetDisabled (disabled);

            stepper.Opacity = disabled ? DisabledOpacity : 1;
        }

        public override void Init ()
        {
            AddControlRow (stepper, DefaultControlHt);
        }

        public override object GetObject ()
        {
            // Returns the control's raw value object; GetInt converts it with the same rounding as
            // Number.
            return stepper.Value;
        }

        public override void SetPlaceholder (bool focused)
        {
            // The watermark is always the title, whatever the focus state.
            stepper.Watermark = Title;
        }

        public override bool HasValue ()
        {
            return stepper.Value != null;
        }

        public override bool IsValid ()
        {
            return true;
        }

        private void OnValueChanged (object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs args)
        {
            // Set first so that the tap that follows is not also reported through ControlTapped.
            ignoreTap = true;
            OnFocus ();
            OnChange (true);
            NumberChanged?.Invoke ();
        }

        void OnTapped (object sender, MR.Gestures.TapEventArgs args)
        {
            if(!ignoreTap)
            {
                ControlTapped?.Invoke (this);
            }
            ignoreTap = false;
        }
    }

    public class DXStepper_Control : Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown
    {
        public DXStepper_Control ()
        { }
    }
}
