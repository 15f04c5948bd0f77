/*
 * Edits or creates one metric for a season, and deletes it only when no drill uses it. The
 * constructor adds category, other, name, short and description controls, then hands the form to a
 * MetricBuilder, which receives every control change after the category check here. Picking the
 * zzz_other category swaps the selector for a free-text field, and IsValid then requires that
 * field as well. On save, the plugin entry for the chosen type and template validates and stores
 * its own settings; then the metric is updated, or created and added to the season, and the form
 * closes through the shell.
 */
using TorvoVik.UI.Form;
using TorvoVik.UI.Form.Control;
using TorvoVik.Utils;
using Xamarin.Essentials;
using Xamarin.Forms;
using static TorvoVik.UI.Alert.DXAlert;

namespace jalraDex
{
    public class MetricForm : DXForm
    {
        /// <summary>
        /// Created after the controls exist and kept for the form's life; OnControlChanged forwards
        /// every change to it.
        /// </summary>
        private readonly MetricBuilder builder;
        /// <summary>
        /// Supplies the team for categories, the image color, the drill lookup on delete and the
        /// owner of a new metric.
        /// </summary>
        private readonly Season season;

        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public MetricForm(Metric metric, Season season, bool readOnly) : base(metric, "metric", readOnly)
        {
            this.season = season;
            // With data, the icon key comes from the metric's plugin type, so a Type of rating
            // gives plugin_rating.
            SetDefaultIcon(HasData ? $"plugin_{metric.Type}" : "metric");
            imagePanel.Color = season.Color;
            // A new metric gets a generated header in place of a name.
            header.Title = HasData ? metric.Name : CreateHeader();

            AddControl(new DXSelectorField() { Key = "category", Title = "form.category", CustomItems = Sports.GetCategories(season.Team), SelectedItem = metric?.Category, Hint = HintType.Required, Help = "metric.category" }, true, true);
            // Starts hidden and empty; ChangeCategory reveals it, and a non-empty value replaces
            // the selected category on save.
            AddControl(new DXTextField() { Key = "other", Title = "metric.other", Text = string.Empty, MinLength = 1, MaxLength = 32, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredRange, Help = "metric.other", IsVisible = false }, true, false);
            AddControl(new DXTextField() { Key = "name", Title = "form.name", Text = metric?.Name, MinLength = 1, MaxLength = 64, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredMin, Help = "metric.name" }, true, true);
            AddControl(new DXTextField() { Key = "short", Title = "metric.short", Text = metric?.ShortName, MinLength = 1, MaxLength = 12, Type = FieldType.CapitalizeWords, Hint = HintType.RequiredRange, Help = "metric.short" }, true, true);
            AddControl(new DXTextArea() { Key = "desc", Title = "form.desc", Text = metric?.Description, MaxLength = 1024, Help = "metric.desc" }, true, false);

            // Built after the AddControl calls and before Init; it receives this form and the
            // metric, which is null when MetricPage opens the form for a new metric.
            builder = new MetricBuilder(this, metric);

            SetImage(metric?.ImageUrl);
            Init();
        }

        /// <summary>
        /// The other field counts only while it is visible. Visible and valid with a valid base
        /// form passes, and hidden with a valid base form passes. Anything else fails, so an empty
        /// visible other field blocks saving even when everything else is valid.
        /// </summary>
        public override bool IsValid()
        {
            DXTextField lookup = GetControl("other", true) as DXTextField;

            if (lookup.IsVisible && lookup.IsValid() && base.IsValid() || !lookup.IsVisible && base.IsValid())
            {
                return true;
            }

            return false;
        }

        /**************************************************************************************/
        /* PROTECTED */
        /**************************************************************************************/

        protected override void OnDeleteTapped()
        {
            // Deletion goes ahead only when the season has no drill for this metric; otherwise an
            // error naming the drill is shown and buttons.ResetDelete is passed to the alert.
            Metric metric = data as Metric;
            Drill drill = season.FindDrill(metric);

            if (drill == null)
            {
                base.OnDeleteTapped();
            }
            else
            {
                ShowError("metric.singular", "metric.err.exist", drill.Name, buttons.ResetDelete);
            }
        }

