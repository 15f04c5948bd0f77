///****************************************************************************
/// <summary>
/// Class for generic analytic column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for percent values.
    /// </summary>
    ///************************************************************************
    public class PercentColumn : NumericColumn
    {
        /// <summary>
        /// P1 multiplies by 100 and shows one decimal followed by a percent sign.
        /// </summary>
        public const string NumericFormat = "P1";

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public PercentColumn()
        {
            // One decimal digit matches the single decimal of P1.
            Digits = 1;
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
            // The text is already a percentage, so the sign is stripped and the number divided by
            // 100 before P1 scales it back. In en-US, 12.5% becomes 12.5, then 0.125, then 12.5%
            // again. Text that is not a number after stripping makes float.Parse throw.
            string raw = value.Replace("%", string.Empty);
            float fv = float.Parse(raw);
            float fp = fv / 100;
            return fp.ToString(NumericFormat);
        }
    }
}
