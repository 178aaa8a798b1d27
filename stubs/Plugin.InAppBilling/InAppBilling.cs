// Stand-in for Plugin.InAppBilling and the phone's store. It answers unpaid: a purchase goes
// through only for a product that a test's own call has marked paid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling.Abstractions;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseState { Purchased, Canceled, Pending }

    public enum PurchaseError { BillingUnavailable, UserCancelled, ItemUnavailable, GeneralError }

    public class InAppBillingProduct
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingPurchase
    {
        public string Id { get; set; }
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
        public PurchaseState State { get; set; }
    }

    public interface IInAppBillingVerifyPurchase { }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) => PurchaseError = error;
        public PurchaseError PurchaseError { get; }
    }
}

namespace Plugin.InAppBilling
{
    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; } = new InAppBillingImplementation();
    }

    /// <summary>The store: the products it sells and the purchases it holds.</summary>
    public class InAppBillingImplementation
    {
        public List<InAppBillingProduct> Products { get; } = new List<InAppBillingProduct>();
        public List<InAppBillingPurchase> Purchases { get; } = new List<InAppBillingPurchase>();
        /// <summary>Products that will be paid for; only a test's own call adds to it.</summary>
        public HashSet<string> PaidProducts { get; } = new HashSet<string>();
        public bool Reachable { get; set; } = true;
        int _orders;

        public Task<bool> ConnectAsync() => Task.FromResult(Reachable);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingProduct>> GetProductInfoAsync(ItemType itemType, params string[] productIds) =>
            Task.FromResult<IEnumerable<InAppBillingProduct>>(Products.Where(p => productIds.Contains(p.ProductId)).ToList());

        /// <summary>
        /// Both arguments are ignored, so every held purchase comes back, while the plugin returns
        /// only purchases of itemType.
        /// </summary>
        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType, IInAppBillingVerifyPurchase verifyPurchase = null) =>
            Task.FromResult<IEnumerable<InAppBillingPurchase>>(Purchases.ToList());

        /// <summary>
        /// verifyPurchase is ignored and no store dialog is shown, unlike the plugin, which runs
        /// the store's purchase flow and verifies the result when verifyPurchase is given.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload, IInAppBillingVerifyPurchase verifyPurchase = null)
        {
            if (!PaidProducts.Contains(productId))
                return Task.FromResult<InAppBillingPurchase>(null);
            var purchase = new InAppBillingPurchase
            {
                Id = $"GPA.{++_orders:D4}",
                ProductId = productId,
                PurchaseToken = Guid.NewGuid().ToString("N"),
                State = PurchaseState.Purchased
            };
            Purchases.Add(purchase);
            return Task.FromResult(purchase);
        }

        public Task<InAppBillingPurchase> ConsumePurchaseAsync(string productId, string purchaseToken)
        {
            var purchase = Purchases.FirstOrDefault(p => p.ProductId == productId && p.PurchaseToken == purchaseToken);
            Purchases.Remove(purchase);
            return Task.FromResult(purchase);
        }
    }
}
