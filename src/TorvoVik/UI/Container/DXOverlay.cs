/*
 * A black view dimmed to 0.4 opacity, or made fully transparent by setting IsClear.
 */
using Xamarin.Forms;

namespace TorvoVik.UI.Container {
  public class DXOverlay : DXContent {
    public bool IsClear { set => Opacity = value ? 0 : 0.4; }

    //--------------------------------------------
    public DXOverlay() {
      Color = Color.Black;
      IsClear = false;
    }
  }
}; // namespace
