/*
 * Title row of a metric card: the metric name on the left in an auto-width column, and a help
 * button pushed to the right edge of a star column. Tapping help shows the metric's description as
 * a tooltip.
 */
using System;
using Xamarin.Forms;
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;

namespace jalraDex
{
	public class GridHeader : DXGridLayout
	{
		#region --- Variables ---

		readonly DXLabel titleLbl;
		readonly DXIconButton helpBtn;

		/// <summary>
		/// Kept so the description is read when help is tapped, not at construction.
		/// </summary>
		readonly Metric metric;

		#endregion

		#region --- Properties ---

		public string Title { get { return titleLbl.Text; } }

		#endregion

		#region --- Ctor ---

		public GridHeader(Metric metric)
		{
			this.metric = metric;

			titleLbl = new DXLabel()
			{
				Text = metric.Name,
				TextColor = DXStyle.Dark1,
				FontResource = DXLabel.FontType.RobotoBold,
				FontSize = 20,
				Horizontal = LayoutOptions.Start,
				Vertical = LayoutOptions.Center,
			};
			AddAutoColumn();
			Add(titleLbl, 0, 0);

			helpBtn = new DXIconButton()
			{
				Resource = "help",
				IconColor = DXStyle.Dark4,
				Size = 26,
				Horizontal = LayoutOptions.End,
				Vertical = LayoutOptions.Center,
				ButtonTapped = OnHelpTapped,
			};
			AddStarColumn();
			Add(helpBtn, 1, 0);
		}

		void OnHelpTapped()
		{
			string text = metric.Description;

			// With a null or empty description the tap does nothing.
			if (!String.IsNullOrEmpty(text))
			{
				DXTooltip.ShowText(helpBtn, text);
			}
		}

		#endregion
	}
}
