// Stand-in for Syncfusion.XForms.ComboBox (SfComboBox): shows the selected item's text (or the watermark); `pick WATERMARK ITEM` chooses as the drop-down would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.XForms.ComboBox
{
    public enum MultiSelectMode
    {
        None = 0,
        Token = 1,
        Delimiter = 2
    }

    public enum SuggestionBoxPlacement
    {
        Bottom = 0
    }

    public class SelectionChangedEventArgs : EventArgs
    {
    }

    public class DropDownButtonSettings
    {
        public string FontFamily { get; set; }
        public string FontIcon { get; set; }
        public double FontSize { get; set; }
        public Color FontColor { get; set; }
    }

    public class SfComboBox : ContentView, IPickTarget
    {
        readonly Label text = new Label { VerticalTextAlignment = TextAlignment.Center };
        object selectedItem;
        string watermark;
        Color textColor = Color.Default;
        Color watermarkColor = Color.Default;

        public SfComboBox()
        {
            Content = text;
        }

        public IEnumerable DataSource { get; set; }

        public string DisplayMemberPath { get; set; }

        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (ReferenceEquals(selectedItem, value))
                {
                    return;
                }
                selectedItem = value;
                Update();
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
            }
        }

        public string Watermark
        {
            get => watermark;
            set
            {
                watermark = value;
                Update();
            }
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
        public event EventHandler DropDownOpen;
        public event EventHandler DropDownClosed;

        public void Clear()
        {
            SelectedItem = null;
        }

        public Color TextColor { get => textColor; set { textColor = value; Update(); } }
        public Color WatermarkColor { get => watermarkColor; set { watermarkColor = value; Update(); } }
        public double TextSize { get => text.FontSize; set => text.FontSize = value; }
        public string FontFamily { get => text.FontFamily; set => text.FontFamily = value; }
        public FontAttributes FontAttributes { get => text.FontAttributes; set => text.FontAttributes = value; }
        /// <summary>
        /// From IsEditableMode down, these settings are only stored. This stub has no editor, clear
        /// button, border or drop-down list to apply them to, while Syncfusion's combo box has all
        /// of these.
        /// </summary>
        public bool IsEditableMode { get; set; }
        public MultiSelectMode MultiSelectMode { get; set; }
        public bool ShowClearButton { get; set; }
        public bool ShowBorder { get; set; }
        public Thickness ItemPadding { get; set; }
        public Color BorderColor { get; set; }
        public SuggestionBoxPlacement SuggestionBoxPlacement { get; set; }
        public double DropDownTextSize { get; set; }
        public Color DropDownTextColor { get; set; }
        public string DropDownItemFontFamily { get; set; }
        public FontAttributes DropDownItemFontAttributes { get; set; }
        public double DropDownCornerRadius { get; set; }
        public Color DropDownBackgroundColor { get; set; }
        public double MaximumDropDownHeight { get; set; }
        public Color SelectedDropDownItemColor { get; set; }
        public DropDownButtonSettings DropDownButtonSettings { get; set; }

        string IPickTarget.Hint => Watermark;

        IList<string> IPickTarget.Items => Source().Select(Display).ToList();

        /// <summary>As a user would: the drop-down opens, the item is chosen, the drop-down closes.</summary>
        void IPickTarget.Pick(int index)
        {
            // No drop-down ever appears in this stub; only its open and close events are raised
            // around the choice.
            DropDownOpen?.Invoke(this, EventArgs.Empty);
            // In a multi-select mode the selection is a collection of the chosen items
            SelectedItem = MultiSelectMode == MultiSelectMode.None ? Source()[index] : new List<object> { Source()[index] };
            DropDownClosed?.Invoke(this, EventArgs.Empty);
        }

        List<object> Source() => DataSource?.Cast<object>().ToList() ?? new List<object>();

        string Display(object item) => SfViews.Property(item, DisplayMemberPath)?.ToString();

        void Update()
        {
            bool none = selectedItem == null;
            text.Text = none ? watermark : Display(selectedItem);
            text.TextColor = none ? watermarkColor : textColor;
        }
    }
}
