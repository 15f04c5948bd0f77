// Stand-in for Syncfusion.XForms.PopupLayout (SfPopupLayout): a popup whose header, content and footer come from its templates, shown over the page through Stubs.Host.Popups while open.
using System;
using Stubs;
using Xamarin.Forms;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AnimationMode
    {
        None = 0
    }

    public enum RelativePosition
    {
        AlignBottomRight = 0
    }

    public class PopupStyle
    {
        /// <summary>
        /// CornerRadius is only stored, so the box keeps square corners, unlike Syncfusion's popup,
        /// which rounds them.
        /// </summary>
        public double CornerRadius { get; set; }
        public double BorderThickness { get; set; }
        public Color BorderColor { get; set; } = Color.Gray;
        public Color HeaderBackgroundColor { get; set; } = Color.White;
        public TextAlignment HeaderTextAlignment { get; set; }
        public double HeaderFontSize { get; set; } = 17;
        public Color HeaderTextColor { get; set; } = Color.Black;
        public string HeaderFontFamily { get; set; }
        public FontAttributes HeaderFontAttribute { get; set; }
    }

    /// <summary>The popup box: header, content and footer stacked, rebuilt from the templates each time it opens.</summary>
    public class PopupView : ContentView
    {
        public bool ShowHeader { get; set; } = true;
        public bool ShowFooter { get; set; } = true;
        /// <summary>
        /// This is only stored, so no close button is drawn, whereas Syncfusion puts one in the
        /// header when it is set.
        /// </summary>
        public bool ShowCloseButton { get; set; }
        public AnimationMode AnimationMode { get; set; }
        public PopupStyle PopupStyle { get; } = new PopupStyle();
        public DataTemplate HeaderTemplate { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public DataTemplate FooterTemplate { get; set; }
        public string HeaderTitle { get; set; }
        public int HeaderHeight { get; set; } = 50;

        internal void Build()
        {
            var style = PopupStyle;
            var stack = new StackLayout { Spacing = 0 };
            if (ShowHeader)
            {
                var header = SfViews.Create(HeaderTemplate, null, this, false) ?? new Label
                {
                    Text = HeaderTitle,
                    HeightRequest = HeaderHeight,
                    Padding = new Thickness(10, 0),
                    BackgroundColor = style.HeaderBackgroundColor,
                    TextColor = style.HeaderTextColor,
                    FontSize = style.HeaderFontSize,
                    FontFamily = style.HeaderFontFamily,
                    FontAttributes = style.HeaderFontAttribute,
                    HorizontalTextAlignment = style.HeaderTextAlignment,
                    VerticalTextAlignment = TextAlignment.Center
                };
                stack.Children.Add(header);
            }
            var content = SfViews.Create(ContentTemplate, null, this, false);
            if (content != null)
            {
                content.VerticalOptions = LayoutOptions.FillAndExpand;
                stack.Children.Add(content);
            }
            if (ShowFooter)
            {
                // Without a FooterTemplate no footer is shown here, while Syncfusion shows its own
                // footer with buttons when ShowFooter is set.
                var footer = SfViews.Create(FooterTemplate, null, this, false);
                if (footer != null)
                {
                    stack.Children.Add(footer);
                }
            }
            Padding = style.BorderThickness;
            BackgroundColor = style.BorderThickness > 0 ? style.BorderColor : Color.Default;
            Content = stack;
        }
    }

    public class SfPopupLayout : ContentView
    {
        public SfPopupLayout()
        {
            DescendantAdded += (sender, args) =>
            {
                if (IsOpen)
                {
                    Enable(args.Element);
                }
            };
        }

        public PopupView PopupView { get; set; } = new PopupView();

        /// <summary>Taps outside do not close it (the touch screen's "tap outside" dismisses an open popup that is not StaysOpen).</summary>
        public bool StaysOpen { get; set; }

        public bool IsOpen { get; private set; }

        public event EventHandler Closed;

        /// <summary>Opens centred in the display.</summary>
        public void Show(bool atTouchPoint = false)
        {
            var size = Open();
            var display = Display();
            Place((display.Width - size.Width) / 2, (display.Height - size.Height) / 2, size);
        }

        /// <summary>Opens below the view with the right edges lined up, moved by x and y.</summary>
        public void ShowRelativeToView(View view, RelativePosition position, double x = -1, double y = -1)
        {
            var size = Open();
            var at = Position(view);
            Place(at.X + view.Width - size.Width + x, at.Y + view.Height + y, size);
        }

        public void Dismiss()
        {
            if (!IsOpen)
            {
                return;
            }
            IsOpen = false;
            Host.Popups.Remove(this);
            Closed?.Invoke(this, EventArgs.Empty);
        }

        Size Open()
        {
            PopupView.Build();
            Content = PopupView;
            if (!IsOpen)
            {
                IsOpen = true;
                Host.Popups.Add(this);
            }
            Enable(this);
            var display = Display();
            double width = PopupView.WidthRequest;
            double height = PopupView.HeightRequest;
            if (width < 0 || height < 0)
            {
                var request = PopupView.Measure(width < 0 ? display.Width : width, height < 0 ? display.Height : height).Request;
                width = width < 0 ? request.Width : width;
                height = height < 0 ? request.Height : height;
            }
            return new Size(Math.Min(width + Padding.HorizontalThickness, display.Width), Math.Min(height + Padding.VerticalThickness, display.Height));
        }

        void Place(double x, double y, Size size)
        {
            var display = Display();
            x = Math.Max(0, Math.Min(x, display.Width - size.Width));
            y = Math.Max(0, Math.Min(y, display.Height - size.Height));
            Layout(new Rectangle(x, y, size.Width, size.Height));
        }

        static Size Display()
        {
            var page = Application.Current?.MainPage;
            // With no laid-out main page, the display counts as 400 by 800, whereas Syncfusion
            // sizes and places the popup on the device screen.
            return page != null && page.Width > 0 && page.Height > 0 ? new Size(page.Width, page.Height) : new Size(400, 800);
        }

        /// <summary>Where the view sits on the display.</summary>
        static Point Position(VisualElement view)
        {
            double x = 0, y = 0;
            for (Element e = view; e is VisualElement v; e = e.Parent)
            {
                x += v.X + v.TranslationX;
                y += v.Y + v.TranslationY;
                if (e.Parent is ScrollView scroll)
                {
                    x -= scroll.ScrollX;
                    y -= scroll.ScrollY;
                }
            }
            return new Point(x, y);
        }

        /// <summary>Plays the platform's part for the popup, which is not in the page: its elements render and lay out.</summary>
        static void Enable(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                Enable(child);
            }
        }
    }
}
