/*
 * Shows one large card per season of a team, plus a card for adding a season when the user may
 * create one. Tapping a card populates the season and opens its home page, analyze builds
 * season-wide data for the analyze form, and edit opens SeasonForm. Adding a season first passes a
 * chain of connection and purchase checks in OnNewCardTapped. That chain ends in the create form,
 * a purchase flow or OnDone.
 */
using System;

using Xamarin.Forms;
using TorvoVik.Data;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class SeasonPage : CardPage
    {
        /// <summary>
        /// Kept so that OnCreate can hide the purchase view once a purchase completes.
        /// </summary>
        private PurchaseView purchaseView;

        public SeasonPage(Team team) : base(team)
        {
            Title = DXString.Get("season.plural");
        }

        public override void LoadCards()
        {
            Clear();

            Team team = data as Team;
            foreach (Season season in team.Seasons)
            {
                // The count shown is the number of events already loaded into each season; the
                // card spinner is enabled only with a network connection.
                CardLarge card = new CardLarge(false)
                {
                    Data = season,
                    DefaultIcon = "season",
                    ImageUrl = season.ImageUrl,
                    ImageColor = season.Color,
                    Title = season.Name,
                    SubTitle = season.Result,
                    Count = season.Events.Count,
                    CountTitle = "event",
                    HasAnalyze = true,
                    IsTappable = true,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    CardTapped = OnCardTapped,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped,
                    ShowSpinner = DXData.HasConnection()
                };
                AddCard(card);
            }

            // add card for creating new season
            if (Season.CanCreate(team))
                AddNewCard("season", CardLarge.CardHt);

            Shell.Instance.ToolBar.RemoveCustom(1);
            DXPreferences.Set("launch.path", null); // clear any launch path
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            // Checks run in order. No connection ends with a network error. An unused trial offers
            // the trial and goes straight to the form on OK. In the trial period with nothing
            // available, or after the trial without a purchase, the user is sent to buy. Otherwise
            // an available allocation opens the form, and anything else offers a purchase.
            if (!DXData.HasConnection())
            {
                DXAlert.ShowNetworkError("net.err.season", OnDone);
                return;
            }

            if (!PurchaseEngine.IsTrialUsed())
            {
                DXAlert.ShowOkCancel("purchase.trial", "purchase.trial.msg", OnCreate, OnDone);
                return;
            }

            bool trial = PurchaseEngine.IsTrialPeriod();
            bool canAdd = PurchaseEngine.HasAvailable();
            if (trial && !canAdd)
            {
                DXAlert.ShowOkCancel("purchase.limit", "purchase.limit.msg", OnPurchase, OnDone);
                return;
            }

            bool purchased = PurchaseEngine.HasPurchased();
            if (!trial && !purchased)
            {
                DXAlert.ShowOkCancel("purchase.end", "purchase.end.msg", OnPurchase, OnDone);
                return;
            }

            if (canAdd)
            {
                OnCreate();
                return;
            }

            DXAlert.ShowOkCancel("purchase.empty", "purchase.empty.msg", OnPurchase, OnDone);
        }

        private void OnCreate()
        {
            purchaseView?.Hide();

            Team team = data as Team;
            SeasonForm form = new SeasonForm(null, team);
            Shell.Instance.ShowDataForm(form);
        }

        private async void OnPurchase()
        {
            // A completed purchase opens the create form; a cancelled one goes to OnDone.
            purchaseView = new PurchaseView
            {
                Completed = OnCreate,
                Cancelled = OnDone
            };
            await purchaseView.ShowProducts();
        }

        private void OnDone()
        {
            // Stops the spinner and calls Reset so the page is ready for another tap.
            DXSpinner.Instance.Stop();
            Reset();
        }

        private async void OnCardTapped(DXCard card)
        {
            Season season = card.Data as Season;

            HomePage page = new HomePage(season);
            // The page opens when online or when a roster is already held in memory; offline with
            // no players, it shows a network error and resets the card instead.
            await season.Populate();

            if (DXData.HasConnection() || season.Players.Count > 0)
                Shell.Instance.PageStack.Push(page, season.Name, true);
            else
            {
                DXSpinner.Instance.Stop();
                DXAlert.ShowNetworkError("net.err.home", card.Reset);
            }
        }

        private async void OnAnalyzeTapped(DXCard card)
        {
            Season season = card.Data as Season;

            AnalyzeData data = new AnalyzeData()
            {
                Scope = "season",
                ScopeObject = season
            };
            // BuildData loads the season if needed and accumulates every event into this data
            // object.
            data = await season.BuildData(data);

            AnalyzeForm form = new AnalyzeForm("season", season.Name, data);
            Shell.Instance.ShowAnalyzeForm(form);
        }

        private void OnEditTapped(DXCard card)
        {
            Season season = card.Data as Season;

            Team team = data as Team;
            SeasonForm form = new SeasonForm(season, team);
            Shell.Instance.ShowDataForm(form);
        }
    }
}
