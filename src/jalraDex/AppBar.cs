/*
 * Top bar laid out in a five-column grid: back button, logo, title, subtitle and tool bar. Each
 * UpdateLayout clears the grid and picks fonts and text for the layout type. The base call then
 * dispatches to one of four orientation methods, which rebuild the columns and re-add the same
 * children. The tool bar is updated last. Title and subtitle are stored as well as shown, because
 * SetFonts rewrites the label text on every layout pass.
 */
using System;
using Xamarin.Forms;

using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.UI.Container;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;

namespace jalraDex
{
	public class AppBar : DXFrame
	{
		/// <summary>
		/// Content height without padding. GetViewHt adds the vertical padding to it.
		/// </summary>
		private const double BaseHt = 34;
		private const double BackHt = 25;

		/// <summary>
		/// 10 horizontal and 11 vertical padding. Without safe-area additions, GetViewHt returns 34
		/// + 11 + 11 = 56.
		/// </summary>
		private static readonly Thickness BasePad = new Thickness(10, 11);
		/// <summary>
		/// Raised through OnBackTapped. It may be null, and then a tap does nothing.
		/// </summary>
		public Action BackTapped;

		private readonly DXGridLayout layout;
		private readonly DXIconButton backBtn;
		private readonly DXImage logo;
		private readonly DXLabel titleLbl, subtitleLbl;

		private bool hasBackButton, hasToolBar;
		/// <summary>
		/// Source text for the labels, because SetFonts chooses what titleLbl shows. A null
		/// subtitle means not subtitled.
		/// </summary>
		private string title, subtitle;

		#region Properties

		public bool HasBackButton
		{
			get => hasBackButton;

			set
			{
				hasBackButton = value;
				backBtn.IsVisible = value;
			}
		}

		public bool HasToolBar
		{
			get => hasToolBar;

			set
			{
				hasToolBar = value;
				ToolBar.IsVisible = value;
			}
		}

		/// <summary>
		/// Hides the base IsVisible with new, so the Background is also toggled only when the
		/// setter is called through an AppBar-typed reference.
		/// </summary>
		public new bool IsVisible
		{
			get => base.IsVisible;

			set
			{
				base.IsVisible = value;
				Background.IsVisible = value;
			}
		}

		public bool IsBackEnabled
		{
			// Can only hide the back button. If HasBackButton is false, setting this to true still
			// leaves it hidden.
			set => backBtn.IsVisible = hasBackButton && value;
		}

		public string Title
		{
			set => SetTitle(value);
		}

		public string Subtitle
		{
			set => SetSubtitle(value);
		}

		public ToolBar ToolBar { get; private set; }

		#endregion

		#region Constructor

		public AppBar()
		{
			// device
			bool isIOS = DXDevice.IsIOS;
			bool isTablet = DXDevice.IsTablet;
			bool isTabletWide = DXDevice.IsTabletWide;

			// presentation
			BackgroundColor = DXStyle.Dark2;
			HasBackground = true;

			// style
			layout = new DXGridLayout { BackgroundColor = DXStyle.Dark2, Padding = 0, RowSpacing = 0 };
			backBtn = new DXIconButton { Resource = isIOS ? "back_ios" : "back", Size = BackHt, IconColor = DXStyle.Light2, IconScale = 1f, ButtonTapped = OnBackTapped, Padding = 5, Vertical = LayoutOptions.Center };

			// logo
			double wd = isTablet ? 68 : 54;
			double ht = isTablet ? 32 : 25;
			// The logo size is 68×32 on tablets and 54×25 otherwise, and the second column uses
			// the matching width.
			logo = new DXImage { WidthRequest = wd, HeightRequest = ht, Horizontal = LayoutOptions.Center, Vertical = LayoutOptions.Center };
			if (isIOS)
			{
				// rendering issue
				logo.DownsampleWidth = wd;
				logo.DownsampleHeight = ht;
			}
			else
				logo.DownsampleToViewSize = false;

			logo.FromResource(isTablet ? "logo2.png" : "logo2b.png");

			// title
			titleLbl = new DXLabel { TextColor = DXStyle.Light2, FontSize = 22, Margin = new Thickness(0, isIOS ? 0 : -4, 0, 0), VAlign = TextAlignment.Center, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center };
			subtitleLbl = new DXLabel { TextColor = DXStyle.Light2, FontSize = 22, Margin = new Thickness(0, isIOS ? 1 : (isTabletWide ? -5 : -3), 0, 0), VAlign = TextAlignment.Center, Horizontal = LayoutOptions.Start, Vertical = LayoutOptions.Center };

			// tool bar
			ToolBar = new ToolBar();

			// construct
			UpdateLayout();
			Content = layout;
		}

