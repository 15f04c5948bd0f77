/*
 * Shows a popup with three buttons that choose a photo from the library, take a photo with the
 * camera, or clear the image. The result goes to the caller through ImageSelected: an ImageSource
 * for a photo, or null to clear. All three buttons are sticky, so Reset is called after an error
 * alert and inside Hide to release them. A cancelled pick or capture hides the popup without
 * calling ImageSelected. After a photo is chosen or taken, the popup does not hide itself.
 */
using System;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;

namespace TorvoVik.UI.Control.Image
{
    public class DXImageSelector
    {
        private readonly DXPopup popup;
        private readonly DXButton chooseBtn;
        private readonly DXButton takeBtn;
        private readonly DXButton clearBtn;

        /// <summary>
        /// Receives null when Clear is tapped, so a handler must treat null as removing the image.
        /// </summary>
        public Action<ImageSource> ImageSelected;


        public DXImageSelector()
        {
            var layout = new DXStackLayout
            {
                BackgroundColor = DXStyle.Light4,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(15, 15, 10, 10),
                Spacing = 10,
                WidthRequest = 180,
                HeightRequest = 185
            };

            const double btnWd = 150;
            
            // The three buttons differ only in resource, button type and tap handler.
            chooseBtn = new DXButton
            {
                Resource = "form.image.choose",
                Type = DXButton.ButtonType.Positive,
                WidthRequest = btnWd,
                IsSticky = true,
                ButtonTapped = OnChooseTapped
            };
            layout.Add(chooseBtn);

            takeBtn = new DXButton
            {
                Resource = "form.image.take",
                Type = DXButton.ButtonType.Action,
                WidthRequest = btnWd,
                IsSticky = true,
                ButtonTapped = OnTakeTapped
            };
            layout.Add(takeBtn);

            clearBtn = new DXButton
            {
                Resource = "form.image.clear",
                Type = DXButton.ButtonType.Negative,
                WidthRequest = btnWd,
                IsSticky = true,
                ButtonTapped = OnClearTapped
            };
            layout.Add(clearBtn);

            popup = new DXPopup("Edit Image", layout);
        }

        public void Show(View anchor)
        {
            popup.ShowFromView(anchor);
        }

        public void Hide()
        {
            // The buttons are reset before hiding so the popup opens next time with none stuck
            // down.
            Reset();
            popup.Hide();
        }

        private void Reset()
        {
            chooseBtn.Reset(false);
            takeBtn.Reset(false);
            clearBtn.Reset(false);
        }

        #region Event Handlers

        private async void OnChooseTapped()
        {
            IMedia media = CrossMedia.Current;
            // The media plugin must be initialised before its capability flags and pick calls are
            // used.
            await media.Initialize();

            if (media.IsPickPhotoSupported)
            {
                // Large size at JpegQuality, with the image left unrotated.
                var options = new PickMediaOptions
                {
                    PhotoSize = PhotoSize.Large,
                    CompressionQuality = DXImage.JpegQuality,
                    RotateImage = false
                };
                // Picking can throw, for example when photo library permission is refused.
                try
                {
                    MediaFile file = await media.PickPhotoAsync(options);
                    // A cancelled pick gives a null file: the popup closes and the image stays as it was.
                    if (file == null)
                    {
                        Hide();
                        return;
                    }
                    // The stream factory reopens the picked file each time the source is loaded.
                    var source = ImageSource.FromStream(() => file.GetStream());

                    ImageSelected?.Invoke(source);
                }
                catch (Exception)
                {
                    // Reset runs after the error alert so the tapped button is released.
                    DXAlert.ShowError("form.image.err.choose", Reset);
                }
            }
            else
            {
                DXAlert.ShowError("form.image.err.choose", Reset);
            }
        }

        private async void OnTakeTapped()
        {
            IMedia media = CrossMedia.Current;
            await media.Initialize();

            // Needs both an available camera and support for taking photos; otherwise the error is
            // shown.
            if (media.IsCameraAvailable && media.IsTakePhotoSupported)
            {
                // Rear camera with cropping allowed and rotation on. Nothing is saved to the
                // album, and no metadata is kept.
                var options = new StoreCameraMediaOptions
                {
                    PhotoSize = PhotoSize.Large,
                    CompressionQuality = DXImage.JpegQuality,
                    SaveToAlbum = false,
                    AllowCropping = true,
                    DefaultCamera = CameraDevice.Rear,
                    RotateImage = true,
                    SaveMetaData = false
                };

                try
                {
                    MediaFile file = await media.TakePhotoAsync(options);
                    if (file == null)
                    {
                        Hide();
                        return;
                    }
                    var source = ImageSource.FromStream(() => file.GetStream());

                    ImageSelected?.Invoke(source);
                }
                catch (Exception)
                {
                    DXAlert.ShowError("form.image.take", "form.image.err.take", Reset);
                }
            }
            else
            {
                DXAlert.ShowError("form.image.take", "form.image.err.take", Reset);
            }
        }

        private void OnClearTapped()
        {
            // The popup stays open and the buttons stay as they are; closing it is left to whoever
            // handles ImageSelected.
            ImageSelected?.Invoke(null);
        }

        #endregion
    }
}