        protected override async void OnDeleteConfirmed()
        {
            // The base handler runs first, and the form closes only after the awaited delete
            // completes.
            base.OnDeleteConfirmed();
            Metric metric = data as Metric;
            await metric.Delete(true);
            Shell.Instance.HideDataForm(true);
        }

        protected override void OnCancelConfirmed()
        {
            base.OnCancelConfirmed();
            Shell.Instance.HideDataForm(true);
        }

        protected override async void OnSaveTapped()
        {
            // Values are read after the base save handler runs.
            base.OnSaveTapped();

            string category = GetObject("category", true) as string;
            string other = GetString("other", true);
            // A typed category replaces the "other" pick, under the key the team files it by.
            if (!string.IsNullOrEmpty(other))
            {
                category = other.ToCanonical(true);
            }
            string name = GetString("name", true);
            string shrt = GetString("short", true);
            string descr = GetString("desc", true);
            // The keys type, template and color come from no AddControl call in this constructor.
            string type = GetString("type", false);
            string template = GetString("template", false);
            uint color = GetColor("color", false);

            // The plugin is resolved from type and template before either branch, and its IsValid
            // decides whether anything is written.
            PluginEntry entry = MetricBuilder.GetPlugin(type, template);
            Team team = season.Team;

            if (entry.IsValid(this))
            {
                Metric metric;

                if (HasData)
                {
                    // The existing metric is changed in place; SaveImage and the plugin's Save
                    // both run before Update, so the update carries the image and plugin settings.
                    metric = data as Metric;
                    metric.Category = category;
                    metric.Name = name;
                    metric.ShortName = shrt;
                    metric.Description = descr;
                    metric.Type = type;
                    metric.Template = template;
                    metric.ColorValue = color;
                    await team.AddCategory(other);
                    await SaveImage(metric);
                    entry.Save(this, metric);
                    await metric.Update();
                }
                else
                {
                    // A new metric is linked to the season by id and by reference, and it joins
                    // season.Metrics before Create is awaited.
                    metric = new Metric()
                    {
                        Category = category,
                        Name = name,
                        ShortName = shrt,
                        Description = descr,
                        Type = type,
                        Template = template,
                        ColorValue = color,
                        SeasonId = season.UniqueId,
                        Season = season
                    };
                    await team.AddCategory(other);
                    await SaveImage(metric);
                    entry.Save(this, metric);
                    season.Metrics.Add(metric);
                    await metric.Create();
                }

                // The form closes only after a successful plugin validation.
                Shell.Instance.HideDataForm(true);
            }
            else
            {
                // The plugin's alert is shown; the form opens again for the user to correct it.
                Reset();
                // The shared spinner is stopped here because this path leaves the form open.
                TorvoVik.UI.Control.DXSpinner.Instance.Stop();
            }
        }

        protected override void OnControlChanged(DXFormControl control)
        {
            base.OnControlChanged(control);

            // Category changes are handled here first, and then the builder also sees the same
            // control.
            if (control.Key == "category")
            {
                ChangeCategory(control);
            }

            builder.OnControlChanged(control);
        }

        /**************************************************************************************/
        /* PRIVATE */
        /**************************************************************************************/

        private void ChangeCategory(DXFormControl control)
        {
            // Only the zzz_other item acts. Any other selection leaves both fields as they are, so
            // once the text field is shown it stays shown.
            string value = (control as DXSelectorField).SelectedItem;

            if (value == "zzz_other")
            {
                DXTextField lookup = GetControl("other", true) as DXTextField;
                control.IsVisible = false;
                lookup.IsVisible = true;
                // The error state marks the newly shown field as still needing input.
                lookup.SetState(DXFormControl.ControlState.Error);
            }
        }
    }
}
