/*
 * Lists a season's coaches as small cards, oldest first, and adds a trailing "new" card when
 * Coach.CanCreate allows another coach. Each card keeps its coach in Data. The tap handlers read
 * the coach back from the card and the season from the page's data, then open either the coach
 * form or an analysis form built from the coach's data. The new card opens the same coach form
 * with no coach.
 */
using System.Linq;
using TorvoVik.UI.Card;
using TorvoVik.Utils;

namespace jalraDex
{
    public class CoachPage : CardPage
    {
        public CoachPage(Season season) :
            base(season)
        {
            Title = DXString.Get("coach.plural");
        }

        public override void LoadCards()
        {
            // Clearing first makes a second call to LoadCards rebuild the list instead of
            // appending duplicate cards.
            Clear();
            Season season = data as Season;
            foreach (Coach coach in season.Coaches.OrderBy(c => c.Created))
            {
                // The card body does nothing when tapped; only its analyze and edit buttons act,
                // and each passes the card back to its handler.
                CardSmall card = new CardSmall()
                {
                    Data = coach,
                    DefaultIcon = "coach",
                    ImageUrl = coach.ImageUrl,
                    ImageColor = season.Color,
                    Title = coach.FullName,
                    SubTitle = coach.TypeName,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };
                AddCard(card);
            }
            if (Coach.CanCreate(season))
            {
                AddNewCard("coach", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = data as Season;
            // A null coach asks the form to create a new coach in this season.
            var coachForm = new CoachForm(null, season);
            Shell.Instance.ShowDataForm(coachForm);
        }

        private async void OnAnalyzeTapped(DXCard card)
        {
            var coach = card.Data as Coach;
            var season = data as Season;
            // The analysis form opens only after the coach's data has been built.
            var analyzeData = await coach.BuildData(new AnalyzeData
            {
                Scope = "coach",
                ScopeObject = coach,
                Season = season
            });
            var analyzeForm = new AnalyzeForm("coach", coach.FullName, analyzeData);
            Shell.Instance.ShowAnalyzeForm(analyzeForm);
        }

        private void OnEditTapped(DXCard card)
        {
            var coach = card.Data as Coach;
            var season = data as Season;
            var coachForm = new CoachForm(coach, season);
            Shell.Instance.ShowDataForm(coachForm);
        }
    }
}
