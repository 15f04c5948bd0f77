using System;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    // 
    // DXTextArea.cs (custom implementation for TorvoVik Android)
    // The text area control for inline editing.
    //
    // Instance variables
    // - textArea: DXTextArea_Control (Editor); as the native control
    //
    // Properties
    // - Text (public) (get, set): string; the text label in the Editor (textArea)
    // - MinLength (public) (get, set): integer; the minimum length of input required for validation
    // - MaxLength (public) (get, set): integer; the maximum length of input in the Editor
    //
    //
    // Initializer (Constructor)
    // - Backing fields and properties are set
    // - Attributes and modifiers to the Editor (textArea) are set (text and placeholder colour, spell checking, etc.)
    //
    //
    // Methods
    // - Init: (override) initialisation method to set size requests and margins
    // - GetObject: (override) sets the Text as the response (JSON) value for submission
    //      + Returns null if Text is empty
    // - SetPlaceholder: (override) sets the Title of the control as the Editor's placeholder
    //      + If the Editor has text or is focused, the Editor's Placeholder is null (not visible)
    // - HasValue: (override) returns boolean; whether Text is not empty
    // - IsValid: (override) returns boolean; overridden validation check responding to length checks
    // - OnFocused/OnUnfocused/OnTextChanged/OnCompleted: sets control mechanics after base (alert) checks
    //
    //
    public class DXTextArea : DXFormControl
    {
        private readonly DXTextArea_Control textArea;

        public string Text { get => textArea.Text; set => textArea.Text = value; }
        public int MinLength { get; set; }
        public int MaxLength { get => textArea.MaxLength; set => textArea.MaxLength = value; }

        // Excludes the initial OnTextChanged event called when setting initial control value (if required);
        // cleared on focus, so a change typed in an area created empty is never skipped
        private bool firstChange = true;

        public DXTextArea()
            : base(false)
        {
            MinLength = 0;

            textArea = new DXTextArea_Control
            {
                Margin = new Thickness(-5, 0, 0, 0),
                Keyboard = Keyboard.Create(KeyboardFlags.All),
                IsSpellCheckEnabled = true,
                TextColor = DXStyle.Dark1,
                PlaceholderColor = DXStyle.Dark4,
                FontFamily = "Roboto",
                FontAttributes = FontAttributes.None,
                FontSize = 17,

                AutoSize = EditorAutoSizeOption.TextChanges
            };

            textArea.Focused += OnFocused;
            textArea.Unfocused += OnUnfocused;
            textArea.TextChanged += OnTextChanged;
            textArea.Completed += OnCompleted;
        }

        public override void SetColor(Color color)
        {
            base.SetColor(color);

            textArea.BackgroundColor = color;
        }

        public override void SetDisabled(bool disabled)
        {
            base.SetDisabled(disabled);

            textArea.Opacity = disabled ? DisabledOpacity : 1;
        }

        public override void Init()
        {
            // On iOS a height of 0 is passed so the editor can grow with its text instead of a
            // fixed 36.
            AddControlRow(textArea, DXDevice.IsIOS ? 0 : DefaultControlHt, true);
        }

        public override object GetObject()
        {
            // The text is returned untrimmed, unlike DXTextField.
            return !string.IsNullOrEmpty(textArea.Text) ? textArea.Text : null;
        }

        public override void SetPlaceholder(bool focused)
        {
            Device.BeginInvokeOnMainThread(() => textArea.Placeholder = focused || HasValue() ? null : Title);
        }

        public override bool HasValue()
        {
            return !string.IsNullOrEmpty(textArea.Text);
        }

        public override bool IsValid()
        {
            // An optional area is always valid; MinLength applies only when the area is required.
            return !IsRequired || (HasValue() && textArea.Text.Length >= MinLength);
        }

        private void OnFocused(object sender, FocusEventArgs args)
        {
            firstChange = false;
            OnFocus();
        }

        private void OnUnfocused(object sender, FocusEventArgs args)
        {
            OnUnfocus();
        }

        private void OnTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!firstChange)
            {
                OnChange(true);
            }

            firstChange = false;
        }

        private void OnCompleted(object sender, EventArgs args)
        {
            OnDone();
        }
    }

    // 
    // DXTextArea_Control.cs (custom implementation for TorvoVik Android)
    // Native Editor value for DXTextArea.
    //
    //
    public class DXTextArea_Control : Editor { }
}
