/*
 * A gesture-aware absolute layout with helpers for its child list and for placing children through
 * AbsoluteLayout's attached bounds and flags. Each Set*Bounds helper pairs a flag with a rectangle
 * whose proportional fields are fractions from 0 to 1 and whose other fields are device units.
 * Orientation goes through the same LayoutType dispatch to empty virtual hooks.
 */
using System.Collections.Generic;
using TorvoVik.Utils;
using Xamarin.Forms;
using AbsoluteLayout = Xamarin.Forms.AbsoluteLayout;

namespace TorvoVik.UI.Layout {
  public class DXAbsoluteLayout : MR.Gestures.AbsoluteLayout {
    public LayoutOptions Horizontal { set => HorizontalOptions = value; }
    public LayoutOptions Vertical { set => VerticalOptions = value; }
    public int Count =>Children.Count;
    //---------------------------------------------------------------
    public void Add(View view) => Children.Add(view);
    public void Insert(int index, View view) => Children.Insert(index, view);
    public void Remove(View view) => Children.Remove(view);
    public void Clear() => Children.Clear();
    /// <summary>
    /// Compares against this layout's own Bounds, which are in its parent's coordinates.
    /// </summary>
    public bool Contains(Point point) => Bounds.Contains(point);

    /// <summary>
    /// Sets only the bounds, not the flags, so a view given proportional flags earlier keeps them
    /// and its numbers are still read as fractions.
    /// </summary>
    public void SetBounds(BindableObject view, Rectangle bounds) => AbsoluteLayout.SetLayoutBounds(view, bounds);
    public void SetBounds(BindableObject view, double x, double y, double wd, double ht) =>
        SetBounds(view, new Rectangle(x, y, wd, ht));

    public void SetWidthBounds(BindableObject view, double y, double ht) {
      AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.WidthProportional);
      // Width spans the whole layout from x 0, while y and ht stay absolute.
      AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, y, 1, ht));
    }

    public void SetHeightBounds(BindableObject view, double x, double wd) {
      AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.HeightProportional);
      AbsoluteLayout.SetLayoutBounds(view, new Rectangle(x, 0, wd, 1));
    }

    public void SetSizeBounds(BindableObject view, double wd, double ht) {
      AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
      // With all flags, every field is proportional: 0.5, 0.5 centers the view, and a wd of 0.8
      // gives 80% of the layout's width.
      AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0.5, 0.5, wd, ht));
    }

    public void SetFullBounds(BindableObject view) {
      AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.SizeProportional);
      // Proportional size 1 by 1 at the origin fills the layout.
      AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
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
    //---------------------------------------------------------------
    public virtual void Rotate() {
    }

    public virtual void UpdateLayout() => UpdateLayout(DXDevice.GetLayoutType(false));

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
