/*
 * A gesture-aware frame that starts with zero margin, padding and corners, no shadow, and clipping
 * to bounds. Setting HasBackground true creates a second, dark, rounded frame held in Background.
 * SetBounds gives both frames the same rectangle in a DXAbsoluteLayout, but neither frame is added
 * to that layout here. Orientation changes go through the same LayoutType dispatch to empty
 * virtual hooks.
 */
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Container {
  public class DXFrame : MR.Gestures.Frame {
    protected const float DefaultRadius = 5;
    protected const float DefaultElevation = 4;

    public LayoutOptions Horizontal { set => HorizontalOptions = value; }
    public LayoutOptions Vertical { set => VerticalOptions = value; }
    public Color Color { get => BackgroundColor; set => BackgroundColor = value; }
    public double Elevation { get; set; }
    public double BorderWidth { get; set; }
    /// <summary>
    /// Setting false does nothing, so a background, once created, stays. Each true creates a new
    /// frame and replaces the previous reference.
    /// </summary>
    public bool HasBackground { get => Background != null; set { if (value) CreateBackground(); } }
    public DXFrame Background { get; private set; }
    //---------------------------------------------------------------
    public DXFrame() {
      Margin = 0;
      Padding = 0;
      CornerRadius = 0;
      Elevation = 0;
      BorderWidth = 0;
      HasShadow = false;
      IsClippedToBounds = true;
    }
    //---------------------------------------------------------------
    private void CreateBackground() {
      // Unlike this frame, the background is not clipped to its bounds and gets the default radius
      // of 5.
      Background = new DXFrame {
        BackgroundColor = DXStyle.Dark1,
        CornerRadius = DefaultRadius,
        Elevation = DefaultElevation,
        BorderWidth = 0,
        HasShadow = false,
        IsClippedToBounds = false,
      };
    }

    public void SetSize(double wd, double ht) {
      WidthRequest = wd;
      HeightRequest = ht;
    }

    public void SetMargin(double left, double top, double right, double bottom) =>
        Margin = new Thickness(left, top, right, bottom);

    public void SetPosition(LayoutOptions horizontal, LayoutOptions vertical) {
      Horizontal = horizontal;
      Vertical = vertical;
    }

    public void SetBounds(DXAbsoluteLayout layout, double x, double y, double wd, double ht) =>
        SetBounds(layout, new Rectangle(x, y, wd, ht));

    /// <summary>
    /// The background gets the identical rectangle so the two stay aligned; without a background,
    /// only this frame is placed.
    /// </summary>
    public void SetBounds(DXAbsoluteLayout layout, Rectangle bounds) {
      layout.SetBounds(this, bounds);
      if (HasBackground) layout.SetBounds(Background, bounds);
    }
    //---------------------------------------------------------------
    public virtual void Rotate() {
    }

    public void UpdateLayout() => UpdateLayout(DXDevice.GetLayoutType(false));

    /// <summary>
    /// Types with no matching case call no hook.
    /// </summary>
    public virtual void UpdateLayout(LayoutType type) {
      switch (type) {
        case LayoutType.Landscape: Landscape(); break;
        case LayoutType.Portrait: Portrait(); break;
        case LayoutType.WideLandscape: WideLandscape(); break;
        case LayoutType.WidePortrait: WidePortrait(); break;
        case LayoutType.MobileLandscape: MobileLandscape(); break;
        case LayoutType.MobilePortrait: MobilePortrait(); break;
      }
    }

    protected virtual void Landscape() {
    }

    protected virtual void Portrait() {
    }

    protected virtual void WideLandscape() {
    }
    protected virtual void WidePortrait() {
    }
    protected virtual void MobileLandscape() {
    }
    protected virtual void MobilePortrait() {
    }
  }
} // TorvoVik
