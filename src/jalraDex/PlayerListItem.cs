/*
 * Wraps a Player for list display, adding selection and reduced flags. It exposes the player's
 * display fields and an opacity that fades reduced entries to half. Every derived property reads
 * Player, so Player must be set before any of them is read.
 */
using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Control;

namespace jalraDex
{
	public class PlayerListItem
	{
		private const double ReducedOpacity = 0.5;

		public Player Player { get; set; }
		public bool IsSelected { get; set; }
		public bool IsReduced { get; set; }

		public double Opacity => IsReduced ? ReducedOpacity : 1;
		public Color Color => Player.Color;
		public string ImageUrl => Player.ImageUrl;
		public string LastName => Player.LastName;
		public string FullName => Player.FullName;
		public string Number => Player.Number;
	}
}
