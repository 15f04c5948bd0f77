/*
 * Form field for a whole number typed into a numeric-keyboard entry of up to five characters. The
 * TextChanged handler rejects any text that is neither empty nor a valid integer by putting back
 * the previous text. It reports accepted edits through OnChange, except the first. The value stays
 * as text: Number parses it, GetObject returns the raw string, and the range check applies
 * MinValue and MaxValue.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    public class DXNumericField : DXFormControl
    {
        readonly DXTextField_Control textField;
        
        /// <summary>
        /// When the new value differs, the entry's TextChanged runs during the assignment, before
        /// changeCount rises. A first value set from code therefore is not reported as a change,
        /// and the count ends at 2.
        /// </summary>
        public string Text { get { return textField.Text; } set { textField.Text = value; changeCount++; } }
        public int? Number { get { return Utils.DXUtils.ConvertToInt (Text); } set { Text = value?.ToString (); } }

        public int MinValue { get; set; } = 0;
        /// <summary>
        /// Both bounds default to 0, so a required field left at the defaults accepts only 0.
        /// </summary>
        public int MaxValue { get; set; } = 0;

        int changeCount = 0;

        public DXNumericField () : base (false)
        {
            textField = new DXTextField_Control
            {
                MaxLength = 5,
                Keyboard = Keyboard.Numeric,
                ReturnType = ReturnType.Done,
                IsSpellCheckEnabled = false,
                IsTextPredictionEnabled = false,
                TextColor = DXStyle.Dark1,
                PlaceholderColor = DXStyle.Dark4,
                FontFamily = "Roboto",
                FontAttributes = FontAttributes.None,
                FontSize = 17,
                HeightRequest = 36
            };

            textField.Focused += OnFocused;
            textField.Unfocused += OnUnfocused;
            textField.TextChanged += OnTextChanged;
            textField.Completed += OnCompleted;
        }

        protected override void SetHintType (HintType type)
        {
            base.SetHintType (type);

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

            textField.Opacity = disabled ? DisabledOpacity : 1;
        }

        bool IsInRange ()
        {
            return Utils.DXUtils.IsValidInt (Text) && Number >= MinValue && Number <= MaxValue;
        }

        public override void Init ()
        {
            AddControlRow (textField, DefaultControlHt);
        }

        public override object GetObject ()
        {
            // Returns the text itself, not an int, and null when the text is empty.
            return string.IsNullOrEmpty (Text) ? null : Text;
        }

        public override void SetPlaceholder (bool focused)
        {
            // Uses the entry's own placeholder, so the title never enters Text and never counts as
            // a value.
            textField.Placeholder = focused || HasValue () ? null : Title;
        }

        public override bool HasValue ()
        {
            return !string.IsNullOrEmpty (Text);
        }

        public override bool IsValid ()
        {
            return (!IsRequired && !HasValue ()) || IsInRange ();
        }

        void OnFocused (object sender, FocusEventArgs args)
        {
            OnFocus ();
        }

        void OnUnfocused (object sender, FocusEventArgs args)
        {
            OnUnfocus ();
        }

        void OnTextChanged (object sender, TextChangedEventArgs args)
        {
            if (Utils.DXUtils.IsValidInt(Text) || string.IsNullOrEmpty (Text))
            {
                // changeCount starts at 0, so the first accepted text is counted but not reported.
                if(changeCount > 0)
                {
                    OnChange (true);
                }
                changeCount++;
            }
            else
            {
                // Putting the old text back goes through the Text setter and raises TextChanged
                // again with that earlier, accepted text.
                Text = args.OldTextValue;
            }
        }

        void OnCompleted (object sender, System.EventArgs args)
        {
            OnDone ();
        }
    }
}
