/*
 * Verifier that keeps the signed data it is given and reports every purchase as verified, so that
 * data can later become a purchase's Receipt.
 */
using System.Threading.Tasks;
using Plugin.InAppBilling;

namespace TorvoVik.Data.Billing
{
    public class DXBillingReceipt : IInAppBillingVerifyPurchase
    {
        public string Data { get; private set; }

        public Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
        {
            Data = signedData;
            return Task.FromResult(true);
        }
    }
}
