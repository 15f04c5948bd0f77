using Syncfusion.Data;
///****************************************************************************
/// <summary>
/// Class for the delta column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for the delta column.
    /// </summary>
    ///************************************************************************
    public class DeltaColumn : NumericColumn
    {
        public const string NumericFormat = "+#;-#;0";

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public DeltaColumn()
        {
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
            int iv = int.Parse(value);
            return iv.ToString(NumericFormat);
        }
    }
}
