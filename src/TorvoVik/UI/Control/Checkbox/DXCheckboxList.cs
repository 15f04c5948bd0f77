/*
 * Shows a scrollable, vertical list of checkboxes and reads back which ones are ticked. The list
 * is filled either from plain key/text pairs or from DXModel objects, which are kept as each
 * checkbox's Data. Each checkbox is held twice: in a dictionary keyed by its key, for lookups, and
 * in the stack layout, for display. AddCheckbox, RemoveItem and Clear change both together so they
 * stay in step. A checkbox whose IsChecked is null counts as selected in the counts and lists, but
 * not in IsSelected.
 */
using System;
using System.Collections.Generic;
using TorvoVik.Data;
using TorvoVik.Data.Model;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.Checkbox
{
    public class DXCheckboxList : Container.DXScroll
    {
        private readonly DXStackLayout layout;
        /// <summary>
        /// Keys must be unique, because the dictionary rejects a second entry with the same key.
        /// </summary>
        private readonly Dictionary<string, DXCheckbox> checkboxes;
        /// <summary>
        /// LoadItems sets this to false and LoadObjects sets it to true. BuildValueList uses it to
        /// choose between each checkbox's Text and its model's ObjectName.
        /// </summary>
        private bool hasObjects;

        /// <summary>
        /// Used as the layout spacing and again in GetViewHt, so the computed height matches the
        /// layout on every platform.
        /// </summary>
        private static readonly double Spacing = DXDevice.IsIOS ? 5 : 0;

        /// <summary>
        /// Each checkbox gets this delegate when AddCheckbox creates it, so assigning it later does
        /// not reach checkboxes already in the list.
        /// </summary>
        public Action ValueChanged { get; set; }

        /// <summary>
        /// Reaches only the checkboxes present now; checkboxes added afterwards are created without
        /// it.
        /// </summary>
        public bool SuppressEvent { set => Suppress(value); }

        public int Count => checkboxes.Count;

        /// <summary>
        /// Both properties hold when the list is empty, because 0 == Count == 0.
        /// </summary>
        public bool AllSelected => SelectedCount() == Count;

        public bool NoneSelected => SelectedCount() == 0;
        
        public bool IsTriState { get; set; }

        public DXCheckboxList()
        {
            BackgroundColor = DXStyle.Light4;
            Padding = 0;
            WidthRequest = 200;

            layout = new DXStackLayout
            {
                Padding = 0,
                Spacing = Spacing
            };
            Content = layout;

            checkboxes = new Dictionary<string, DXCheckbox>();
        }

        public DXCheckbox GetCheckbox(string key)
        {
            // Returns null for an unknown key, while SetColor, SetText and IsSelected index the
            // dictionary directly and throw KeyNotFoundException instead.
            return !checkboxes.ContainsKey(key) ? null : checkboxes[key];
        }

        public double GetViewHt()
        {
            int ct = checkboxes.Count;
            // Three checkboxes on iOS give 3 × DXCheckbox.ViewHt + 2 × 5, since there are gaps
            // only between neighbouring rows.
            return ct * DXCheckbox.ViewHt + (ct - 1) * Spacing;
        }

        public void SetColor(Color color)
        {
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                checkbox.SetColor(color, true);
            }
        }

        public void SetColor(string key, Color color)
        {
            checkboxes[key].SetColor(color, true);
        }

        public void SetText(string key, string text)
        {
            checkboxes[key].Text = text;
        }

        public void LoadItems(string key)
        {
            List<DXListItem> items = DXString.GetLookupList(key);
            LoadItems(items);
        }

        public void LoadItems(List<DXListItem> items)
        {
            // Cleared before loading so that BuildValueList reads Text rather than casting Data to
            // DXModel.
            hasObjects = false;

            Clear();

            foreach (DXListItem item in items)
            {
                // Null entries are skipped, so they never reach AddCheckbox.
                if (item == null)
                {
                    continue;
                }
                AddCheckbox(item.Key, item.Value);
            }
        }

        public void LoadObjects(IList<DXModel> objects)
        {
            hasObjects = true;

            Clear();

            foreach (DXModel o in objects)
            {
                // The model is stored as Data, which is how GetSelectedObjects and BuildValueList
                // get it back.
                AddCheckbox(o.UniqueId, o.ObjectName, o);
            }
        }

        public void AddCheckbox(string key, string text, object data = null)
        {
            // IsTriState and ValueChanged are copied from the list at creation time, and every
            // checkbox starts unchecked.
            var cbox = new DXCheckbox
            {
                Key = key,
                Text = text,
                Data = data,
                IsTriState = IsTriState,

                IsChecked = false,

                TextColor = DXStyle.Dark1,
                SelectedColor = DXStyle.Positive,

                ValueChanged = ValueChanged
            };

            // A duplicate key makes Dictionary.Add throw before the view is added, so the layout
            // never holds a checkbox the dictionary lacks.
            checkboxes.Add(key, cbox);
            layout.Add(cbox);
        }

        public void RemoveItem(string key)
        {
            if (checkboxes.ContainsKey(key))
            {
                // The view is removed first, while the dictionary can still supply it by key.
                layout.Remove(checkboxes[key]);
                checkboxes.Remove(key);
            }
        }

        private void Clear()
        {
            checkboxes.Clear();
            layout.Clear();
        }

        public bool IsSelected(string key)
        {
            bool? selected = checkboxes[key].IsChecked;
            // A null (indeterminate) state counts as not selected here.
            return selected.GetValueOrDefault() == true;
        }

        public int SelectedCount()
        {
            int count = 0;
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                bool? selected = checkbox.IsChecked;
                // Both true and null pass this test, so indeterminate checkboxes are counted as
                // selected.
                if (selected != false)
                {
                    count++;
                }
            }
            return count;
        }

        public List<string> GetSelectedKeys()
        {
            List<string> keys = new List<string>();
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                bool? selected = checkbox.IsChecked;
                if (selected != false)
                {
                    keys.Add(checkbox.Key);
                }
            }
            return keys;
        }

        public List<string> GetSelectedItems()
        {
            List<string> items = new List<string>();
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                bool? selected = checkbox.IsChecked;
                if (selected != false)
                {
                    items.Add(checkbox.Text);
                }
            }
            return items;
        }

        public List<object> GetSelectedObjects()
        {
            List<object> objects = new List<object>();
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                bool? selected = checkbox.IsChecked;
                // Checkboxes without Data are left out, so for a list filled by LoadItems the
                // result is empty.
                if (selected != false && checkbox.Data != null)
                {
                    objects.Add(checkbox.Data);
                }
            }
            return objects;
        }

        public void SelectAll(bool selected)
        {
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                checkbox.IsChecked = selected;
            }
        }

        public void SelectItem(string key)
        {
            if (checkboxes.ContainsKey(key))
            {
                checkboxes[key].IsChecked = true;
            }
        }

        public void SelectItems(IList<string> keys)
        {
            // Every box is cleared first, so the keys given become the whole selection. Unknown
            // keys are ignored, and null keys leaves nothing checked.
            SelectAll(false);

            if (keys != null)
            {
                foreach (string key in keys)
                {
                    if (checkboxes.ContainsKey(key))
                    {
                        checkboxes[key].IsChecked = true;
                    }
                }
            }
        }

        public void SelectObjects(IList<string> keys)
        {
            SelectItems(keys);
        }

        public string BuildKeyList()
        {
            var keys = GetSelectedKeys();
            var list = new List<string>(keys.Count);
            foreach (string key in keys)
            {
                // Keys are upper-cased before DXUtils.Delimit joins them, using the current
                // culture's ToUpper.
                list.Add(key.ToUpper());
            }
            return DXUtils.Delimit(list);
        }

        public string BuildValueList()
        {
            List<string> items;
            if (hasObjects)
            {
                items = new List<string>();
                // The foreach casts each Data to DXModel, which holds for lists filled by
                // LoadObjects.
                foreach (DXModel model in GetSelectedObjects())
                {
                    items.Add(model.ObjectName);
                }
            }
            else
            {
                items = GetSelectedItems();
            }
            return DXUtils.Delimit(items);
        }

        private void Suppress(bool suppress)
        {
            foreach (DXCheckbox checkbox in checkboxes.Values)
            {
                checkbox.SuppressEvent = suppress;
            }
        }
    }
}
