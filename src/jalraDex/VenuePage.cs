/*
 * Shows a season's venues as small, non-tappable cards sorted by name, plus a new card when
 * Venue.CanCreate allows it. Analyze builds venue-scoped data that also carries the season and
 * opens it in an AnalyzeForm. Edit and the new card open a VenueForm for the season.
 */
using System.Linq;
using TorvoVik.UI.Card;
using TorvoVik.Utils;

namespace jalraDex
{
    public class VenuePage : CardPage
    {
        public VenuePage(Season season) :
            base(season)
        {
            Title = DXString.Get("venue.plural");
        }

        public override void LoadCards()
        {
            Clear();
            _ = Shell.CurrentUser;
            Season season = data as Season;
            foreach (Venue venue in season.Venues.OrderBy(v => v.Name))
            {
                CardSmall card = new CardSmall()
                {
                    Data = venue,
                    DefaultIcon = "venue",
                    ImageUrl = venue.ImageUrl,
                    ImageColor = season.Color,
                    Title = venue.Name,
                    SubTitle = venue.Location ?? venue.Description,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };
                AddCard(card);
            }
            if (Venue.CanCreate(season))
            {
                // The new card uses CardSmall.CardHt, so its height matches the venue cards above
                // it.
                AddNewCard("venue", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = data as Season;
            // Passes null where OnEditTapped passes the tapped venue.
            var venueForm = new VenueForm(null, season);
            Shell.Instance.ShowDataForm(venueForm);
        }

        private async void OnAnalyzeTapped(DXCard card)
        {
            var venue = card.Data as Venue;
            var season = data as Season;
            var analyzeData = await venue.BuildData(new AnalyzeData
            {
                Scope = "venue",
                ScopeObject = venue,
                Season = season
            });
            var analyzeForm = new AnalyzeForm("venue", venue.Name, analyzeData);
            Shell.Instance.ShowAnalyzeForm(analyzeForm);
        }

        private void OnEditTapped(DXCard card)
        {
            var venue = card.Data as Venue;
            var season = data as Season;
            var venueForm = new VenueForm(venue, season);
            Shell.Instance.ShowDataForm(venueForm);
        }
    }
}
