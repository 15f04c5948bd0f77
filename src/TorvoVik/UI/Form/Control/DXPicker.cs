/*
 * Form field that wraps one of three pickers, for a date, a time or a duration, chosen by setting
 * Type. Setting Type creates only the matching picker and wires its events. Title, Date and Time
 * must therefore be set before Type, and MinDate, MaxDate and Duration only after it, for the
 * matching type. Date and Time are local copies that the selection handlers refresh. Validity is
 * the IsValidValue flag: true from the start for date and time, false for duration until a value
 * is set or chosen.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    public class DXPicker : DXFormControl
    {
        PickerType pickerType;

        TorvoVik.UI.Control.Picker.DXDatePicker datePicker;
        TorvoVik.UI.Control.Picker.DXTimePicker timePicker;
        TorvoVik.UI.Control.Picker.DXDurationPicker durationPicker;

        public PickerType Type { set { SetPickerType (value); } }
        public bool IsDuration { get { return pickerType == PickerType.Duration; } }

        public System.DateTime Date { get; set; }
        public System.TimeSpan Time { get; set; }
        /// <summary>
        /// Reads and writes the duration picker directly; setting null also clears IsValidValue.
        /// </summary>
        public System.TimeSpan? Duration { get { return durationPicker.Duration; } set { durationPicker.Duration = value; IsValidValue = value.HasValue; } }

        public System.DateTime MinDate { set { datePicker.MinimumDate = value; } }
        public System.DateTime MaxDate { set { datePicker.MaximumDate = value; } }

        /// <summary>
        /// IsValid returns this flag as it stands, without checking IsRequired.
        /// </summary>
        public bool IsValidValue { get; set; } = false;

        public DXPicker () : base (false)
        { }

        void SetPickerType (PickerType type)
        {
            pickerType = type;

            switch (type)
            {
                case PickerType.Date:
                    datePicker = new TorvoVik.UI.Control.Picker.DXDatePicker ();
                    datePicker.Date = Date;
                    datePicker.Focused += OnFocused;
                    datePicker.Unfocused += OnUnfocused;
                    datePicker.DateSelected += OnDateSelected;
                    IsValidValue = true;
                    break;

                case PickerType.Time:
                    timePicker = new TorvoVik.UI.Control.Picker.DXTimePicker ();
                    timePicker.Time = Time;
                    timePicker.Focused += OnFocused;
                    timePicker.Unfocused += OnUnfocused;
                    // Time changes are caught through PropertyChanged, filtered to the Time
                    // property.
                    timePicker.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs e) =>
                    {
                        if(e.PropertyName == TimePicker.TimeProperty.PropertyName)
                        {
                            OnTimeSelected ();
                        }
                    };
                    IsValidValue = true;
                    break;

                case PickerType.Duration:
                    durationPicker = new TorvoVik.UI.Control.Picker.DXDurationPicker ();
                    durationPicker.Title = Title;
                    durationPicker.Selected = OnDurationSelected;
                    // Focus on the duration picker goes straight to the base OnFocus; OnFocused
                    // would skip duration anyway.
                    durationPicker.Focused += OnFocus;
                    IsValidValue = false;
                    break;
            }
        }

        protected override void SetHintType (HintType type)
        {
            base.SetHintType (type);

            if(hintLbl.Text == null)
            {
                string str = null;

                switch (type)
                {
                    case HintType.Date:
                        // Date and Duration each choose a resource key, which is looked up after
                        // the switch.
                        str = "form.hint.date";
                        break;

                    case HintType.Duration:
                        str = "form.hint.duration";
                        break;
                }

                hintLbl.Text = Utils.DXString.Get (str);
            }
        }

        public override void SetDisabled (bool disabled)
        {
            base.SetDisabled (disabled);

            // A fixed 0.4 is used here rather than DisabledOpacity.
            double opacity = disabled ? 0.4 : 1.0;

            switch (pickerType)
            {
                case PickerType.Date:
                    // A picker at zero opacity is left untouched, so a hidden picker stays hidden
                    // whether the field is enabled or disabled.
                    if (datePicker.Opacity > 0)
                    {
                        datePicker.Opacity = opacity;
                    }
                    break;

                case PickerType.Time:
                    if (timePicker.Opacity > 0)
                    {
                        timePicker.Opacity = opacity;
                    }
                    break;

                case PickerType.Duration:
                    if (durationPicker.Opacity > 0)
                    {
                        durationPicker.Opacity = opacity;
                    }
                    break;
            }
        }

        public override void Init ()
        {
            switch (pickerType)
            {
                case PickerType.Date:
                    AddControlRow (datePicker, DefaultControlHt);
                    break;

                case PickerType.Time:
                    AddControlRow (timePicker, DefaultControlHt);
                    break;

                case PickerType.Duration:
                    AddControlRow (durationPicker, DefaultControlHt);
                    break;
            }
        }

        public override object GetObject ()
        {
            switch (pickerType)
            {
                case PickerType.Date:
                    return Date;

                case PickerType.Time:
                    return Time;

                case PickerType.Duration:
                    return Duration;
            }

            // Reached only when Type was never set.
            return null;
        }

        public override void SetPlaceholder (bool focused)
        {
            if(pickerType == PickerType.Duration)
            {
                durationPicker.SetPlaceholder (focused);
            }
        }

        public override bool HasValue ()
        {
            // Date and time always count as filled; a duration counts only once it holds a value.
            switch (pickerType)
            {
                case PickerType.Date:
                    return true;

                case PickerType.Time:
                    return true;

                case PickerType.Duration:
                    return Duration.HasValue;
            }

            return false;
        }

        public override bool IsValid ()
        {
            return IsValidValue;
        }

        void OnDateSelected (object sender, DateChangedEventArgs args)
        {
            // The local copy has to be kept in step, because GetObject returns Date and not the
            // picker's value.
            Date = args.NewDate;
            OnSelected ();
        }

        void OnTimeSelected ()
        {
            Time = timePicker.Time;
            OnSelected ();
        }

        void OnDurationSelected ()
        {
            // Choosing a duration makes the field valid; the value itself is read back from the
            // picker through Duration.
            IsValidValue = true;
            OnSelected ();
        }

        void OnFocused (object sender, FocusEventArgs args)
        {
            if (!IsDuration)
            {
                OnFocus ();
            }
        }

        void OnUnfocused (object sender, FocusEventArgs args)
        {

        }

        void OnSelected ()
        {
            // Passes false for a duration change and true for a date or time change.
            OnChange (!IsDuration);
        }
    }
}
