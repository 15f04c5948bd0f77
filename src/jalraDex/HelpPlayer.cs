/*
 * Plays one help video in a popup and reports when the viewer is done with it. Show points the
 * player at a video address built from the item's video id and signature, titles the popup, sizes
 * it for the current screen and opens it. The item is kept so that, when playback reaches its end,
 * it can be marked viewed and saved before the popup hides. However the popup closes, OnClosed
 * unsubscribes from display changes and raises Closed.
 */
using System;
using TorvoVik.Utils;
using TorvoVik.UI.Container;
using TorvoVik.Video;
using TorvoVik.Video.Source;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace jalraDex
{
    public class HelpPlayer
    {
        # region Public properties

        /// <summary>
        /// Raised after the popup closes, whether the user closed it, the video ended or the
        /// display changed.
        /// </summary>
        public Action Closed { get; set; }

        # endregion

        # region Private members

        private readonly DXVideoPlayer player;

        private readonly DXPopup popup;

        /// <summary>
        /// The item last passed to Show; OnEnded marks this item, so Show has to run before
        /// playback can end.
        /// </summary>
        private HelpTreeData currentData;

        # endregion

        # region Constructor

        public HelpPlayer()
        {
            player = new DXVideoPlayer
            {
                AutoPlay = true,
                ShowControls = true,
                Ended = OnEnded
            };

            popup = new DXPopup(player)
            {
                PopupClosed = OnClosed
            };
        }

        # endregion

        # region Public methods

        public void Show(HelpTreeData data)
        {
            currentData = data;
            player.Source = DXVideoSource.FromUri($"https://player.vimeo.com/external/{data.VideoId}.hd.mp4?s={data.VideoSig}&profile_id=175");
            popup.Title = data.Name;

            var size = GetVideoSize();

            popup.ViewWidth = size.Width;
            popup.ViewHeight = size.Height;

            // Any display change closes the popup, because its size was worked out for the earlier
            // layout. The static event holds the player only while the popup is open.
            DeviceDisplay.MainDisplayInfoChanged += OnDisplayChanged;

            popup.Show(false);
        }

        /// <summary>
        /// Returns a 4:3 box. Tablets take 75% of the screen width in landscape or 90% in portrait.
        /// Phones in landscape fit 95% of the screen height, and in portrait 95% of the width. For
        /// example, a phone in portrait with a width of 400 gets 380 by 285.
        /// </summary>
        public Size GetVideoSize()
        {
            var maxWidth = DXDevice.ScreenWd(true);
            const double ratio = 1.3333333333333333; // 4:3
            var landscape = DXDevice.IsLandscape();
            double wd, ht;

            if (DXDevice.IsTablet)
            {
                wd = maxWidth * (landscape ? 0.75 : 0.9);
                ht = wd / ratio;
            }
            else
            {
                if (landscape)
                {
                    ht = DXDevice.ScreenHt(true) * 0.95;
                    wd = ht * ratio;
                }
                else
                {
                    wd = maxWidth * 0.95;
                    ht = wd / ratio;
                }
            }

            return new Size(wd, ht);
        }

        # endregion

        # region Private methods
        
        private void OnClosed()
        {
            DeviceDisplay.MainDisplayInfoChanged -= OnDisplayChanged;
            Closed?.Invoke();
        }

        private void OnDisplayChanged(object sender, DisplayInfoChangedEventArgs args)
        {
            popup.Hide();
        }

        private async void OnEnded()
        {
            currentData.Viewed = true;

            // The popup hides only after the update is awaited, so the viewed flag is saved before
            // Closed fires.
            await Shell.CurrentUser.UpdateHelp(currentData.Key);

            popup.Hide();
        }

        # endregion
    }
}
