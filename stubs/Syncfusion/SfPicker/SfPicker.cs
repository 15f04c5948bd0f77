// Stand-in for Syncfusion.SfPicker.XForms (SfPicker): one column per item list, each showing its chosen item; `pick HEADER ITEM` chooses in a column.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.SfPicker.XForms
{
    public enum PickerMode
    {
        Default = 0
    }

    public class SfPicker : ContentView
    {
        readonly Grid grid = new Grid { ColumnSpacing = 0 };
        readonly List<SfPickColumn> columns = new List<SfPickColumn>();
        object itemsSource;
        object selectedItem;
        bool showColumnHeader;
        bool multiColumn;

        public SfPicker()
        {
            Content = grid;
        }

        /// <summary>A list of items (one column), or a list of such lists (a column each).</summary>
        public object ItemsSource
        {
            get => itemsSource;
            set
            {
                itemsSource = value;
                Build();
            }
        }

        /// <summary>The chosen item; with several columns, a collection of each column's chosen item.</summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                selectedItem = value;
                var values = multiColumn ? (value as IEnumerable)?.Cast<object>().ToList() : new List<object> { value };
                for (int i = 0; i < columns.Count; i++)
                {
                    columns[i].Show(values != null && i < values.Count ? columns[i].IndexOf(values[i]) : -1);
                }
            }
        }

        public ObservableCollection<string> ColumnHeaderText { get; set; }
        public bool ShowColumnHeader
        {
            get => showColumnHeader;
            set
            {
                showColumnHeader = value;
                columns.ForEach(c => c.ShowHeader = value);
            }
        }

        public PickerMode PickerMode { get; set; }
        public double PickerWidth { get => WidthRequest; set => WidthRequest = value; }
        public double PickerHeight { get => HeightRequest; set => HeightRequest = value; }
        /// <summary>
        /// These and the style settings below are only stored and change nothing shown, whereas
        /// Syncfusion's picker uses them for its header, footer, looping and item and column header
        /// look.
        /// </summary>
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public bool EnableLooping { get; set; }
        public Color SelectedItemTextColor { get; set; }
        public string SelectedItemFontFamily { get; set; }
        public FontAttributes SelectedItemFontAttribute { get; set; }
        public double SelectedItemFontSize { get; set; }
        public Color UnSelectedItemTextColor { get; set; }
        public string UnSelectedItemFontFamily { get; set; }
        public FontAttributes UnSelectedItemFontAttribute { get; set; }
        public double UnSelectedItemFontSize { get; set; }
        public Color ColumnHeaderBackgroundColor { get; set; }
        public Color ColumnHeaderTextColor { get; set; }
        public double ColumnHeaderFontSize { get; set; }
        public string ColumnHeaderFontFamily { get; set; }

        void Build()
        {
            columns.Clear();
            grid.Children.Clear();
            grid.ColumnDefinitions.Clear();
            var items = (itemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();
            multiColumn = items.Count > 0 && items.All(i => i is IEnumerable && !(i is string));
            var lists = multiColumn ? items.Select(i => ((IEnumerable)i).Cast<object>()).ToList() : new List<IEnumerable<object>> { items };
            for (int i = 0; i < lists.Count; i++)
            {
                var title = ColumnHeaderText != null && i < ColumnHeaderText.Count ? ColumnHeaderText[i] : null;
                var column = new SfPickColumn(title, lists[i], v => v?.ToString(), index => OnPicked()) { ShowHeader = showColumnHeader };
                column.Show(lists[i].Any() ? 0 : -1);
                columns.Add(column);
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                grid.Children.Add(column, i, 0);
            }
            OnPicked();
        }

        /// <summary>
        /// A pick only updates the stored selection and raises no event, while Syncfusion's picker
        /// raises SelectionChanged for it.
        /// </summary>
        void OnPicked()
        {
            selectedItem = multiColumn ? new ObservableCollection<object>(columns.Select(c => c.Value)) : columns.FirstOrDefault()?.Value;
        }
    }
}
