/*
 * Lists a season's roster as small cards showing photo, full name, position and number, with
 * analyze and edit actions and a new card when Player.CanCreate allows it. Edit and new open
 * PlayerForm, and analyze builds player data before it shows AnalyzeForm.
 */
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using Xamarin.Forms;

namespace jalraDex
{
    public class PlayerPage : CardPage
    {
        /**************************************************************************************/
        /* PUBLIC */
        /**************************************************************************************/

        public PlayerPage(Season season) : base(season)
        {
            this.Title = TorvoVik.Utils.DXString.Get("player.roster");
        }

        public override void LoadCards()
        {
            // Clearing first keeps a reload from doubling the cards.
            this.Clear();

            // The value is discarded; only the property getter runs.
            _ = Shell.CurrentUser;
            Season season = data as Season;

            foreach (Player player in season.GetPlayers(true))
            {
                // Every card uses the season color for its image and carries the player as Data
                // for the tap handlers.
                CardSmall card = new CardSmall()
                {
                    Data = player,
                    DefaultIcon = "player",
                    ImageUrl = player.ImageUrl,
                    ImageColor = season.Color,
                    Title = player.FullName,
                    SubTitle = player.Position,
                    Number = player.Number,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                this.AddCard(card);
            }

            if (Player.CanCreate(season))
            {
                this.AddNewCard("player", CardSmall.CardHt);
            }
        }

        /**************************************************************************************/
        /* PROTECTED */
        /**************************************************************************************/

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = data as Season;
            // A null player makes PlayerForm add a new player to this season.
            PlayerForm form = new PlayerForm(null, season);
            Shell.Instance.ShowDataForm(form);
        }

        /**************************************************************************************/
        /* PRIVATE */
        /**************************************************************************************/

        private async void OnAnalyzeTapped(DXCard card)
        {
            Player player = card.Data as Player;
            Season season = this.data as Season;

            // Unlike on the metric page, BuildData here gets only the AnalyzeData, with the season
            // set inside it; the form waits for the result.
            AnalyzeData data = await player.BuildData(
                new AnalyzeData()
                {
                    Scope = "player",
                    ScopeObject = player,
                    Season = season,
                }
            );

            AnalyzeForm form = new AnalyzeForm("player", player.FullName, data);
            Shell.Instance.ShowAnalyzeForm(form);
        }

        private void OnEditTapped(DXCard card)
        {
            Player player = card.Data as Player;
            Season season = data as Season;
            // Players always open editable.
            PlayerForm form = new PlayerForm(player, season);
            Shell.Instance.ShowDataForm(form);
        }
    }
}
