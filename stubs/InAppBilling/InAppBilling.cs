// Stand-in for Plugin.InAppBilling (the app store's billing service): it lists the products asked for without
// names or prices and answers unpaid: a purchase is refused and nothing is owned, unless a test set one up
// with RecordPurchase.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    public enum ItemType
    {
        InAppPurchase,
        Subscription
    }

    public enum PurchaseState
    {
        Purchased,
        PaymentPending
    }

    public enum PurchaseError
    {
        ServiceUnavailable,
        BillingUnavailable,
        AppStoreUnavailable,
        ItemUnavailable,
        InvalidProduct,
        ProductRequestFailed,
        PaymentNotAllowed,
        PaymentInvalid,
        UserCancelled
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message)
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string LocalizedPrice { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public string Payload { get; set; }
        public PurchaseState State { get; set; }

        internal InAppBillingPurchase Copy()
        {
            return (InAppBillingPurchase)MemberwiseClone();
        }
    }

    public interface IInAppBillingVerifyPurchase
    {
        Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null);
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType);
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken);
        Task<bool> AcknowledgePurchaseAsync(string purchaseToken);
    }

    public sealed class CrossInAppBilling : IInAppBilling
    {
        static readonly List<InAppBillingPurchase> owned = new List<InAppBillingPurchase>();

        public static IInAppBilling Current { get; } = new CrossInAppBilling();

        /// <summary>For tests only: the store will sell productId (in the given state) and lists it as owned until it
        /// is consumed; recording it again changes the state of the purchase not yet consumed.</summary>
        public static InAppBillingPurchase RecordPurchase(string productId, PurchaseState state = PurchaseState.Purchased)
        {
            lock (owned)
            {
                var purchase = owned.FirstOrDefault(p => p.ProductId == productId);
                if (purchase == null)
                {
                    purchase = new InAppBillingPurchase
                    {
                        Id = "GPA." + Guid.NewGuid().ToString("N"),
                        ProductId = productId,
                        PurchaseToken = Guid.NewGuid().ToString("N"),
                        Payload = string.Empty
                    };
                    owned.Add(purchase);
                }
                purchase.State = state;
                return purchase.Copy();
            }
        }

        public Task<bool> ConnectAsync()
        {
            return Task.FromResult(!Stubs.Host.Offline);
        }

        public Task DisconnectAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Every id asked for is listed and named by its id, even one the store would not know.
        /// </summary>
        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds)
        {
            var products = productIds.Select(id => new InAppBillingProduct
            {
                ProductId = id,
                Name = id,
                Description = string.Empty,
                LocalizedPrice = string.Empty,
                CurrencyCode = string.Empty
            });
            return Task.FromResult<IEnumerable<InAppBillingProduct>>(products.ToList());
        }

        /// <summary>
        /// Unlike the plugin, which shows the store's payment sheet, this answers at once from the
        /// recorded purchases and ignores itemType; a product not recorded throws PaymentNotAllowed
        /// instead of being charged.
        /// </summary>
        public async Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType)
        {
            lock (owned)
            {
                var purchase = owned.FirstOrDefault(p => p.ProductId == productId);
                if (purchase == null)
                    throw new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed, "The payment was refused.");
                return purchase.Copy();
            }
        }

        /// <summary>
        /// itemType is ignored, so every recorded purchase is listed, products and subscriptions
        /// alike, while the plugin asks the store for the given type only.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (owned)
                return Task.FromResult<IEnumerable<InAppBillingPurchase>>(owned.Select(p => p.Copy()).ToList());
        }

        public Task<bool> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            lock (owned)
                return Task.FromResult(owned.RemoveAll(p => p.ProductId == productId && p.PurchaseToken == purchaseToken) > 0);
        }

        /// <summary>
        /// Acknowledging changes nothing here: the result only tells whether the token belongs to a
        /// recorded purchase in the Purchased state.
        /// </summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken)
        {
            lock (owned)
                return Task.FromResult(owned.Any(p => p.PurchaseToken == purchaseToken && p.State == PurchaseState.Purchased));
        }
    }
}
