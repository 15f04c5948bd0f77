/*
 * Wraps a drop-down selector as a form field that works in one of two modes: keyed lookup items,
 * or model objects. Each operation checks selector.HasItems or selector.HasObjects to decide which
 * kind of selection to read, set or clear. Opening the drop-down marks the change as user-driven
 * and focuses the field. A later selection change reports OnChange only if the user opened the
 * list and a value is now selected; it then calls OnDone, resets the flag and refreshes the clear
 * button. Init decides whether a clear button exists and adds the selector row before the clear
 * state is first synced.
 */
using System.Collections.Generic;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Control;
using TorvoVik.Utils;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;

namespace TorvoVik.UI.Form.Control
{
    // 
    // DXSelectorField.cs (custom implementation for TorvoVik Android)
    // A control for selectable inline fields
    //
    // Instance variables
    // - selector: DXSelector
    //
    // Class methods
    // - CustomItems (set): sets lookup table using key value pairs with an optional sorted setting
    // - Items (set): sets lookup table using lookup strings
    // - ItemList (set): sets lookup table using a DXListItem list
    // - SelectedItem (get, set): gets and sets an item (uses SelectKey) i.e. value
    // - Objects (set): sets list of objects
    //      + If object count = 0, disabled = true (cannot be selected)
    // - SelectedObject (get, set): gets and sets an object
    //
    //
    public class DXSelectorField : DXFormControl
    {
        protected readonly DXSelector selector;

        /// <summary>
        /// Set only by OnOpen and cleared after each selection change, so selections made through
        /// SelectKey or SelectObject with the list closed are not reported as edits.
        /// </summary>
        private bool userOpened = false;

        /// <summary>
        /// Reads Sorted at the moment of assignment, so Sorted must be set before CustomItems.
        /// </summary>
        public List<DXListItem> CustomItems { set => selector.LoadItems(value, Sorted); }
        public string Items { set => selector.LoadItems(value, false); }
        public string SelectedItem { get => selector.SelectedKey; set => selector.SelectKey(value); }
        public List<DXListItem> ItemList { set => selector.LoadItems(value, false); }
        public IList<DXModel> Objects { set => LoadObjects(value); }
        public DXModel SelectedObject { get => selector.GetSelectedObject(); set => selector.SelectObject(value); }
        public bool HideClear { get; set; }
        public bool Sorted { get; set; }

        public DXSelectorField()
            : base(false)
        {
            selector = new DXSelector { Margin = DXUtils.Left(LeftMargin) };

            selector.DropDownOpen += OnOpen;
            selector.DropDownClosed += OnClosed;
            selector.SelectionChanged += OnSelectionChanged;
        }

        public override void SetColor(Color color)
        {
            base.SetColor(color);

            selector.BackgroundColor = color;
        }

        /// <summary>
        /// In item mode, the field follows the argument. In object mode, it also stays disabled
        /// while no objects are loaded. The inner selector only ever receives the argument.
        /// </summary>
        public override void SetDisabled(bool disabled)
        {
            if (selector.HasItems)
            {
                base.SetDisabled(disabled);
            }
            else
            {
                base.SetDisabled(disabled || !selector.HasObjects);
            }

            selector.SetDisabled(disabled);
        }

        /// <summary>
        /// The default hide=false also makes a hidden field visible again.
        /// </summary>
        public void Clear(bool hide = false)
        {
            IsVisible = !hide;

            if (selector.HasItems)
            {
                selector.SelectKey(null);
            }
            else
            {
                selector.SelectObject(null);
            }
        }

        /// <summary>
        /// With a value selected, the right margin is reserved and the clear button is shown. With
        /// none, the margin drops to 0 and the button is hidden.
        /// </summary>
        private void UpdateClear()
        {
            if (HasClear)
            {
                bool hasValue = HasValue();

                selector.Margin = new Thickness(LeftMargin, 0, hasValue ? RightMargin : 0, 0);
                clearBtn.IsVisible = hasValue;
            }
        }

        public void AddItem(DXListItem item)
        {
            selector.AddItem(item);
        }

        public void RemoveItem(DXListItem item)
        {
            selector.RemoveItem(item);
        }

        public void RemoveItem(string baseKey, string key)
        {
            DXListItem item = DXString.GetLookupItem(baseKey, key);

            RemoveItem(item);
        }

        public override void Init()
        {
            // A clear button is offered only to optional, non-settings fields that do not set
            // HideClear.
            HasClear = !HideClear && !IsRequired && !IsSettings;
            AddControlRow(selector, DefaultControlHt, true);

            UpdateClear();
        }

        public override object GetObject()
        {
            bool useObjects = selector.HasObjects;

            object selected = selector.SelectedItem;

            // In object mode, the selected model itself is returned. In item mode, the
            // DXListItem's Key is returned. With nothing selected, the result is null.
            return selected != null ? useObjects ? selected : (selected as DXListItem).Key : null;
        }

        private void LoadObjects(IList<DXModel> objects)
        {
            // An empty list disables the field before loading. A non-empty list does not re-enable
            // it.
            if (objects.Count == 0)
            {
                SetDisabled(true);
            }

            selector.LoadObjects(objects);
        }

        public override void SetPlaceholder(bool focused)
        {
            // The Title shows only while the field is unfocused and empty. Otherwise, the
            // watermark is null on iOS and an empty string elsewhere.
            selector.Watermark = focused || HasValue() ? DXDevice.IsIOS ? null : string.Empty : Title;
        }

        public override bool HasValue()
        {
            return (selector.HasItems && selector.GetSelectedItem() != null) || (selector.HasObjects && selector.GetSelectedObject() != null);
        }

        public override bool IsValid()
        {
            // Hidden, disabled and optional fields always pass. A field that is visible, enabled
            // and required needs a selection in its current mode.
            return !IsVisible || !IsEnabled || !IsRequired || HasValue();
        }

        private void OnOpen(object sender, System.EventArgs args)
        {
            userOpened = true;

            OnFocus();
        }

        private void OnClosed(object sender, System.EventArgs args)
        {
            OnUnfocus();
        }

        private void OnSelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs args)
        {
            // A selection that leaves no value, such as a clear, is not reported here.
            if (userOpened && HasValue())
            {
                OnChange(true);
            }

            OnDone();

            userOpened = false;
            UpdateClear();
        }

        /// <summary>
        /// Deselects in whichever mode is active, reports a change even if nothing was selected,
        /// and on Android also drops focus.
        /// </summary>
        protected override void OnClearTapped()
        {
            base.OnClearTapped();

            if (selector.HasItems)
            {
                SelectedItem = null;
            }
            else if (selector.HasObjects)
            {
                SelectedObject = null;
            }

            OnChange(true);

            if (DXDevice.IsAndroid)
            {
                OnUnfocus();
            }
        }
    }
}
