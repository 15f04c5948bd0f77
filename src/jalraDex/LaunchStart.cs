/*
 * Builds the welcome page of the launch stack: a title, the logo, an info line with a help
 * tooltip, and two buttons. Each button creates a new page with its localized title and pushes it
 * onto the shell's launch stack, which shows it above this one. Sign In starts with no email
 * filled in. UpdateLayout resets the sizes and clears the grid's columns. The shape overrides then
 * add three columns, and in phone portrait they shrink the text and the logo.
 */
using TorvoVik.UI;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using Xamarin.Forms;

namespace jalraDex
{
  /// <summary>
  /// Welcome page at the bottom of the launch stack: the logo, and a choice between creating a
  /// new account and signing in with an existing one.
  /// </summary>
  public class LaunchStart : LaunchPage
  {
    readonly DXGridLayout outerLayout;
    readonly DXStackLayout innerLayout;
    readonly DXLabel titleLbl;
    readonly DXImage logo;
    readonly DXLabel infoLbl;
    readonly DXButton createBtn;
    readonly DXButton loginBtn;

    public LaunchStart()
    {
      BackgroundColor = DXStyle.Dark1;
      Padding = 0;

      // The logo in the page says it all, so the app bar shows no title
      Title = string.Empty;

      outerLayout = new DXGridLayout
      {
        Padding = 0,
        RowSpacing = 0,
        ColumnSpacing = 0
      };

      innerLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Vertical,
        Horizontal = LayoutOptions.CenterAndExpand,
        Vertical = LayoutOptions.CenterAndExpand
      };

      titleLbl = new DXLabel
      {
        Resource = "launch.title",
        TextColor = DXStyle.Light4,
        FontResource = DXLabel.FontType.Roboto,
        Horizontal = LayoutOptions.Center
      };
      innerLayout.Add(titleLbl);

      logo = new DXImage
      {
        Horizontal = LayoutOptions.Center,
        Vertical = LayoutOptions.Center
      };
      logo.FromResource("logo1b.png");
      innerLayout.Add(logo);

      DXStackLayout infoLayout = new DXStackLayout
      {
        Orientation = StackOrientation.Horizontal,
        Spacing = 10,
        Horizontal = LayoutOptions.Center
      };

      infoLbl = new DXLabel
      {
        Resource = "launch.info",
        TextColor = DXStyle.Light2,
        FontResource = DXLabel.FontType.Roboto,
        Vertical = LayoutOptions.Center
      };
      infoLayout.Add(infoLbl);

      // The icon is chosen by device type only once, when the page is built.
      DXIconButton helpBtn = new DXIconButton
      {
        Resource = DXDevice.IsTablet ? "help" : "help_mobile",
        IconColor = DXStyle.Light2,
        Size = 26,
        IsSticky = true,
        Vertical = LayoutOptions.Center
      };
      // Assigned after creation because an initializer cannot refer to helpBtn itself. The tooltip
      // is anchored to this button.
      helpBtn.ButtonTapped = () => DXTooltip.Show(helpBtn, "launch.start");
      infoLayout.Add(helpBtn);

      innerLayout.Add(infoLayout);

      createBtn = new DXButton
      {
        Resource = "launch.create",
        Type = DXButton.ButtonType.Positive,
        ButtonWd = 260.0,
        ButtonHt = 48.0,
        Horizontal = LayoutOptions.Center,
        ButtonTapped = OnCreateTapped
      };
      innerLayout.Add(createBtn);

      loginBtn = new DXButton
      {
        Resource = "launch.login",
        Type = DXButton.ButtonType.Action,
        ButtonWd = 260.0,
        ButtonHt = 48.0,
        Horizontal = LayoutOptions.Center,
        ButtonTapped = OnLoginTapped
      };
      innerLayout.Add(loginBtn);

      // Column 1 is the middle of the three columns that the layout overrides add.
      outerLayout.Add(innerLayout, 1, 0);
      Content = outerLayout;
    }

    #region Event Methods

    void OnCreateTapped()
    {
      LaunchCreate page = new LaunchCreate
      {
        Title = DXString.Get("create.title")
      };
      Shell.Instance.LaunchStack.Push(page);
    }

    void OnLoginTapped()
    {
      // Null means the email starts empty, unlike the page opened after creating an account.
      LaunchLogin page = new LaunchLogin(null)
      {
        Title = DXString.Get("login.title")
      };
      Shell.Instance.LaunchStack.Push(page);
    }
    #endregion

    #region Overridden methods

    public override void UpdateLayout(LayoutType type)
    {
      // Clearing first keeps the columns from piling up on every layout pass.
      outerLayout.Clear();

      innerLayout.Spacing = 24;
      titleLbl.FontSize = 36;
      infoLbl.FontSize = 20;
      // The default logo size is restored on every pass, replacing the smaller size MobilePortrait
      // may have set.
      logo.WidthRequest = 530;
      logo.HeightRequest = 50;

      base.UpdateLayout(type);
    }

    protected override void Landscape()
    {
      // 20/60/20 gives the content 600 of a 1000-wide screen.
      outerLayout.AddStarColumn(20);
      outerLayout.AddStarColumn(60);
      outerLayout.AddStarColumn(20);
    }

    protected override void Portrait()
    {
      // 10/80/10 gives the content 640 of an 800-wide portrait screen.
      outerLayout.AddStarColumn(10);
      outerLayout.AddStarColumn(80);
      outerLayout.AddStarColumn(10);
    }

    protected override void MobileLandscape()
    {
      // Phone landscape uses the same column proportions as portrait.
      Portrait();
    }

    protected override void MobilePortrait()
    {
      innerLayout.Spacing = 16;
      titleLbl.FontSize = 28;
      infoLbl.FontSize = 16;

      // The logo keeps its 53:5 shape at phone width
      logo.WidthRequest = 318;
      logo.HeightRequest = 30;

      // Fixed margins of 5 on each side; the middle star column takes all of the remaining width.
      outerLayout.AddFixedColumn(5);
      outerLayout.AddStarColumn();
      outerLayout.AddFixedColumn(5);
    }
    #endregion
  }
}
