/*
 * An abstract gesture-aware page whose UpdateLayout gets the current LayoutType from DXDevice and
 * calls the matching empty virtual hook, so subclasses override only the cases they lay out.
 */
using TorvoVik.Utils;
using MR.Gestures;

namespace TorvoVik.UI.Container {
  public abstract class DXPage : ContentPage {
    public virtual void Rotate() {
    }

    public void UpdateLayout() => UpdateLayout(DXDevice.GetLayoutType(false));

    /// <summary>
    /// A type with no matching case is ignored; Rotate is a separate hook that this dispatch does
    /// not call.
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
