/*
 * Defines the contract for a metric type's plugin. MetricForm calls IsValid with its form before
 * anything is written, then calls Save to copy plugin settings into the metric before it is
 * persisted.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public abstract class PluginEntry
    {
        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public abstract void AddControls(DXForm form, Metric metric);
        public abstract bool IsValid(DXForm form);
        public abstract void Save(DXForm form, Metric metric);
    }
}
