///****************************************************************************
/// <summary>
/// Class for generic analytic column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for integer values.
    /// </summary>
    ///************************************************************************
    public class IntColumn : NumericColumn
    {
        /// <summary>
        /// The standard "N0" format gives whole numbers with group separators; GetFormat and Parse
        /// both use it, so parsed values match displayed ones.
        /// </summary>
        public const string NumericFormat = "N0";

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public IntColumn()
        {
            // Zero digits agrees with N0, which shows no decimal places.
            Digits = 0;
        }

        ///********************************************************************
        /// <summary>
        /// Get the format for this column.
        /// </summary>
        ///********************************************************************
        public override string GetFormat()
        {
            return NumericFormat;
        }

        ///********************************************************************
        /// <summary>
        /// Parse a value.
        /// </summary>
        ///********************************************************************
        public override object Parse(string value)
        {
            // float.Parse reads the text in the current culture and throws on null or non-numeric
            // input.
            float fv = float.Parse(value);
            // Parse returns a formatted string rather than a number: in an en-US culture, "1234.6"
            // becomes 1234.6 and then "1,235", rounded and grouped.
            return fv.ToString(NumericFormat);
        }
    }
}
