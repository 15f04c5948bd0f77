/*
 * Read-only record of one purchase for the current platform, holding the purchase's ids, token and
 * payload and the receipt data captured by DXBillingReceipt.
 */
using Plugin.InAppBilling;
using TorvoVik.Utils;

namespace TorvoVik.Data.Billing
{
    public class DXBillingPurchase
    {
        public string Platform { get; private set; }
        public string ProductId { get; private set; }
        public string PurchaseId { get; private set; }
        public string Token { get; private set; }
        public string Payload { get; private set; }
        public string Receipt { get; private set; }

        public DXBillingPurchase(InAppBillingPurchase purchase, DXBillingReceipt receipt = null)
        {
            // Platform is set even when purchase is null; in that case only Platform and possibly
            // Receipt have values.
            Platform = DXDevice.IsIOS ? "ios" : "android";
            if (purchase != null)
            {
                ProductId = purchase.ProductId;
                PurchaseId = purchase.Id;
                Token = purchase.PurchaseToken;
                Payload = purchase.Payload;
            }
            Receipt = receipt?.Data;
        }
    }
}
