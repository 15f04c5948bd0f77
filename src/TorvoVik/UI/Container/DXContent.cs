/*
 * A gesture-aware content view that adds write-only shortcuts for layout options, a color that
 * also paints the background, and an untyped data slot. Orientation handling is a dispatch:
 * UpdateLayout gets a LayoutType from DXDevice and calls the matching empty virtual hook, which
 * subclasses override.
 */
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Container {
  public class DXContent : MR.Gestures.ContentView {
    public LayoutOptions Horizontal { set => HorizontalOptions = value; }
    public LayoutOptions Vertical { set => VerticalOptions = value; }
    private Color color;
    /// <summary>
    /// The getter returns the backing field, so setting BackgroundColor directly leaves Color
    /// reporting the old value.
    /// </summary>
    public Color Color { get => color; set { color = value; BackgroundColor = value; } }
    public object Data { get; set; }
    //---------------------------------------------------------------
    public bool Contains(Point point) => Bounds.Contains(point);
    //---------------------------------------------------------------
    public virtual void Rotate() {
    }

    /// <summary>
    /// Passes false for the flag that DXGridLayout exposes as wide.
    /// </summary>
    public void UpdateLayout() => UpdateLayout(DXDevice.GetLayoutType(false));

    /// <summary>
    /// A LayoutType with no matching case falls through, and no hook is called.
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
