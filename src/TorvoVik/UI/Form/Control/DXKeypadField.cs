/*
 * Form field for a decimal number entered through a popup keypad rather than the system keyboard.
 * The button's text holds the value: Number parses that text and writes back to it, and when the
 * field is unfocused and empty the same text shows the title in grey. Init builds the keypad from
 * MinValue, MaxValue and MaxDecimals, so those must be set first. A tap seeds the keypad with the
 * current text, and completing the keypad writes its number back.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    public class DXKeypadField : DXFormControl
    {
        readonly TorvoVik.UI.Control.Button.DXTextButton entryBtn;
        TorvoVik.UI.Control.DXKeypad keypad;

        public System.Action NumberChanged { get; set; }

        string Text { get { return entryBtn.Text; } set { entryBtn.Text = value; } }

        public float? Number { get { return Utils.DXUtils.ConvertToFloat(Text); } set { Text = value?.ToString (); } }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }

        public int MaxDecimals { get; set; }

        Color Color { set { entryBtn.TextColor = value; } }

        public DXKeypadField () : base (false)
        {
            entryBtn = new TorvoVik.UI.Control.Button.DXTextButton
            {
                TextColor = DXStyle.Dark1,
                Font = TorvoVik.UI.Control.DXLabel.FontType.Roboto,
                Size = 17,
                HeightRequest = 36,
                ButtonTapped = OnEntryTapped
            };
        }

        protected override void SetHintType (HintType type)
        {
            base.SetHintType (type);

            // The hint is filled only when the base call left it empty; any other hint type keeps
            // a null text.
            if (hintLbl.Text == null)
            {
                string str = null;

                switch (type)
                {
                    case HintType.RequiredMin:
                        str = Utils.DXString.Get ("form.hint.int.minimum", Title, MinValue);
                        break;

                    case HintType.RequiredRange:
                        str = Utils.DXString.Get ("form.hint.int.range", Title, MinValue, MaxValue);
                        break;
                }

                hintLbl.Text = str;
            }
        }

        public override void SetDisabled (bool disabled)
        {
            base.SetDisabled (disabled);

            entryBtn.Opacity = disabled ? DisabledOpacity : 1;
        }

        bool IsInRange ()
        {
            // Both comparisons are lifted over float?, so a null Number fails them. With MinValue
            // 0 and MaxValue 10, the text 12.5 parses but fails the upper bound.
            return Utils.DXUtils.IsValidFloat (Text) && Number >= MinValue && Number <= MaxValue;
        }

        public override void Init ()
        {
            // Any MaxDecimals above zero passes true for hasDecimal. The keypad copies the limits
            // at this point, so later changes to them never reach it.
            bool hasDecimal = MaxDecimals > 0;
            keypad = new TorvoVik.UI.Control.DXKeypad (hasDecimal)
            {
                MinValue = MinValue,
                MaxValue = MaxValue,
                MaxDecimals = MaxDecimals,
                Completed = OnCompleted
            };

            AddControlRow (entryBtn, DefaultControlHt);
        }

        public override object GetObject ()
        {
            return Number;
        }

        public override void SetPlaceholder (bool focused)
        {
            bool hasValue = HasValue ();

            if (focused)
            {
                Text = hasValue ? Text : null;
                Color = DXStyle.Dark1;
            }
            else
            {
                if (!hasValue)
                {
                    Text = Title;
                    Color = DXStyle.Dark4;
                }
            }
        }

        public override bool HasValue ()
        {
            return Number.HasValue;
        }

        public override bool IsValid ()
        {
            // An empty optional field is valid; every other case must pass the range check, so a
            // required field left empty fails.
            return (!IsRequired && !HasValue ()) || IsInRange ();
        }

        void OnEntryTapped (object data)
        {
            OnFocus ();

            keypad.NumberText = Text;
            keypad.Show (entryBtn, Width * 0.25, keypad.Width * 0.5);
        }

        void OnCompleted ()
        {
            // The change is reported before the keypad's number is stored. NumberChanged then
            // fires with the new value already in place, and OnDone finishes.
            OnChange (true);
            Number = keypad.Number;
            NumberChanged?.Invoke ();
            OnDone ();
        }
    }
}
