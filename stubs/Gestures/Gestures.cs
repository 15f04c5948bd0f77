// Stand-in for MR.Gestures: Xamarin.Forms layouts and pages that raise touch events (Down, Up, Tapped,
// LongPressing, LongPressed); the touch screen raises them as a finger would.
using System;
using System.Windows.Input;
using Stubs;
using Xamarin.Forms;

namespace MR.Gestures
{
    /// <summary>
    /// These args carry only the sender and one centre point, while MR.Gestures' args also describe
    /// the touches themselves.
    /// </summary>
    public abstract class BaseGestureEventArgs : EventArgs
    {
        /// <summary>The element that raised the event.</summary>
        public object Sender { get; internal set; }

        /// <summary>Where the finger is, in the element's own coordinates.</summary>
        public Point Center { get; internal set; }
    }

    public class TapEventArgs : BaseGestureEventArgs
    {
    }

    public class DownUpEventArgs : BaseGestureEventArgs
    {
    }

    public class LongPressEventArgs : BaseGestureEventArgs
    {
    }

    public class ContentView : Xamarin.Forms.ContentView, IGestureElement
    {
        /// <summary>
        /// Only this ContentView exposes a TappedCommand, and the five events below are all a
        /// finger can raise. MR.Gestures elements also offer pinch, pan, swipe and rotate events
        /// and a command for each event.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty = GestureSource.TappedCommandProperty;

        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }

    public class Frame : Xamarin.Forms.Frame, IGestureElement
    {
        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }

    public class Grid : Xamarin.Forms.Grid, IGestureElement
    {
        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }

    public class StackLayout : Xamarin.Forms.StackLayout, IGestureElement
    {
        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }

    public class AbsoluteLayout : Xamarin.Forms.AbsoluteLayout, IGestureElement
    {
        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }

    public class ContentPage : Xamarin.Forms.ContentPage, IGestureElement
    {
        public GestureSource Gestures { get; } = new GestureSource();

        public event EventHandler<DownUpEventArgs> Down { add => Gestures.Down += value; remove => Gestures.Down -= value; }
        public event EventHandler<DownUpEventArgs> Up { add => Gestures.Up += value; remove => Gestures.Up -= value; }
        public event EventHandler<TapEventArgs> Tapped { add => Gestures.Tapped += value; remove => Gestures.Tapped -= value; }
        public event EventHandler<LongPressEventArgs> LongPressing { add => Gestures.LongPressing += value; remove => Gestures.LongPressing -= value; }
        public event EventHandler<LongPressEventArgs> LongPressed { add => Gestures.LongPressed += value; remove => Gestures.LongPressed -= value; }
    }
}

namespace Stubs
{
    /// <summary>An element whose touch events the touch screen can raise.</summary>
    public interface IGestureElement
    {
        MR.Gestures.GestureSource Gestures { get; }
    }
}

namespace MR.Gestures
{
    /// <summary>The touch events of one element and how a finger raises them.</summary>
    public class GestureSource
    {
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create("TappedCommand", typeof(ICommand), typeof(GestureSource), null);

        public event EventHandler<DownUpEventArgs> Down;
        public event EventHandler<DownUpEventArgs> Up;
        public event EventHandler<TapEventArgs> Tapped;
        public event EventHandler<LongPressEventArgs> LongPressing;
        public event EventHandler<LongPressEventArgs> LongPressed;

        /// <summary>Whether a finger on this element is handled by it.</summary>
        public bool Listens(BindableObject owner)
        {
            return Down != null || Up != null || Tapped != null || LongPressing != null || LongPressed != null
                || owner.GetValue(TappedCommandProperty) != null;
        }

        /// <summary>A short tap at a point in the owner's coordinates: Down, Up, then Tapped (and its command).</summary>
        public void Tap(BindableObject owner, Point center)
        {
            // Tap raises its events at once, one after another. Nothing shown raises LongPressing
            // or LongPressed, which MR.Gestures raises when a finger is held down.
            Down?.Invoke(owner, new DownUpEventArgs { Sender = owner, Center = center });
            Up?.Invoke(owner, new DownUpEventArgs { Sender = owner, Center = center });
            var args = new TapEventArgs { Sender = owner, Center = center };
            Tapped?.Invoke(owner, args);
            if (owner.GetValue(TappedCommandProperty) is ICommand command && command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }
}
