/*
 * Lists an organization's teams as large cards sorted by sport and then by name. Each card shows
 * gender and sport above the name, level, league and division below it, and its season count.
 * Cards are locked for a sample organization unless the current user is an admin. Analyze builds
 * team-scoped data for an AnalyzeForm, and edit and the new card open a TeamForm for this
 * organization.
 */
using System.Linq;

using TorvoVik.Data;
using TorvoVik.UI.Card;
using TorvoVik.Utils;

namespace jalraDex
{
    /// <summary>
    /// Card list of an organization's teams. Tapping a team opens its seasons.
    /// </summary>
    public class TeamPage : CardPage
    {
        public TeamPage(object org) : base(org)
        {
            Title = DXString.Get("team.plural");
        }

        public override void LoadCards()
        {
            Clear();

            Organization org = data as Organization;
            // Example: a sample organization viewed by a non-admin locks every card; any other
            // organization, or an admin, leaves them all unlocked.
            bool locked = org.IsSample && !Shell.CurrentUser.IsAdmin;

            // Teams are listed by sport, then by name.
            foreach (Team team in org.Teams.OrderBy(t => t.SportName).ThenBy(t => t.Name).ToList())
            {
                CardLarge card = new CardLarge(locked)
                {
                    Data = team,
                    DefaultIcon = "team",
                    ImageUrl = team.ImageUrl,
                    ImageColor = team.Color,
                    SuperTitle = GetSuperTitle(team),
                    Title = team.Name,
                    SubTitle = GetSubTitle(team),
                    Count = team.Seasons.Count,
                    CountTitle = "season",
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

            if (Team.CanCreate(org))
            {
                AddNewCard("team", CardLarge.CardHt);
            }
        }

        /// <summary>
        /// Gender and sport, e.g. "WOMEN'S VOLLEYBALL".
        /// </summary>
        private static string GetSuperTitle(Team team)
        {
            // Trim removes the stray space when one part is empty; for example, an empty gender
            // with sport "Volleyball" gives "VOLLEYBALL".
            string text = $"{team.GenderName} {team.SportName}".Trim();
            return text.ToUpper();
        }

        /// <summary>
        /// Level, league and division, those that are set, e.g. "16U, SCVA, Open".
        /// </summary>
        private static string GetSubTitle(Team team)
        {
            // The level name depends on whether the team's own organization is a club, so
            // team.Organization must be set.
            string level = Team.GetLevelName(team.Organization.IsClub, team.Level);
            string[] parts = { level, team.League, team.Division };
            // Null or empty parts are dropped, so a team with only a division "Open" gives "Open"
            // with no stray commas.
            return string.Join(", ", parts.Where(p => !string.IsNullOrEmpty(p)));
        }

        protected override void OnNewCardTapped(DXCard card)
        {
            Organization org = data as Organization;
            TeamForm form = new TeamForm(null, org);
            Shell.Instance.ShowDataForm(form);
        }

        private void OnCardTapped(DXCard card)
        {
            Team team = card.Data as Team;
            SeasonPage page = new SeasonPage(team);
            // The team's name goes onto the shell's page stack together with its SeasonPage.
            Shell.Instance.PageStack.Push(page, team.Name, true);
        }

        private async void OnAnalyzeTapped(DXCard card)
        {
            Team team = card.Data as Team;

            // Unlike the season-scoped pages, no Season is set here, only the team.
            AnalyzeData analyzeData = await team.BuildData(new AnalyzeData()
            {
                Scope = "team",
                ScopeObject = team
            });

            AnalyzeForm form = new AnalyzeForm("team", team.Name, analyzeData);
            Shell.Instance.ShowAnalyzeForm(form);
        }

        private void OnEditTapped(DXCard card)
        {
            Team team = card.Data as Team;
            Organization org = data as Organization;
            TeamForm form = new TeamForm(team, org);
            Shell.Instance.ShowDataForm(form);
        }
    }
}
