/*
 * Shows a modal text-entry dialog. It is built on one Syncfusion popup that is created on the
 * first call and reused afterwards. ShowEmail and ShowText only choose the field type, hint and
 * length limits. Show then fills the shared labels and text field and stores the callbacks in
 * static fields before showing the popup. While the user types, OnTextChanged enables OK only
 * while the field is valid, and OK or Cancel dismisses the popup and then runs the callback from
 * the latest Show. All state is static, so only one dialog exists, and a new Show replaces the
 * previous text, limits and callbacks.
 */
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Syncfusion.XForms.PopupLayout;
using System;
using Xamarin.Forms;
using LayoutOptions = Xamarin.Forms.LayoutOptions;
using TextAlignment = Xamarin.Forms.TextAlignment;

namespace TorvoVik.UI.Alert
{
    ///////////////////////////////////////
    //  textfield dialog box
    ///////////////////////////////////////

    public static class DXInputAlert
    {
        /// <summary>
        /// Created lazily by Show. Its null check decides whether Init still has to build the views
        /// below.
        /// </summary>
        private static SfPopupLayout popup;
        private static DXLabel headerLbl;
        private static DXLabel msgLbl;
        private static DXTextField textField;
        private static DXButton okBtn;
        private static DXButton cancelBtn;
        /// <summary>
        /// Replaced on each Show and read only when a button is tapped, so the callbacks from the
        /// most recent Show are the ones that run.
        /// </summary>
        private static Action<string> okAction;
        private static Action cancelAction;

        public static void ShowEmail(string title, string msg, string email, Action<string> action, Action cancel = null)
        {
            // An email field has no field title and accepts 5 to 320 characters.
            Show(FieldType.Email, HintType.Email, title, msg, null, email, 5, 320, action, cancel);
        }

        public static void ShowText(string title, string msg, string field, string text, Action<string> action, Action cancel = null)
        {
            // Plain text capitalises words, uses the required-range hint and accepts 1 to 64
            // characters.
            Show(FieldType.CapitalizeWords, HintType.RequiredRange, title, msg, field, text, 1, 64, action, cancel);
        }

        private static void Show(FieldType type, HintType hintType, string title, string msg, string field, string text, int min, int max, Action<string> action, Action cancel = null)
        {
            // Init must run after the popup exists. It configures popup.PopupView and assigns
            // headerLbl, msgLbl, textField and both buttons, which the lines below use.
            if (popup == null)
            {
                popup = new SfPopupLayout();
                Init();
            }

            headerLbl.Text = DXString.Get(title);
            msgLbl.Text = DXString.Get(msg);

            textField.SetTitle(field, false);
            textField.Text = text;
            textField.MinLength = min;
            textField.MaxLength = max;
            textField.Type = type;
            textField.Hint = hintType;
            textField.UpdateState(true);

            // Stored after the field is configured. The tap handlers read these fields only when a
            // button is pressed.
            okAction = action;
            cancelAction = cancel;

            popup.Show(false);
        }

        private static void Init()
        {
            var isIOS = DXDevice.IsIOS;

            popup.BackgroundColor = DXStyle.Light4;
            // StaysOpen keeps a tap outside the popup from closing it, so only the OK and Cancel
            // handlers dismiss it.
            popup.StaysOpen = true;

            PopupView view = popup.PopupView;
            view.ShowHeader = true;
            view.ShowFooter = true;
            view.ShowCloseButton = false;
            view.AnimationMode = AnimationMode.None;

            PopupStyle style = view.PopupStyle;
            style.CornerRadius = 4;
            style.BorderThickness = 0;

            var wd = DXDevice.IsTablet ? 360 : 340;
            
            ContentView headerView = new ContentView()
            {
                Padding = new Thickness(17, 0, 15, 0),
                BackgroundColor = DXStyle.Light4,
                WidthRequest = wd,
                HeightRequest = 55
            };

            headerLbl = new DXLabel()
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap,
                VerticalTextAlignment = TextAlignment.Center,
                Horizontal = LayoutOptions.Start,
                Vertical = LayoutOptions.Center
            };
            headerView.Content = headerLbl;
            // Each template returns the same prebuilt view, so the static label and field
            // references keep pointing at what is on screen and Show can update them in place.
            view.HeaderTemplate = new DataTemplate(() => headerView);

            DXStackLayout bodyLayout = new DXStackLayout()
            {
                Padding = new Thickness(17, 0, 17, 15),
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Spacing = isIOS ? 10 : 0,
                WidthRequest = wd,
                HeightRequest = 225
            };

            msgLbl = new DXLabel()
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 17,
                LineBreakMode = LineBreakMode.WordWrap
            };
            bodyLayout.Add(msgLbl);

            textField = new DXTextField()
            {
                IsRequired = true,
                Margin = DXUtils.Top(-10),
                TextChanged = OnTextChanged
            };
            textField.Init();
            bodyLayout.Add(textField);
            view.ContentTemplate = new DataTemplate(() => bodyLayout);

            DXGridLayout footerView = new DXGridLayout()
            {
                ColumnSpacing = 5,
                BackgroundColor = DXStyle.Light4
            };
            // The star column takes the spare width, which pushes both buttons to the right.
            // Cancel is right-aligned in column 0, OK sits in auto column 1, and a 5-unit gap
            // follows it.
            footerView.AddStarColumn();
            footerView.AddAutoColumn();
            footerView.AddFixedColumn(5);

            cancelBtn = new DXButton()
            {
                Resource = "alert.cancel",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = 80,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };
            okBtn = new DXButton()
            {
                Resource = "alert.ok",
                Type = DXButton.ButtonType.Positive,
                Horizontal = LayoutOptions.End,
                Vertical = LayoutOptions.Center
            };
            footerView.Add(cancelBtn, 0, 0);
            footerView.Add(okBtn, 1, 0);
            view.FooterTemplate = new DataTemplate(() => footerView);

            cancelBtn.ButtonTapped += OnCancelTapped;
            okBtn.ButtonTapped += OnOkTapped;
        }

        private static void OnCancelTapped()
        {
            // The popup is dismissed first, then the optional cancel callback runs.
            popup.Dismiss();
            cancelAction?.Invoke();
        }

        private static void OnOkTapped()
        {
            popup.Dismiss();
            // OK hands over the field's text as it is at tap time.
            okAction?.Invoke(textField.Text);
        }

        private static void OnTextChanged()
        {
            // OK stays disabled whenever the field fails IsValid under the type and length limits
            // Show set.
            okBtn.IsDisabled = !textField.IsValid();
        }
    }
}
