/*
 * A gesture-aware stack layout with list-style helpers over its children and the same LayoutType
 * dispatch to empty virtual hooks.
 */
using TorvoVik.Utils;
using Xamarin.Forms;

namespace TorvoVik.UI.Layout {
  public class DXStackLayout : MR.Gestures.StackLayout {
    public LayoutOptions Horizontal { set => HorizontalOptions = value; }
    public LayoutOptions Vertical { set => VerticalOptions = value; }
    public int ViewCount => Children.Count;
    //---------------------------------------------------------------
    public void Add(View view) => Children.Add(view);
    public void Insert(int index, View view) => Children.Insert(index, view);
    public void Remove(View view) => Children.Remove(view);
    /// <summary>
    /// The index must be within 0 to ViewCount-1, or the underlying collection throws.
    /// </summary>
    public void RemoveAt(int index) => Children.RemoveAt(index);

    public void RemoveLast() {
      int count = Children.Count;
      // On an empty stack this does nothing instead of throwing.
      if (count > 0) RemoveAt(count - 1);
    }

    public void Clear() => Children.Clear();
    public bool Contains(View view) => Children.Contains(view);
    //---------------------------------------------------------------
    public void UpdateLayout() => UpdateLayout(DXDevice.GetLayoutType(false));

    /// <summary>
    /// Unmatched types fall through without calling a hook.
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
