/*
 * Builds a modal popup that lists billing products as radio-button rows and buys the chosen one.
 * After construction, ShowProducts must be called: it fetches the products, fills the grid from
 * top to bottom with a logo row, one row per product, two detail text rows and a button row, then
 * shows the popup. If no product list comes back, it shows an error and invokes Cancelled instead.
 * A purchase is made as a consumable for the current user, its receipt is recorded, and a success
 * alert is given Completed. Cancel hides the popup and invokes Cancelled.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using TorvoVik.UI.Container;
using TorvoVik.UI.Layout;
using TorvoVik.Utils;
using TorvoVik.UI;
using TorvoVik.Data.Billing;
using TorvoVik.UI.Control.Button;
using TorvoVik.UI.Alert;
using TorvoVik.UI.Control;
using TorvoVik.UI.Control.Image;

namespace jalraDex
{
    public class PurchaseView : DXPopup
    {
        /// <summary>
        /// Outer horizontal padding: 24 on tablets and 15 on phones. The logo margin doubles it,
        /// giving 48 or 30.
        /// </summary>
        private static readonly double Pad = DXDevice.IsTablet ? 24 : 15;

        private readonly DXScroll scroll;
        private readonly DXGridLayout layout;
        /// <summary>
        /// Holds one radio button per product, in the order the rows were added. The selection
        /// helpers below search this list.
        /// </summary>
        private readonly List<DXRadioButton> productBtns;
        /// <summary>
        /// Assigned only in AddButtons, so it stays null until ShowProducts has loaded the
        /// products.
        /// </summary>
        private DXButton purchaseBtn;

        public Action Completed { get; set; }
        /// <summary>
        /// Invoked when loading the products fails and when Cancel is tapped. In the failure case
        /// the popup was never shown.
        /// </summary>
        public Action Cancelled { get; set; }

        /*********************************************************************
        ** Public methods
        *********************************************************************/
        public PurchaseView()
        {
            var istablet = DXDevice.IsTablet;
            IsModal = true;
            scroll = new DXScroll { Orientation = Xamarin.Forms.ScrollOrientation.Vertical, Padding = 0, BackgroundColor = DXStyle.Dark2 };
            layout = new DXGridLayout { Padding = 0, RowSpacing = istablet ? 20 : 19, ColumnSpacing = 0, BackgroundColor = DXStyle.Light4, Horizontal = Xamarin.Forms.LayoutOptions.FillAndExpand, Vertical = Xamarin.Forms.LayoutOptions.FillAndExpand };
            // The constructor only builds these containers. The popup content is set in
            // ShowProducts once every row exists.
            scroll.Content = layout;
            ViewWidth = istablet ? 500 : 440;
            ViewHeight = 450;
            productBtns = new List<DXRadioButton>();
        }

        public async Task ShowProducts()
        {
            DXSpinner.Instance.Start(true);
            var products = await PurchaseEngine.GetProducts();
            if (products != null)
            {
                // The order of these calls fixes the row order, because each Add method appends a
                // row to the grid.
                AddImage();
                foreach (var product in products)
                {
                    AddProductRow(product);
                }
                AddDetail();
                AddButtons();
                SetContent(scroll);
                Show(true);
                DXSpinner.Instance.Stop();
            }
            else
            {
                DXAlert.ShowError("purchase.title", "purchase.err.product");
                Cancelled?.Invoke();
            }
        }

        /*********************************************************************
        ** Private methods
        *********************************************************************/
        private void AddImage()
        {
            var logo = new DXImage { Margin = new Xamarin.Forms.Thickness(Pad * 2, 0), Horizontal = Xamarin.Forms.LayoutOptions.Center, WidthRequest = 530, HeightRequest = 50 };
            logo.FromResource("logo1b.png");
            // The logo is placed at row 0, so AddImage must run before any other row is added.
            layout.AddFixedRow(70);
            layout.Fill(DXStyle.Dark2);
            layout.Add(logo, 0, 0);
        }

        private void AddProductRow(DXBillingProduct product)
        {
            var istablet = DXDevice.IsTablet;
            var inner = new DXGridLayout { Padding = new Xamarin.Forms.Thickness(Pad, 0), ColumnSpacing = istablet ? 15 : 10, RowSpacing = 0, Horizontal = Xamarin.Forms.LayoutOptions.FillAndExpand, Vertical = Xamarin.Forms.LayoutOptions.FillAndExpand };
            var button = new DXRadioButton { Key = product.ProductId, OnColor = DXStyle.Positive, Margin = DXUtils.Top(-1), Horizontal = Xamarin.Forms.LayoutOptions.Center, Vertical = Xamarin.Forms.LayoutOptions.Center, TurnedOn = OnProductSelected };
            // The product with this id starts selected. If no product has it, nothing is on and
            // GetSelected returns null.
            button.IsOn = product.ProductId == "jalradex_teamseason_01";
            productBtns.Add(button);
            // Builds four columns: a fixed radio column of 30 or 25, then star columns for name,
            // price and discount in the ratio 60:20:20.
            inner.AddFixedColumn(istablet ? 30 : 25);
            inner.Add(button, 0, 0);
            var titlesize = istablet ? 20 : 17;
            var padsize = 10;
            var name = new DXLabel { Text = product.Name, TextColor = DXStyle.Dark1, FontResource = DXLabel.FontType.RobotoBold, FontSize = titlesize, HorizontalOptions = Xamarin.Forms.LayoutOptions.Start, VerticalOptions = Xamarin.Forms.LayoutOptions.Center };
            inner.AddStarColumn(60);
            inner.Add(name, 1, 0);
            var price = new DXLabel { Text = product.LocalizedPrice, TextColor = DXStyle.Dark1, FontResource = DXLabel.FontType.RobotoBold, FontSize = titlesize, HorizontalOptions = Xamarin.Forms.LayoutOptions.End, VerticalOptions = Xamarin.Forms.LayoutOptions.Center };
            inner.AddStarColumn(20);
            inner.Add(price, 2, 0);

            // The discount column is added even when no discount label goes in it, so every
            // product row keeps the same column layout.
            inner.AddStarColumn(20);
            var discount = PurchaseEngine.DiscountForProduct(product.ProductId);
            if (discount > 0)
            {
                // For example, a discount of 10 shows "10" followed by the localized
                // purchase.discount text.
                var detail = $"{discount}{DXString.Get("purchase.discount")}";
                var discountLbl = new DXLabel { Text = detail, TextColor = DXStyle.Dark1, FontResource = DXLabel.FontType.Roboto, FontSize = istablet ? 17 : 14, HorizontalOptions = Xamarin.Forms.LayoutOptions.Center, VerticalOptions = Xamarin.Forms.LayoutOptions.Center };
                inner.Add(discountLbl, 3, 0);
            }

            // Row height is the title size plus 10: 30 on tablets and 27 on phones.
            layout.AddFixedRow(titlesize + padsize);
            // RowCount - 1 targets the row that was just added. AddDetail and AddButtons use the
            // same pattern.
            layout.Add(inner, 0, layout.RowCount - 1);
        }

        private void AddDetail()
        {
            var detail1 = new DXLabel { Resource = "purchase.detail1", TextColor = DXStyle.Dark2, FontResource = DXLabel.FontType.Roboto, FontSize = 14, HAlign = Xamarin.Forms.TextAlignment.Center, LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap, Padding = new Xamarin.Forms.Thickness(Pad, 0), Horizontal = Xamarin.Forms.LayoutOptions.Center, Vertical = Xamarin.Forms.LayoutOptions.Center };
            // Auto rows grow to fit the word-wrapped text.
            layout.AddAutoRow();
            layout.Add(detail1, 0, layout.RowCount - 1);

            // The negative top margin pulls the smaller second line up toward the first.
            var detail2 = new DXLabel { Resource = "purchase.detail2", TextColor = DXStyle.Dark3, FontResource = DXLabel.FontType.Roboto, FontSize = 12, HAlign = Xamarin.Forms.TextAlignment.Center, LineBreakMode = Xamarin.Forms.LineBreakMode.WordWrap, Margin = DXUtils.Top(-5), Padding = new Xamarin.Forms.Thickness(Pad, 0), Horizontal = Xamarin.Forms.LayoutOptions.Center, Vertical = Xamarin.Forms.LayoutOptions.Center };
            layout.AddAutoRow();
            layout.Add(detail2, 0, layout.RowCount - 1);
        }

        private void AddButtons()
        {
            var btnLayout = new DXStackLayout { Padding = new Xamarin.Forms.Thickness(Pad + 5, 0, Pad, 0), Orientation = Xamarin.Forms.StackOrientation.Horizontal, Horizontal = Xamarin.Forms.LayoutOptions.Center };
            
            var cancelBtn = new DXButton { Resource = "alert.cancel", Type = DXButton.ButtonType.Neutral, ButtonWd = 75, ButtonTapped = OnCancelTapped };
            btnLayout.Add(cancelBtn);

            // Kept in a field so OnPurchaseTapped can reset this sticky button after a purchase
            // that returns nothing.
            purchaseBtn = new DXButton { Resource = "purchase.title", Type = DXButton.ButtonType.Positive, IsSticky = true, ButtonWd = 95, ButtonTapped = OnPurchaseTapped };
            btnLayout.Add(purchaseBtn);

            layout.AddFixedRow(50);
            layout.Add(btnLayout, 0, layout.RowCount - 1);
        }

        /// <summary>
        /// Returns the Key, which is a product id, of the first button that is on, or null when
        /// none is on.
        /// </summary>
        private string GetSelected()
        {
            foreach (var product in productBtns)
            {
                if (product.IsOn)
                {
                    return product.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Keys passed in come from the product ids given to the buttons in AddProductRow.
        /// </summary>
        private void Select(string key)
        {
            var btn = GetProductBtn(key);
            btn.IsOn = true;
        }

        private void DeselectAll()
        {
            foreach (var product in productBtns)
            {
                product.IsOn = false;
            }
        }

        private DXRadioButton GetProductBtn(string key)
        {
            foreach (var product in productBtns)
            {
                if (product.Key == key)
                {
                    return product;
                }
            }
            return null;
        }

        /*********************************************************************
        ** Event handlers
        *********************************************************************/
        private void OnProductSelected(string key)
        {
            DeselectAll();
            Select(key);
        }

        private async void OnPurchaseTapped()
        {
            DXSpinner.Instance.Start(true);
            var productId = GetSelected();
            // Bought as a consumable and tied to the current user's username. The spinner started
            // above keeps running while this is awaited.
            var purchase = await DXBilling.Purchase(productId, DXBilling.ProductType.Consumable, Shell.CurrentUser.Username);
            if (purchase != null)
            {
                // Record is awaited before GetCount reads the count for the same product id.
                await PurchaseEngine.Record(productId, purchase.Receipt);
                var count = Purchase.GetCount(productId);
                // A count of 1 uses purchase.success.1. Any other count, such as 3, uses
                // purchase.success.N formatted with that count.
                var successText = DXString.Get(count == 1 ? "purchase.success.1" : "purchase.success.N", count);
                DXAlert.ShowOk("purchase.success", "purchase.success.msg", successText, Completed);
            }
            else
            {
                // When no purchase comes back, the popup stays open and the purchase button is
                // reset.
                purchaseBtn.Reset(false);
            }
            // Runs after both branches, so the spinner stops whether or not the purchase
            // succeeded.
            DXSpinner.Instance.Stop();
        }

        private void OnCancelTapped()
        {
            // The popup is hidden before Cancelled runs, so the handler sees it already closed.
            Hide();
            Cancelled?.Invoke();
        }
    }
}
