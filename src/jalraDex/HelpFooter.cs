/*
 * Footer grid with three link rows (contact, subscribe, web), each an icon button in column 0 and
 * a text button in column 1. A nested social grid with two icon-and-label pairs sits in column 2
 * and spans all three rows. The icon and the label of each link call the same handler. Each
 * handler has a parameterless and an object overload, and both forward to one async opener, so
 * either delegate shape behaves the same. Contact opens the device's email composer and reports
 * failures through error alerts. The other openers launch the external browser.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Essentials;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.UI.Control.Image;

namespace jalraDex
{
	public class HelpFooter : DXGridLayout
	{
		public HelpFooter()
		{
			// variables
			bool isIOS = DXDevice.IsIOS;

			// presentation
			BackgroundColor = DXStyle.Light2;
			// iOS gets 10 vertical padding, other platforms 8.
			Padding = new Thickness(20, isIOS ? 10 : 8);
			RowSpacing = 8;
			ColumnSpacing = 8;

			// dimensions
			double iconSize = 26;
			double socialSize = 36;
			double textSize = 15;
			double textSmSize = 11;
			Thickness baseMargin = new Thickness(0,4,0,0);

			// The three star rows split the height equally. Columns are a fixed icon width, a star
			// label column, and an auto column sized by the social grid.
			AddStarRow();
			AddStarRow();
			AddStarRow();

			AddFixedColumn(iconSize);
			AddStarColumn();
			AddAutoColumn();

			#region contact

			// button
			DXIconButton contactBtn = new DXIconButton { Margin = baseMargin, Resource = "chat", Shape = DXIcon.ShapeType.None, Size = iconSize, IconColor = DXStyle.Action, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.Center, ButtonTapped = OnContactTapped };
			Add(contactBtn, 0, 0);

			// label
			DXTextButton contactLbl = new DXTextButton { Resource = "help.contact", TextColor = DXStyle.Action, Size = textSize, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center, ButtonTapped = OnContactTapped };
			Add(contactLbl, 1, 0);

			#endregion

			#region subscribe

			// button
			DXIconButton subscribeBtn = new DXIconButton { Margin = baseMargin, Resource = "email", Shape = DXIcon.ShapeType.None, Size = iconSize, IconColor = DXStyle.Action, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.End, ButtonTapped = OnSubscribeTapped };
			Add(subscribeBtn, 0, 1);

			// label
			DXTextButton subscribeLbl = new DXTextButton { Resource = "help.subscribe", TextColor = DXStyle.Action, Size = textSize, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center, ButtonTapped = OnSubscribeTapped };
			Add(subscribeLbl, 1, 1);

			#endregion

			#region web

			// button
			DXIconButton webBtn = new DXIconButton { Margin = baseMargin, Resource = "web", Shape = DXIcon.ShapeType.None, Size = iconSize, IconColor = DXStyle.Action, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.End, ButtonTapped = OnWebTapped };
			Add(webBtn, 0, 2);

			// label
			DXTextButton webLbl = new DXTextButton { Resource = "help.web", TextColor = DXStyle.Action, Size = textSize, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center, ButtonTapped = OnWebTapped };
			Add(webLbl, 1, 2);

			#endregion

			#region facebook + youtube

			// Rows are 0 facebook icon (36), 1 its label (14), 2 spacer (8), 3 youtube icon (36),
			// 4 its label (14). With zero row spacing that totals 108.
			DXGridLayout social = new DXGridLayout { Padding = 0, RowSpacing = 0 };

			// facebook button
			DXIconButton facebookBtn = new DXIconButton { Resource = "facebook", Shape = DXIcon.ShapeType.None, Size = socialSize, IconColor = DXStyle.Dark4, IconAdjustX = 2, IconAdjustY = 2, Margin = 0, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.Center, ButtonTapped = OnFacebookTapped };
			social.AddFixedRow(socialSize);
			social.Add(facebookBtn, 0, 0);

			// facebook label
			DXTextButton facebookLbl = new DXTextButton { Margin = new Thickness(0, 2, 0, 0), Resource = "help.facebook", TextColor = DXStyle.Dark4, Size = textSmSize, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.Center, ButtonTapped = OnFacebookTapped };
			// Label rows are the small text size plus 3, so 11 + 3 = 14.
			social.AddFixedRow(textSmSize + 3);
			social.Add(facebookLbl, 0, 1);

			// padding
			social.AddFixedRow(8);

			// youtube button
			DXIconButton youtubeBtn = new DXIconButton { Margin = DXUtils.Left(6), Resource = "youtube", Shape = DXIcon.ShapeType.None, Size = socialSize, IconColor = DXStyle.Dark4, IconAdjustX = 2, IconAdjustY = 2, ButtonTapped = OnYouTubeTapped };
			social.AddFixedRow(socialSize);
			social.Add(youtubeBtn, 0, 3);

			// youtube label
			DXTextButton youtubeLbl = new DXTextButton { Margin = new Thickness(0, -3, 0, 0), Resource = "help.youtube", TextColor = DXStyle.Dark4, Size = textSmSize, Horizontal = LayoutOptions.Center, ButtonTapped = OnYouTubeTapped };
			social.AddFixedRow(textSmSize + 3);
			social.Add(youtubeLbl, 0, 4);

			// add social
			Add(social, 2, 0);

			#endregion

			// finalize
			SpanRows(social, 3);
		}

		#region Contact

		private void OnContactTapped()
		{
			OpenContact();
		}

		/// <summary>
		/// Same action as the parameterless overload. The data argument is ignored.
		/// </summary>
		private void OnContactTapped(object data)
		{
			OpenContact();
		}

		private async void OpenContact()
		{
			EmailMessage message = new EmailMessage
			{
				To = new List<string> { "support@coachapp.example" }
			};

			// A device without email support gets a specific message. Any other failure gets the
			// general help error.
			try
			{
				await Email.ComposeAsync(message);
			}
			catch (FeatureNotSupportedException)
			{
				DXAlert.ShowError("help.err.email");
			}
			catch (Exception)
			{
				DXAlert.ShowError("help.err");
			}
		}

		#endregion

		#region Subscribe

		private void OnSubscribeTapped()
		{
			OpenSubscribe();
		}

		private void OnSubscribeTapped(object data)
		{
			OpenSubscribe();
		}

		private async void OpenSubscribe()
		{
			Uri uri = new Uri("https://cdn.forms-content.sg-form.com/FORM_ID_PLACEHOLDER");
			// Opens in the external browser rather than inside the app.
			await Browser.OpenAsync(uri, BrowserLaunchMode.External);
		}

		#endregion

		#region Web

		private void OnWebTapped()
		{
			OpenWeb();
		}

		private void OnWebTapped(object data)
		{
			OpenWeb();
		}

		private async void OpenWeb()
		{
			Uri uri = new Uri("http://" + DXString.Get("help.web"));
			await Browser.OpenAsync(uri, BrowserLaunchMode.External);
		}

		#endregion

		#region Facebook

		private void OnFacebookTapped()
		{
			OpenFacebook();
		}

		private void OnFacebookTapped(object data)
		{
			OpenFacebook();
		}

		private async void OpenFacebook()
		{
			Uri uri = new Uri("https://www.facebook.com/examplepage");
			await Browser.OpenAsync(uri, BrowserLaunchMode.External);
		}

		#endregion

		#region YouTube

		private void OnYouTubeTapped()
		{
			OpenYouTube();
		}

		private void OnYouTubeTapped(object data)
		{
			OpenYouTube();
		}

		private async void OpenYouTube()
		{
			Uri uri = new Uri("https://www.youtube.com/channel/CHANNEL_ID_PLACEHOLDER");
			await Browser.OpenAsync(uri, BrowserLaunchMode.External);
		}

		#endregion
	}
}
