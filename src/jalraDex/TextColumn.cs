/*
 * Text grid column with the same Key, Text and Resource setters as NumericColumn, so text and
 * numeric columns are set up alike.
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
    /// Class for text values.
    /// </summary>
    ///************************************************************************
    public class TextColumn : GridTextColumn
    {
        /// <summary>
        /// Key is the grid mapping name that binds the column to a record property.
        /// </summary>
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
        /// Resource sets the header from the upper-cased string for its key, while Text sets it
        /// verbatim.
        /// </summary>
        public string Resource
        {
            set { HeaderText = DXString.GetUpper(value); }
        }
    }
}
