/*
 * Wraps the in-app billing plugin to load products, buy them and finish purchases whose payment
 * was still pending. Each public call connects to the store through Connect, does its work inside
 * a try block and disconnects in finally, so a store connection never outlives a single call.
 * Failures are reported rather than thrown: HandleError and HandleException show an alert and send
 * a debug email, and the public method returns null. On Android a pending payment is cached under
 * the pending key. GetPending reads it back, and CompletePurchase acknowledges it once the store
 * reports it as purchased, then deletes the cache entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using TorvoVik.Utils;
using TorvoVik.UI.Alert;
using TorvoVik.Data.Email;

namespace TorvoVik.Data.Billing;

public static class DXBilling
{
    // ERROR CODES /////////////////////////////////////////////////////////////
    
    private enum ErrorCode
    {
        /// <summary>
        /// The numbers of these codes are never shown or sent. HandleError only turns each code
        /// into a message key and reports an ErrorUnknown value as the code instead.
        /// </summary>
        Network = 100,
        Connection = 101,
        Product = 102,
        Purchase = 103,
        Pending = 104
    }

    private enum ErrorUnknown
    {
        /// <summary>
        /// The value of one of these members is the number passed to the alert and to the debug
        /// email. NA marks an error whose message key is known.
        /// </summary>
        NA = 200,
        Error = 201,
        /// <summary>
        /// ExceptionGeneral is used for a purchase exception whose PurchaseError has no mapping,
        /// and ExceptionOther for any other exception type.
        /// </summary>
        ExceptionGeneral = 202,
        ExceptionOther = 203
    }
    
    // PRODUCT TYPES ///////////////////////////////////////////////////////////
    
    public enum ProductType
    {
        /// <summary>
        /// Only Subscription maps to the store's subscription item type. Consumable and
        /// NonConsumable both become in-app purchases and differ only in whether Purchase consumes
        /// or acknowledges them on Android.
        /// </summary>
        Consumable,
        NonConsumable,
        Subscription
    }

    // BILLING /////////////////////////////////////////////////////////////////
    
    private const string PendingKey = "pending";
    public const int Success = 0;
    
    /// <summary>
    /// Returns a connected store, or null after the error has been reported, so callers must check
    /// for null before use. The network check comes first, so an offline device gets the network
    /// message rather than a connection failure. The username is only used in the error report.
    /// </summary>
    private static async Task<IInAppBilling> Connect(string username = null)
    {
        if (!DXData.HasConnection())
        {
            HandleError(ErrorCode.Network, username);
            return null;
        }
        
        var store = CrossInAppBilling.Current;
        if (!await store.ConnectAsync())
        {
            HandleError(ErrorCode.Connection, username);
            return null;
        }

        return store;
    }

    // GET PRODUCT /////////////////////////////////////////////////////////////

    public static async Task<List<DXBillingProduct>> GetProducts(string[] productIds, ProductType type)
    {
        var result = new List<DXBillingProduct>();
        // Declared outside the try so that finally can disconnect whatever connection was opened,
        // including when an exception is thrown after connecting.
        IInAppBilling store = null;
        try
        {
            store = await Connect();
            // The store is still null here, so finally skips the disconnect.
            if (store is null) return null;
            var itemType = GetItemType(type);
            var products = await store.GetProductInfoAsync(itemType, productIds);
            if (products is null)
            {
                HandleError(ErrorCode.Product);
                return null;
            }
            foreach (var product in products)
            {
                result.Add(new DXBillingProduct(product));
            }
            // An empty product list is reported the same way as a null reply, so callers get
            // either at least one product or null.
            if (result.Count == 0)
            {
                HandleError(ErrorCode.Product);
                return null;
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
            return null;
        }
        finally
        {
            // Runs on every exit path, including the early returns inside try, so the store is
            // disconnected after each call that connected.
            if (store is not null) await store.DisconnectAsync();
        }
        return result;
    }

    // MAKE PURCHASE ///////////////////////////////////////////////////////////

    public static async Task<DXBillingPurchase> Purchase(string productId, ProductType type, string username = null)
    {
        // Only Android gets the pending-payment check and the consume or acknowledge step below.
        var android = DXDevice.IsAndroid;
        IInAppBilling store = null;
        DXBillingPurchase result = null;
        try
        {
            store = await Connect();
            if (store is not null)
            {
                var itemType = GetItemType(type);
                var purchase = await store.PurchaseAsync(productId, itemType);
                // A reply for a different product id is treated as a failed purchase and is not
                // returned.
                if (purchase is null || purchase.ProductId != productId)
                {
                    HandleError(ErrorCode.Purchase, username);
                    return null;
                }
                if (android)
                {
                    // The pending purchase is cached so it can be finished later through
                    // GetPending and CompletePurchase. The caller gets null and the user sees the
                    // pending message.
                    if (purchase.State == PurchaseState.PaymentPending)
                    {
                        DXData.WriteCache(PendingKey, purchase);
                        HandleError(ErrorCode.Pending, username);
                        return null;
                    }
                    // Consumables are consumed with their product id and token, and other types
                    // are only acknowledged. The results of these calls are not checked, so the
                    // purchase is returned either way.
                    if (type == ProductType.Consumable)
                    {
                        await store.ConsumePurchaseAsync(productId, purchase.PurchaseToken);
                    }
                    else
                    {
                        await store.AcknowledgePurchaseAsync(purchase.PurchaseToken);
                    }
                }
                // On other platforms the store's purchase is wrapped as returned, with no further
                // store call.
                result = new DXBillingPurchase(purchase);
            }
        }
        catch (Exception ex)
        {
            // The exception is reported and result stays null, so the caller sees null.
            HandleException(ex, username);
        }
        finally
        {
            if (store is not null) await store.DisconnectAsync();
        }
        return result;
    }

    // COMPLETE PURCHASE ///////////////////////////////////////////////////////

    public static DXBillingPurchase GetPending()
    {
        // Reads only the local cache and makes no store call. Null means no pending payment was
        // stored, or CompletePurchase has already removed it.
        var pending = DXData.ReadCache<InAppBillingPurchase>(PendingKey);
        if (pending is not null)
        {
            return new DXBillingPurchase(pending);
        }
        return null;
    }

    /// <summary>
    /// Looks for the store purchase whose Id equals the pending purchase's PurchaseId. It returns
    /// that purchase only when its state is Purchased and the acknowledge call succeeds, and then
    /// removes the cache entry so GetPending returns null. A purchase that is still pending shows
    /// the pending message again; that case, any other state and no match all return null and leave
    /// the cache as it is.
    /// </summary>
    public static async Task<DXBillingPurchase> CompletePurchase(DXBillingPurchase pending,
                                                                 ProductType type)
    {
        DXBillingPurchase result = null;
        IInAppBilling store = null;
        try
        {
            store = await Connect();
            if (store is not null)
            {
                var purchases = await store.GetPurchasesAsync(GetItemType(type));
                foreach (var purchase in purchases)
                {
                    if (purchase.Id == pending.PurchaseId)
                    {
                        switch (purchase.State)
                        {
                            case PurchaseState.Purchased:
                                if (await store.AcknowledgePurchaseAsync(purchase.PurchaseToken))
                                {
                                    result = new DXBillingPurchase(purchase);
                                    // Deleted only after a successful acknowledge, so a failed
                                    // attempt can be repeated with the same cached purchase.
                                    DXData.DeleteCache(PendingKey);
                                }
                                break;
                            case PurchaseState.PaymentPending:
                                HandleError(ErrorCode.Pending);
                                break;
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            HandleException(ex);
        }
        finally
        {
            if (store is not null) await store.DisconnectAsync();
        }
        return result;
    }
    
    // UTILITY /////////////////////////////////////////////////////////////////
    
    private static ItemType GetItemType(ProductType type)
    {
        // Example: ProductType.Consumable and ProductType.NonConsumable both give
        // ItemType.InAppPurchase.
        return type == ProductType.Subscription ? ItemType.Subscription : ItemType.InAppPurchase;
    }
    
    /// <summary>
    /// Being async void, it lets the caller continue at once. The alert is shown before the first
    /// await, while the debug email is sent afterwards without the caller waiting for it.
    /// </summary>
    private static async void HandleError(ErrorCode code, string username = null)
    {
        // Pending reuses the cache key text as its message id. For example, ErrorCode.Product
        // gives the key billing.err.product, whose localized text also goes into the email.
        var msgId = code switch
        {
            ErrorCode.Network => "network",
            ErrorCode.Connection => "connect",
            ErrorCode.Product => "product",
            ErrorCode.Purchase => "purchase",
            ErrorCode.Pending => PendingKey,
            _ => "unknown"
        };
        // Every ErrorCode member has its own id, so these codes report NA (200). Error (201)
        // applies only to a value outside the named members.
        var error = msgId != "unknown" ? ErrorUnknown.NA : ErrorUnknown.Error;
        var descId = "billing.err." + msgId;
        DXAlert.ShowErrorCode("billing.err", descId, (int) error);
        
        await DXEmailDebug.Send(new DXEmailDebugConfig
        {
            Username = username ?? string.Empty,
            Type = "Billing Error",
            Code = (int) error,
            Message = msgId,
            Description = DXString.Get(descId)
        });
    }
    
    /// <summary>
    /// Maps purchase exceptions to a message id by PurchaseError; for example, UserCancelled gives
    /// billing.err.cancel with code NA (200). A purchase error with no mapping gives
    /// billing.err.unknown with ExceptionGeneral (202), and any other exception gives
    /// billing.err.unknown with ExceptionOther (203). Unlike HandleError, it adds the stack trace
    /// to the debug email.
    /// </summary>
    private static async void HandleException(Exception ex, string username = null)
    {
        var msgId = "unknown";
        var error = ErrorUnknown.NA;
        if (ex is InAppBillingPurchaseException purchaseEx)
        {
            msgId = purchaseEx.PurchaseError switch
            {
                PurchaseError.ServiceUnavailable => "network",
                PurchaseError.BillingUnavailable
                          or PurchaseError.AppStoreUnavailable => "available",
                PurchaseError.ItemUnavailable
                          or PurchaseError.InvalidProduct
                          or PurchaseError.ProductRequestFailed => "product",
                PurchaseError.PaymentNotAllowed
                          or PurchaseError.PaymentInvalid => "payment",
                PurchaseError.UserCancelled => "cancel",
                _ => "unknown"
            };
            if (msgId == "unknown") error = ErrorUnknown.ExceptionGeneral;
        }
        else
        {
            error = ErrorUnknown.ExceptionOther;
        }
        var descId = "billing.err." + msgId;
        DXAlert.ShowErrorCode("billing.err", descId, (int) error);
        
        await DXEmailDebug.Send(new DXEmailDebugConfig
        {
            Username = username ?? string.Empty,
            Type = "Billing Exception",
            Code = (int) error,
            Message = msgId,
            Description = DXString.Get(descId),
            StackTrace = ex.StackTrace
        });
    }
}
