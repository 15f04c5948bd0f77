/*
 * Builds and saves the settings form for the add/subtract point metric: a start value, a step size
 * and a reset option. AddControls prefills each field from an existing metric or falls back to
 * defaults. Save writes the three field values back onto the metric.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;

namespace jalraDex
{
    public class PluginPointAddSubEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
        {
            bool hasMetric = metric != null;

            // Whole numbers from 0 to 999; the default is 0.
            form.AddExtended(new DXKeypadField
            {
                Key = "start",
                Title = "metric.start",
                Number = hasMetric ? metric.StartValue : 0,
                MinValue = 0,
                MaxValue = 999,
                MaxDecimals = 0,
                Hint = HintType.RequiredRange,
                Help = "plugin.point.addSub.start",
            });

            // The step allows two decimals between 0.25 and 100; the default is 1.
            form.AddExtended(new DXKeypadField
            {
                Key = "step",
                Title = "metric.addSub",
                Number = hasMetric ? metric.Step : 1,
                MinValue = 0.25f,
                MaxValue = 100,
                MaxDecimals = 2,
                Hint = HintType.RequiredRange,
                Help = "plugin.point.addSub.addSub",
            });

            form.AddExtended(new DXCheckboxField
            {
                Key = "reset",
                Text = "metric.reset",
                Checked = hasMetric ? metric.HasReset : false,
                Help = "plugin.point.addSub.reset",
            }, false);
        }
        public override bool IsValid(DXForm form) => true;

        public override void Save(DXForm form, Metric metric)
        {
            // The start field is read as an integer and widened to float; when it gives no value,
            // StartValue is set to null.
            float? startValue = form.GetInt("start", false) is int startInt ? startInt : (float?)null;
            float? step = form.GetFloat("step", false);
            bool hasReset = form.GetBool("reset", false);

            metric.StartValue = startValue;
            metric.Step = step;
            metric.HasReset = hasReset;
        }
    }
}
