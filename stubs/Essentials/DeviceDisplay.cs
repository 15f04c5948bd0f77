// Stand-in for Xamarin.Essentials DeviceDisplay: the headless phone's display.
using System;
using Stubs;

namespace Xamarin.Essentials
{
    public enum DisplayOrientation
    {
        Unknown = 0,
        Portrait = 1,
        Landscape = 2
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
        }

        /// <summary>In pixels.</summary>
        public double Width { get; }

        /// <summary>In pixels.</summary>
        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public override string ToString() => $"{Width}x{Height} px, density {Density}, {Orientation}";
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfoChangedEventArgs(DisplayInfo displayInfo)
        {
            DisplayInfo = displayInfo;
        }

        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        /// <summary>
        /// Orientation is always Portrait here, while Xamarin.Essentials reports the device's
        /// current orientation.
        /// </summary>
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(
            Math.Round(Headless.DisplayWidth * Headless.DisplayScale), Math.Round(Headless.DisplayHeight * Headless.DisplayScale),
            Headless.DisplayScale, DisplayOrientation.Portrait);

        // The headless display never rotates or changes, so this is never raised.
        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged
        {
            add { }
            remove { }
        }
    }
}
