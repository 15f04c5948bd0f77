/*
 * Builds the app bar's right-hand icon buttons for settings, help and account, plus up to two
 * optional custom actions. In normal mode the buttons appear inline. In more mode only a More
 * button is shown, and it opens a popup menu of ToolBarItem rows with the same actions. AddCustom
 * and RemoveCustom keep the inline buttons, the menu rows and the menu height in step. The
 * built-in actions open a new drawer through the shell, and the custom actions call the
 * Custom1Tapped or Custom2Tapped callbacks.
 */
using System;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using MR.Gestures;
using Xamarin.Forms;

namespace jalraDex
{
    /// <summary>
    /// One row of the More menu: a 25-point icon column next to a label, with a tap gesture that
    /// calls ItemTapped.
    /// </summary>
    public class ToolBarItem : DXGridLayout
    {
        private const double IconSize = 25;

        private readonly DXIcon icon;
        private readonly DXLabel label;

        public Action ItemTapped { get; set; }

        public string Icon
        {
            set { icon.Resource = value; }
        }

        public string Resource
        {
            set { label.Resource = value; }
        }

        public Color Color
        {
            // Applies the same color to the icon and the label.
            set
            {
                icon.IconColor = value;
                label.TextColor = value;
            }
        }

        public ToolBarItem()
        {
            var iOS = DXDevice.IsIOS;

            BackgroundColor = DXStyle.Light4;
            Padding = new Thickness(0);
            ColumnSpacing = 10;

            AddFixedColumn(IconSize);
            AddStarColumn();

            icon = new DXIcon()
            {
                IconColor = DXStyle.Dark1,
                Size = IconSize
            };

            label = new DXLabel()
            {
                TextColor = DXStyle.Dark1,
                FontResource = DXLabel.FontType.Roboto,
                FontSize = 20,
                Margin = DXUtils.Top(iOS ? -1 : -5)
            };

            Add(icon, 0, 0);
            Add(label, 1, 0);

            Tapped += OnTapped;
        }

        private void OnTapped(object sender, TapEventArgs args)
        {
            // Nothing happens if no callback has been assigned.
            if (ItemTapped != null) ItemTapped();
        }
    }

    public class ToolBar : DXStackLayout
    {
        public const double Pad = 5;

        private const int BaseCount = 3;
        private const double MenuWd = 160;

        private readonly DXIconButton settingsBtn;
        private readonly DXIconButton helpBtn;
        private readonly DXIconButton accountBtn;
        private readonly DXStackLayout moreMenu;
        private readonly DXPopup morePopup;

        public Action Custom1Tapped { get; set; }
        public Action Custom2Tapped { get; set; }

        public bool IsMoreMode { get; set; }
        public double IconHt { get; set; }

        /// <summary>
        /// The icon height plus 10, so 35 with the default IconHt of 25; it is used as every
        /// button's base size and for width calculations.
        /// </summary>
        public double IconSize
        {
            get { return IconHt + 10; }
        }

        /// <summary>
        /// A custom button counts as present only while it has an icon resource; AddCustom sets the
        /// resource and RemoveCustom clears it.
        /// </summary>
        public bool HasCustom1
        {
            get { return Custom1Btn.HasResource; }
        }

        public bool HasCustom2
        {
            get { return Custom2Btn.HasResource; }
        }

        public DXIconButton MoreBtn { get; private set; }
        public DXIconButton Custom1Btn { get; private set; }
        public DXIconButton Custom2Btn { get; private set; }

        public ToolBar()
        {
            Padding = DXUtils.NoPadding;
            Orientation = StackOrientation.Horizontal;
            Horizontal = LayoutOptions.End;
            Vertical = LayoutOptions.Center;
            IsMoreMode = false;
            Spacing = 4;
            IconHt = 25;

            var size = IconSize;

            settingsBtn = new DXIconButton()
            {
                Padding = 5,
                Resource = "settings",
                IconColor = DXStyle.Light2,
                Size = size - 1,
                ButtonTapped = OnSettingsTapped
            };

            helpBtn = new DXIconButton()
            {
                Padding = 4,
                Resource = DXDevice.IsTablet ? "help" : "help_mobile",
                IconColor = DXStyle.Light2,
                Size = size,
                ButtonTapped = OnHelpTapped
            };

            accountBtn = new DXIconButton()
            {
                Padding = 5,
                Resource = "account",
                IconColor = DXStyle.Light2,
                Size = size,
                ButtonTapped = OnAccountTapped
            };

            Custom1Btn = new DXIconButton()
            {
                Padding = 5,
                IconColor = DXStyle.Action,
                Size = size + 2,
                IsSticky = true,
                ButtonTapped = OnCustom1Tapped,
            };

            Custom2Btn = new DXIconButton()
            {
                Padding = 5,
                Margin = DXUtils.Top(-1),
                IconColor = DXStyle.Action,
                Size = size + 2,
                IsSticky = true,
                ButtonTapped = OnCustom2Tapped,
            };

            MoreBtn = new DXIconButton()
            {
                Padding = 5,
                Vertical = LayoutOptions.End,
                Resource = "more",
                IconColor = DXStyle.Light4,
                Size = size,
                IsSticky = true,
                ButtonTapped = OnMoreTapped
            };

            moreMenu = new DXStackLayout()
            {
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Padding = 15,
                Spacing = IconHt
            };

            // Sized for the three built-in rows: 25×3 + 25×2 + 30 − 5 = 150 points.
            moreMenu.HeightRequest = (IconHt * BaseCount) + (moreMenu.Spacing * (BaseCount - 1))
                                     + moreMenu.Padding.VerticalThickness - Pad;

            moreMenu.Add(new ToolBarItem()
            {
                Icon = "settings",
                Resource = "toolbar.settings",
                ItemTapped = OnSettingsTapped
            });

            moreMenu.Add(new ToolBarItem()
            {
                Icon = "help",
                Resource = "toolbar.help",
                ItemTapped = OnHelpTapped
            });

            moreMenu.Add(new ToolBarItem()
            {
                Icon = "account",
                Resource = "toolbar.account",
                ItemTapped = OnAccountTapped
            });

            morePopup = new DXPopup(null, moreMenu);
            morePopup.PopupClosed += OnPopupClosed;
        }

