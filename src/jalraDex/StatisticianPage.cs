/*
 * Shows a season's statisticians as small cards sorted by last name, followed by a new card when
 * Statistician.CanCreate allows it for the season. The cards themselves are not tappable. The
 * analyze button builds analysis data scoped to the statistician and opens it in an AnalyzeForm.
 * Edit and the new card open a StatisticianForm for the same season through the shell.
 */
using System.Linq;
using TorvoVik.UI.Card;
using TorvoVik.Utils;

namespace jalraDex
{
    public class StatisticianPage : CardPage
    {
        public StatisticianPage(Season season) :
            base(season)
        {
            Title = DXString.Get("statistician.plural");
        }

        public override void LoadCards()
        {
            // Starts from Clear(), so every call rebuilds the whole list.
            Clear();
            _ = Shell.CurrentUser;
            Season season = data as Season;
            // OrderBy is stable, so two statisticians with the same last name keep their order
            // from season.Statisticians.
            foreach (Statistician statistician in season.Statisticians.OrderBy(s => s.LastName))
            {
                CardSmall card = new CardSmall()
                {
                    Data = statistician,
                    DefaultIcon = "statistician",
                    ImageUrl = statistician.ImageUrl,
                    ImageColor = season.Color,
                    Title = statistician.FullName,
                    SubTitle = statistician.TypeName,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };
                AddCard(card);
            }
            if (Statistician.CanCreate(season))
            {
                AddNewCard("statistician", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = data as Season;
            // Same form as OnEditTapped, with null where an existing statistician would go.
            var statForm = new StatisticianForm(null, season);
            Shell.Instance.ShowDataForm(statForm);
        }

        private async void OnAnalyzeTapped(DXCard card)
        {
            var statistician = card.Data as Statistician;
            var season = data as Season;
            // The AnalyzeData carries the page's season along with the statistician, and the form
            // is shown only after BuildData has completed.
            var analyzeData = await statistician.BuildData(new AnalyzeData
            {
                Scope = "statistician",
                ScopeObject = statistician,
                Season = season
            });
            var analyzeForm = new AnalyzeForm("statistician", statistician.FullName, analyzeData);
            Shell.Instance.ShowAnalyzeForm(analyzeForm);
        }

        private void OnEditTapped(DXCard card)
        {
            var statistician = card.Data as Statistician;
            var season = data as Season;
            var statForm = new StatisticianForm(statistician, season);
            Shell.Instance.ShowDataForm(statForm);
        }
    }
}
