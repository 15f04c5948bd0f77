/*
 * Base for tappable cards, drawn as a rounded frame around a grid layout. A tap on the layout
 * reaches HandleTap, which ignores it when the card is not tappable or a subclass claims the
 * point. Otherwise it dims the card, drops its elevation, may start the shared spinner, and raises
 * CardTapped after the button tap delay. Reset restores the resting look.
 */
using System;
using TorvoVik.Data.Model;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using MR.Gestures;
using Xamarin.Forms;

namespace TorvoVik.UI.Card
{
    public abstract class DXCard : Container.DXFrame
    {
        private const double DisabledOpacity = 0.4;

        public static bool GlobalLock { get; set; }

        // Data

        public Action<DXCard> CardTapped;

        public object Data { get; set; }
        public bool IsNew { get; set; }

        public bool IsTappable
        {
            get => tappable;
            set => SetTappable(value);
        }

        public bool IsDisabled
        {
            set => SetDisabled(value);
        }

        public bool ShowSpinner { get; set; }

        protected TorvoVik.UI.Layout.DXGridLayout layout;

        protected bool tappable;

        protected virtual double DefaultOpacity
        {
            get { return 1; }
        }

        protected virtual double TapOpacity
        {
            get { return DisabledOpacity; }
        }

        protected DXCard()
        {
            Color = DXStyle.Light4;
            CornerRadius = DefaultRadius;
            HasBackground = true;

            layout = new DXGridLayout
            {
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            layout.IsClippedToBounds = true;
            layout.Tapped += OnLayoutTapped;
            Content = layout;

            tappable = true;
            ShowSpinner = true;
        }

        /// <summary>
        /// Subclasses return true for points over their own child controls, so a tap there does not
        /// also tap the card.
        /// </summary>
        protected virtual bool IsChildBounds(Xamarin.Forms.Point point)
        {
            return false;
        }

        protected virtual void SetTappable(bool value)
        {
            tappable = value;
        }

        /// <summary>
        /// Disabling clears tappable; enabling again sets it.
        /// </summary>
        private void SetDisabled(bool disabled)
        {
            SetTappable(!disabled);
            Opacity = disabled ? DisabledOpacity : 1;
        }

        public virtual double GetViewHt()
        {
            return -1;
        }

        /// <summary>
        /// HandleTap never restores opacity or elevation itself. This method puts back
        /// DefaultOpacity and DefaultElevation.
        /// </summary>
        public virtual void Reset()
        {
            Opacity = DefaultOpacity;
            Background.Elevation = DefaultElevation;
        }

        public virtual void Update(DXModel model)
        {
        }

        public void HandleTap(Xamarin.Forms.Point point)
        {
            if (!tappable || IsChildBounds(point)) return;

            Opacity = TapOpacity;
            Background.Elevation = 0;

            if (ShowSpinner)
            {
                DXSpinner.Instance.Start();
            }

            // The timer callback returns false, so CardTapped fires once. Because of the delay,
            // the dimmed state shows before the handler runs.
            Device.StartTimer(DXButton.TapDelay, () =>
            {
                CardTapped?.Invoke(this);
                return false;
            });
        }

        private void OnLayoutTapped(object sender, TapEventArgs args)
        {
            HandleTap(args.Center);
        }
    }
}
