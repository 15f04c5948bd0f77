/*
 * Shows a popup with one player card laid out in card mode, built for a drill holding the given
 * metrics, so a metric choice can be seen on a card. Closing the popup raises Cancelled.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Container;

namespace jalraDex 
{
    public class DrillBuilderPreview : DXPopup
    {
        public System.Action Cancelled { get; set; }

        public DrillBuilderPreview(List<Metric> metrics, Season season) 
        {
            var playerCard = CreatePreview(metrics, season);
            ViewWidth = 250;
            // CreatePreview lays the card out before returning, so ViewHt is already its laid-out
            // height here.
            ViewHeight = playerCard.ViewHt + 8;

            PopupClosed = OnClosed;
            SetContent(playerCard);
        }

        private PlayerCard CreatePreview(List<Metric> metrics, Season season)
        {
			var drill = new Drill 
			{
				Metrics = metrics
			};

			var activity = new Activity { Drill = drill };

            var player = new Player
			{
				ImageUrl = "players/df7b1f76-c796-4d47-aaf2-abd90ea4b325.jpg",
				FirstName = "Jane",
                LastName = "Doe",
				Number = "12",
				Season = season
			};

            // The card gets no group; the player is built from fixed values and the given season.
            var playerCard = new PlayerCard(activity, null, player);
			playerCard.UpdateLayout(TorvoVik.Utils.DXDevice.GetLayoutType(false), MetricsMode.Card);

            return playerCard;
        }

        private void OnClosed()
        {
			Cancelled?.Invoke();
        }
    }
}
