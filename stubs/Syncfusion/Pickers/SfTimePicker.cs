// Stand-in for Syncfusion.XForms.Pickers (SfTimePicker): hour, minute and second columns holding a time; `pick hour|minute|second N` chooses in them.
using System;
using System.Linq;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.XForms.Pickers
{
    public enum PickerMode
    {
        Default = 0
    }

    public enum TimeFormat
    {
        HH_mm_ss = 0
    }

    public class SfTimePicker : ContentView
    {
        readonly SfPickColumn hours;
        readonly SfPickColumn minutes;
        readonly SfPickColumn seconds;
        TimeSpan time;

        public SfTimePicker()
        {
            hours = Column("hour", 24);
            minutes = Column("minute", 60);
            seconds = Column("second", 60);
            var grid = new Grid { ColumnSpacing = 0 };
            grid.Children.Add(hours, 0, 0);
            grid.Children.Add(minutes, 1, 0);
            grid.Children.Add(seconds, 2, 0);
            Content = grid;
            Time = TimeSpan.Zero;
        }

        public TimeSpan Time
        {
            get => time;
            set
            {
                time = value;
                hours.Show(value.Hours);
                minutes.Show(value.Minutes);
                seconds.Show(value.Seconds);
            }
        }

        public bool ShowColumnHeader
        {
            set
            {
                hours.ShowHeader = value;
                minutes.ShowHeader = value;
                seconds.ShowHeader = value;
            }
        }

        public PickerMode PickerMode { get; set; }
        public double PickerWidth { get => WidthRequest; set => WidthRequest = value; }
        public double PickerHeight { get => HeightRequest; set => HeightRequest = value; }
        /// <summary>
        /// From here down the settings are only stored and change nothing shown, whereas
        /// Syncfusion's picker uses them for its format, looping, header, footer and column header
        /// look.
        /// </summary>
        public TimeFormat Format { get; set; }
        public bool EnableLooping { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public Color ColumnHeaderBackgroundColor { get; set; }
        public Color ColumnHeaderTextColor { get; set; }
        public double ColumnHeaderFontSize { get; set; }
        public string ColumnHeaderFontFamily { get; set; }

        SfPickColumn Column(string title, int count)
        {
            return new SfPickColumn(title, Enumerable.Range(0, count).Cast<object>(), v => ((int)v).ToString("00"),
                index => time = new TimeSpan(hours.Index, minutes.Index, seconds.Index));
        }
    }
}
