// Placeholders for members that other stand-ins provide (Stubs.Headless, Stubs.TouchScreen, the Syncfusion Forms
// controls that the Android renderers render); this file is deleted when those are merged.
using System;
using System.IO;

namespace Stubs
{
    public static class Headless
    {
        public static void Init()
        {
        }

        public static void PumpUntilIdle()
        {
        }

        public static void Pump(TimeSpan duration)
        {
        }
    }

    public static class TouchScreen
    {
        public static void Run(TextReader input, TextWriter output)
        {
        }
    }
}

namespace Syncfusion.XForms.ComboBox
{
    public class SfComboBox : Xamarin.Forms.View
    {
    }
}

namespace Syncfusion.SfNumericUpDown.XForms
{
    public class SfNumericUpDown : Xamarin.Forms.View
    {
    }
}
