/*
 * Runs a Google Play purchase described by a payment URL and turns the outcome into a script
 * string. HandlePaymentUrlAsync reads the product, type and id parameters from the URL's query and
 * buys the product through InAppPurchaseService. On success it formats a completion call for
 * diamond packs or bundles. Every other outcome, including an unlisted product type, returns a
 * call that hides the waiting modal.
 */
using System;
using System.Threading.Tasks;

namespace Talvoto.BeatMyTeam.Mobile.Services.IAP
{
    public class GooglePaymentHandler : PaymentHandler
    {
        public readonly InAppPurchaseService inAppPurchaseService = new InAppPurchaseService();

        public override async Task<string> HandlePaymentUrlAsync(string url)
        {
            var productId = GetProductIdFromUrl(url);
            var productType = GetProductTypeFromUrl(url);
            var purchaseId = GetPurchaseIdFromUrl(url);
            var diamondPackId = GetDiamondPackIdFromUrl(url);
            var userBundleId = GetUserBundleIdFromUrl(url);
            var purchaseResult = await inAppPurchaseService.PurchaseProductAsync(productId, "bmtpayload");
            if (purchaseResult.Succeeded)
            {
                switch (productType)
                {
                    case "DiamondPack":
                        // Example: purchaseId=7, diamondPackId=3 and store purchase id 'abc' give
                        // "completeGoogleDiamondPackPurchase(7,'abc','3');", with purchaseId
                        // inserted unquoted.
                        return $"completeGoogleDiamondPackPurchase({purchaseId},'{purchaseResult.PurchaseId}','{diamondPackId}');";
                    case "PrizeBundle":
                    case "PlayerUpgradeBundle":
                        return $"completeGoogleBundlePurchase({purchaseId},'{purchaseResult.PurchaseId}',{userBundleId},'{productType}');";
                }
            }
            //We call it anyway to hide waiting.
            return "$('#ModalPleaseWait').modal('hide');";
        }

        private string GetProductIdFromUrl(string url)
        {
            // Each getter parses the URL again; new Uri throws UriFormatException for a relative
            // or malformed URL, and a missing parameter comes back as null, which the interpolated
            // strings render as empty.
            var uri = new Uri(url);
            return System.Web.HttpUtility.ParseQueryString(uri.Query).Get("productId");
        }

        private string GetProductTypeFromUrl(string url)
        {
            var uri = new Uri(url);
            return System.Web.HttpUtility.ParseQueryString(uri.Query).Get("productType");
        }

        private string GetPurchaseIdFromUrl(string url)
        {
            var uri = new Uri(url);
            return System.Web.HttpUtility.ParseQueryString(uri.Query).Get("purchaseId");
        }

        private string GetDiamondPackIdFromUrl(string url)
        {
            var uri = new Uri(url);
            return System.Web.HttpUtility.ParseQueryString(uri.Query).Get("diamondPackId");
        }

        private string GetUserBundleIdFromUrl(string url)
        {
            var uri = new Uri(url);
            return System.Web.HttpUtility.ParseQueryString(uri.Query).Get("userBundleId");
        }
    }
}
