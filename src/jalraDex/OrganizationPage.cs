using Xamarin.Forms;
using TorvoVik;
using TorvoVik.UI;
using TorvoVik.Utils;
using TorvoVik.UI.Card;

namespace jalraDex
{
    /// <summary>
    /// Displays a full-sized page of organization cards.
    /// </summary>
    public class OrganizationPage : CardPage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OrganizationPage"/> class.
        /// </summary>
        public OrganizationPage(User user) : base(user)
        {
            this.Title = DXString.Get("organization.plural");
        }

        /// <summary>
        /// Loads the cards into the view.
        /// </summary>
        public override void LoadCards()
        {
            this.Clear();
            // The page shows all organizations, so scope goes back to global.
            Organization.SetScope(null);
            User u = this.data as User;
            bool admin = u.IsAdmin;

            // Add all of the organization cards
            foreach (Organization o in u.Organizations)
            {
                if (o == null) continue;
                // Sample orgs are hidden when the setting is off, even though ReadAllOrganizations
                // already skips them in that case. This also covers a setting changed after
                // Populate.
                if (o.IsSample && !u.Settings.GeneralSample) continue;

                // The card is locked only for non-admins viewing sample data. Both sides are bool,
                // so & works as a plain logical AND.
                CardLarge card = new CardLarge(o.IsSample & !admin)
                {
                    Data = o,
                    DefaultIcon = "organization",
                    ImageUrl = o.ImageUrl,
                    ImageColor = o.Color,
                    SuperTitle = o.TypeName.ToUpper(),
                    Title = o.Name,
                    SubTitle = o.Mascot,
                    Count = o.Teams.Count,
                    CountTitle = "team",
                    HasAnalyze = true,
                    IsTappable = true,
                    IsAnalyzeEnabled = true,
                    IsEditEnabled = true,
                    CardTapped = OnCardTapped,
                    AnalyzeTapped = OnAnalyzeTapped,
                    EditTapped = OnEditTapped
                };

                // Debug orgs are loaded only for admins, so this highlight applies only to them.
                if (o.IsDebug && admin)
                {
                    card.Color = DXStyle.Accent3;
                }

                AddCard(card);
            }

            // Add the "..." card if there is room to create a new org
            if (Organization.CanCreate()) AddNewCard("organization", CardLarge.CardHt);
        }

        /// <summary>
        /// Called when the "..." card is tapped.
        /// </summary>
        /// <returns>The new card tapped.</returns>
        protected override void OnNewCardTapped(DXCard card)
        {
            Organization.SetScope(null);
            User u = this.data as User;
            OrganizationForm form = new OrganizationForm(null, u);
            Shell.Instance.ShowDataForm(form);
        }

        /// <summary>
        /// Called when the Organization card is tapped. Drill into
        /// the associated team cards.
        /// </summary>
        /// <param name="card">Card.</param>
        private void OnCardTapped(DXCard card)
        {
            Organization org = card.Data as Organization;
            TeamPage page = new TeamPage(org);
            // Scope is set before the push, so the team page runs under this org's scope.
            Organization.SetScope(org);
            Shell.Instance.PageStack.Push(page, org.Name, true);
        }

        /// <summary>
        /// Called when the players want to view analyze details.
        /// </summary>
        /// <returns>The analyze tapped.</returns>
        /// <param name="card">Card.</param>
        private async void OnAnalyzeTapped(DXCard card)
        {
            Organization org = card.Data as Organization;
            // Each tap builds a fresh AnalyzeData, so results from earlier taps do not carry over.
            AnalyzeData data = await org.BuildData(new AnalyzeData()
            {
                Scope = "organization",
                ScopeObject = org
            });
            AnalyzeForm form = new AnalyzeForm("organization", org.Name, data);
            Shell.Instance.ShowAnalyzeForm(form);
        }

        /// <summary>
        /// Called when the player clicks the edit icon.
        /// Opens the organization form for editing.
        /// </summary>
        /// <param name="card">Card.</param>
        private void OnEditTapped(DXCard card)
        {
            Organization org = card.Data as Organization;
            User u = this.data as User;
            Organization.SetScope(org);
            OrganizationForm form = new OrganizationForm(org, u);
            Shell.Instance.ShowDataForm(form);
        }
    }
}
