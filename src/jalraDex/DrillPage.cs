/*
 * Shows a season's drills as small cards, sorted by category key and then by name. Each card shows
 * the group and metric counts and offers analyze and edit actions. Editing and the new card both
 * open a DrillForm and call Init on it before showing it. A new drill is refused while the season
 * has no metrics. Analyze first builds drill-scoped data asynchronously, then shows an analysis
 * form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace jalraDex
{
    public class DrillPage : CardPage
    {
        public DrillPage(Season season) : base(season)
        {
            Title = DXString.Get("drill.plural");
        }

        //========================================================================================================================
        // On Load
        //========================================================================================================================

        /// <summary>
        /// Initialize all drill cards.
        /// </summary>
        public override void LoadCards()
        {
            // Cards are rebuilt from scratch on every load, so the list always reflects the
            // season's current drills.
            Clear();
            Season season = data as Season;

            // Sorting uses the stored category key, while the card shows CategoryName as its super
            // title.
            List<Drill> drills = season.Drills
                .OrderBy(d => d.Category)
                .ThenBy(d => d.Name).ToList();

            foreach (Drill drill in drills)
            {
                string info1 = DXString.GetCount("group", drill.GroupCount);
                string info2 = DXString.GetCount("metric", drill.Metrics.Count);
                // Joins the two localized counts with a comma, giving the group count first and
                // the metric count second.
                string subtitle = $"{info1}, {info2}";

                // The card itself does not respond to taps; only its analyze and edit actions do.
                var card = new CardSmall(true, hasPopup: false)
                {
                    Data = drill,
                    DefaultIcon = "drill",
                    ImageUrl = drill.ImageUrl,
                    ImageColor = season.Color,

                    SuperTitle = drill.CategoryName,
                    Title = drill.Name,
                    SubTitle = subtitle,
                    HasAnalyze = true,
                    IsTappable = false,

                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,

                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                AddCard(card);
            }

            // We can create a new drill if the current user
            // has the correct privileges
            if (Drill.CanCreate(season))
            {
                // The new-drill card appears only when Drill.CanCreate allows it for this season.
                AddNewCard("drill", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            var season = data as Season;
            var shell = Shell.Instance;

            // A drill needs metrics to choose from, so with none an error is shown and the page
            // stack's Refresh is passed as its callback.
            if (season.Metrics.Count <= 0)
            {
                DXAlert.ShowError("drill.singular",
                                  "drill.err.metric",
                                  shell.PageStack.Refresh);
                return;
            }

            // A null drill puts the form into create mode.
            var form = new DrillForm(null, season);
            form.Init();
            shell.ShowDataForm(form);
        }
        //========================================================================================================================
        // Analyze
        //========================================================================================================================

        async void OnAnalyzeTapped(DXCard card)
        {
            Drill drill = card.Data as Drill;
            Season season = this.data as Season;

            // Data
            AnalyzeData analyzeData = await drill.BuildData(new AnalyzeData()
            {
                Scope = "drill",
                ScopeObject = drill,
                Season = season
            });

            // Form
            var form = new AnalyzeForm("drill", drill.Name, analyzeData);

            // Add
            Shell.Instance.ShowAnalyzeForm(form);
        }

        //========================================================================================================================
        // Edit
        //========================================================================================================================

        void OnEditTapped(DXCard card)
        {
            var drill = card.Data as Drill;
            var season = data as Season;

            // Passing the existing drill puts the form into edit mode.
            var form = new DrillForm(drill: drill, season);
            form.Init();
            Shell.Instance.ShowDataForm(form);
        }
    }
}
