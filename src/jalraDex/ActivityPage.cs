/*
 * Shows an event's activities as small cards ordered by creation time and wires each card's
 * analyze, edit and record taps to the matching shell forms. A card for adding an activity appears
 * only when Activity.CanCreate allows it. Tapping that card runs a purchase check, an optional
 * purchase flow and a season-age check before an empty ActivityForm opens.
 */
using System;
using System.Diagnostics;
using System.Linq;
using TorvoVik.Data.Model;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.Utils;

namespace jalraDex
{
    public class ActivityPage : CardPage
    {
        private PurchaseView purchaseView;

        public ActivityPage(Event evt) : base(evt)
        {
            Title = DXString.Get("activity.plural");
        }

        public override void LoadCards()
        {
            Clear();
            var evt = data as Event;
            var activities = evt.Activities.OrderBy(a => a.Created).ToList();
            foreach (var activity in activities)
            {
                // Cards are not tappable as a whole. Analysis is offered only once an activity has
                // left the new state, and the badge is set after the card is built.
                var card = new ActivityCard(activity)
                {
                    Data = activity,
                    DefaultIcon = "activity",
                    ImageUrl = activity.ImageUrl,
                    ImageColor = evt.Season.Color,
                    SuperTitle = activity.TypeName.ToUpper(),
                    Title = activity.Name,
                    SubTitle = activity.DurationLabel,
                    HasAnalyze = !activity.IsNew,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped,
                    RecordTapped = OnRecordTapped,
                };
                card.UpdateBadge();
                AddCard(card);
            }

            if (Activity.CanCreate(evt))
            {
                AddNewCard("activity", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            // check trial period
            var purchaseId = (data as Event).Season.PurchaseId;
            // A season with no purchase blocks creation outright for users whose Version is above
            // 1. OnCancelled then stops the spinner and resets the page.
            if (purchaseId == null && Shell.CurrentUser.Version > 1)
            {
                DXAlert.ShowError("purchase.title", "purchase.err.season", OnCancelled);
                return;
            }
            
            // On the free-trial purchase id, creation goes ahead while the trial lasts. After it
            // ends, confirming the prompt opens the purchase view.
            if (purchaseId == "jalradex_freetrial")
            {
                if (PurchaseEngine.IsTrialPeriod())
                    OnCreate();
                else
                    DXAlert.ShowOkCancel("purchase.end", "purchase.end.msg2", OnConfirmed, OnCancelled);
            }
            else
                OnCreate();
        }

        private void OnCreate()
        {
            //check valid season
            var evt = data as Event;
            var season = evt.Season;
            // Creation is refused once more than 365 days have passed between the season's
            // creation and now. Exactly 365 days passes, but 365.5 already fails.
            var seasonSpan = DateTimeOffset.Now.Subtract(season.Created);
            if (seasonSpan.TotalDays > 365)
            {
                // season is more than 1 year old
                DXAlert.ShowError("purchase.title", "purchase.err.year", Reset);
            }
            else
            {
                var layout = new ActivityForm(null, evt);
                Shell.Instance.ShowDataForm(layout);
            }
        }

        private async void OnConfirmed()
        {
            purchaseView = new PurchaseView { Completed = OnCompleted, Cancelled = OnCancelled };
            await purchaseView.ShowProducts();
        }

        /// <summary>
        /// A completed purchase allocates a purchase id, stores it on the season and hides the view
        /// before retrying creation, so the season-age check still applies.
        /// </summary>
        private async void OnCompleted()
        {
            var evt = data as Event;
            var purchaseId = await PurchaseEngine.Allocate();
            await evt.Season.UpdatePurchase(purchaseId);
            purchaseView.Hide();
            OnCreate();
        }

        private void OnCancelled()
        {
            DXSpinner.Instance.Stop();
            Reset();
        }

        /// <summary>
        /// The analysis data is scoped to this activity, and the form is titled with the activity's
        /// drill name.
        /// </summary>
        private async void OnAnalyzeTapped(DXCard card)
        {
            var activity = card.Data as Activity;
            var analyzeData = await activity.BuildData(new AnalyzeData { Scope = "activity", ScopeObject = activity });
            var layout = new AnalyzeForm("activity", activity.Drill.Name, analyzeData);
            Shell.Instance.ShowAnalyzeForm(layout);
        }

        private void OnEditTapped(DXCard card)
        {
            var activity = card.Data as Activity;
            var evt = activity.Event;
            var layout = new ActivityForm(activity, evt);
            Shell.Instance.ShowDataForm(layout);
        }

        /// <summary>
        /// The event is started before the record form opens for this activity.
        /// </summary>
        private async void OnRecordTapped(DXCard card)
        {
            var activity = card.Data as Activity;
            await activity.Event.Start();
            await Shell.Instance.ShowRecordForm(activity); 
        }
    }
}
