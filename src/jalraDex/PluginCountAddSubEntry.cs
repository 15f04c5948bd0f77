/*
 * Adds start-value and step fields for an add/subtract counter metric to a form, and writes both
 * back onto the metric when it is saved.
 */
using TorvoVik.UI.Control;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;

namespace jalraDex
{
    public class PluginCountAddSubEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
        {
            // A new metric starts at 0. An existing start value is cast to int for the field, so
            // 2.7 shows as 2; the field allows 0 to 999.
            form.AddExtended(new DXKeypadField()
            {
                Key = "start",
                Title = "metric.start",
                Number = metric == null ? 0 : (int) metric.StartValue.Value,
                MinValue = 0,
                MaxValue = 999,
                MaxDecimals = 0,
                Hint = HintType.RequiredRange,
                Help = "plugin.count.addSub.start"
            });

            // Step defaults to 1 and allows 0.25 to 100 with up to two decimals, such as 0.5.
            form.AddExtended(new DXKeypadField()
            {
                Key = "step",
                Title = "metric.addSub",
                Number = metric == null ? 1 : metric.Step,
                MinValue = 0.25f,
                MaxValue = 100,
                MaxDecimals = 2,
                Hint = HintType.RequiredRange,
                Help = "plugin.count.addSub.addSub"
            });
        }

        public override bool IsValid(DXForm form)
        {
            // Returns true without reading either field.
            return true;
        }    

        public override void Save(DXForm form, Metric metric)
        {
            // The start is read as an int and stored as a float.
            float? start = form.GetInt("start", false);
            float? step = form.GetFloat("step", false);

            metric.StartValue = start;
            metric.Step = step;
        }
    }
}
