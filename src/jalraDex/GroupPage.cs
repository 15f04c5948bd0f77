/*
 * Lists a season's groups as small cards sorted by name, each with analyze and edit actions, plus
 * a new-group card while Group.CanCreate allows one. New and edit open a GroupForm, which is
 * initialised before the shell shows it; analyze builds group-scoped analysis data and opens it in
 * an analyze form.
 */
using System.Linq;

using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Card;

namespace jalraDex 
{
    public class GroupPage : CardPage 
    {
        public GroupPage(Season season) : base(season) 
        {
            Title = DXString.Get("group.plural");
        }

        public override void LoadCards()
        {
            // Cleared first so reloading does not stack a second copy of every card.
            Clear();

            var season = data as Season;

            var groups = season.Groups.OrderBy(g => g.Name);
            foreach (var group in groups)
            {
                // The card body is not tappable; only its analyze and edit buttons act.
                var card = new CardSmall
                {
					Data = group,
					DefaultIcon = "group",
                    ImageUrl = group.ImageUrl,
                    ImageColor = season.Color,
					Title = group.Name,
					SubTitle = group.CountLabel,
                    HasAnalyze = true,
                    IsTappable = false,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                AddCard(card);
            }

            if (Group.CanCreate(season))
            {
				AddNewCard("group", CardSmall.CardHt);
            }
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            var season = data as Season;
            var shell = Shell.Instance;
            // A group needs players to pick from, so with none no form opens and an error is
            // shown, with the page stack's Refresh passed as its callback.
            if (season.Players.Count > 0)
            {
                var form = new GroupForm(null, season);
                form.Init();

                shell.ShowDataForm(form);
            }
            else
            {
                TorvoVik.UI.Alert.DXAlert.ShowError("group.singular", "group.err.player", shell.PageStack.Refresh);
            }
        }

        private async void OnAnalyzeTapped(DXCard card) 
        {
            var group = card.Data as Group;
            var season = data as Season;

            var analyzeData = new AnalyzeData 
            {
                Scope = "group",
                ScopeObject = group,
                Season = season
            };

            // BuildData returns the data the form shows, and that result replaces the object
            // passed in.
            analyzeData = await group.BuildData(analyzeData);

            var analyzeForm = new AnalyzeForm("group", group.Name, analyzeData);
            Shell.Instance.ShowAnalyzeForm(analyzeForm);
        }

		private void OnEditTapped(DXCard card)
		{
            var group = card.Data as Group;
            var season = data as Season;

			var form = new GroupForm(group, season);
			form.Init();

			Shell.Instance.ShowDataForm(form);
		}
    }
}
