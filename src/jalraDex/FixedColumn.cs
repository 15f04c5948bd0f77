///****************************************************************************
/// <summary>
/// Class for generic analytic column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for fixed type values like rating.
    /// </summary>
    ///************************************************************************
    public class FixedColumn : NumericColumn
    {
        public const string NumericFormat = "N3";

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public FixedColumn()
        {
            Digits = 3;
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
            float fv = float.Parse(value);
            return fv.ToString(NumericFormat);
        }
    }
}