		public double GetViewHt()
		{
			// Also sets Padding as a side effect. On iOS the safe-area insets are added to
			// BasePad, so the returned height grows by those insets.
			Padding = DXDevice.IsIOS ? DXUtils.AddPadding(BasePad, DXDevice.SafeAreaLTR()) : BasePad;
			return BaseHt + Padding.VerticalThickness;
		}

		#endregion

		#region Layout

		private void SetTitle(string value)
		{
			title = value;
			// SetFonts may later replace this text, for example with the subtitle in mobile
			// portrait.
			titleLbl.Text = value;
		}

		private void SetSubtitle(string value)
		{
			subtitle = value;
			subtitleLbl.Text = value;
		}

		private void OnBackTapped()
		{
			BackTapped?.Invoke();
		}

		public override void UpdateLayout(LayoutType type)
		{
			// clear
			layout.ClearAll();
			// Fonts and text are chosen before the base call lays out the grid.
			SetFonts(type);

			// base method
			base.UpdateLayout(type);

			// tool bar
			ToolBar.UpdateLayout(type);
		}

		protected override void Landscape()
		{
			// Columns are 0 back button at the tool bar icon size, 1 logo at 68, 2 title at auto
			// width, 3 subtitle as star filling the rest, and 4 tool bar at its width. Portrait
			// uses the same arrangement.
			layout.ColumnSpacing = 16;
			layout.AddFixedColumn(ToolBar.IconSize);
			layout.AddFixedColumn(68);
			layout.AddAutoColumn();
			layout.AddStarColumn();
			layout.AddFixedColumn(ToolBar.GetWidth());

			AddChildren();
		}

		protected override void Portrait()
		{
			layout.ColumnSpacing = 16;
			layout.AddFixedColumn(ToolBar.IconSize);
			layout.AddFixedColumn(68);
			layout.AddAutoColumn();
			layout.AddStarColumn();
			layout.AddFixedColumn(ToolBar.GetWidth());

			AddChildren();
		}

		protected override void MobileLandscape()
		{
			// Mobile landscape turns the tool bar's more mode off, and mobile portrait turns it
			// on. Both use the narrower 54 logo column.
			ToolBar.IsMoreMode = false;

			layout.ColumnSpacing = 16;
			layout.AddFixedColumn(ToolBar.IconSize);
			layout.AddFixedColumn(54);
			layout.AddAutoColumn();
			layout.AddStarColumn();
			layout.AddFixedColumn(ToolBar.GetWidth());

			AddChildren();
		}

		protected override void MobilePortrait()
		{
			ToolBar.IsMoreMode = true;

			// Mobile portrait also reduces column spacing from 16 to 12.
			layout.ColumnSpacing = 12;
			layout.AddFixedColumn(ToolBar.IconSize);
			layout.AddFixedColumn(54);
			layout.AddAutoColumn();
			layout.AddStarColumn();
			layout.AddFixedColumn(ToolBar.GetWidth());

			AddChildren();
		}

		private void AddChildren()
		{
			// The column indices match the five columns each orientation method defines.
			layout.Add(backBtn, 0, 0);
			layout.Add(logo, 1, 0);
			layout.Add(titleLbl, 2, 0);
			layout.Add(subtitleLbl, 3, 0);
			layout.Add(ToolBar, 4, 0);
		}

		private void SetFonts(LayoutType type)
		{
			// subtitled?
			bool subtitled = subtitle != null;

			// With title "A" and subtitle "B", mobile portrait shows only "B" in the condensed
			// font. Every other layout shows "A" in the condensed font with "B" beside it in the
			// regular font.
			if (type == LayoutType.MobilePortrait)
			{
				titleLbl.Text = subtitled ? subtitle : title;
				titleLbl.FontResource = DXLabel.FontType.RobotoCondensed;
				subtitleLbl.IsVisible = false;
			}
			else
			{
				titleLbl.Text = title;
				titleLbl.FontResource = subtitled ? DXLabel.FontType.RobotoCondensed : DXLabel.FontType.Roboto;
				subtitleLbl.FontResource = DXLabel.FontType.Roboto;
				subtitleLbl.IsVisible = subtitled;
			}
		}

		#endregion
	}
}
