/*
 * Adds one required, all-caps text field of 1 to 4 characters that holds the metric's short label.
 * Only that field decides whether the form is valid. Save stores the text in Metric.Label2, which
 * the convert grid, group and view read as column, header and button text.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Picker;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using System;
using System.Text;
using Xamarin.Forms;

namespace jalraDex {
    public class PluginPercentConvertEntry : PluginEntry {
        public override void AddControls(DXForm form, Metric metric) {
            form.AddExtended(new DXTextField() {
                Key = "label",
                Title = "plugin.percent.convert.label",
                Text = metric?.Label2,
                MinLength = 1,
                MaxLength = 4,
                Type = FieldType.AllCaps,
                Hint = HintType.RequiredRange,
                Help = "plugin.percent.convert.label"
            }, false, true);
        }

        public override bool IsValid(DXForm form) {
            return form.GetControl("label", false).IsValid();
        }

        public override void Save(DXForm form, Metric metric) {
            String label = form.GetString("label", false);
            metric.Label2 = label;
        }
    }
}
