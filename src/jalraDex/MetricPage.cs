/*
 * Shows a season's metrics as small cards with analyze and edit actions, plus a new card when
 * Metric.CanCreate allows it. Edit and new open MetricForm through the shell, and analyze builds
 * data for the metric before it shows AnalyzeForm.
 */
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;

namespace jalraDex
{
    public class MetricPage : CardPage
    {
        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public MetricPage(Season season) : base(season)
        {
            this.Title = TorvoVik.Utils.DXString.Get("metric.plural");
        }

        public override void LoadCards()
        {
            // Clearing first means a reload replaces the cards instead of adding a second set.
            this.Clear();

            Season season = data as Season;

            // Each metric from GetMetrics(true) becomes one card, with the metric as Data for the
            // tap handlers to cast back.
            foreach (Metric metric in season.GetMetrics(true))
            {
                // IsInternal goes to the card constructor here, and OnEditTapped also opens such
                // metrics read-only.
                CardSmall card = new CardSmall(false, metric.IsInternal)
                {
                    Data = metric,
                    DefaultIcon = metric.IconKey,
                    ImageUrl = metric.ImageUrl,
                    ImageColor = metric.IconColor,
                    SuperTitle = metric.CategoryUpper,
                    Title = metric.Name,
                    SubTitle = metric.PluginLabel,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                this.AddCard(card);
            }

            // The new card is added last, after every metric card.
            if (Metric.CanCreate(season))
            {
                this.AddNewCard("metric", CardSmall.CardHt);
            }
        }

        /**************************************************************************************/
        /* PROTECTED */
        /**************************************************************************************/

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = data as Season;
            // A null metric makes MetricForm create a new metric in this season.
            MetricForm form = new MetricForm(null, season, false);
            Shell.Instance.ShowDataForm(form);
        }

        /**************************************************************************************/
        /* PRIVATE */
        /**************************************************************************************/

        private async void OnAnalyzeTapped(DXCard card)
        {
            Metric metric = card.Data as Metric;
            Season season = this.data as Season;

            // BuildData gets the season and an AnalyzeData already scoped to the metric; the form
            // is shown only after the await completes.
            AnalyzeData data = await metric.BuildData(
                season,
                new AnalyzeData()
                {
                    Scope = "metric",
                    ScopeObject = metric,
                    Season = season,
                }
            );

            AnalyzeForm form = new AnalyzeForm("metric", metric.Name, data);
            Shell.Instance.ShowAnalyzeForm(form);
        }

        private void OnEditTapped(DXCard card)
        {
            Metric metric = card.Data as Metric;
            Season season = data as Season;
            // Internal metrics open read-only, and all others open editable.
            MetricForm form = new MetricForm(metric, season, metric.IsInternal);
            Shell.Instance.ShowDataForm(form);
        }
    }
}
