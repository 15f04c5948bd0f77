/*
 * Wraps a Syncfusion popup layout with fixed styling, no footer, no close button, no animation,
 * and an optional header. A null title hides the header and sets its height to zero. The popup can
 * be anchored to a view, and its Closed event is forwarded to the PopupClosed action.
 */
using System;
using TorvoVik.UI.Control;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;

namespace TorvoVik.UI.Container {
  public class DXPopup : SfPopupLayout {
    public const double HeaderHt = 30;

    public Action PopupClosed { get; set; }
    public string Title { set => SetTitle(value); }
    public bool IsModal { set => StaysOpen = value; }

    public double ViewWidth {
      get => PopupView.WidthRequest;
      set => PopupView.WidthRequest = value;
    }

    public double ViewHeight {
      get => PopupView.HeightRequest;
      // The getter returns the full request, header included, so a height of 200 set with a header
      // reads back as 230.
      set => PopupView.HeightRequest = value + (PopupView.ShowHeader ? HeaderHt : 0);
    }

    public DXPopup() : this(null, null) { }
    public DXPopup(View view) : this(null, view) { }
    public DXPopup(string title, View view) {
      BackgroundColor = DXStyle.Light4;
      Padding = new Thickness(5);

      var popup = PopupView;
      popup.ShowFooter = false;
      popup.ShowCloseButton = false;
      popup.AnimationMode = AnimationMode.None;

      var style = popup.PopupStyle;
      style.CornerRadius = 4;
      style.BorderThickness = 1;
      style.BorderColor = DXStyle.Dark1;
      style.HeaderBackgroundColor = DXStyle.Light2;
      style.HeaderTextAlignment = TextAlignment.Start;
      style.HeaderFontSize = 17;
      style.HeaderTextColor = DXStyle.Dark1;
      style.HeaderFontFamily = DXLabel.GetFontFamily(DXLabel.FontType.Roboto);
      style.HeaderFontAttribute = FontAttributes.None;
      
      SetTitle(title);
      SetContent(view);
      Closed += OnClosed;
    }

    /********************************************/
    /********************************************/
    public void SetTitle(string value) {
      bool none = value == null;
      PopupView.ShowHeader = !none;
      PopupView.HeaderTitle = value;
      // Set Title before ViewHeight, because ViewHeight checks ShowHeader only when it is set.
      PopupView.HeaderHeight = none ? 0 : (int)HeaderHt;
    }

    public void SetContent(View view) {
      // A null view keeps the existing template; the template hands back the same view instance
      // each time.
      if (view != null)
        PopupView.ContentTemplate = new DataTemplate(() => view);
    }

    //--------------------------------------------
    public virtual void ShowFromView(View view) {
      // Offsets are negative halves of the view's size: a 100x40 view gives (-50, -20), which
      // pulls the popup from the view's bottom-right alignment back toward the view's center.
      double offX = view.Width / 2;
      double offY = view.Height / 2;
      ShowRelativeToView(view, RelativePosition.AlignBottomRight, -offX, -offY);
    }

    public virtual void ShowFromView(View view, double adjustX, double adjustY) {
      double offX = view.Width / 2;
      double offY = view.Height / 2;
      offX += adjustX;
      offY += adjustY;
      ShowRelativeToView(view, RelativePosition.AlignBottomRight, -offX, -offY);
    }

    public void Hide() => Dismiss();

    /********************************************/
    protected virtual void OnClosed(object sender, EventArgs args) {
      PopupClosed?.Invoke();
    }
   }
}; // namespace
