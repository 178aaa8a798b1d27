/*
 * Wraps the in-app billing plugin for listing products, listing past purchases, buying and
 * consuming. Every method follows the same pattern: connect, make one billing call, report any
 * exception to App Center Crashes, and disconnect in a finally block. Because of that finally
 * block, the disconnect also runs after early returns. Failures surface as null, false or a result
 * with Succeeded false rather than as exceptions. PurchaseProductAsync consumes non-iOS purchases
 * through ConsumePurchaseAsync, which opens its own connection.
 */
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public class InAppPurchaseService : IInAppPurchaseService
    {
        /// <summary>
        /// Returns product info for the given ids, or null when the connection fails or the plugin
        /// throws.
        /// </summary>
        public async Task<IEnumerable<InAppBillingProduct>> GetProductsAsync(string[] productIds)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    // Returning from inside try still runs the finally block, so DisconnectAsync
                    // is called even though ConnectAsync reported no connection.
                    return null;
                }
                return await billing.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
            }
            catch (InAppBillingPurchaseException pEx)
            {
                Crashes.TrackError(pEx);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return null;
        }
        /// <summary>
        /// Returns the user's in-app purchases, checked with the platform's verifier, or null when
        /// not connected or on error.
        /// </summary>
        public async Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync()
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return null;
                }
                // DependencyService.Get returns null when no platform implementation is
                // registered, and that null is passed on to the plugin.
                var verifyUtil = DependencyService.Get<IInAppBillingVerifyPurchase>();
                return await billing.GetPurchasesAsync(ItemType.InAppPurchase, verifyUtil);
            }
            catch (InAppBillingPurchaseException pEx)
            {
                Crashes.TrackError(pEx);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return null;
        }
        /// <summary>
        /// Buys one product and reports Succeeded true with the store's purchase id only when the
        /// returned purchase is in the Purchased state. A null purchase, any other state, no
        /// connection or a general exception give Succeeded false. A plugin purchase exception also
        /// carries its PurchaseError.
        /// </summary>
        public async Task<PurchaseProductResult> PurchaseProductAsync(string productId, string payload)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return new PurchaseProductResult { Succeeded = false };
                }
                var verifyUtil = DependencyService.Get<IInAppBillingVerifyPurchase>();
                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, payload, verifyUtil);
                if (purchase == null)
                {
                    return new PurchaseProductResult { Succeeded = false };
                }
                if (purchase.State == PurchaseState.Purchased)
                {
                    //Apple In-App Purchases are managed, it's not required that you must consume them.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        return new PurchaseProductResult { Succeeded = true, PurchaseId = purchase.Id };
                    }
                    // Runs while this method's connection is still open; ConsumePurchaseAsync
                    // connects and disconnects on its own, and its bool result is not checked, so
                    // Succeeded stays true even if consuming fails.
                    await ConsumePurchaseAsync(purchase);
                    return new PurchaseProductResult { Succeeded = true, PurchaseId = purchase.Id };
                }
            }
            catch (InAppBillingPurchaseException pEx)
            {
                Crashes.TrackError(pEx);
                return new PurchaseProductResult { Succeeded = false, PurchaseError = pEx.PurchaseError };
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return new PurchaseProductResult { Succeeded = false };
        }

        /// <summary>
        /// Consumes the purchase by product id and token, and returns true only when the plugin
        /// returns a consumed item.
        /// </summary>
        public async Task<bool> ConsumePurchaseAsync(InAppBillingPurchase purchase)
        {
            var billing = CrossInAppBilling.Current;
            try
            {
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    return false;
                }
                var consumedItem = await billing.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                if (consumedItem != null)
                {
                    return true;
                }
            }
            catch (InAppBillingPurchaseException pEx)
            {
                Crashes.TrackError(pEx);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
            finally
            {
                await billing.DisconnectAsync();
            }
            return false;
        }
    }

    /// <summary>
    /// Outcome of PurchaseProductAsync; PurchaseId is set only on success, and PurchaseError only
    /// when the plugin threw InAppBillingPurchaseException.
    /// </summary>
    public class PurchaseProductResult
    {
        public bool Succeeded { get; set; }
        public string PurchaseId { get; set; }
        public PurchaseError? PurchaseError { get; set; }
    }
}
