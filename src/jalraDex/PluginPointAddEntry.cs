/*
 * Adds and saves the settings fields of a point-add metric: a start value, a step added per tap,
 * and whether a reset button is offered. AddControls fills the fields from an existing metric or
 * from defaults, and Save copies the field values back onto the metric.
 */
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;

namespace jalraDex
{
	public class PluginPointAddEntry : PluginEntry
	{
		#region --- Overrides ---

		public override void AddControls(DXForm form, Metric metric)
		{
			// A null metric means a new one, so the fields take defaults: start 0, step 1, reset
			// off.
			bool hasMetric = metric != null;

			form.AddExtended(new DXKeypadField()
			{
				Key = "start",
				Title = "metric.start",
				Number = hasMetric ? metric.StartValue : 0,
				MinValue = 0,
				MaxValue = 999,
				MaxDecimals = 0,
				Hint = HintType.RequiredRange,
				Help = "plugin.point.add.start",
			});

			form.AddExtended(new DXKeypadField()
			{
				Key = "step",
				Title = "metric.add",
				Number = hasMetric ? metric.Step : 1,
				MinValue = 0.25f,
				MaxValue = 100,
				MaxDecimals = 2,
				Hint = HintType.RequiredRange,
				Help = "plugin.point.add.add",
			});

			form.AddExtended(new DXCheckboxField()
			{
				Key = "reset",
				Text = "metric.reset",
				Checked = hasMetric && metric.HasReset,
				Help = "plugin.point.add.reset",
			}, false);
		}

		public override bool IsValid(DXForm form)
		{
			return true;
		}

		public override void Save(DXForm form, Metric metric)
		{
			// Start is read as an integer because its field allows no decimals; the nullable
			// results are stored as they come.
			float? start = form.GetInt("start", false);
			float? step = form.GetFloat("step", false);
			bool reset = form.GetBool("reset", false);

			metric.StartValue = start;
			metric.Step = step;
			metric.HasReset = reset;
		}

		#endregion
	}
}
