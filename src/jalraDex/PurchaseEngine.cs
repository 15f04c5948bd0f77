/*
 * Keeps account of a user's team-season credits, which come from a one-time free trial and from
 * purchases held on the current user. Allocate takes the trial first and then one unit from the
 * first purchase with units left. Deallocate returns a unit while the season is not yet consumed.
 * Record and HandlePending save newly bought products, and the totals are sums over all purchases.
 * Every change goes through User.UpdateTrial or User.UpdatePurchase.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TorvoVik.Data;
using TorvoVik.Data.Billing;
using TorvoVik.Utils;

namespace jalraDex
{
    public static class PurchaseEngine
    {
        private static readonly System.TimeSpan TrialDuration = System.TimeSpan.FromDays(14);

        private static readonly string[] ProductIds =
        {
            Purchase.TeamSeasons1Id,
            Purchase.TeamSeasons5Id,
            Purchase.TeamSeasons10Id,
            Purchase.TeamSeasons20Id
        };

        /// <summary>
        /// Read on every use, so the engine always works on whoever Shell.CurrentUser is at that
        /// moment.
        /// </summary>
        private static User User => Shell.CurrentUser;
        private static IList<Purchase> Purchases => User.Purchases;

        public static int DiscountForProduct(string productId)
        {
            switch (productId)
            {
                case Purchase.TeamSeasons1Id: return 0;
                case Purchase.TeamSeasons5Id: return 10;
                case Purchase.TeamSeasons10Id: return 25;
                case Purchase.TeamSeasons20Id: return 50;
                // Any id other than the four team-season products gives 0.
                default: return 0;
            }
        }

        public static async Task<List<DXBillingProduct>> GetProducts()
        {
            return await DXBilling.GetProducts(ProductIds, DXBilling.ProductType.Consumable);
        }

        public static async Task<string> Allocate()
        {
            // Check for trial
            if (!IsTrialUsed())
            {
                await User.UpdateTrial();
                return Purchase.FreeTrialId;
            }

            // Next for paid purchases
            if (HasPurchased())
            {
                // Purchases are used in list order. For example, with purchases of (5, 5 used) and
                // (10, 3 used), the second becomes 4 used and its UniqueId is returned.
                foreach (Purchase purchase in Purchases)
                {
                    if (purchase.Remaining > 0)
                    {
                        purchase.Used++;
                        await User.UpdatePurchase(purchase);
                        return purchase.UniqueId;
                    }
                }
            }
            
            // Nothing available
            return null;
        }

        public static async Task Deallocate(Season season)
        {
            // If it hasn't been consumed (run) it's OK to give back, to the purchase it was allocated from.
            if (!season.IsConsumed)
            {
                foreach (Purchase purchase in Purchases)
                {
                    // Matches the purchase by the UniqueId saved on the season. The Used > 0 check
                    // stops the count from going below zero.
                    if (purchase.UniqueId == season.PurchaseId && purchase.Used > 0)
                    {
                        purchase.Used--;
                        await User.UpdatePurchase(purchase);
                        break;
                    }
                }
            }
        }

        public static async Task Record(string productId, string receipt)
        {
            // Save purchase to user
            int count = Purchase.GetCount(productId);
            Purchase purchase = new Purchase { ProductId = productId, Receipt = receipt, Count = count, Used = 0 };
            await User.UpdatePurchase(purchase);
        }

        public static bool HasPurchased()
        {
            return Purchases.Count > 0;
        }

        public static int GetPurchased()
        {
            int count = 0;
            foreach (Purchase purchase in Purchases)
            {
                count += purchase.Count;
            }
            return count;
        }

        public static int GetUsed()
        {
            int count = 0;
            foreach (Purchase purchase in Purchases)
            {
                count += purchase.Used;
            }
            return count;
        }

        public static int GetRemaining()
        {
            int purchased = GetPurchased();
            int used = GetUsed();
            // For example, purchases of 5 and 10 units with 2 and 10 used give 15 - 12 = 3.
            int remaining = purchased - used;
            return remaining;
        }

        public static bool HasAvailable()
        {
            return GetRemaining() > 0;
        }
        
        public static async Task HandlePending()
        {
            // Check Google for any pending purchases
            if (DXData.HasConnection())
            {
                // At most one pending purchase is handled per call, and nothing is done when there
                // is no connection.
                DXBillingPurchase pending = DXBilling.GetPending();
                if (pending != null)
                {
                    // Attempt to consume the purchase...  
                    DXBillingPurchase result = await DXBilling.CompletePurchase(pending, DXBilling.ProductType.Consumable);
                    // A null result means the purchase was not completed, so nothing is recorded.
                    if (result != null)
                    {
                        // Success!  Save it
                        await Record(result.ProductId, result.Receipt);
                    }
                }
            }
        }

        public static bool IsTrialUsed()
        {
            return User.TrialStarted != null;
        }

        public static bool IsTrialPeriod()
        {
            // The && short-circuits, so TrialStarted.Value is read only when it is set. The trial
            // counts as active for 14 days from its start.
            return IsTrialUsed() && (System.DateTimeOffset.Now < User.TrialStarted.Value + TrialDuration);
        }
    }
}
