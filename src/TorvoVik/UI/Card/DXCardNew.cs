/*
 * A placeholder card offering to create a new item: a plus icon above a label whose text is built
 * from the Type key. It rests at half opacity and brightens to full while tapped, the reverse of
 * the base card. It reports its height from CardHt.
 */
using TorvoVik.Data.Model;
using TorvoVik.UI.Control;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Card
{
    public class DXCardNew : DXCard
    {
        private string type;
        private readonly DXLabel newLbl;

        public string Type
        {
            get => type;
            set
            {
                type = value;
                SetLabel();
            }
        }

        public double CardHt { get; set; }

        protected override double DefaultOpacity
        {
            get { return 0.5; }
        }

        protected override double TapOpacity
        {
            get { return 1; }
        }

        public DXCardNew()
        {
            IsNew = true;
            
            BackgroundColor = DXStyle.Dark2;
            Opacity = 0.5;

            layout.RowSpacing = 5;
            // The two rows are equal. The icon sits at the bottom of the top row and the label at
            // the top of the bottom row, so they meet in the middle, 5 apart.
            layout.AddStarRow();
            layout.AddStarRow();

            DXIcon icon = new DXIcon
            {
                Resource = "plus_circle",
                IconColor = DXStyle.Dark4,
                WidthRequest = 40,
                HeightRequest = 40,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.End
            };
            layout.Add(icon, 0, 0);
            
            newLbl = new DXLabel()
            {
                TextColor = DXStyle.Dark4,
                FontResource = DXLabel.FontType.RobotoBold,
                FontSize = 20,
                Horizontal = LayoutOptions.Center,
                Vertical = LayoutOptions.Start
            };
            layout.Add(newLbl, 0, 1);
        }

        private void SetLabel()
        {
            // For example, Type "player" gives the "card.new" text, a space, then the
            // "player.singular" text.
            newLbl.Text = DXString.Get("card.new") + " " + DXString.Get(type + ".singular");
        }

        public override double GetViewHt()
        {
            return CardHt;
        }
    }
}
