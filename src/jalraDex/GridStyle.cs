/*
 * Sets the look of a Syncfusion data grid. It uses no grid lines and one-unit borders in Dark3.
 * Headers, stacked headers and unbound rows use Accent1 backgrounds with Dark1 text, and unbound
 * rows are bold. Records alternate between Light4 and Light2 backgrounds, and the resizing
 * indicator uses the Action color.
 */
using TorvoVik.UI;
using TorvoVik.Utils;
using Syncfusion.SfDataGrid.XForms;
using Xamarin.Forms;

namespace jalraDex
{
    public class GridStyle : DataGridStyle
    {
        public GridStyle() : base()
        {
        }

        public override GridLinesVisibility GetGridLinesVisibility()
        {
            return GridLinesVisibility.None;
        }

        public override float GetHeaderBorderWidth()
        {
            return 1;
        }

        public override float GetBorderWidth()
        {
            return 1;
        }

        public override Color GetResizingIndicatorColor()
        {
            return DXStyle.Action;
        }

        public override ImageSource GetHeaderSortIndicatorUp()
        {
            // Loaded as an embedded resource whose name is DXResource.Path followed by
            // ".Images.sort_up.png".
            return ImageSource.FromResource(DXResource.Path + ".Images." + "sort_up.png");
        }

        public override ImageSource GetHeaderSortIndicatorDown()
        {
            // The descending indicator is null, while the ascending one has an image.
            return null;
        }

        public override Color GetBorderColor()
        {
            return DXStyle.Dark3;
        }

        public override Color GetHeaderBorderColor()
        {
            return DXStyle.Dark3;
        }

        public override Color GetHeaderBackgroundColor()
        {
            return DXStyle.Accent1;
        }

        public override Color GetHeaderForegroundColor()
        {
            return DXStyle.Dark1;
        }

        public override Color GetRecordBackgroundColor()
        {
            return DXStyle.Light4;
        }

        public override Color GetAlternatingRowBackgroundColor()
        {
            return DXStyle.Light2;
        }

        public override Color GetRecordForegroundColor()
        {
            return DXStyle.Dark1;
        }

        public override Color GetUnboundRowForegroundColor()
        {
            return DXStyle.Dark1;
        }

        public override Color GetUnboundRowBackgroundColor()
        {
            return DXStyle.Accent1;
        }

        public override FontAttributes GetUnboundRowFontAttribute()
        {
            return FontAttributes.Bold;
        }

        /// <summary>
        /// Every stacked header row gets the same color, whatever its index.
        /// </summary>
        public override Color GetStackedHeaderBackgroundColor(int rowIndex)
        {
            return DXStyle.Accent1;
        }

        public override Color GetStackedHeaderForegroundColor(int rowIndex)
        {
            return DXStyle.Dark1;
        }
    }
}
