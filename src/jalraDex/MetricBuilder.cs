/*
 * Adds the fields that define a metric to a MetricForm and keeps them consistent as the user
 * edits. The type selector drives the template selector's item list. Choosing a template clears
 * the form's extended controls and asks a PluginEntry, created by name from type and template, to
 * add its own. OnControlChanged handles each field change and then shows the preview row only
 * while the form validates. Tapping preview builds a temporary Metric from the current fields,
 * lets the plugin entry save into it, and shows it in MetricBuilderPreview, which runs the shared
 * DXTimer while open.
 */
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
///****************************************************************************
/// <summary>
/// Classes for metric builder.
/// </summary>
///****************************************************************************
namespace jalraDex
{
    ///************************************************************************
    /// <summary>
    /// Class for metric builder.
    /// </summary>
    ///************************************************************************
    public class MetricBuilder
    {
        private DXIconButton previewBtn;
        private DXLabel previewLbl;

        /// <summary>
        /// metric is the one being edited, or null for a new one. The preview builds its own Metric
        /// rather than using this one.
        /// </summary>
        readonly MetricForm form;
        readonly Metric metric;

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public MetricBuilder(MetricForm form, Metric metric)
        {
            this.form = form;
            this.metric = metric;

            form.SecondaryList.Color = DXStyle.Accent1;
            form.SecondaryList.Title = DXString.Get("metric.builder");
            // HasData marks editing, and then metric must be non-null, because Type and ColorValue
            // are read from it directly.
            bool edit = form.HasData;

            form.AddControl(new DXSelectorField { Key = "type", Title = "metric.type", Items = "plugin", SelectedItem = metric?.Type, Hint = HintType.Required, Help = edit ? "plugin." + metric.Type : "metric.type" }, false, true);
            // When creating, the template selector has no items; it is disabled below until a type
            // is picked.
            form.AddControl(new DXSelectorField { Key = "template", Title = "metric.template", Items = edit ? "plugin." + metric.Type : null, SelectedItem = metric?.Template, Hint = HintType.Required, Help = edit ? Plugin.GetKey(metric) : "metric.template" }, false, true);

            // Editing keeps the stored color if one is set; otherwise the internal default color
            // is converted and used.
            uint color = edit && metric.ColorValue != null ? (uint)metric.ColorValue : DXUtils.ColorToUint(Metric.InternalColor);
            form.AddControl(new DXColorSelectorField { Key = "color", Title = "metric.color", SelectedValue = color, Help = "metric.color" }, false);

            DXFormControl template = form.GetControl("template", false);
            // Editing adds the plugin's extended controls at once. A new metric waits for
            // ChangeType and then ChangeTemplate.
            if (form.HasData)
            {
                AddExtended(template);
            }
            else
            {
                template.IsDisabled = true;
            }

            AddPreview();
        }

        ///********************************************************************
        /// <summary>
        /// Add extended controls.
        /// </summary>
        ///********************************************************************
        private void AddExtended(DXFormControl control)
        {
            string type = form.GetString("type", false);
            string template = form.GetString("template", false);
            // The help key joins type and template: type a with template b gives plugin.a.b.
            control.Help = "plugin." + type + "." + template;

            // With no template chosen, only InitExtended runs, and no extended controls are added.
            if (template != null)
            {
                PluginEntry entry = GetPlugin(type, template);
                // The entry receives the edited metric, or null when creating.
                entry.AddControls(form, metric);
            }
            form.InitExtended();
        }

        ///********************************************************************
        /// <summary>
        /// Create a plugin entry.
        /// </summary>
        ///********************************************************************
        public static PluginEntry GetPlugin(string type, string template)
        {
            // Each part gets its first letter upper-cased to form a class name: type stat with
            // template count gives PluginStatCountEntry. The result is null when the created
            // instance is not a PluginEntry.
            string ptype = DXUtils.ToFirstUpper(type);
            string ttype = DXUtils.ToFirstUpper(template);
            string name = "Plugin" + ptype + ttype + "Entry";
            return DXResource.CreateInstance(name) as PluginEntry;
        }

        ///********************************************************************
        /// <summary>
        /// Add the preview row.
        /// </summary>
        ///********************************************************************
        private void AddPreview()
        {
            DXStackLayout preview = new DXStackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Padding = 0 };

            previewBtn = new DXIconButton { Resource = "preview", Shape = DXIcon.ShapeType.Circle, Color = DXStyle.Action, IconColor = DXStyle.Light4, IconScale = 0.65f, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center, IsSticky = true, HasShadow = true, ButtonTapped = OnPreviewTapped };
            previewLbl = new DXLabel { Text = DXString.Get("metric.builder.preview"), TextColor = DXStyle.Dark4, FontResource = DXLabel.FontType.Roboto, FontSize = 14, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center };

            preview.Add(previewBtn);
            preview.Add(previewLbl);

            form.AddCustomView(preview, false);
            // Visibility is set at once, so on a new form the preview starts hidden until the form
            // validates.
            UpdatePreview();
        }

