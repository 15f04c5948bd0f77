/*
 * Form hooks for the stopwatch metric. AddControls adds no controls, IsValid always returns true
 * and Save stores nothing.
 */
using TorvoVik.UI.Form;

namespace jalraDex
{
    public class PluginTimeStopwatchEntry : PluginEntry
    {
        # region Public methods

        public override void AddControls(DXForm form, Metric metric)
        {
            
        }

        public override bool IsValid(DXForm form)
        {
            return true;
        }

        public override void Save(DXForm form, Metric metric)
        {
            
        }

        # endregion
    }
}
