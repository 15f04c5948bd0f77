/*
 * Extends the Xamarin.Forms ScrollView with scroll helpers and a layout hook. Most helpers post
 * their scroll to the main thread and return at once, but ScrollToTopWait awaits the scroll on the
 * caller's thread. UpdateLayout reads the device's layout type and calls one of six empty virtual
 * methods, so a subclass overrides only the layouts it handles.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace TorvoVik.UI.Container
{
    public class DXScroll : ScrollView
    {
        /// <summary>
        /// Write-only shortcuts that let object initialisers set HorizontalOptions and
        /// VerticalOptions by shorter names.
        /// </summary>
        public LayoutOptions Horizontal { set { HorizontalOptions = value; } }
        public LayoutOptions Vertical { set { VerticalOptions = value; } }

        /// <summary>
        /// The scroll is posted to the main thread and not awaited, so it may run after this method
        /// returns.
        /// </summary>
        public void ScrollToTop (bool animated = false)
        {
            Device.BeginInvokeOnMainThread (async () =>
            {
                await ScrollToAsync (0, 0, animated);
            });
        }

        /// <summary>
        /// This awaitable form does not switch threads, so it must be called from the main thread.
        /// </summary>
        public async Task ScrollToTopWait (bool animated = false)
        {
            await ScrollToAsync (0, 0, animated);
        }

        public void ScrollToBottom (bool animated = false)
        {
            Device.BeginInvokeOnMainThread (async () =>
            {
                // Bounds.Bottom is this view's own Y plus Height within its parent, and that sum
                // is used as the target offset.
                await ScrollToAsync (0, Bounds.Bottom, animated);
            });
        }

        public void ScrollToY (double y, bool animated = false)
        {
            Device.BeginInvokeOnMainThread (async () =>
            {
                await ScrollToAsync (0, y, animated);
            });
        }

        public void ScrollToView (View view, bool animated = false)
        {
            // A null view is ignored and nothing is queued.
            if (view != null)
            {
                Device.BeginInvokeOnMainThread (async () =>
                {
                    try
                    {
                        // Any exception from this scroll is swallowed, so the caller is never told
                        // that it failed.
                        await ScrollToAsync (view, ScrollToPosition.MakeVisible, animated);
                    }
                    catch (System.Exception)
                    {
                    }
                });
            }
        }

        public virtual void Rotate ()
        { }

        public void UpdateLayout ()
        {
            UpdateLayout (Utils.DXDevice.GetLayoutType ());
        }

        /// <summary>
        /// A layout type outside the six listed cases matches no branch and does nothing.
        /// </summary>
        public virtual void UpdateLayout (Utils.LayoutType type)
        {
            switch (type)
            {
                case Utils.LayoutType.Landscape:
                    Landscape ();
                    break;
                case Utils.LayoutType.Portrait:
                    Portrait ();
                    break;
                case Utils.LayoutType.WideLandscape:
                    WideLandscape ();
                    break;
                case Utils.LayoutType.WidePortrait:
                    WidePortrait ();
                    break;
                case Utils.LayoutType.MobileLandscape:
                    MobileLandscape ();
                    break;
                case Utils.LayoutType.MobilePortrait:
                    MobilePortrait ();
                    break;
            }
        }

        protected virtual void Landscape ()
        { }

        protected virtual void Portrait ()
        { }

        protected virtual void WideLandscape ()
        { }

        protected virtual void WidePortrait ()
        { }

        protected virtual void MobileLandscape ()
        { }

        protected virtual void MobilePortrait ()
        { }
    }
}
