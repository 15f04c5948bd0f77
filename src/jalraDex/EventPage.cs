/*
 * Shows a season's events as cards, most recently created first, plus a new-event card when the
 * user may create one. Tapping a card opens that event's activities, the analyze button gathers
 * the stats of all its activities into one analysis form, and edit or new opens an EventForm.
 */
using System;
using System.Linq;
using TorvoVik;
using TorvoVik.Utils;
using TorvoVik.UI.Card;
using Xamarin.Forms;
using TorvoVik.Data;
using TorvoVik.UI.Alert;

namespace jalraDex
{
    public class EventPage : CardPage
    {
        public EventPage(Season season)
            : base(season)
        {
            Title = DXString.Get("event.plural");
        }

        public override void LoadCards()
        {
            // Existing cards are cleared so that each load rebuilds the list rather than appending
            // to it.
            Clear();

            Season season = ((Season)data);

            foreach (Event evt in season.Events.OrderByDescending(e => e.Created).ToList())
            {
                // Analysis is offered only for events that have started, since activities that
                // have not started load no stats.
                var card = new EventCard(evt, false)
                {
                    // Basic Attributes
                    Data = evt,
                    DefaultIcon = "event",

                    // Decorations
                    ImageUrl = evt.ImageUrl,
                    ImageColor = season.Color,
                    SuperTitle = evt.TypeName.ToUpper(),
                    Title = evt.ShortName,
                    SubTitle = evt.Venue?.Name,
                    Count = evt.ActivityCount,
                    CountTitle = "activity",
                    HasAnalyze = !evt.IsNew,

                    // Basic Functionality
                    IsTappable = true,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,

                    // Event Handlers
                    CardTapped = OnCardTapped,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                card.UpdateBadge();

                AddCard(card);
            }

            if (Event.CanCreate(season))
            {
                AddNewCard("event", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            Season season = ((Season)data);
            Shell shell = Shell.Instance;

            // Make sure at least one drill is created before any events
            if (season.Drills.Count > 0)
            {
                var form = new EventForm(null, season);

                shell.ShowDataForm(form);
            }
            else
            {
                // Without drills an error alert is shown instead, with a refresh of the page stack
                // passed as its callback.
                DXAlert.ShowError(
                    "event.singular",
                    "event.err.drill",
                    shell.PageStack.Refresh);
            }
        }

        private void OnCardTapped(DXCard card)
        {
            var evt = card.Data as Event;

            var page = new ActivityPage(evt);

            Shell.Instance.PageStack.Push(page, evt.ShortName);
        }

        /// <summary>
        /// Loads the stats of every activity into one AnalyzeData scoped to this event before the
        /// form is built.
        /// </summary>
        private async void OnAnalyzeTapped(DXCard card)
        {
            Event evt = card.Data as Event;

            // Build the stat data
            AnalyzeData data = await evt.BuildData(new AnalyzeData { Scope = "event", ScopeObject = evt });
            var form = new AnalyzeForm("event", DXDevice.IsTablet ? evt.Name : evt.ShortName, data);

            Shell.Instance.ShowAnalyzeForm(form);
        }

        private void OnEditTapped(DXCard card)
        {
            Event evt = card.Data as Event;

            Season season = ((Season)data);

            var form = new EventForm(evt, season);

            Shell.Instance.ShowDataForm(form);
        }
    }
}
