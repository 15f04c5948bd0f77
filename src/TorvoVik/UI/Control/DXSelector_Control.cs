/*
 * Base combo box styling used by DXSelector: a fixed 36-unit height, Roboto text without a border,
 * a Font Awesome glyph as the drop-down button, and DXStyle colours for the field and the
 * drop-down list.
 */
using TorvoVik.Utils;
using Syncfusion.XForms.ComboBox;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    public class DXSelector_Control : SfComboBox
    {
        public DXSelector_Control()
        {
            var isIos = DXDevice.IsIOS;
            var dropDownBtnSettings = new DropDownButtonSettings()
            {
                FontFamily = DXLabel.FontAwesome_Solid,
                FontIcon = "\uF0D7",
                FontSize = 20.0,
                FontColor = DXStyle.Dark4
            };
            HeightRequest = 36;
            // iOS gets no left margin and no item padding; other platforms get a 3-unit left
            // margin and items padded 10 on the left and 5 at the bottom.
            Margin = new Thickness(isIos ? 0 : 3, 0, 0, 0);
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.Center;
            // Not editable, so the user can only pick from the list and never types free text;
            // one item at a time, so SelectedItem is that item.
            IsEditableMode = false;
            MultiSelectMode = MultiSelectMode.None;
            ShowClearButton = false;
            ShowBorder = false;
            ItemPadding = isIos ? new Thickness(0) : new Thickness(10, 0, 0, 5);
            TextColor = DXStyle.Dark1;
            TextSize = 17.0;
            FontFamily = "Roboto";
            FontAttributes = FontAttributes.None;
            BorderColor = DXStyle.Dark4;
            WatermarkColor = DXStyle.Dark4;
            SuggestionBoxPlacement = SuggestionBoxPlacement.Bottom;
            DropDownTextSize = 17.0;
            DropDownTextColor = DXStyle.Dark1;
            DropDownItemFontFamily = "Roboto";
            DropDownItemFontAttributes = FontAttributes.None;
            DropDownCornerRadius = 4.0;
            DropDownBackgroundColor = DXStyle.Light4;
            MaximumDropDownHeight = 350;
            SelectedDropDownItemColor = DXStyle.Light1;
            DropDownButtonSettings = dropDownBtnSettings;
        }
    }
}
