/*
 * Confirms a delete with its own lazily built popup, whose delete button stays disabled until the
 * user types the exact word DELETE into a text field. Show builds the popup on first use, fills in
 * the message for the item type, clears the field and disables the button, then stores the
 * callbacks and opens it. Each text change checks the field again, and a tap on either button
 * dismisses the popup before running that button's callback.
 */
using System;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace TorvoVik.UI.Alert
{
    public static class DXDeleteAlert
    {
        /// <summary>
        /// This popup is separate from DXAlert's, so the two alerts keep their own views and
        /// callbacks.
        /// </summary>
        private static SfPopupLayout popup;
        private static DXLabel headerLbl;
        private static DXLabel msgLbl;
        private static DXTextField textField;

        private static DXButton cancelBtn;
        private static DXButton deleteBtn;

        private static System.Action cancelAction;
        private static System.Action deleteAction;

        public static void Show(string typeStr, System.Action delete, System.Action cancel = null)
        {
            if (popup == null)
            {
                popup = new SfPopupLayout();
                Init();
            }
            
            // The message is "form.delete.msg" with typeStr inserted; the header text is fixed to
            // "form.delete" in Init.
            msgLbl.Text = DXString.Get("form.delete.msg", typeStr);
            // Every call starts from an empty field and a disabled button, so text typed in an
            // earlier dialog cannot leave delete enabled.
            textField.Text = null;
            textField.UpdateState(false);
            deleteBtn.IsDisabled = true;

            // Overwritten on each call. A null cancel means the cancel button only dismisses.
            deleteAction = delete;
            cancelAction = cancel;
            popup.Show(false);
        }

        private static void Init()
        {
            bool ios = DXDevice.IsIOS;
            
            popup.BackgroundColor = DXStyle.Light4;
            popup.StaysOpen = true;
            
            PopupView view = popup.PopupView;
            view.ShowHeader = true;
            view.ShowFooter = true;
            view.ShowCloseButton = false;
            view.AnimationMode = AnimationMode.None;

            PopupStyle style = view.PopupStyle;
            style.CornerRadius = 4;
            style.BorderThickness = 0;
            
            double width = DXDevice.IsTablet ? 360 : 340;

            ContentView headerView = new ContentView
            {
                Padding = new Thickness(17, 0, 15, 0),
                BackgroundColor = DXStyle.Light4,
                WidthRequest = width,
                HeightRequest = 55
            };
            
            headerLbl = new DXLabel
            {
                Resource = "form.delete",
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalTextAlignment = TextAlignment.Center,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            headerView.Content = headerLbl;
            view.HeaderTemplate = new DataTemplate(() => { return headerView; });

            // The body has a fixed height request of 225. iOS puts 10 between the message and the
            // field, other platforms none.
            DXStackLayout bodyLayout = new DXStackLayout
            {
                Padding = new Thickness(17, 0, 17, 15),
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Spacing = ios ? 10 : 0,
                WidthRequest = width,
                HeightRequest = 225
            };
            
            msgLbl = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 17,
                LineBreakMode = LineBreakMode.WordWrap
            };
            bodyLayout.Add(msgLbl);
            
            // The field takes up to 32 characters and is not marked required. Its -10 top margin
            // pulls it up under the message, and OnTextChanged is wired as its TextChanged
            // callback.
            textField = new DXTextField
            {
                IsRequired = false,
                Type = FieldType.None,
                MinLength = 0,
                MaxLength = 32,
                Margin = DXUtils.Top(-10),
                TextChanged = OnTextChanged
            };
            textField.Init();
            bodyLayout.Add(textField);
            
            view.ContentTemplate = new DataTemplate(() => { return bodyLayout; });
           
            // Unlike DXAlert, this footer is set once and never swapped. Delete sits at the end of
            // the stretching first column, and cancel sits in the auto column to its right.
            DXGridLayout footerView = new DXGridLayout
            {
                ColumnSpacing = 5,
                BackgroundColor = DXStyle.Light4
            };
            footerView.AddStarColumn();
            footerView.AddAutoColumn();
            footerView.AddFixedColumn(5);
            
            deleteBtn = new DXButton
            {
                Resource = "form.delete",
                Type = DXButton.ButtonType.Negative,
                ButtonWd = 80,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };
            footerView.Add(deleteBtn, 0, 0);
            
            cancelBtn = new DXButton
            {
                Resource = "alert.cancel",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = 80,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };
            footerView.Add(cancelBtn, 1, 0);
            
            view.FooterTemplate = new DataTemplate(() => { return footerView; });

            // Subscribed once only, because Init runs only while popup is null.
            deleteBtn.ButtonTapped += OnDeleteTapped;
            cancelBtn.ButtonTapped += OnCancelTapped;
        }

        private static void OnDeleteTapped()
        {
            // The popup is dismissed first, then the stored callback runs.
            popup.Dismiss();
            deleteAction?.Invoke();
        }

        private static void OnCancelTapped()
        {
            popup.Dismiss();
            cancelAction?.Invoke();
        }

        private static void OnTextChanged()
        {
            string s = textField.Text;
            // The comparison is ordinal and case-sensitive, so "delete" or "DELETE " keep the
            // button disabled. Null or empty text also disables it.
            deleteBtn.IsDisabled = string.IsNullOrEmpty(s) || !s.Equals("DELETE");
        }
        
    }
}
