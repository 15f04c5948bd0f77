/*
 * Builds the analysis screen from an AnalyzeData: a fixed 40-unit header row above either the
 * metric grids or, when there are no stats, a centered empty message. It also puts an export
 * button on the shared toolbar. A tap on it asks for an email address, then sends the data and the
 * grid cards to PDFExporter. The exporting flag links export to layout updates, so a refresh does
 * not stop the export's spinner.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class AnalyzeForm : DXGridLayout
	{
		readonly string title;
		readonly AnalyzeHeader header;
		readonly AnalyzeGrids grids;
		readonly AnalyzeData data;
		readonly DXLabel emptyLbl;
		/// <summary>
		/// True from the start of OnExport until OnDone; UpdateLayout reads it.
		/// </summary>
		bool exporting;

		public AnalyzeForm(string scope, string title, AnalyzeData data)
		{
			this.title = title;
			this.data = data;

			BackgroundColor = DXStyle.Dark1;
			Padding = 0;
			RowSpacing = 1;
			Horizontal = Vertical = LayoutOptions.FillAndExpand;

			header = new AnalyzeHeader(scope, title)
			{
				Horizontal = Vertical = LayoutOptions.FillAndExpand,
			};
			AddFixedRow(40);
			Add(header, 0, 0);

			// With no stats, grids stays null, and an export has no cards.
			if (data.Stats.Count == 0)
			{
				emptyLbl = new DXLabel()
				{
					Resource = "analyze.empty",
					TextColor = DXStyle.Light1,
					FontResource = DXLabel.FontType.RobotoItalic,
					FontSize = 30,
					Horizontal = LayoutOptions.CenterAndExpand,
					Vertical = LayoutOptions.CenterAndExpand,
				};
				// Two equal half-height rows under the header; the label sits in the first of
				// them.
				AddStarRow(0.5);
				AddStarRow(0.5);
				Add(emptyLbl, 0, 1);
			}
			else
			{
				grids = new AnalyzeGrids(data)
				{
					Horizontal = Vertical = LayoutOptions.FillAndExpand,
				};
				AddStarRow();
				Add(grids, 0, 1);
			}

			Shell shell = Shell.Instance;
			ToolBar toolBar = shell.ToolBar;
			// Adds the export button to the shared toolbar until Shell.HideAnalyzeForm removes it;
			// OnDone resets it after any export outcome.
			toolBar.AddCustom(1, "export", "export.item", true);
			toolBar.Custom1Tapped = OnExportTapped;
		}

		void OnExportTapped()
		{
			// Prefills the current user's username and passes OnExport and OnDone as the two
			// callbacks.
			DXInputAlert.ShowEmail("export.title", "export.msg", Shell.CurrentUser.Username, OnExport, OnDone);
		}

		async void OnExport(string email)
		{
			exporting = true;
			DXSpinner.Instance.Start(true);

			// A scope key such as "team" becomes the resource key "team.singular".
			string scopeTitle = DXString.Get(data.Scope + ".singular");

			if (await PDFExporter.Export(new PDFConfig()
			{
				Email = email,
				Title = scopeTitle,
				Data = data,
				Cards = grids?.Cards ?? new List<GridCard>(),
			}))
			{
				// The success and error alerts both end in OnDone, which clears the flag, the
				// toolbar and the spinner.
				DXAlert.ShowOk("export.title", "export.success", scopeTitle, OnDone);
			}
			else
			{
				DXAlert.ShowError("export.item", "export.err", OnDone);
			}
		}

		void OnDone()
		{
			exporting = false;
			Shell.Instance.ToolBar.ResetCustom();
			DXSpinner.Instance.Stop();
		}

		public override void UpdateLayout(LayoutType type)
		{
			header.UpdateLayout(type);
			grids?.UpdateLayout(type);

			// Stops the spinner Shell.ShowAnalyzeForm started once layout refreshes, but not an
			// export's.
			if (!exporting)
			{
				DXSpinner.Instance.Stop();
			}
		}
	}
}
