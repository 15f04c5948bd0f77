/*
 * A side drawer with a fixed 56-unit header row, holding an icon button and a title, above a star
 * row that holds swappable content. Show adds the drawer to the owning absolute layout and slides
 * it to x 0. Hide slides it off by a width and removes it when a timer of the same duration fires.
 * The drawer keeps a base title and content plus one nested level: ShowContent swaps in a sub-view
 * with a back icon, and the header button either returns to the base or raises Closed.
 */
using System;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using VisualElement = Xamarin.Forms.VisualElement;

namespace TorvoVik.UI.Container {
  public class DXDrawer : DXGridLayout {
    public const double DefaultWd = 320;
    /// <summary>
    /// This value is in milliseconds and is shared by both slide animations and the Hide timer, so
    /// removal lines up with the end of the slide.
    /// </summary>
    public const int Duration = 333;

    public Action Closed;
    public Action Returned;
    public bool IsOpen { get; private set; }

    private readonly DXAbsoluteLayout layout;
    private string baseTitle;
    private View baseContent;
    /// <summary>
    /// True while the base title and content are shown; it gates ShowContent and HideContent so
    /// only one nested level exists.
    /// </summary>
    private bool baseShowing;
    private readonly DXIconButton actionBtn;
    private readonly DXLabel titleLbl;
    private readonly DXContent contentView;

    public string Title { set => titleLbl.Text = DXString.Get(value); }
    public View Content { set => contentView.Content = value; }
    //---------------------------------------------------------------
    public DXDrawer(DXAbsoluteLayout layout) {
      this.layout = layout;
      BackgroundColor = DXStyle.Light2;
      Padding = 0;
      RowSpacing = ColumnSpacing = 0;

      AddFixedRow(56);
      AddStarRow();

      var header = new DXGridLayout {
        BackgroundColor = DXStyle.Light2,
        Padding = new Thickness(20, 10),
        ColumnSpacing = 16
      };
      header.AddFixedColumn(26);
      header.AddStarColumn();

      actionBtn = new DXIconButton {
        Resource = "close",
        IconColor = DXStyle.Dark1,
        Size = 26,
        AdjustY = 4,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Center,
        ButtonTapped = OnActionTapped
      };
      header.Add(actionBtn, 0, 0);

      titleLbl = new DXLabel {
        FontResource = DXLabel.FontType.Roboto,
        FontSize = 24,
        TextColor = DXStyle.Dark1,
        VerticalTextAlignment = TextAlignment.Center,
        HorizontalOptions = LayoutOptions.Start,
        VerticalOptions = LayoutOptions.Center,
      };
      header.Add(titleLbl, 1, 0);

      Add(header, 0, 0);

      contentView = new DXContent { Padding = 0 };
      Add(contentView, 0, 1);
    }

    public void Show(string title, View content) {
      IsOpen = true;
      baseTitle = title;
      baseContent = content;
      baseShowing = true;

      Title = baseTitle;
      Content = baseContent;
      actionBtn.Resource = "close";
      UpdateLayout(false);

      IsVisible = true;
      this.On<Xamarin.Forms.PlatformConfiguration.Android>().SetElevation(100);
      layout.Add(this);
      // Animates the translation back to 0, undoing the offset left by an earlier Hide.
      this.TranslateTo(0, 0, (uint)Duration, Easing.CubicInOut);
    }

    public void Hide(Action callback, double wd = DefaultWd) {
      IsOpen = false;
      this.TranslateTo(wd, 0, (uint)Duration, Easing.CubicInOut);
      // The timer matches the animation length, so removal and callback run after the slide ends;
      // callback must not be null. A Show during the slide keeps the drawer open and skips both.
      Device.StartTimer(TimeSpan.FromMilliseconds(Duration), () => {
        if (IsOpen)
          return false;
        IsVisible = false;
        layout.Remove(this);
        callback();
        return false;
      });
    }

    public void ShowContent(string title, View content) {
      // A second call while a sub-view is already shown is ignored instead of replacing the first
      // sub-view.
      if (baseShowing) {
        Title = title;
        Content = content;
        actionBtn.Resource = "back";
        UpdateLayout(false);
        baseShowing = false;
      }
    }

    private void HideContent() {
      if (!baseShowing) {
        Title = baseTitle;
        Content = baseContent;
        actionBtn.Resource = "close";
        UpdateLayout(false);
        baseShowing = true;
      }
    }

    /// <summary>
    /// The close icon means the base view is showing, so Closed is raised and hiding is left to the
    /// handler. The back icon restores the base first and then raises Returned.
    /// </summary>
    private void OnActionTapped() {
      if (baseShowing) {
        Closed?.Invoke();
      } else {
        HideContent();
        Returned?.Invoke();
      }
    }

    /// <summary>
    /// Ignores the type; the only layout work is padding the bottom by the device safe-area inset.
    /// </summary>
    public override void UpdateLayout(LayoutType type) {
      Thickness safe = DXDevice.SafeArea();

      Padding = new Thickness(0, 0, 0, safe.Bottom);
    }
  }
} // TorvoVik