        /// <summary>
        /// In more mode only the More button is shown, so the width is 35. Otherwise the three
        /// built-in buttons take 35×3 + 4×2 = 113. Custom1 adds 35 + 4 + 2 = 41 and Custom2 adds
        /// 42, which gives 196 with both.
        /// </summary>
        public double GetWidth()
        {
            if (IsMoreMode) return IconSize;

            var result = IconSize * 3 + Spacing * 2;
            var section = IconSize + Spacing;

            if (HasCustom1) result += section + 2;
            if (HasCustom2) result += section + 3;

            return result;
        }

        public double GetHeight()
        {
            return IconSize;
        }

        /// <summary>
        /// An index of 1 selects Custom1 and any other value selects Custom2. Each call adds 50
        /// points to the menu height and puts the new row at the top of the menu.
        /// </summary>
        public void AddCustom(int index, string icon, string text, bool sticky = true)
        {
            var first = index == 1;

            var item = new ToolBarItem()
            {
                Icon = icon,
                Resource = text,
                Color = DXStyle.Action,
                Margin = DXUtils.Top(-1)
            };

            if (first)
            {
                item.ItemTapped = OnCustom1Tapped;
            }
            else
            {
                item.ItemTapped = OnCustom2Tapped;
            }

            moreMenu.HeightRequest += IconHt + moreMenu.Spacing;
            moreMenu.Insert(0, item);

            var button = first ? Custom1Btn : Custom2Btn;
            button.Resource = icon;
            button.IsSticky = sticky;

            UpdateLayout();
        }

        /// <summary>
        /// Does nothing unless the menu holds more rows than the three built-ins. It removes the
        /// top row, which is the one most recently inserted. Clearing the button's resource makes
        /// HasCustom false, so the button is left out of later layouts.
        /// </summary>
        public void RemoveCustom(int index)
        {
            if (moreMenu.ViewCount > BaseCount)
            {
                var first = index == 1;

                moreMenu.RemoveAt(0);
                moreMenu.HeightRequest -= IconHt + moreMenu.Spacing;

                var button = first ? Custom1Btn : Custom2Btn;
                button.Resource = null;
                Remove(button);

                Shell.Instance.AppBar.UpdateLayout();
            }
        }

        public void ResetCustom()
        {
            Custom1Btn.Reset();
            Custom2Btn.Reset();
        }

        /// <summary>
        /// The popup is dismissed first in case the tap came from the More menu. Each call creates
        /// a new drawer.
        /// </summary>
        private void OnSettingsTapped()
        {
            if (morePopup != null) morePopup.Dismiss();
            Shell.Instance.ShowDrawer("settings.title", new SettingsDrawer());
        }

        private void OnHelpTapped()
        {
            if (morePopup != null) morePopup.Dismiss();
            Shell.Instance.ShowDrawer("help.title", new HelpDrawer());
        }

        private void OnAccountTapped()
        {
            if (morePopup != null) morePopup.Dismiss();
            Shell.Instance.ShowDrawer("account.title", new AccountDrawer());
        }

        /// <summary>
        /// In more mode the popup is closed after one tap delay through a one-shot timer; returning
        /// false stops the timer. The callback itself runs at once.
        /// </summary>
        private void OnCustom1Tapped()
        {
            if (IsMoreMode)
            {
                Device.StartTimer(DXButton.TapDelay, () =>
                {
                    if (morePopup != null) morePopup.Dismiss();
                    return false;
                });
            }

            if (Custom1Tapped != null) Custom1Tapped();
        }

        private void OnCustom2Tapped()
        {
            if (IsMoreMode)
            {
                Device.StartTimer(DXButton.TapDelay, () =>
                {
                    if (morePopup != null) morePopup.Dismiss();
                    return false;
                });
            }

            if (Custom2Tapped != null) Custom2Tapped();
        }

        private void OnMoreTapped()
        {
            morePopup.ShowFromView(MoreBtn);
        }

        private void OnPopupClosed()
        {
            MoreBtn.Reset();
        }

        /// <summary>
        /// Ignores the layout type and rebuilds the children from scratch.
        /// </summary>
        public override void UpdateLayout(LayoutType type)
        {
            Clear();
            LayoutButtons();
        }

        private void LayoutButtons()
        {
            if (IsMoreMode)
            {
                // The menu grows from 160 to 184 points wide when any custom action exists.
                moreMenu.WidthRequest = (HasCustom1 || HasCustom2) ? MenuWd + 24 : MenuWd;
                Add(MoreBtn);
            }
            else
            {
                // Custom2 is added before Custom1, so Custom1 sits next to the settings button.
                if (HasCustom2) Add(Custom2Btn);
                if (HasCustom1) Add(Custom1Btn);
                Add(settingsBtn);
                Add(helpBtn);
                Add(accountBtn);
            }
        }
    }
}
