using System;
using TorvoVik.Data;
using TorvoVik.Data.Email;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    // 
    // DXTextField.cs (custom implementation for TorvoVik Android)
    // The text field control for inline editing.
    //
    // Instance variables
    // - textField: DXTextField_Control (Entry); as the native control
    // - textType: FieldType(enum); type of text allowed in the text field
    //
    // Events
    // - TextChanged (public) (get, set): Action; invoked when the text value changed
    //
    // Properties
    // - Type (get, set): FieldType(enum); the allowed input type
    // - Text (public) (get, set): string; the text label in the Entry (textField)
    // - MinLength (public) (get, set): integer; the minimum length of input required for validation
    // - MaxLength (public) (get, set): integer; the maximum length of input in the Entry
    // - IsEmpty (get): boolean; whether Text is empty
    // - ForceInvalid (public) (get, set): boolean; custom check condition forcing invalidation
    //
    // Initializer (Constructor)
    // - Backing fields and properties are set
    // - Attributes and modifiers to the Entry (textField) are set (text and placeholder colour, spell checking, etc.)
    //
    // Class methods
    // - SetTextType: sets the keyboard of the Entry after the Type setter; determines the keyboard type (button options)
    // - SetHintType: (override) sets the alert hint label after the Type setter; determines the hint text of the type
    // - GetHintExtension: determines hint extension text (e.g. digits and characters requirement hints)
    //
    // Methods
    // - SetDisabled: (override) sets whether the TextField is read-only
    //      + Displayed text is unchanged
    //      + Opacity is lightened
    // - Init: (override) initialisation method to set size requests and margins
    // - GetObject: (override) sets the trimmed Text as the response (JSON) value for submission
    //      + Returns null if Text is empty
    // - SetPlaceholder: (override) sets the Title of the control as the Entry's placeholder
    //      + If the Entry has text or is focused, the Entry's Placeholder is null (not visible)
    // - HasValue: (override) returns boolean; whether Text is not empty
    // - IsValid: (override) returns boolean; overridden validation check responding to type-checks (email/URI) and length checks
    // - OnFocused/OnUnfocused/OnTextChanged/OnCompleted: sets control mechanics after base (alert) checks
    // - OnClearTapped: (override) sets control mechanics after base (alert) checks; resets control
    //
    //
    public class DXTextField : DXFormControl
    {
        private readonly DXTextField_Control textField;
        private FieldType textType;

        public Action TextChanged { get; set; }
        public FieldType Type { get => textType; set => SetTextType(value); }
        public string Text { get => textField.Text; set => textField.Text = value; }
        public int MinLength { get; set; }
        public int MaxLength { get => textField.MaxLength; set => textField.MaxLength = value; }
        public bool IsEmpty { get => string.IsNullOrEmpty(textField.Text); }
        public bool ForceInvalid { get; set; }

        // Excludes the initial OnTextChanged event called when setting initial control value (if required);
        // cleared on focus, so a change typed in a field created empty is never skipped
        private bool internalChange = true;

        public DXTextField()
            : base(false)
        {
            HasClear = true;
            MinLength = 0;

            textField = new DXTextField_Control
            {
                Margin = new Thickness(0),
                Keyboard = Keyboard.Text,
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

        private void SetTextType(FieldType type)
        {
            textType = type;

            switch (textType)
            {
                case FieldType.None:
                    // An enum value with no case keeps the previous keyboard, and Password leaves
                    // IsPassword on even if the type changes later.
                    textField.Keyboard = Keyboard.Create(KeyboardFlags.None);
                    break;

                case FieldType.AllCaps:
                    textField.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeCharacter);
                    break;

                case FieldType.CapitalizeWords:
                    textField.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeWord);
                    break;

                case FieldType.Numbers:
                    // The telephone keyboard offers digits only, which matches the digit wording
                    // in the hints.
                    textField.Keyboard = Keyboard.Telephone;
                    break;

                case FieldType.Email:
                    textField.Keyboard = Keyboard.Email;
                    break;

                case FieldType.EmailList:
                    textField.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
                    break;

                case FieldType.URL:
                    textField.Keyboard = Keyboard.Url;
                    break;

                case FieldType.Password:
                    textField.Keyboard = Keyboard.Create(KeyboardFlags.CapitalizeNone);
                    textField.IsPassword = true;
                    break;
            }
        }

        protected override void SetHintType(HintType type)
        {
            base.SetHintType(type);

            switch (type)
            {
                case HintType.RequiredMin:
                    hintLbl.Text = DXString.Get("form.hint.text.minimum", Title, MinLength);
                    hintLbl.Text += GetHintExtension(MinLength);
                    break;

                case HintType.RequiredRange:
                    hintLbl.Text = DXString.Get("form.hint.text.range", Title, MinLength, MaxLength);
                    // The unit word follows MaxLength here and MinLength in the minimum case, so
                    // its singular or plural form matches the number shown.
                    hintLbl.Text += GetHintExtension(MaxLength);
                    break;

                case HintType.Email:
                    hintLbl.Text = DXString.Get("form.hint.email");
                    break;

                case HintType.EmailList:
                    hintLbl.Text = DXString.Get("form.hint.emails");
                    break;

                case HintType.URL:
                    hintLbl.Text = DXString.Get("form.hint.url");
                    break;

                case HintType.Password:
                    hintLbl.Text = DXString.Get("form.hint.pswd");
                    break;
            }
        }

        private string GetHintExtension(int count)
        {
            // Picks the singular only when the count is exactly 1; 0 and 2 or more use the plural.
            return textType == FieldType.Numbers ? DXString.Get(count == 1 ? "form.hint.digit" : "form.hint.digits") :
                                                   DXString.Get(count == 1 ? "form.hint.character" : "form.hint.characters");
        }

        public override void SetDisabled(bool disabled)
        {
            base.SetDisabled(disabled);

            textField.Opacity = disabled ? DisabledOpacity : 1;
        }

        public override void Init()
        {
            AddControlRow(textField, DefaultControlHt, true);
        }

        public override object GetObject()
        {
            // The trimmed text is returned, so leading and trailing spaces never reach the
            // submission, but whitespace-only input returns an empty string rather than null.
            return !string.IsNullOrEmpty(textField.Text) ? textField.Text.Trim() : null;
        }

        public override void SetPlaceholder(bool focused)
        {
            // Runs on the main thread because focus and value changes may arrive from other
            // threads. The hint stays hidden while focused or filled.
            Device.BeginInvokeOnMainThread(() => textField.Placeholder = focused || HasValue() ? null : Title);
        }

        public override bool HasValue()
        {
            return !string.IsNullOrEmpty(textField.Text);
        }

        public override bool IsValid()
        {
            string text = textField.Text;

            // An optional empty field counts as valid for the email, list and URL types.
            bool isNull = !IsRequired && string.IsNullOrEmpty(text);
            bool hasValue = HasValue();

            switch (Type)
            {
                case FieldType.Email:
                    return isNull || (hasValue && DXEmail.IsValid(text));

                case FieldType.EmailList:
                    return isNull || (hasValue && DXEmail.IsValidList(text));

                case FieldType.URL:
                    return isNull || (hasValue && DXData.IsValidUri(text));

                default:
                    // Optional fields of the other types are always valid, whatever their length.
                    // ForceInvalid and MinLength only apply when the field is required.
                    return !IsRequired || (!ForceInvalid && hasValue && text.Length >= MinLength);
            }
        }

        private void OnFocused(object sender, FocusEventArgs args)
        {
            internalChange = false;
            OnFocus();

            // Block out [x] button space
            textField.Margin = new Thickness(0, 0, RightMargin, 0);
        }

        private void OnUnfocused(object sender, FocusEventArgs args)
        {
            OnUnfocus();

            // Reset margin
            textField.Margin = new Thickness(0);
        }

        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!internalChange)
            {
                OnChange(true);
                TextChanged?.Invoke();
            }

            // Cleared after every event, so only a first change made before any focus is skipped.
            internalChange = false;
        }

        private void OnCompleted(object sender, EventArgs args)
        {
            OnDone();
        }

        protected override void OnClearTapped()
        {
            // Cleared before the base handler so the base logic sees the field as empty.
            Text = null;

            base.OnClearTapped();
        }
    }

    // 
    // DXTextField_Control.cs (custom implementation for TorvoVik Android)
    // Native Entry value for DXTextField.
    //
    //
    public class DXTextField_Control : Entry { }
}
