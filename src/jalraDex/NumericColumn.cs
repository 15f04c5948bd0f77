/*
 * Base for the numeric grid columns: it gives them the same Key, header and digit setters, plus
 * two hooks that each subclass fills in. The constructor sets Format from GetFormat through a
 * virtual call that runs before the subclass constructor body. An override can therefore rely only
 * on constants or shared settings, as the shown ones do. Parse turns already-formatted text back
 * into the column's display format, and the PDF export uses it for summary cells.
 */
using Syncfusion.SfDataGrid.XForms;
using TorvoVik.Utils;
///****************************************************************************
/// <summary>
/// Class for generic analytic column.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for generic numeric column.
    /// </summary>
    ///************************************************************************
    public abstract class NumericColumn : GridNumericColumn
    {
        public string Key
        {
            set { MappingName = value; }
            get { return MappingName; }
        }

        public string Text
        {
            set { HeaderText = value; }
        }

        /// <summary>
        /// Resource treats its value as a string key, which is looked up and upper-cased for the
        /// header.
        /// </summary>
        public string Resource
        {
            set { HeaderText = DXString.GetUpper(value); }
        }

        public int Digits
        {
            set { NumberDecimalDigits = value; }
        }

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        protected NumericColumn()
        {
            Format = GetFormat();
        }

        ///********************************************************************
        /// <summary>
        /// Get the format for this column.
        /// </summary>
        ///********************************************************************
        public abstract string GetFormat();

        ///********************************************************************
        /// <summary>
        /// Parse a value.
        /// </summary>
        ///********************************************************************
        public abstract object Parse(string value);
    }
}
