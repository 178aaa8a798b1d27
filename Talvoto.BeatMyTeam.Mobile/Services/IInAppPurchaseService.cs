/*
 * Async contract over Plugin.InAppBilling types for looking up products by id, listing existing
 * purchases, buying a product and consuming a purchase.
 */
using Plugin.InAppBilling.Abstractions;

using System.Collections.Generic;
using System.Threading.Tasks;


namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public interface IInAppPurchaseService
    {
        Task<IEnumerable<InAppBillingProduct>> GetProductsAsync(string[] productIds);

        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync();

        Task<PurchaseProductResult> PurchaseProductAsync(string productId, string payload);

        /// <summary>
        /// Takes a whole purchase object, such as one returned by GetPurchasesAsync, rather than an
        /// id, and reports the outcome as a bool.
        /// </summary>
        Task<bool> ConsumePurchaseAsync(InAppBillingPurchase purchase);
    }
}
