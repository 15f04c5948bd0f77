/*
 * Form field for choosing several entries from a checkbox list shown in a popup. The entry button
 * shows a summary of the checked entries, built from their keys or their values according to Mode.
 * One layout holding the list and an OK button is kept for the life of the field, and each tap
 * wraps it in a new popup. Checked state lives only in the checkbox list, so HasValue, IsValid and
 * GetObjectList all read from it. The summary is rebuilt when the popup closes and whenever a
 * selection is set from code.
 */
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;

namespace TorvoVik.UI.Form.Control
{
    public class DXMultiSelect : DXFormControl
    {
        readonly TorvoVik.UI.Control.Button.DXTextButton entryBtn;
        
        readonly TorvoVik.UI.Control.Checkbox.DXCheckboxList checkboxList;
        readonly TorvoVik.UI.Layout.DXGridLayout popupLayout;
        readonly TorvoVik.UI.Control.Button.DXButton popupBtn;

        TorvoVik.UI.Container.DXPopup popup;

        /// <summary>
        /// Write-only loaders that pass Items, a single string, and Objects, a model list, to the
        /// checkbox list.
        /// </summary>
        public string Items { set { checkboxList.LoadItems (value); } }
        public List<string> SelectedItems { set { SelectItems (value); } }

        public List<Data.Model.DXModel> Objects { set { checkboxList.LoadObjects (value); } }
        public List<string> SelectedObjects { get { return checkboxList.GetSelectedKeys (); } set { SelectObjects (value); } }

        public DisplayMode Mode { get; set; } = DisplayMode.Keys;

        /// <summary>
        /// The default of 0 sets no maximum: a required field then needs at least one selection.
        /// </summary>
        public int MaxSelections { get; set; } = 0;

        public DXMultiSelect () : base (false)
        {
            entryBtn = new TorvoVik.UI.Control.Button.DXTextButton
            {
                TextColor = DXStyle.Dark1,
                Font = TorvoVik.UI.Control.DXLabel.FontType.Roboto,
                Size = 17,
                HeightRequest = 36,
                IsSticky = true,
                ButtonTapped = OnEntryTapped
            };

            popupLayout = new TorvoVik.UI.Layout.DXGridLayout
            {
                BackgroundColor = DXStyle.Light2,
                Padding = new Thickness (0, 0, 0, 5),
                RowSpacing = 10,
                WidthRequest = 260,
                HeightRequest = 380
            };

            checkboxList = new TorvoVik.UI.Control.Checkbox.DXCheckboxList
            {
                BackgroundColor = DXStyle.Light4,
                Padding = new Thickness (20, 15, 20, 0),
                IsTriState = false
            };

            popupBtn = new TorvoVik.UI.Control.Button.DXButton
            {
                Resource = "alert.ok",
                Type = TorvoVik.UI.Control.Button.DXButton.ButtonType.Action,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnCompleted
            };

            // The list row takes what the fixed 40-unit button row leaves. With a 380-unit height
            // request, 5 units of bottom padding and 10 of row spacing, that is 380 - 5 - 10 - 40
            // = 325.
            popupLayout.AddStarRow ();
            popupLayout.AddFixedRow (40);
            popupLayout.Add (checkboxList, 0, 0);
            popupLayout.Add (popupBtn, 0, 1);
        }

        protected override void SetHintType (HintType type)
        {
            base.SetHintType (type);

            if (hintLbl.Text == null)
            {
                string str = null;

                switch (type)
                {
                    case HintType.RequiredMax:
                        str = Utils.DXString.Get ("form.hint.multi.max", Title, MaxSelections);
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

        void Show ()
        {
            // A new popup is built around the same layout each time, so checked boxes carry over
            // from one opening to the next.
            popup = new TorvoVik.UI.Container.DXPopup(Title, popupLayout)
            {
                PopupClosed = OnPopupClosed
            };

            popup.ShowFromView (this, Width * 0.25, popupLayout.Width * 0.5);
        }

        void UpdateText ()
        {
            entryBtn.Text = Mode == DisplayMode.Keys ? checkboxList.BuildKeyList () : checkboxList.BuildValueList ();
        }

        void SelectItems (List<string> keys)
        {
            checkboxList.SelectItems (keys);
            UpdateText ();
        }

        void SelectObjects (List<string> keys)
        {
            checkboxList.SelectObjects (keys);
            UpdateText ();
        }

        public override void Init ()
        {
            AddControlRow (entryBtn, DefaultControlHt);
        }

        public override object GetObject ()
        {
            // This control's value is a list, so callers read it through GetObjectList instead.
            throw new System.NotSupportedException ();
        }

        public override List<object> GetObjectList ()
        {
            // Selected keys are boxed into a new list whatever Mode the summary uses.
            return checkboxList.GetSelectedKeys ().Cast<object>().ToList ();
        }

        public override void SetPlaceholder (bool focused)
        {
            bool hasValue = HasValue ();

            if (focused)
            {
                // HasValue reads the checkbox count, not the button text, so the title written
                // here as a placeholder never counts as a selection.
                entryBtn.Text = hasValue ? entryBtn.Text : null;
                entryBtn.TextColor = DXStyle.Dark1;
            }
            else
            {
                if (!hasValue)
                {
                    entryBtn.Text = Title;
                    entryBtn.TextColor = DXStyle.Dark4;
                }
            }
        }

        public override bool HasValue ()
        {
            return checkboxList.SelectedCount () > 0;
        }

        public override bool IsValid ()
        {
            int count = checkboxList.SelectedCount ();

            // When the field is not required, every count passes, even one above MaxSelections.
            // When it is required and MaxSelections is 3, counts 1 to 3 pass while 0 and 4 fail.
            return !IsRequired || (count > 0 && (MaxSelections == 0 || count <= MaxSelections));
        }

        void OnEntryTapped (object data)
        {
            OnFocus ();
            Show ();
        }

        void OnCompleted ()
        {
            // The change and finish are reported before the popup is dismissed; OnPopupClosed
            // refreshes the summary text.
            OnChange (true);
            OnDone ();
            popup.Dismiss ();
        }

        void OnPopupClosed ()
        {
            // The summary is refreshed on the popup's close callback rather than in OnCompleted,
            // so it matches the checked boxes whenever PopupClosed is raised.
            UpdateText ();
        }

        public enum DisplayMode
        {
            Keys,
            Values
        }
    }
}
