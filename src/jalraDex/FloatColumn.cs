///****************************************************************************
/// <summary>
/// Class for generic analytic column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for float values.
    /// </summary>
    ///************************************************************************
    public class FloatColumn : NumericColumn
    {
        public const byte DefaultDigits = 1;

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public FloatColumn()
        {
            // Decimal digits come from settings when the column is created, so later setting
            // changes do not alter an existing column.
            Digits = Shell.Settings.AnalyzeDigits;
        }

        ///********************************************************************
        /// <summary>
        /// Get the format for this column.
        /// </summary>
        ///********************************************************************
        public override string GetFormat()
        {
            // The base constructor stores this result in Format, so a column reads the settings
            // format once. ToString and Parse reread it on each call.
            return Shell.Settings.FloatFormat;
        }

        ///********************************************************************
        /// <summary>
        /// Convert a float to a string.
        /// </summary>
        ///********************************************************************
        public static string ToString(float value)
        {
            // Static counterpart for code that formats a float without a column.
            return value.ToString(Shell.Settings.FloatFormat);
        }

        ///********************************************************************
        /// <summary>
        /// Parse a value.
        /// </summary>
        ///********************************************************************
        public override object Parse(string value)
        {
            // float.Parse follows the current culture and throws on text that is not a number. The
            // value is then reformatted with the current settings format and returned as a string.
            float fv = float.Parse(value);
            return fv.ToString(Shell.Settings.FloatFormat);
        }
    }
}
