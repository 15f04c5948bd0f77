/*
 * Date, time and duration helpers for headers, chart labels and filenames. Each DateTimeOffset is
 * converted to the device's local time before formatting, and the custom format strings take their
 * month, day and AM/PM names from the current culture.
 */
using System;
using TorvoVik.Utils;

/*
 Formats: https://msdn.microsoft.com/en-us/library/8kb3ddd4(v=vs.110).aspx
*/
namespace TorvoVik.Utils
{
    public static partial class DXUtils
    {
        public static DateTimeOffset Now()
        { return DateTimeOffset.Now; }

        public static int ElapsedTime(DateTimeOffset start)
        {
          TimeSpan span = DateTimeOffset.Now.Subtract(start);
          // The cast truncates, so 1500.9 elapsed milliseconds are reported as 1500.
          return (int) span.TotalMilliseconds;
        }

        /// <summary>
        /// Compares the date in local time with the device's local date.
        /// </summary>
        public static bool IsToday(DateTimeOffset date)
        { return date.LocalDateTime.Date == DateTime.Today.Date; }

        // Header date
        public static string DayFromDate(DateTimeOffset date, bool abbrev = false)
        {
          DateTime time = date.LocalDateTime;
          // The full weekday name always appears; abbrev only shortens the month name.
          return time.ToString(abbrev ? "dddd, MMM d" : "dddd, MMMM d");
        }

        // Header month
        public static string MonthFromDate(DateTimeOffset date, bool year = true)
        {
          DateTime time = date.LocalDateTime;
          return time.ToString(year ? "MMMM d, yyyy" : "MMMM d");
        }

        // Header month
        public static string MonthTimeFromDate(DateTimeOffset date)
        { return date.LocalDateTime.ToString("MMMM d h:mmtt"); }

        // Chart label
        public static string LabelFromDate(DateTimeOffset date, bool year = true)
        {
          DateTime time = date.LocalDateTime;
          // The month has no leading zero, while the day and the year always take two digits.
          return time.ToString(year ? "M/dd/yy" : "M/dd");
        }

        // Filename
        public static string FilenameFromDate(DateTimeOffset date)
        { return date.LocalDateTime.ToString("yyMMdd"); }

        /// <summary>
        /// Local wall-clock time on a 24-hour clock, with a space before the time and no seconds or
        /// offset.
        /// </summary>
        public static string ISOFromDate(DateTimeOffset date)
        { return date.LocalDateTime.ToString("yyyy-MM-dd HH:mm"); }

        public static string TimeFromDate(DateTimeOffset time)
        { return TimeFromDate(time.LocalDateTime); }
        /// <summary>
        /// A 12-hour time with unpadded hours and the culture's AM/PM designator attached with no
        /// space, then lowercased.
        /// </summary>
        public static string TimeFromDate(DateTime time)
        { return time.ToString("h:mmtt").ToLower(); }

        public static string DateRange(DateTimeOffset date1, DateTimeOffset date2)
        {
          string str1, str2;
          // Year and month are compared on the values as given, then each date is formatted in
          // local time. If both match, the month name and the year appear once each; in the same
          // year the short month name is repeated; across years both dates print in full.
          if (date1.Year == date2.Year)
          {
            if (date1.Month == date2.Month)
            {
              str1 = date1.LocalDateTime.ToString("MMMM d");
              str2 = date2.LocalDateTime.ToString("d, yyyy");
            }
            else
            {
              str1 = date1.LocalDateTime.ToString("MMM d");
              str2 = date2.LocalDateTime.ToString("MMM d, yyyy");
            }
          }
          else
          {
            str1 = date1.LocalDateTime.ToString("MMM d, yyyy");
            str2 = date2.LocalDateTime.ToString("MMM d, yyyy");
          }

          return str1 + " - " + str2;
        }

        public static TimeSpan TimeSpanFromDate(DateTimeOffset date)
        {
          DateTime time = date.LocalDateTime;
          // Keeps only the hour, minute and second of the local time; the date and the
          // milliseconds are dropped.
          return new TimeSpan(time.Hour, time.Minute, time.Second);
        }

