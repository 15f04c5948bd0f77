/*
 * Builds the scrolling account panel for the signed-in user: a picture, full name, username, edit
 * and logout buttons, and a purchase section below them. The constructor fills a single-column
 * grid one fixed row at a time and ends with an auto row. AddPurchase places the purchase stack in
 * that last row, and it runs again after a completed purchase so the counts refresh. Logout asks
 * for confirmation, then hides the drawer and leaves the main screen. The purchase button opens a
 * PurchaseView whose Completed callback rebuilds the section and whose Cancelled callback stops
 * the spinner and resets the button.
 */
using System;

using Xamarin.Forms;

using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

namespace jalraDex
{
	public class AccountContent : DXScroll
	{
		/// <summary>
		/// Grid holding every row of the panel. It stays the same instance because AddPurchase
		/// removes and re-adds its purchase stack in it.
		/// </summary>
		private readonly DXGridLayout layout;
		/// <summary>
		/// The purchase stack currently shown, or null before the first build. It is kept so a
		/// rebuild can remove the old stack before adding the new one.
		/// </summary>
		private DXStackLayout purchaseLayout;
		/// <summary>
		/// Kept so OnCancelled can reset the button that started the purchase.
		/// </summary>
		private DXButton purchaseBtn;

		/// <summary>
		/// The open purchase view, kept so OnCompleted can hide it.
		/// </summary>
		private PurchaseView purchaseView;

		public AccountContent()
		{
			// presentation
			BackgroundColor = DXStyle.Light4;
			Padding = 0;

			// layout
			layout = new DXGridLayout { Padding = 22, RowSpacing = 5, ColumnSpacing = 0 };

			// picture
			User user = Shell.CurrentUser;
			double picSize = 90;
			DXImageArea image = new DXImageArea { DefaultIcon = "player", Color = DXImageArea.DefaultColor, WidthRequest = picSize, HeightRequest = picSize, Horizontal = LayoutOptions.Start };
			image.SetImage(user.ImageUrl);
			image.SetSize(picSize, picSize, 0.8);
			// Row order is 0 picture, 1 a 6-high spacer, 2 name, 3 username, 4 buttons, 5 auto row
			// for the purchase section.
			layout.AddFixedRow(picSize);
			layout.Add(image, 0, 0);
			layout.AddFixedRow(6);

			// name
			double textHt = 20;
			DXLabel label = new DXLabel { Text = user.FullName, FontResource = DXLabel.FontType.RobotoBold, FontSize = 17, TextColor = DXStyle.Dark1 };
			layout.AddFixedRow(textHt);
			layout.Add(label, 0, 2);

			// email
			DXLabel email = new DXLabel { Text = user.Username, FontResource = DXLabel.FontType.Roboto, FontSize = 14, TextColor = DXStyle.Dark1 };
			layout.AddFixedRow(textHt);
			layout.Add(email, 0, 3);

			// logout
			double buttonHt = 50;
			DXStackLayout buttonLayout = new DXStackLayout { Orientation = StackOrientation.Horizontal, Spacing = 5, Margin = new Thickness(0, 11, 0, 0) };
			DXButton edit = new DXButton { Resource = "card.edit", Type = DXButton.ButtonType.Neutral, Vertical = LayoutOptions.Start, IsDisabled = true, ButtonTapped = OnEditTapped };
			buttonLayout.Add(edit);
			DXButton logout = new DXButton { Resource = "account.logout", Type = DXButton.ButtonType.Negative, Vertical = LayoutOptions.Start, ButtonWd = 90, ButtonTapped = OnLogoutTapped };
			buttonLayout.Add(logout);
			layout.AddFixedRow(buttonHt);
			// RowCount - 1 is the row just added. After picture, spacer, name and username plus
			// this row there are 5 rows, so the buttons go in row 4.
			layout.Add(buttonLayout, 0, layout.RowCount - 1);
			// Auto row (index 5) that AddPurchase fills, so it grows with however many purchase
			// lines are shown.
			layout.AddAutoRow();

			// purchase
			AddPurchase();

			Content = layout;
		}

