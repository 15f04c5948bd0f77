/*
 * Plugin entry for the percent-success metric: it adds no form controls, accepts every form as
 * valid and saves nothing.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;

namespace jalraDex
{
    public class PluginPercentSuccessEntry : PluginEntry
    {
        public override void AddControls(DXForm form, Metric metric)
        {
        }
        public override bool IsValid(DXForm form) => true;

        public override void Save(DXForm form, Metric metric)
        {
        }
    }
}
