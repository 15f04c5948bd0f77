/*
 * Gives the weight metric no form fields of its own: AddControls and Save do nothing, and IsValid
 * always returns true.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Picker;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex {
    public class PluginMeasureWeightEntry : PluginEntry {
        public override void AddControls(DXForm form, Metric metric) {}

        public override bool IsValid(DXForm form) {
            return true;
        }

        public override void Save(DXForm form, Metric metric) {}
    }
}
