/*
 * Drop-down picker that holds either key/value list items or model objects and reports a user's
 * pick through Selected. LoadItems fills it from a list or lookup key and shows Value; LoadObjects
 * fills it from models sorted and shown by ObjectName. Both disable the control when given
 * nothing. A user selection unhooks OnSelectionChanged and raises Selected after the tap delay,
 * and closing the drop-down hooks the handler back, so later changes before the close are not
 * reported. SelectKey and SelectObject set the selection from code with the handler unhooked, so
 * Selected is not raised.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Control.Button;
using TorvoVik.Utils;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    public class DXSelector : DXSelector_Control
    {
        public Action<object> Selected { get; set; }

        public const double DisabledOpacity = 0.45;

        public LayoutOptions Horizontal { set => HorizontalOptions = value; }
        public LayoutOptions Vertical { set => VerticalOptions = value; }

        private ObservableCollection<DXListItem> items;
        public bool HasItems => items != null && items.Count > 0;

        private ObservableCollection<DXModel> objects;
        public bool HasObjects => objects != null && objects.Count > 0;

        public string SelectedKey
        {
            get { return GetSelectedKey(); }
            set { SelectKey(value); }
        }

        public DXSelector()
        {
            DisplayMemberPath = "Value";
            SelectionChanged += OnSelectionChanged;
            DropDownClosed += OnDropdownClosed;
        }

        public void SetDisabled(bool disabled)
        {
            IsEnabled = !disabled;
            Opacity = disabled ? DisabledOpacity : 1.0;
        }

        public void LoadItems(string baseKey, bool sort = false)
        {
            LoadItems(DXString.GetLookupList(baseKey), sort);
        }

        /// <summary>
        /// A null list disables the control and returns without touching the current data source.
        /// </summary>
        public void LoadItems(List<DXListItem> list, bool sort = false)
        {
            if (list == null)
            {
                SetDisabled(true);
                return;
            }

            if (sort)
            {
                // Sorts by the displayed Value text.
                list = list.OrderBy(kv => kv.Value).ToList();
            }

            // The observable copy lets AddItem and RemoveItem change what the combo box shows. A
            // later successful load does not undo an earlier SetDisabled(true).
            items = new ObservableCollection<DXListItem>(list);
            DataSource = items;
        }

        public DXListItem GetSelectedItem()
        {
            // Returns null while no item list is loaded, as in object mode, instead of casting a
            // model to DXListItem.
            return HasItems ? (DXListItem)SelectedItem : null;
        }

        private string GetSelectedKey()
        {
            return GetSelectedItem()?.Key;
        }

        /// <summary>
        /// Unhooks the selection handler so a programmatic selection does not fire Selected; it is
        /// hooked again right after, so the user's next pick does.
        /// </summary>
        public void SelectKey(string key)
        {
            SelectionChanged -= OnSelectionChanged;

            if (key == null)
            {
                // Clearing only when something is selected leaves an already empty selector
                // untouched.
                if (SelectedItem != null)
                {
                    Clear();
                    SelectedItem = null;
                }
            }
            else
            {
                // An unknown key gets null from GetItem, which clears the selection; with
                // duplicate keys the first item wins.
                SelectedItem = GetItem(key);
            }

            SelectionChanged += OnSelectionChanged;
        }

        private DXListItem GetItem(string key)
        {
            foreach (DXListItem item in items)
            {
                if (item.Key == key)
                {
                    return item;
                }
            }

            return null;
        }

        public void AddItem(DXListItem item)
        {
            items.Add(item);
        }

        public void RemoveItem(DXListItem item)
        {
            items.Remove(item);
        }

        public void LoadObjects(IList<DXModel> list)
        {
            if (list == null || list.Count == 0)
            {
                SetDisabled(true);
                return;
            }

            // The models are sorted by ObjectName, and DisplayMemberPath switches from Value to
            // ObjectName so the combo box shows that property.
            objects = new ObservableCollection<DXModel>(list.OrderBy(m => m.ObjectName));
            DataSource = objects;
            DisplayMemberPath = "ObjectName";
        }

        public DXModel GetSelectedObject()
        {
            return HasObjects ? (DXModel)SelectedItem : null;
        }

        public void SelectObject(object value)
        {
            SelectionChanged -= OnSelectionChanged;
            if (value == null)
            {
                Clear();
                SelectedItem = null;
            }
            else
            {
                SelectedItem = value;
            }
            SelectionChanged += OnSelectionChanged;
        }

        private void OnSelectionChanged(object sender, EventArgs args)
        {
            // Unhooked at once so further changes before the drop-down closes are not reported;
            // OnDropdownClosed adds the handler back.
            SelectionChanged -= OnSelectionChanged;
            Device.StartTimer(DXButton.TapDelay, () =>
            {
                // SelectedItem is read when the timer fires after TapDelay, not when the event
                // arrived; returning false makes the timer run once.
                Selected?.Invoke(SelectedItem);
                return false;
            });
        }

        private void OnDropdownClosed(object sender, EventArgs args)
        {
            SelectionChanged += OnSelectionChanged;
        }
    }
}
