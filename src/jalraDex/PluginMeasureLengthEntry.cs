/*
 * Builds and saves a metric's length-units setting. AddControls adds one required selector keyed
 * "units" and preselects the metric's current units. IsValid accepts every form. Save copies the
 * selected text into metric.Units.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;


namespace jalraDex
{
    public class PluginMeasureLengthEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
		{
            // The metric is null-checked here, so the form can be built before a metric exists;
            // nothing is preselected then.
            form.AddExtended(
                new DXSelectorField
                {
                    Key = "units",
                    Title = "plugin.measure.length.units",
                    Items = "plugin.measure.length.units",
                    SelectedItem = metric?.Units,
                    Hint = HintType.Required,
                    Help = "plugin.measure.length.units"
                }, false, true
            );
        } 

        public override bool IsValid(DXForm form) 
        {
            return true;
        }

        public override void Save(DXForm form, Metric metric)
		{
            // Save, unlike AddControls, needs a non-null metric.
            metric.Units = form.GetString("units", false);
        }
    }
}
