/*
 * Plain copy of a store product's id, name, description, localized price and currency code, filled
 * either by setting the properties or from the billing plugin's product.
 */
using Plugin.InAppBilling;

namespace TorvoVik.Data.Billing
{
    public class DXBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }

        public DXBillingProduct()
        {
        }

        public DXBillingProduct(InAppBillingProduct product)
        {
            ProductId = product.ProductId;
            Name = product.Name;
            Description = product.Description;
            LocalizedPrice = product.LocalizedPrice;
            CurrencyCode = product.CurrencyCode;
        }
    }
}
