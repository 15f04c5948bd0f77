/*
 * Builds and saves the settings form for an efficiency metric, whose only setting is a short
 * all-caps label stored in Label2. IsValid checks that label field, and Save writes it back under
 * the same key.
 */
using System;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class PluginPercentEfficiencyEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
        {
            // The label must be 1 to 4 characters long; with no metric, the field starts with null
            // text.
            form.AddExtended(new DXTextField
            {
                Key = "label",
                Title = "plugin.percent.efficiency.label",
                Text = metric?.Label2,
                MinLength = 1,
                MaxLength = 4,
                Type = FieldType.AllCaps,
                Hint = HintType.RequiredRange,
                Help = "plugin.percent.efficiency.label"

            }, false, true);
        }

        public override bool IsValid(DXForm form)
        {
            var label = form.GetControl("label", false);

            return label.IsValid();
        }

        public override void Save(DXForm form, Metric metric)
        {
            var label = form.GetString("label", false);
            
            metric.Label2 = label;
        }
    }
}
