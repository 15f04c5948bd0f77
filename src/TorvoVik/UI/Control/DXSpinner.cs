/*
 * Provides one shared full-screen busy overlay with a circular indicator, an optional message and
 * an optional cancel button. The private constructor and Instance create it once, hidden. Start
 * shows it in indeterminate mode, StartProgress switches to determinate mode with a percentage
 * inside the ring, Update moves that percentage, and Stop hides it. Cancel only calls the stored
 * callback, so the caller decides when to call Stop.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using SkiaSharp;
using SkiaSharp.Extended.Svg;
using SkiaSharp.Views.Forms;
using Syncfusion.XForms.ProgressBar;
using System;
using Xamarin.Forms;

namespace TorvoVik.UI.Control
{
    ///////////////////////////////////////
    //  spinner
    ///////////////////////////////////////

    public class DXSpinner : DXAbsoluteLayout
    {
        private readonly DXOverlay overlay;
        private readonly DXStackLayout layout;
        private readonly DXLabel msgLbl;
        private readonly DXLabel percentLbl;
        private readonly DXButton cancelBtn;
        /// <summary>
        /// Set only by the Start overloads that take a callback. Stop does not clear it, but later
        /// Start calls without a callback hide the button that would invoke it.
        /// </summary>
        private Action cancelCallback;

        private readonly SfCircularProgressBar spinner;

        ///////////////////////////////////////
        //  constructor
        ///////////////////////////////////////

        private static DXSpinner instance;

        private DXSpinner()
        {
            overlay = new DXOverlay();
            SetFullBounds(overlay);
            Add(overlay);

            layout = new DXStackLayout()
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 5,
                Horizontal = LayoutOptions.CenterAndExpand,
                Vertical = LayoutOptions.CenterAndExpand
            };

            var spinnerWd = DXDevice.IsTablet ? 80 : 65;

            // The animation duration starts at 0, is set to 1000 while Start shows the spinner,
            // and goes back to 0 in Stop.
            spinner = new SfCircularProgressBar()
            {
                ShowProgressValue = false,
                ProgressColor = DXStyle.Negative,
                TrackColor = DXUtils.ColorWithAlpha(DXStyle.Negative, 0.5),
                TrackInnerRadius = 0.6,
                TrackOuterRadius = 0.75,
                IndicatorInnerRadius = 0.6,
                IndicatorOuterRadius = 0.75,
                IndeterminateEasingEffect = IndeterminateEasingEffects.CubicOut,
                IndeterminateAnimationDuration = 0,

                HeightRequest = spinnerWd,
                WidthRequest = spinnerWd,
                HorizontalOptions = LayoutOptions.Center,
            };
            layout.Add(spinner);

            msgLbl = new DXLabel()
            {
                TextColor = DXStyle.Light4,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 17,
                LineBreakMode = LineBreakMode.NoWrap,
                Horizontal = LayoutOptions.CenterAndExpand,
            };
            layout.Add(msgLbl);

            // Not added to the layout here. StartProgress puts it inside the ring as the spinner's
            // content, and Start removes it again.
            percentLbl = new DXLabel()
            {
                Text = "0%",
                TextColor = DXStyle.Light4,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 12,
                WidthRequest = spinnerWd,
                HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Center,

                Horizontal = LayoutOptions.CenterAndExpand,
                Vertical = LayoutOptions.CenterAndExpand,
            };

            cancelBtn = new DXButton()
            {
                Resource = "alert.cancel",
                Type = DXButton.ButtonType.Neutral,
                ButtonWd = 80,
                Margin = new Thickness(5, 20, 0, 0),
                Horizontal = LayoutOptions.Center,
                ButtonTapped = OnCancelTapped
            };
            layout.Add(cancelBtn);

            SetFullBounds(layout);
            Add(layout);
        }

        public static DXSpinner Instance
        {
            get
            {
                if (instance == null)
                {
                    // Created hidden, so nothing appears until a Start call.
                    instance = new DXSpinner() { IsVisible = false };
                }

                return instance;
            }
        }

        ///////////////////////////////////////
        //  interface
        ///////////////////////////////////////

        // spinner

        public void Start(bool clear = true)
        {
            // Without a message the overlay is clear by default, while Start(msg) defaults clear
            // to false.
            Start(null, clear);
        }

        public void Start(string msg, bool clear = false)
        {
            UpdateMessage(msg);
            overlay.IsClear = clear;

            spinner.Content = null;
            spinner.IsIndeterminate = true;
            cancelBtn.IsVisible = false;
            IsVisible = true;

            spinner.IndeterminateAnimationDuration = 1000;
        }

        public void Start(Action callback)
        {
            Start(null, callback);
        }

        public void Start(string msg, Action callback)
        {
            cancelCallback = callback;

            // Start(msg) hides the cancel button, so it must be shown after that call.
            Start(msg);
            cancelBtn.IsVisible = true;
        }

        // common

        public void UpdateMessage(string value)
        {
            // A null message hides the label. Any other value is looked up through DXString.
            var nil = value == null;

            msgLbl.Text = nil ? null : DXString.Get(value);
            msgLbl.IsVisible = !nil;
        }

        // progress

        public void StartProgress()
        {
            // Progress mode leaves the current message and the cancel button's visibility
            // unchanged.
            overlay.IsClear = true;

            spinner.IsIndeterminate = false;
            spinner.Content = percentLbl;
            Update(0);
            IsVisible = true;
        }

        public void Update(double value)
        {
            spinner.Progress = value;
            // The value is shown as a whole-number percent, so 42.4 displays as "42%". The same
            // value drives the ring's progress.
            percentLbl.Text = string.Format("{0:N0}%", value);
        }

        // common

        public void Stop()
        {
            spinner.IndeterminateAnimationDuration = 0;
            IsVisible = false;
        }

        private void OnCancelTapped()
        {
            cancelCallback?.Invoke();
        }
    }
}