        ///********************************************************************
        /// <summary>
        /// Update the preview row.
        /// </summary>
        ///********************************************************************
        private void UpdatePreview()
        {
            bool valid = form.IsValid();
            previewBtn.IsVisible = valid;
            previewLbl.IsVisible = valid;
        }

        ///********************************************************************
        /// <summary>
        /// Callback for preview tapped.
        /// </summary>
        ///********************************************************************
        private void OnPreviewTapped()
        {
            // The preview metric is a throwaway built from the current field values.
            string name = form.GetString("short", true);
            string type = form.GetString("type", false);
            string template = form.GetString("template", false);
            uint color = form.GetColor("color", false);

            PluginEntry plugin = GetPlugin(type, template);

            Metric metric = new Metric
            {
                ShortName = name,
                Type = type,
                Template = template,
                ColorValue = color
            };

            // The plugin entry copies its extended control values into the throwaway metric before
            // it is shown.
            plugin.Save(form, metric);

            MetricBuilderPreview preview = new MetricBuilderPreview(metric);
            // Closing the preview releases the sticky preview button.
            preview.Cancelled = previewBtn.Reset;
            preview.ShowFromView(previewBtn);
        }

        ///********************************************************************
        /// <summary>
        /// Callback when control is changed.
        /// </summary>
        ///********************************************************************
        public void OnControlChanged(DXFormControl control)
        {
            // Only type and template changes reshape the form. Every change, including the others,
            // refreshes the preview.
            switch (control.Key)
            {
                case "type":
                    ChangeType(control);
                    break;
                case "template":
                    ChangeTemplate(control);
                    break;
                default:
                    break;
            }
            UpdatePreview();
        }

        ///********************************************************************
        /// <summary>
        /// Change the type selector and update the template.
        /// </summary>
        ///********************************************************************
        private void ChangeType(DXFormControl control)
        {
            // A new type invalidates the current template, so the extended controls are removed
            // first.
            form.ClearExtended(false);
            string type = control.GetObject() as string;
            string items = "plugin." + type;
            control.Help = items;

            // The template selector switches to the type's list (type x gives plugin.x), loses its
            // selection and is enabled. It is then flagged as an error because the field is
            // required and now empty, and Save is re-evaluated.
            DXSelectorField template = form.GetControl("template", false) as DXSelectorField;
            template.Help = "metric.template";
            template.Items = items;
            template.SelectedItem = null;
            template.IsDisabled = false;
            template.SetState(DXFormControl.ControlState.Error);
            form.UpdateSave();
        }

        ///********************************************************************
        /// <summary>
        /// Change the template and update the extended controls.
        /// </summary>
        ///********************************************************************
        private void ChangeTemplate(DXFormControl control)
        {
            // The previous template's extended controls go before the new ones are added.
            form.ClearExtended(false);

            DXSelectorField typeSel = form.GetControl("type", false) as DXSelectorField;
            DXSelectorField templateSel = control as DXSelectorField;
            // The color resets to the tag color for the pair, keyed as type.template (for example
            // a.b), replacing any color the user picked.
            string key = typeSel.SelectedItem + "." + templateSel.SelectedItem;
            (form.GetControl("color", false) as DXColorSelectorField).SelectedColor = Metric.TagColors[key];

            // AddExtended rebuilds the plugin controls for the new template before Save is
            // re-evaluated.
            AddExtended(control);
            form.UpdateSave();
        }
    }

    ///************************************************************************
    /// <summary>
    /// Class for metric builder preview.
    /// </summary>
    ///************************************************************************
    public class MetricBuilderPreview : DXPopup
    {
        /// <summary>
        /// Action for cancelled.
        /// </summary>
        public System.Action Cancelled { get; set; }

        ///********************************************************************
        /// <summary>
        /// Constructor.
        /// </summary>
        ///********************************************************************
        public MetricBuilderPreview(Metric metric)
        {
            // The view is sized to the plugin view's fixed height and a 250 width.
            PluginView preview = CreatePreview(metric);

            ViewWidth = 250;
            ViewHeight = PluginView.ViewHt;
            PopupClosed = OnClosed;

            SetContent(preview);
            // A stopwatch preview ticks on the shared timer, as it does while recording.
            DXTimer.Instance.Start();
        }

        ///********************************************************************
        /// <summary>
        /// Create the preview plugin view.
        /// </summary>
        ///********************************************************************
        private PluginView CreatePreview(Metric metric)
        {
            // The view class is created by name from metric.PluginView and initialised with only
            // the metric; the other three arguments are null.
            PluginView view = DXResource.CreateInstance(metric.PluginView) as PluginView;
            view.Init(null, null, null, metric);
            return view;
        }

        ///********************************************************************
        /// <summary>
        /// Called when popup closes.
        /// </summary>
        ///********************************************************************
        private void OnClosed()
        {
            DXTimer.Instance.Stop();
            Cancelled?.Invoke();
        }
    }
}
