/*
 * Builds and saves the settings form for a counting metric, which has a whole-number starting
 * value and a per-tap step. AddControls fills the two fields from an existing metric or from
 * defaults, and Save reads them back by the same keys and writes them onto the metric.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class PluginCountAddEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
        {
            // With no metric, the start defaults to 0, and an existing StartValue is truncated to
            // an int for display.
            form.AddExtended(new DXKeypadField
            {
                Key = "start",
                Title = "metric.start",
                Number = metric == null ? 0 : (int)metric.StartValue,
                MinValue = 0,
                MaxValue = 999,
                MaxDecimals = 0,
                Hint = HintType.RequiredRange,
                Help = "plugin.count.add.start"
                
            }, false, true);

            // With no metric, the step defaults to 1; it may range from 0.25 to 100 with up to two
            // decimals.
            form.AddExtended(new DXKeypadField
            {
                Key = "step",
                Title = "metric.add",
                Number = metric == null ? 1 : metric.Step,
                MinValue = 0.25f,
                MaxValue = 100,
                MaxDecimals = 2,
                Hint = HintType.RequiredRange,
                Help = "plugin.count.add.add"

            }, false, true);
        }

        public override bool IsValid(DXForm form)
        {
            return true;
        }

        public override void Save(DXForm form, Metric metric)
        {
            // The keys "start" and "step" must match those given in AddControls.
            var start = form.GetInt("start", false);
            var add = form.GetFloat("step", false);

            metric.StartValue = start;
            metric.Step = add;
        }
    }
}