		private void AddPurchase()
		{
			// Without this removal, a rebuild would put a second purchase stack on top of the
			// first in the same row.
			if (purchaseLayout != null)
				layout.Remove(purchaseLayout);

			purchaseLayout = new DXStackLayout { Margin = DXUtils.Top(20), Spacing = 5 };
			double textSize = 17;
			double lineWd = 125;

			DXLabel title = new DXLabel { Resource = "purchase.units", FontResource = DXLabel.FontType.RobotoBold, FontSize = textSize, TextColor = DXStyle.Dark1 };
			purchaseLayout.Add(title);

			// separator
			DXLine line = new DXLine { Thickness = 1, WidthRequest = lineWd, Color = DXStyle.Dark1 };
			purchaseLayout.Add(line);

			// The trial line shows only when nothing has been purchased and the trial is either
			// running or not yet used. Any purchase switches the section to purchased, used and
			// remaining counts, even during a trial.
			if ((PurchaseEngine.IsTrialPeriod() || !PurchaseEngine.IsTrialUsed()) && !PurchaseEngine.HasPurchased())
			{
				// trial
				DXLabel value = new DXLabel { Resource = "purchase.trial", FontResource = DXLabel.FontType.Roboto, FontSize = textSize, TextColor = DXStyle.Dark1 };
				purchaseLayout.Add(value);
			}
			else
			{
				// purchased
				int purchased = PurchaseEngine.GetPurchased();
				string text = string.Format("{0}:  {1}", DXString.Get("purchase.purchased"), purchased);
				DXLabel value = new DXLabel { Text = text, FontResource = DXLabel.FontType.Roboto, FontSize = textSize, TextColor = DXStyle.Dark1 };
				purchaseLayout.Add(value);

				// used
				int used = PurchaseEngine.GetUsed();
				text = string.Format("{0}:  {1}", DXString.Get("purchase.used"), used);
				value = new DXLabel { Text = text, FontResource = DXLabel.FontType.Roboto, FontSize = textSize, TextColor = DXStyle.Dark1 };
				purchaseLayout.Add(value);

				// remaining
				int remaining = PurchaseEngine.GetRemaining();
				text = string.Format("{0}:  {1}", DXString.Get("purchase.remaining"), remaining);
				value = new DXLabel { Text = text, FontResource = DXLabel.FontType.RobotoBold, FontSize = textSize, TextColor = DXStyle.Dark1 };
				purchaseLayout.Add(value);
			}

			// purchase
			purchaseBtn = new DXButton { Resource = "purchase.title", Type = DXButton.ButtonType.Positive, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Start, Margin = DXUtils.Top(10), IsSticky = true, ButtonWd = 95, ButtonTapped = OnPurchaseTapped };
			purchaseLayout.Add(purchaseBtn);

			// Nothing adds rows after the constructor, so RowCount - 1 is still the auto row, and
			// every rebuild lands in the same place.
			layout.Add(purchaseLayout, 0, layout.RowCount - 1);
		}

		private void OnEditTapped()
		{
		}

		#region Logout

		private void OnLogoutTapped()
		{
			// OnLogoutConfirmed runs only when the user confirms. Cancelling leaves everything as
			// it is.
			DXAlert.ShowNegativeCancel("account.logout", "account.logout.msg", "account.logout", OnLogoutConfirmed);
		}

		private void OnLogoutConfirmed()
		{
			// The drawer is hidden before the transition away from the main screen starts.
			Shell.Instance.HideDrawer();
			LaunchStack.TransitionFromMain();
		}

		#endregion

		#region Purchase

		private async void OnPurchaseTapped()
		{
			// A new view is created on every tap and replaces the field, so OnCompleted hides the
			// most recent one.
			purchaseView = new PurchaseView { Completed = OnCompleted, Cancelled = OnCancelled };

			await purchaseView.ShowProducts();
		}

		private void OnCompleted()
		{
			// The view is hidden first, then the section is rebuilt so the new purchase counts
			// appear.
			purchaseView.Hide();
			AddPurchase();
		}

		private void OnCancelled()
		{
			// Cancelling leaves the purchase section unchanged and only clears the shared spinner
			// and the button state.
			DXSpinner.Instance.Stop();
			purchaseBtn.Reset(false);
		}

		#endregion
	}
}
