/*
 * Shows app-wide modal alerts through one lazily built Syncfusion popup whose header, message and
 * two footers are created once and reused. Most public Show methods go through ShowRaw, which
 * builds the popup on first use, sets the text, stores the callbacks and resets the ok/cancel
 * footer's button defaults. ShowYesNo instead sets the same text itself and swaps in the yes/no
 * footer. The caller then adjusts button visibility, resource and type, and opens the popup last.
 * A tap dismisses the popup and then runs the callback stored for that button.
 */
using System;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace TorvoVik.UI.Alert
{
    public static class DXAlert
    {
        /// <summary>
        /// One popup is shared by every alert. It is null until the first Show call, and only
        /// CreatePopup assigns it.
        /// </summary>
        private static SfPopupLayout popup;
        /// <summary>
        /// The labels are created in Init and reused, so each alert only changes their Text.
        /// </summary>
        private static DXLabel headerLbl;
        private static DXLabel msgLbl;
        /// <summary>
        /// There are two prebuilt footers, and ShowRaw and ShowYesNo pick one by replacing the
        /// popup's FooterTemplate.
        /// </summary>
        private static DXGridLayout okCancelFooter;
        private static DXGridLayout yesNoFooter;

        private static DXButton cancelBtn;
        private static DXButton actionBtn;
        private static DXButton yesBtn;
        private static DXButton noBtn;

        /// <summary>
        /// These hold the callbacks of the most recent alert only. Each Show call overwrites them,
        /// even with null, and the tap handlers invoke whatever is stored at tap time.
        /// </summary>
        private static System.Action cancelAction;
        private static System.Action okAction;
        private static System.Action yesAction;
        private static System.Action noAction;

        /// <summary>
        /// Builds every view once. It reads popup straight away, so it may only run after popup has
        /// been assigned, as CreatePopup does.
        /// </summary>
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

            // Tablets get a 360-wide alert and phones 340. The same width goes to the header and
            // body so their edges line up.
            double width = DXDevice.IsTablet ? 360 : 340;

            DXContent headerView = new DXContent()
            {
                Padding = new Thickness(17, 0, 15, 0),
                BackgroundColor = DXStyle.Light4,
                WidthRequest = width,
                HeightRequest = 55
            };
            
            headerLbl = new DXLabel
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
            // The template returns the same headerView instance each time rather than a new view.
            // That keeps headerLbl the label on screen, so setting its Text changes the shown
            // alert.
            view.HeaderTemplate = new DataTemplate(() => { return headerView; });

            // The body has a fixed height request whatever the message length: 200 on iOS and 225
            // elsewhere.
            DXContent contentView = new DXContent()
            {
                Padding = new Thickness(17, 0, 15, 15),
                BackgroundColor = DXStyle.Light4,
                WidthRequest = width,
                HeightRequest = ios ? 200 : 225
            };
            
            msgLbl = new DXLabel
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 17,
                LineBreakMode = LineBreakMode.WordWrap
            };
            contentView.Content = msgLbl;
            view.ContentTemplate = new DataTemplate(() => { return contentView; });
           
            okCancelFooter = new DXGridLayout
            {
                ColumnSpacing = 5,
                BackgroundColor = DXStyle.Light4
            };
            // The columns are star, auto and a fixed 5. Cancel sits at the end of the stretching
            // first column, the action button sits in the auto-width second, and the 5-wide third
            // leaves a right margin.
            okCancelFooter.AddStarColumn();
            okCancelFooter.AddAutoColumn();
            okCancelFooter.AddFixedColumn(5);
            
            cancelBtn = new DXButton
            {
                Resource = "alert.cancel",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            // No Resource or Type is set here, because every ok/cancel caller sets them after
            // ShowRaw.
            actionBtn = new DXButton
            {
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            okCancelFooter.Add(cancelBtn, 0, 0);
            okCancelFooter.Add(actionBtn, 1, 0);

            // Handlers are attached here only, since Init runs once and the buttons are never
            // rebuilt; later alerts reuse these subscriptions.
            cancelBtn.ButtonTapped += OnCancelTapped;
            actionBtn.ButtonTapped += OnActionTapped;

            yesNoFooter = new DXGridLayout
            {
                ColumnSpacing = 5,
                BackgroundColor = DXStyle.Light4
            };
            // Same column layout as okCancelFooter, with no in the first column and yes in the
            // second.
            yesNoFooter.AddStarColumn();
            yesNoFooter.AddAutoColumn();
            yesNoFooter.AddFixedColumn(5);
            
            noBtn = new DXButton
            {
                Resource = "alert.no",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            yesBtn = new DXButton
            {
                Resource = "alert.yes",
                Type = DXButton.ButtonType.Positive,
                ButtonWd = 80,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            
            yesNoFooter.Add(noBtn, 0, 0);
            yesNoFooter.Add(yesBtn, 1, 0);

            noBtn.ButtonTapped += OnNoTapped;
            yesBtn.ButtonTapped += OnYesTapped;
        }

        private static void CreatePopup()
        {
            // Repeated calls return early, so Init and its event subscriptions run only once.
            if (popup != null) return;
            popup = new SfPopupLayout();
            Init();
        }

        public static void Dismiss()
        {
            // Does nothing if no alert has been shown yet, because popup is still null then.
            popup?.Dismiss();
        }

        // Ok

        public static void ShowOk(string title, string msg, System.Action action = null)
        {
            // Show resolves title and msg as resource keys, and it creates the popup before
            // cancelBtn is touched below.
            Show(title, msg, action);
            cancelBtn.IsVisible = false;
            actionBtn.Resource = "alert.ok";
            actionBtn.Type = DXButton.ButtonType.Positive;
            // The popup opens last, so the button changes are already applied when it appears.
            popup.Show(false);
        }

        /// <summary>
        /// The overloads with inserts resolve the keys here and pass finished text to ShowOkRaw,
        /// which does not look anything up again.
        /// </summary>
        public static void ShowOk(string title, string msg, string msgInsert, System.Action action = null)
        {
            ShowOkRaw(DXString.Get(title), DXString.Get(msg, msgInsert), action);
        }

        public static void ShowOk(string title, string msg, string msgInsert, string msgInsert2, System.Action action = null)
        {
            ShowOkRaw(DXString.Get(title), DXString.Get(msg, msgInsert, msgInsert2), action);
        }
        
        /// <summary>
        /// Takes text that is already resolved; otherwise it matches the first ShowOk.
        /// </summary>
        public static void ShowOkRaw(string title, string msg, System.Action action = null)
        {
            ShowRaw(title, msg, action);
            cancelBtn.IsVisible = false;
            actionBtn.Resource = "alert.ok";
            actionBtn.Type = DXButton.ButtonType.Positive;

            popup.Show(false);
        }
        
        public static void ShowNeutral(string title, string msg, System.Action action = null)
        {
            // The null insert is passed on to DXString.Get(msg, msgInsert) in the other overload.
            ShowNeutral(title, msg, null, action);
        }

        public static void ShowNeutral(string title, string msg, string msgInsert, System.Action action = null)
        {
            string t = DXString.Get(title);
            string m = DXString.Get(msg, msgInsert);
            ShowRaw(t, m, action);
            cancelBtn.IsVisible = false;
            actionBtn.Resource = "alert.ok";
            // Same as ShowOkRaw except that the ok button uses the Neutral look instead of
            // Positive.
            actionBtn.Type = DXButton.ButtonType.Neutral;
            popup.Show(false);
        }

        public static void ShowNetworkError(string msg, System.Action action = null)
        {
            ShowNetworkError(msg, null, action);
        }

        public static void ShowNetworkError(string msg, string msgInsert, System.Action action = null)
        {
            // The message is built in two levels. Msg with its insert is resolved first, and that
            // text becomes the insert of the "net.err.base" message, shown under the "net.err.req"
            // title.
            string s = DXString.Get(msg, msgInsert);
            ShowNeutral("net.err.req", "net.err.base", s, action);
        }

        // Error

        public static void ShowError(string msg, System.Action action = null)
        {
            ShowError(null, msg, null, null, null, action);
        }

        public static void ShowError(string titleInsert, string msg, System.Action action)
        {
            ShowError(titleInsert, msg, null, null, null, action);
        }

        public static void ShowError(string titleInsert, string msg, string msgInsert, System.Action action)
        {
            ShowError(titleInsert, msg, msgInsert, null, null, action);
        }

        /// <summary>
        /// Two-string calls such as ShowError("a", "b") bind to this overload, because the
        /// three-parameter one has no default for action. The first string is then read as
        /// titleInsert.
        /// </summary>
        public static void ShowError(string titleInsert, string msg, string msgInsert = null, string msgInsert2 = null, int? code = null, System.Action action = null)
        {
            // With no titleInsert the title is the plain "alert.error" text. Otherwise titleInsert
            // is resolved on its own and inserted into "alert.error.prefix".
            string t = titleInsert == null ? DXString.Get("alert.error") : DXString.Get("alert.error.prefix", DXString.Get(titleInsert));
            string m = DXString.Get(msg, msgInsert, msgInsert2);
            if (code.HasValue)
            {
                // The code is appended after resolving, so it never passes through DXString: a msg
                // text "Failed" with code 7 becomes "Failed (7)".
                m += string.Format(" ({0})", code);
            }

            ShowRaw(t, m, action);
            cancelBtn.IsVisible = false;
            actionBtn.Resource = "alert.ok";
            actionBtn.Type = DXButton.ButtonType.Neutral;
            popup.Show(false);
        }

        /// <summary>
        /// Same as ShowError with no inserts plus a code, and with no callback.
        /// </summary>
        public static void ShowErrorCode(string titleInsert, string msg, int code)
        {
            ShowErrorCode(titleInsert, msg, code, null);
        }

        public static void ShowErrorCode(string titleInsert, string msg, int code, System.Action action)
        {
            ShowError(titleInsert, msg, null, null, code, action);
        }

        // Ok/Cancel

        public static void ShowOkCancel(string title, string msg, 
            System.Action action, System.Action cancel = null)
        {
            ShowOkCancel(title, msg, null, action, cancel);
        }

        public static void ShowOkCancel(string title, string msg, string msgInsert,
            System.Action action, System.Action cancel = null)
        {
            string t = DXString.Get(title);
            // Unlike ShowNeutral, a null msgInsert uses the one-argument DXString.Get instead of
            // passing null as an insert.
            string m = msgInsert == null ? DXString.Get(msg) : DXString.Get(msg, msgInsert);
            ShowRaw(t, m, action, cancel);
            // Visibility is set to true here because the ShowOk, ShowNeutral and ShowError paths
            // hide the cancel button, and ShowRaw does not reset it.
            cancelBtn.IsVisible = true;
            actionBtn.Resource = "alert.ok";
            actionBtn.Type = DXButton.ButtonType.Positive;
            popup.Show(false);
        }

        // Positive/Cancel

        public static void ShowPositiveCancel(string title, string msg, string create,
            System.Action action, System.Action cancel = null)
        {
            // Title and msg are resolved, but create is assigned to actionBtn.Resource just as
            // fixed keys like "alert.ok" are. It is therefore passed as a key, not as display
            // text.
            ShowRawPositiveCancel(DXString.Get(title), DXString.Get(msg), create, action, cancel);
        }

        public static void ShowRawPositiveCancel(string title, string msg, string create, 
            System.Action action, System.Action cancel = null)
        {
            ShowRaw(title, msg, action, cancel);
            cancelBtn.IsVisible = true;
            actionBtn.Resource = create;
            actionBtn.Type = DXButton.ButtonType.Positive;
            // Width is set here, and the negative variants set 86; ShowRaw puts back the default.
            actionBtn.ButtonWd = 80;
            popup.Show(false);
        }
        
        // Negative/Cancel

        public static void ShowNegativeCancel(string title, string msg, string destroy, System.Action action)
        {
            // This overload always leaves cancel null, so tapping cancel only dismisses the popup.
            ShowRawNegativeCancel(DXString.Get(title), DXString.Get(msg), destroy, action, null);
        }

        public static void ShowRawNegativeCancel(string title, string msg, string destroy, System.Action action, System.Action cancel = null)
        {
            ShowRaw(title, msg, action, cancel);
            cancelBtn.IsVisible = true;
            actionBtn.Resource = destroy;
            actionBtn.Type = DXButton.ButtonType.Negative;
            actionBtn.ButtonWd = 86;
            popup.Show(false);
        }
        
        /// <summary>
        /// In this variant the title also takes an insert; title and titleInsert go to DXString.Get
        /// together.
        /// </summary>
        public static void ShowNegativeCancel(string title, string titleInsert, string msg, string msgInsert, string destroy, System.Action action, System.Action cancel = null)
        {
            string t = DXString.Get(title, titleInsert);
            string m = DXString.Get(msg, msgInsert);
            ShowRaw(t, m, action, cancel);

            cancelBtn.IsVisible = true;
            actionBtn.Resource = destroy;
            actionBtn.Type = DXButton.ButtonType.Negative;
            actionBtn.ButtonWd = 86;
            popup.Show(false);
        }

        // Negative/Neutral

        public static void ShowDestroy(string title, string msg, 
            string destroy, string action, System.Action destroyAction, System.Action actionAction)
        {
            // Here the destructive option sits on the cancel button: destroyAction runs on
            // cancelBtn and actionAction on actionBtn. ShowRaw puts back the cancel look for
            // later alerts.
            string t = DXString.Get(title);
            string m = DXString.Get(msg);
            ShowRaw(t, m, actionAction, destroyAction);
            cancelBtn.Resource = destroy;
            cancelBtn.Type = DXButton.ButtonType.Negative;
            cancelBtn.ButtonWd = 86;
            cancelBtn.IsVisible = true;
            actionBtn.Resource = action;
            actionBtn.Type = DXButton.ButtonType.Neutral;
            popup.Show(false);
        }
        
        // Cancel

        public static void ShowCancel(string title, string msg, System.Action cancel = null)
        {
            // actionBtn is hidden for this alert only; ShowRaw shows it again for the next.
            Show(title, msg, null, cancel);
            cancelBtn.IsVisible = true;
            actionBtn.IsVisible = false;
            popup.Show(false);
        }

        /// <summary>
        /// Resolves title and msg as resource keys without inserts before handing them to ShowRaw.
        /// </summary>
        private static void Show(string title, string msg, System.Action action, System.Action cancel = null)
        {
            ShowRaw(DXString.Get(title), DXString.Get(msg), action, cancel);
        }

        /// <summary>
        /// Every okCancel path goes through here; it creates the popup lazily, so button fields are
        /// ready when the caller changes them after this returns, and puts back the buttons' shared
        /// defaults that earlier alerts changed.
        /// </summary>
        private static void ShowRaw(string title, string msg, System.Action action, System.Action cancel = null)
        {
            CreatePopup();
            headerLbl.Text = title;
            msgLbl.Text = msg;

            okAction = action;
            cancelAction = cancel;
            cancelBtn.Resource = "alert.cancel";
            cancelBtn.Type = DXButton.ButtonType.Neutral;
            cancelBtn.ButtonWd = 80;
            actionBtn.IsVisible = true;
            actionBtn.ButtonWd = DXButton.DefaultWd;
            // Replacing the template on every call brings back the ok/cancel footer after a
            // ShowYesNo alert has swapped in yesNoFooter.
            popup.PopupView.FooterTemplate = new DataTemplate(() => okCancelFooter);
        }
        
        // Yes/No

        public static void ShowYesNo(string title, string msg, System.Action yes, System.Action no)
        {
            // Skips ShowRaw, so okAction, cancelAction and the ok/cancel button settings keep what
            // the last such alert left. Only the footer, the text and the yes/no callbacks change.
            CreatePopup();
            headerLbl.Text = DXString.Get(title);
            msgLbl.Text = DXString.Get(msg);

            yesAction = yes;
            noAction = no;
            popup.PopupView.FooterTemplate = new DataTemplate(() => yesNoFooter);
            popup.Show(false);
        }

        private static void OnCancelTapped()
        {
            // The popup is dismissed before the callback runs, so a callback that opens another
            // alert on the same shared popup does not have that new alert closed right after.
            popup.Dismiss();
            cancelAction?.Invoke();
        }

        private static void OnActionTapped()
        {
            popup.Dismiss();
            okAction?.Invoke();
        }
        
        private static void OnNoTapped()
        {
            popup.Dismiss();
            noAction?.Invoke();
        }

        private static void OnYesTapped()
        {
            popup.Dismiss();
            yesAction?.Invoke();
        }
    }
}
