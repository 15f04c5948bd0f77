/*
 * Shows a labelled checkbox as a form field and keeps its own copy of the checked state, so that
 * changes made in code can be told apart from taps by the user. Setting Checked updates that copy,
 * raises the internalChange flag and then writes to the checkbox. When the checkbox's ValueChanged
 * callback fires, it sees the flag, reports nothing and clears it. Only a user toggle that differs
 * from the copy calls OnFocus, then OnChange, then CheckboxToggled. Init places the
 * label-and-checkbox grid in the form.
 */
using System;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Checkbox;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
using DXLabel = TorvoVik.UI.Control.DXLabel;

namespace TorvoVik.UI.Form.Control
{
    // 
    // DXCheckboxField.cs
    // Custom Checkbox field for inline forms with Syncfusion Checkbox.
    //
    // Instance variables
    // - layout: DXGridLayout; containing the label and the checkbox
    // - checkboxLbl: DXLabel; title to the checkbox
    // - checkbox: DXCheckbox; containing checkbox value
    // - isChecked: boolean;between value of checkbox
    // - internalChange: boolean; whether internal change is happening (not registered as change)
    //
    //
    public class DXCheckboxField : DXFormControl
    {
        private readonly DXGridLayout layout;
        private readonly DXLabel checkboxLbl;
        private readonly DXCheckbox checkbox;

        /// <summary>
        /// Raised by SetChecked just before it writes to the checkbox, so the callback that write
        /// triggers is not reported as a user edit.
        /// </summary>
        private bool internalChange = false;

        private bool isChecked = false;

        public Action CheckboxToggled { get; set; }
        public bool Checked
        {
            get => isChecked;
            set => SetChecked(value);
        }

        public string Text { set => checkboxLbl.Text = DXString.Get(value); }

        public DXCheckboxField() : base(false)
        {
            Title = null;

            HeightRequest = 50;

            layout = new DXGridLayout();
            checkboxLbl = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 17,
                Vertical = LayoutOptions.Center
            };

            // The star column gives the label all the width left over, and the fixed 30-unit
            // column keeps the checkbox at the right edge.
            layout.AddStarColumn();
            layout.Add(checkboxLbl, 0, 0);

            checkbox = new DXCheckbox { ValueChanged = OnValueChanged };

            layout.AddFixedColumn(30);
            layout.Add(checkbox, 1, 0);
        }

        public override void SetDisabled(bool disabled)
        {
            base.SetDisabled(disabled);

            double opacity = disabled ? DisabledOpacity : 1;

            checkboxLbl.Opacity = opacity;
            checkbox.Opacity = opacity;
        }

        private void SetChecked(bool value)
        {
            // Assigning the current value writes nothing and leaves the flag down.
            if (value != isChecked)
            {
                isChecked = value;
                internalChange = true;

                checkbox.IsChecked = value;
            }
        }

        public override void Init()
        {
            AddControlRow(layout, DefaultControlHt, true);
        }

        public override object GetObject()
        {
            return checkbox.IsChecked;
        }

        public override void SetPlaceholder(bool focused) { }

        /// <summary>
        /// Returns true in either state, because unchecked also counts as a value.
        /// </summary>
        public override bool HasValue()
        {
            return true;
        }

        public override bool IsValid()
        {
            return true;
        }

        private void OnValueChanged()
        {
            // For example, with the copy false and the user tapping, IsChecked becomes true: the
            // copy becomes true, then focus, change and toggle notifications fire in that order.
            if (!internalChange && checkbox.IsChecked != isChecked)
            {
                isChecked = checkbox.IsChecked.Value;

                OnFocus();
                OnChange(true);

                CheckboxToggled?.Invoke();
            }

            // The flag is reset after every callback, so only the single callback caused by a
            // SetChecked is skipped.
            internalChange = false;
        }
    }
}