        public static string FromDuration(int millis, bool precise = false)
        { return FromDuration(TimeSpan.FromMilliseconds(millis), precise); }

        /// <summary>
        /// The text is built upward from the seconds. For 3725 seconds, precise gives hours,
        /// minutes and 5.0 seconds, while not precise keeps only the hours and minutes. Only the
        /// Hours component is read, so whole days never appear.
        /// </summary>
        public static string FromDuration(TimeSpan duration, bool precise = false)
        {
          string secondStr = DXString.Get("form.time.sec");
          string minStr = DXString.Get("form.time.min");

          // Precise adds the tenths: 2.7s shows as "2.7".
          string str = precise
            ? String.Format("{0:N1}{1}", duration.Seconds + duration.Milliseconds / 1000.0, secondStr)
            : String.Format("{0:N0}{1}", duration.Seconds, secondStr);

          // From exactly 60s on, the minutes show.
          if (duration.TotalMinutes >= 1)
            str = String.Format("{0}{1} {2}", duration.Minutes, minStr, str);

          if (duration.TotalHours >= 1)
          {
            string hourStr = DXString.Get("form.time.hour");
            str = precise
              ? String.Format("{0}{1} {2}", duration.Hours, hourStr, str)
              : String.Format("{0}{1} {2}{3}", duration.Hours, hourStr, duration.Minutes, minStr);
          }

          return str;
        }

        // XX:XX:XX
        public static string FromDurationShort(this TimeSpan duration, bool seconds, bool tenths = false)
        {
          string str;

          // With seconds false, only hours and minutes print, so 65 minutes shows as 1:05, and
          // tenths is ignored.
          if (seconds)
          {
            // Exactly one hour prints "1:00:00", exactly one minute "1:00".
            if (duration.TotalHours >= 1)
              str = String.Format("{0}:{1:D2}:{2:D2}", duration.Hours, duration.Minutes, duration.Seconds);
            else if (duration.TotalMinutes >= 1)
              str = String.Format("{0}:{1:D2}", duration.Minutes, duration.Seconds);
            else
              str = String.Format("0:{0:D2}", duration.Seconds);

            if (tenths)
            {
              // The #.0 format drops the leading zero, so 65.3 seconds becomes 1:05.3, and zero
              // milliseconds add .0.
              float tenth = (float) duration.Milliseconds / 1000;
              str += String.Format("{0:#.0}", tenth);
            }
          }
          else
            str = String.Format("{0}:{1:D2}", duration.Hours, duration.Minutes);

          return str;
        }

        /// <summary>
        /// The int is read as milliseconds, and precise is passed on as the tenths flag.
        /// </summary>
        public static string FromDurationShort(int duration, bool seconds, bool precise = false)
        { return FromDurationShort(TimeSpan.FromMilliseconds(duration), seconds, precise); }

        public static double HoursFromDate(DateTimeOffset date)
        {
          DateTime time = date.LocalDateTime;
          int min = time.Minute;

          // Gives fractional hours with the seconds ignored, so 14:30 becomes 14.5.
          return time.Hour + (min/60.0);
        }

        // https://stackoverflow.com/questions/8575443/round-to-nearest-timespan
        public static DateTime RoundToTime(DateTimeOffset date, int minutes)
        {
          DateTime time = date.LocalDateTime;
          TimeSpan interval = TimeSpan.FromMinutes(minutes);

          // Adding interval minus one tick before the integer division rounds up to the next
          // multiple of the interval, so with 15 minutes 10:07 becomes 10:15 and 10:15 stays. A
          // minutes value of zero makes the divisor zero.
          return new DateTime((time.Ticks + interval.Ticks - 1)/interval.Ticks * interval.Ticks, time.Kind);
        }

        /// <summary>
        /// Marks the date as local without changing its clock time; the conversion to
        /// DateTimeOffset then attaches the device's offset.
        /// </summary>
        public static DateTimeOffset LocalDate(DateTime date)
        { return DateTime.SpecifyKind(date, DateTimeKind.Local); }
    }
}
