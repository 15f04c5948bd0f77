/*
 * Builds a two-row footer of legal links, terms on the first row and privacy on the second, each
 * an icon beside a text button. Both controls in a row share one handler, and each handler opens
 * its fixed web page in the device's external browser through Xamarin.Essentials.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace jalraDex
{
    public class AccountFooter : DXGridLayout
    {
        public AccountFooter()
        {
            // Marks the grid as headless for Xamarin.Forms layout compression, so it adds no
            // native view of its own to the tree.
            CompressedLayout.SetIsHeadless(this, true);

            var iOS = DXDevice.IsIOS;

            BackgroundColor = DXStyle.Light2;
            // The vertical padding is 10 on iOS and 8 elsewhere, with 20 on the left and right.
            Padding = new Thickness(20, iOS ? 10 : 8);
            RowSpacing = 8;
            ColumnSpacing = 8;

            // The icon size also sets the width of the fixed first column, so the icons and their
            // column stay the same width.
            var icon = 26d;
            var label = 16d;
            // A 4-point top margin moves each icon down slightly against its label.
            var padding = new Thickness(0, 4, 0, 0);

            // Two star rows split the height evenly between the terms row and the privacy row, and
            // the star column gives the labels the remaining width.
            AddStarRow();
            AddStarRow();
            AddFixedColumn(icon);
            AddStarColumn();

            var termsBtn = new DXIconButton()
            {
                Margin = padding,
                Resource = "terms",
                Shape = DXIcon.ShapeType.None,
                Size = icon,
                IconColor = DXStyle.Action,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnTermsTapped
            };

            Add(termsBtn, 0, 0);

            var termsLabel = new DXTextButton()
            {
                Resource = "account.terms",
                TextColor = DXStyle.Action,
                Size = label,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnTermsTapped
            };

            Add(termsLabel, 1, 0);

            var privacyBtn = new DXIconButton()
            {
                Margin = padding,
                Resource = "privacy",
                Shape = DXIcon.ShapeType.None,
                Size = icon,
                IconColor = DXStyle.Action,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnPrivacyTapped
            };

            Add(privacyBtn, 0, 1);

            var privacyLabel = new DXTextButton()
            {
                Resource = "account.privacy",
                TextColor = DXStyle.Action,
                Size = label,
                Vertical = LayoutOptions.Center,
                ButtonTapped = OnPrivacyTapped
            };

            Add(privacyLabel, 1, 1);
        }

        /// <summary>
        /// The parameterless and the object overloads let the same handler name fit whichever
        /// ButtonTapped delegate type a button uses; C# picks the matching overload when the method
        /// group is assigned.
        /// </summary>
        private void OnTermsTapped()
        {
            OpenTerms();
        }

        private void OnTermsTapped(object data)
        {
            OpenTerms();
        }

        /// <summary>
        /// Async void, so callers continue at once and do not wait for the browser to open.
        /// </summary>
        private async void OpenTerms()
        {
            // External launch mode opens the page in the system browser rather than inside the
            // app.
            await Browser.OpenAsync(new Uri("https://www.vendor.example/terms"), BrowserLaunchMode.External);
        }

        /// <summary>
        /// Same pair of overloads as the terms handlers, so both the icon and the label can bind to
        /// it.
        /// </summary>
        private void OnPrivacyTapped()
        {
            OpenPrivacy();
        }

        private void OnPrivacyTapped(object data)
        {
            OpenPrivacy();
        }

        private async void OpenPrivacy()
        {
            await Browser.OpenAsync(new Uri("https://www.vendor.example/privacy"), BrowserLaunchMode.External);
        }
    }
}
