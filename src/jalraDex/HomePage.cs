/*
 * Builds the season home screen as a grid of nine cards, each showing a count or a featured
 * person, most of them opening a detail page for that part of the season. The constructor creates
 * the cards and stores a launch path in preferences. LoadCards refreshes subtitles and images from
 * the Season, resets the cards held in the cards list and shows or removes the toolbar sync button
 * depending on connectivity. UpdateLayout rebuilds the grid for one of four layout types, then
 * lets each card size its own image. HomeCard and its three size variants hold the image area and
 * labels each card draws.
 */
using TorvoVik.Data;
using TorvoVik.UI;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Card;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Image;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;

using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace jalraDex
{
  public class HomePage : DXCardPage
  {
    /// <summary>
    /// Cards are kept as fields so UpdateLabels, UpdateImages and UpdateLayout can reach each one
    /// directly after construction.
    /// </summary>
    readonly HomeCardLarge events;
    readonly HomeCardLarge roster;
    readonly HomeCardMedium practices;
    readonly HomeCardMedium drills;
    readonly HomeCardMedium metrics;
    readonly HomeCardSmall groups;
    readonly HomeCardSmall coaches;
    readonly HomeCardSmall statisticians;
    readonly HomeCardSmall venues;

    readonly Season season;
    /// <summary>
    /// Captured from Title once in the constructor and passed to every pushed page's PageStack.Push
    /// call.
    /// </summary>
    readonly string homeName;

    public HomePage(Season season) : base(season)
    {
      this.season = season;
      Title = DXString.Get("home.title");
      homeName = Title;

      // GridType.None means Init creates no CardGrid for this card, so only its single image area
      // is shown.
      events = new HomeCardLarge
      {
        DefaultIcon = "event",
        ImageColor = season.Color,
        Type = CardGrid.GridType.None,
        Title = DXString.Get("event.plural"),
        CardTapped = OnEventsTapped
      };
      // Init must run after the object initializer, because HomeCardLarge reads Type, ImageColor
      // and DefaultIcon inside Init to build its rows and image grid.
      events.Init();
      cards.Add(events);

      roster = new HomeCardLarge
      {
        DefaultIcon = "player",
        ImageColor = season.Color,
        Type = CardGrid.GridType.Roster,
        Title = DXString.Get("home.roster"),
        CardTapped = OnRosterTapped
      };
      roster.Init();
      cards.Add(roster);

      // This card is marked disabled and is not added to cards, so LoadCards never resets it, yet
      // every layout method still places it in the grid.
      practices = new HomeCardMedium
      {
        IsDisabled = true,
        DefaultIcon = "practice",
        ImageColor = season.Color,
        Title = DXString.Get("practice.plural"),
        CardTapped = OnPracticesTapped,
      };

      drills = new HomeCardMedium
      {
        DefaultIcon = "drill",
        ImageColor = season.Color,
        Title = DXString.Get("drill.plural"),
        CardTapped = OnDrillsTapped
      };
      cards.Add(drills);

      metrics = new HomeCardMedium
      {
        DefaultIcon = "metric",
        ImageColor = season.Color,
        Title = DXString.Get("metric.plural"),
        CardTapped = OnMetricsTapped
      };
      cards.Add(metrics);

      groups = new HomeCardSmall
      {
        DefaultIcon = "group",
        ImageColor = season.Color,
        Title = DXString.Get("group.plural"),
        CardTapped = OnGroupsTapped
      };
      cards.Add(groups);

      coaches = new HomeCardSmall
      {
        DefaultIcon = "coach",
        ImageColor = season.Color,
        Title = DXString.Get("coach.plural"),
        CardTapped = OnCoachesTapped
      };
      cards.Add(coaches);

      statisticians = new HomeCardSmall
      {
        DefaultIcon = "statistician",
        ImageColor = season.Color,
        Title = DXString.Get("statistician.plural"),
        CardTapped = OnStatisticiansTapped
      };
      cards.Add(statisticians);

      venues = new HomeCardSmall
      {
        DefaultIcon = "venue",
        ImageColor = season.Color,
        Title = DXString.Get("venue.plural"),
        CardTapped = OnVenuesTapped
      };
      cards.Add(venues);

      // Set launch destination
      string dest = $"{season.Organization.UniqueId}|{season.Team.UniqueId}|{season.UniqueId}";
      DXPreferences.Set("launch.path", dest);
    }

    #region Instance Methods

    /// <summary>
    /// Subtitles and images are set from the season first, then each card in cards is reset, then
    /// the sync button is updated.
    /// </summary>
    public override void LoadCards()
    {
      UpdateLabels();
      UpdateImages();

      foreach (DXCard card in cards)
      {
        card.Reset();
      }
      UpdateSync();
    }

    void UpdateSync()
    {
      // Custom slot 1 of the toolbar is shared with PushPage and OnSyncConfirmed, which remove or
      // reset it.
      ToolBar toolBar = Shell.Instance.ToolBar;

      if (DXData.HasConnection())
      {
        toolBar.AddCustom(1, "sync", "home.sync", true);
        toolBar.Custom1Tapped = OnSyncTapped;
        // The app bar is laid out again after the button is added so the new button takes its
        // place.
        Shell.Instance.AppBar.UpdateLayout();
      }
      else
      {
        toolBar.RemoveCustom(1);
      }
    }

    void UpdateLabels()
    {
      // Each subtitle pairs a resource key with the matching collection count from the season.
      events.SubTitle = DXString.GetCount("event", season.Events.Count);
      roster.SubTitle = DXString.GetCount("player", season.Players.Count);
      practices.SubTitle = DXString.GetCount("practice", season.Practices.Count);
      drills.SubTitle = DXString.GetCount("drill", season.Drills.Count);
      metrics.SubTitle = DXString.GetCount("metric", season.Metrics.Count);
      groups.SubTitle = DXString.GetCount("group", season.Groups.Count);
      // Shows the featured coach's full name when GetHomeCoach returns one, and falls back to a
      // coach count when it returns null.
      coaches.SubTitle = season.GetHomeCoach()?.FullName ?? DXString.GetCount("coach", season.Coaches.Count);
      statisticians.SubTitle = season.GetHomeStatistician()?.FullName ?? DXString.GetCount("statistician", season.Statisticians.Count);
      venues.SubTitle = DXString.GetCount("venue", season.Venues.Count);
    }

    void UpdateImages()
    {
      // Passes 12 and true to GetHomePlayers and hands the resulting list to the roster card's
      // image grid.
      roster.Players = season.GetHomePlayers(12, true);
      // The null-conditional gives a null URL when no featured coach, statistician or venue
      // exists.
      coaches.ImageUrl = season.GetHomeCoach()?.ImageUrl;
      statisticians.ImageUrl = season.GetHomeStatistician()?.ImageUrl;
      venues.ImageUrl = season.GetHomeVenue()?.ImageUrl;
    }

    void PushPage(DXCardPage page)
    {
      Shell shell = Shell.Instance;
      shell.PageStack.Push(page, homeName, true);
      // Slot 1 is cleared after the push so the home page's sync button does not stay on the
      // toolbar of the page being shown.
      shell.AppBar.ToolBar.RemoveCustom(1);
    }
    #endregion

    #region Event Methods

    void OnSyncTapped()
    {
      // Connectivity is checked again at tap time, since it may have changed after UpdateSync
      // added the button.
      if (DXData.HasConnection())
      {
        // Cancel calls ResetCustom on the toolbar, the same step OnSyncConfirmed runs after
        // syncing.
        DXAlert.ShowOkCancel("home.sync", "home.sync.msg", OnSyncConfirmed, Shell.Instance.ToolBar.ResetCustom);
      }
      else
      {
        DXAlert.ShowNetworkError("net.err.sync");
      }
    }

    /// <summary>
    /// The spinner covers the awaited PopulateDeep call; afterwards the page stack is refreshed so
    /// its pages reflect the newly loaded data, and only then are the toolbar and spinner reset.
    /// </summary>
    async void OnSyncConfirmed()
    {
      DXSpinner.Instance.Start(true);
      await (data as Season).PopulateDeep();

      Shell shell = Shell.Instance;
      shell.PageStack.Refresh();
      shell.ToolBar.ResetCustom();
      DXSpinner.Instance.Stop();
    }

    void OnEventsTapped(DXCard card)
    {
      PushPage(new EventPage(season));
    }

    void OnRosterTapped(DXCard card)
    {
      PushPage(new PlayerPage(season));
    }

    void OnPracticesTapped(DXCard card)
    {
    }

    void OnDrillsTapped(DXCard card)
    {
      PushPage(new DrillPage(data as Season));
    }

    void OnMetricsTapped(DXCard card)
    {
      PushPage(new MetricPage(data as Season));
    }

    void OnGroupsTapped(DXCard card)
    {
      PushPage(new GroupPage(data as Season));
    }

    void OnCoachesTapped(DXCard card)
    {
      PushPage(new CoachPage(data as Season));
    }

    void OnStatisticiansTapped(DXCard card)
    {
      PushPage(new StatisticianPage(data as Season));
    }

    void OnVenuesTapped(DXCard card)
    {
      PushPage(new VenuePage(data as Season));
    }
    #endregion

    #region Layout Methods

    public override void UpdateLayout(LayoutType type)
    {
      layout.ClearAll();

      // Bottom padding is 15 only when the device is neither iOS nor a tablet; all other cases get
      // 0.
      double bottom = DXDevice.IsIOS ? 0 : DXDevice.IsTablet ? 0 : 15.0;
      var padding = new Thickness(15.0, 15.0, 15.0, bottom);
      // Left and right safe-area insets are added on top of the 15-unit padding.
      Padding = DXUtils.AddPadding(padding, DXDevice.SafeAreaLR());

      switch (type)
      {
        case LayoutType.Landscape: Landscape(); break;
        case LayoutType.Portrait: Portrait(); break;
        case LayoutType.MobileLandscape: MobileLandscape(); break;
        case LayoutType.MobilePortrait: MobilePortrait(); break;
        default: break;
      }

      events.UpdateLayout();
      roster.UpdateLayout();
      practices.UpdateLayout();
      drills.UpdateLayout();
      metrics.UpdateLayout();
      groups.UpdateLayout();
      coaches.UpdateLayout();
      statisticians.UpdateLayout();
      venues.UpdateLayout();

      // The spinner is stopped at the end of every layout pass.
      DXSpinner.Instance.Stop();
    }

    /// <summary>
    /// Twelve fixed rows across three star columns: events and roster take six rows each, the three
    /// medium cards four each, and the four small cards three each, so each column sums to twelve
    /// rows.
    /// </summary>
    protected override void Landscape()
    {
      int rows = 12;
      // Subtracts thirteen 15-unit gaps and splits the rest; with ContentHt 795 this gives (795 -
      // 195) / 12 = 50 per row, and nothing is laid out when the result is zero or negative.
      double height = (Shell.ContentHt - 15.0 * (rows + 1)) / rows;

      if (height > 0)
      {
        // Groups sits in the small-card column here, so it keeps the smaller title font.
        groups.MediumFont = false;
        layout.AddStarColumns(3);
        layout.AddFixedRows(rows, height);

        Add(events, 0, 0, 1, 6);
        Add(roster, 0, 6, 1, 6);

        Add(practices, 1, 0, 1, 4);
        Add(drills,    1, 4, 1, 4);
        Add(metrics,   1, 8, 1, 4);

        Add(groups,    2, 0, 1, 3);
        Add(coaches,   2, 3, 1, 3);
        Add(statisticians, 2, 6, 1, 3);
        Add(venues,    2, 9, 1, 3);
      }
    }

    /// <summary>
    /// Five rows over six star columns: the large cards take half the width and two rows, groups
    /// fills the fourth medium slot with a larger font, and the last row holds the three other
    /// small cards at two columns each.
    /// </summary>
    protected override void Portrait()
    {
      int rows = 5;
      // With ContentHt 1000 this gives (1000 - 90) / 5 = 182 per row.
      double height = (Shell.ContentHt - 15.0 * (rows + 1)) / rows;

      if (height > 0)
      {
        groups.MediumFont = true;
        layout.AddStarColumns(6);
        layout.AddFixedRows(rows, height);

        Add(events, 0, 0, 3, 2);
        Add(roster, 3, 0, 3, 2);

        Add(practices, 0, 2, 3, 1);
        Add(drills,    3, 2, 3, 1);
        Add(metrics,   0, 3, 3, 1);
        Add(groups,    3, 3, 3, 1);

        Add(coaches, 0, 4, 2, 1);
        Add(statisticians, 2, 4, 2, 1);
        Add(venues,  4, 4, 2, 1);
      }
    }

    /// <summary>
    /// Fixed row heights of 295, 220, 130 and 130 hold the large pair, the medium trio and two rows
    /// of small pairs.
    /// </summary>
    protected override void MobileLandscape()
    {
      layout.AddStarColumns(6);
      layout.AddFixedRow(295);
      layout.AddFixedRow(220);
      layout.AddFixedRow(130);
      layout.AddFixedRow(130);

      Add(events, 0, 0, 3, 1);
      Add(roster, 3, 0, 3, 1);

      Add(practices, 0, 1, 2, 1);
      Add(drills,    2, 1, 2, 1);
      Add(metrics,   4, 1, 2, 1);

      Add(groups,    0, 2, 3, 1);
      Add(coaches,   3, 2, 3, 1);
      Add(statisticians, 0, 3, 3, 1);
      Add(venues,    3, 3, 3, 1);
    }

    /// <summary>
    /// A single stacked column with nine fixed rows: two 295-unit rows for the large cards, three
    /// 200-unit rows for the medium cards and four 150-unit rows for the small cards.
    /// </summary>
    protected override void MobilePortrait()
    {
      double bigHeight = 295;
      layout.AddFixedRow(bigHeight);
      layout.AddFixedRow(bigHeight);

      double medHeight = 200;
      layout.AddFixedRow(medHeight);
      layout.AddFixedRow(medHeight);
      layout.AddFixedRow(medHeight);

      double smallHeight = 150;
      layout.AddFixedRow(smallHeight);
      layout.AddFixedRow(smallHeight);
      layout.AddFixedRow(smallHeight);
      layout.AddFixedRow(smallHeight);
     
      Add(events,      0, 0, 1, 1);
      Add(roster,      0, 1, 1, 1);
      Add(practices,   0, 2, 1, 1);
      Add(drills,      0, 3, 1, 1);
      Add(metrics,     0, 4, 1, 1);
      Add(groups,      0, 5, 1, 1);
      Add(coaches,     0, 6, 1, 1);
      Add(statisticians, 0, 7, 1, 1);
      Add(venues,      0, 8, 1, 1);
    }

    /// <summary>
    /// The card's Background is added before the card at the same cell and span, so the card is
    /// drawn on top of it.
    /// </summary>
    void Add(HomeCard card, int col, int row, int colSpan = 1, int rowSpan = 1)
    {
      layout.Add(card.Background, col, row, colSpan, rowSpan);
      layout.Add(card, col, row, colSpan, rowSpan);
    }
    #endregion
  }

  /// <summary>
  /// Shared base for the home cards; it builds the image area and labels but leaves placing them in
  /// the layout to each subclass.
  /// </summary>
  public class HomeCard : DXCard
  {
    protected DXImageArea imageArea;
    protected DXCardLabels labels;

    string defaultIcon;
    Color imageColor;

    /// <summary>
    /// Setting the icon also passes a null byte array to SetImage on the image area.
    /// </summary>
    public string DefaultIcon { get => defaultIcon; set => SetIcon(value); }
    /// <summary>
    /// Title, SubTitle and Image are write-only and forward straight to the labels or image area.
    /// </summary>
    public byte[] Image { set => imageArea.SetImage(value); }
    public Color ImageColor { get => imageColor; set => SetColor(value); }
    public string Title { set => labels.Title = value; }
    public string SubTitle { set => labels.SubTitle = value; }

    public HomeCard()
    {
      Padding = 0;
      layout.RowSpacing = 0;
      layout.ColumnSpacing = 0;

      imageArea = new DXImageArea();

      labels = new DXCardLabels();
      labels.SubTitleLbl.FontResource = DXLabel.FontType.Roboto;
    }

    public virtual void Init() { }

    void SetIcon(string value)
    {
      defaultIcon = value;
      imageArea.DefaultIcon = value;
      imageArea.SetImage((byte[])null);
    }

    void SetColor(Color value)
    {
      imageColor = value;
      imageArea.Color = value;
    }
  }

  public class HomeCardLarge : HomeCard
  {
    /// <summary>
    /// Must be set before Init; when it is None no imageGrid exists, so Players may only be set on
    /// cards with another type, after Init.
    /// </summary>
    public CardGrid.GridType Type { get; set; }
    CardGrid imageGrid;

    public List<Player> Players { set => imageGrid.SetPlayers(value); }

    public HomeCardLarge()
    {
      labels.BackgroundColor = DXStyle.Light4;
    }

    public override void Init()
    {
      bool isTablet = DXDevice.IsTabletWide;

      // Wide tablets give the image 60 and the labels 40 star units; other devices use 70 and 30.
      layout.AddStarRow(isTablet ? 60 : 70);
      layout.AddStarRow(isTablet ? 40 : 30);

      layout.Add(imageArea, 0, 0);
      layout.Add(labels, 0, 1);

      if (Type != CardGrid.GridType.None)
      {
        // The grid overlays the image area in row 0 and copies ImageColor and DefaultIcon as they
        // are when Init runs.
        imageGrid = new CardGrid
        {
          Type = Type,
          ImageColor = ImageColor,
          DefaultIcon = DefaultIcon,
          BorderSize = 3,
          IconColor = DXStyle.Light4,
          BorderColor = DXStyle.Light4
        };
        imageGrid.Init();

        layout.Add(imageGrid, 0, 0);
      }
    }

    /// <summary>
    /// The image edge is 40% of one column's width after gaps; on a 1024-wide tablet in landscape,
    /// (1024 - 15 * 4) / 3 * 0.4 = about 128.5, and on a 400-wide phone in portrait, 400 * 0.4 =
    /// 160.
    /// </summary>
    public override void UpdateLayout(LayoutType type)
    {
      imageGrid?.UpdateLayout(type);

      double imgSize;
      double ratio;

      bool isTablet = DXDevice.IsTablet;
      double wd = DXDevice.ScreenWd();

      if (type == LayoutType.Landscape)
      {
        double spacing = isTablet ? 4 : 3;
        double columns = 1.0 / (isTablet ? 3 : 2);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        ratio = 1.0;
      }
      else
      {
        double spacing = isTablet ? 3 : 0;
        double columns = 1.0 / (isTablet ? 2 : 1);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        ratio = 0.9;
      }
      imageArea.SetSize(imgSize, imgSize, ratio);
    }
  }

  public class HomeCardMedium : HomeCard
  {
    public HomeCardMedium() { }

    /// <summary>
    /// Unlike the other sizes, this card clears and rebuilds its own grid on every layout pass: two
    /// rows, 40/60 in landscape and 45/55 otherwise, and 60/40 columns with the image spanning both
    /// rows on the right.
    /// </summary>
    public override void UpdateLayout(LayoutType type)
    {
      layout.ClearAll();
      labels.TitleLbl.FontSize = 22;

      bool isLandscape = type == LayoutType.Landscape;

      layout.AddStarRow(isLandscape ? 40 : 45);
      layout.AddStarRow(isLandscape ? 60 : 55);
      layout.AddStarColumn(60);
      layout.AddStarColumn(40);

      layout.Add(imageArea, 1, 0, 1, 2);
      layout.Add(labels, 0, 0);

      double imgSize;
      double ratio;

      double wd = DXDevice.ScreenWd();
      bool isTablet = DXDevice.IsTablet;
      if (isLandscape)
      {
        double spacing = isTablet ? 4 : 3;
        double columns = 1.0 / (isTablet ? 3 : 2);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        // Uses ratio 0.75 in both orientations; only the image edge changes with orientation.
        ratio = 0.75;
      }
      else
      {
        double spacing = isTablet ? 3 : 0;
        double columns = 1.0 / (isTablet ? 2 : 1);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        ratio = 0.75;
      }
      imageArea.SetSize(imgSize, imgSize, ratio);
    }
  }

  public class HomeCardSmall : HomeCard
  {
    /// <summary>
    /// Overload of SetImage taking a URL string, used for the featured coach, statistician and
    /// venue images.
    /// </summary>
    public string ImageUrl { set => imageArea.SetImage(value); }

    public bool MediumFont { get; set; }

    /// <summary>
    /// The grid is built once here: wide tablets use 65/35 rows, other devices 45/55, with the
    /// image in the right column spanning both rows.
    /// </summary>
    public HomeCardSmall()
    {
      bool isTablet = DXDevice.IsTabletWide;
      layout.AddStarRow(isTablet ? 65 : 45);
      layout.AddStarRow(isTablet ? 35 : 55);
      layout.AddStarColumn(60);
      layout.AddStarColumn(40);
      
      layout.Add(imageArea, 1, 0);
      layout.SpanRows(imageArea, 2);
      layout.Add(labels, 0, 0);
    }

    public override void UpdateLayout(LayoutType type)
    {
      bool isLandscape = type == LayoutType.Landscape;
      // Landscape always uses 18; otherwise 22 when MediumFont is set, as Portrait does for
      // groups, else 18.
      labels.TitleLbl.FontSize = isLandscape ? 18 : MediumFont ? 22 : 18;

      double imgSize;
      double ratio;
      bool isTablet = DXDevice.IsTablet;
      double wd = DXDevice.ScreenWd();
      if (isLandscape)
      {
        double spacing = isTablet ? 4 : 3;
        double columns = 1.0 / (isTablet ? 3 : 2);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        ratio = 0.65;
      }
      else
      {
        double spacing = isTablet ? 3 : 0;
        double columns = 1.0 / (isTablet ? 2 : 1);
        imgSize = (wd - 15.0 * spacing) * columns * 0.4;
        ratio = 0.65;
      }
      imageArea.SetSize(imgSize, imgSize, ratio);
    }
  }
}
