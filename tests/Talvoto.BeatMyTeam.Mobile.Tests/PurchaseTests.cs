using System.Linq;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Messaging;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using Talvoto.BeatMyTeam.Mobile.Messaging;
using Talvoto.BeatMyTeam.Mobile.Services;
using Xamarin.Forms;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class PurchaseTests : PhoneTest
    {
        readonly InAppBillingImplementation _store = CrossInAppBilling.Current;

        public PurchaseTests()
        {
            _store.Products.Clear();
            _store.Purchases.Clear();
            _store.PaidProducts.Clear();
            _store.Reachable = true;
        }

        /// <summary>
        /// The pattern is anchored to the whole line; callers pass literal scripts through
        /// Regex.Escape.
        /// </summary>
        bool Scripted(string pattern) => Printout().Any(l => Regex.IsMatch(l, "^script: " + pattern + "$"));

        [Fact]
        public void UnpaidGooglePlayPurchaseHidesTheWaitDialog()
        {
            LaunchGuestGame();
            var game = Phone.TopWebView.Url;
            // The path contains the "/payment/" fragment, so the app handles it as a purchase. The
            // game must stay the top page.
            Phone.Navigate(Server + "/payment/google?productId=diamonds_100&productType=DiamondPack&purchaseId=7&diamondPackId=3");
            // diamonds_100 is not in PaidProducts, so the store returns no purchase and the app
            // must hide the wait dialog.
            Assert.True(Phone.WaitUntil(() => Scripted(Regex.Escape("$('#ModalPleaseWait').modal('hide');"))));
            Assert.Equal(game, Phone.TopWebView.Url);
        }

        [Fact]
        public void PaidGooglePlayPurchaseCompletesInTheGameAndIsConsumed()
        {
            _store.PaidProducts.Add("diamonds_100");
            _store.PaidProducts.Add("bundle_5");
            LaunchGuestGame();
            Phone.Navigate(Server + "/payment/google?productId=diamonds_100&productType=DiamondPack&purchaseId=7&diamondPackId=3");
            // The order id matches the store's "GPA.0001" form. purchaseId 7 and diamondPackId 3
            // come from the query, with the pack id quoted.
            Assert.True(Phone.WaitUntil(() => Scripted(@"completeGoogleDiamondPackPurchase\(7,'GPA\.\d+','3'\);")));
            Phone.Navigate(Server + "/payment/google?productId=bundle_5&productType=PlayerUpgradeBundle&purchaseId=8&userBundleId=5");
            // For a bundle, userBundleId 5 goes in unquoted and productType is passed through as
            // text.
            Assert.True(Phone.WaitUntil(() => Scripted(@"completeGoogleBundlePurchase\(8,'GPA\.\d+',5,'PlayerUpgradeBundle'\);")));
            // Both purchases were consumed, which removes them from the store.
            Assert.Empty(_store.Purchases);
        }

        [Fact]
        public void BKashPaymentOpensAModalThatItsCallbackCloses()
        {
            // The switch must come before launch. Dispose sets GooglePlay back.
            App.ConfigurationSettings.BeatMyTeamService.ProviderType = "bKash";
            LaunchGuestGame();
            var payment = Server + "/payment/bkash?amount=100";
            Phone.Navigate(payment);
            // With bKash, the payment URL opens in a PaymentProcessPage pushed as the only modal,
            // and its web view becomes the top one.
            Assert.True(Phone.WaitUntil(() => Application.Current.MainPage.Navigation.ModalStack.SingleOrDefault() is PaymentProcessPage && Phone.TopWebView.Url == payment));
            // The callback URL must close the modal and run closeShop() in the game.
            Phone.Navigate(Server + "/bkashpaymentcallback?status=success");
            Assert.True(Phone.WaitUntil(() => Application.Current.MainPage.Navigation.ModalStack.Count == 0 && Scripted(Regex.Escape("closeShop();"))));
            // A second ClosePaymentWindowMessage after the modal has closed must not run
            // closeShop() again. The one-second sleep gives a second script time to show before
            // exactly one is required.
            Phone.OnUi(() => Messenger.Default.Send(new ClosePaymentWindowMessage()));
            System.Threading.Thread.Sleep(1000);
            Assert.Single(Printout(), l => l == "script: closeShop();");
        }

        [Fact]
        public void StoreCallsAnswerFromTheStoreAndFailWhenItCannotConnect()
        {
            Launch();
            var service = new InAppPurchaseService();
            _store.Products.Add(new InAppBillingProduct { ProductId = "diamonds_100" });
            var purchase = new InAppBillingPurchase { Id = "GPA.1", ProductId = "diamonds_100", PurchaseToken = "t", State = PurchaseState.Purchased };
            _store.Purchases.Add(purchase);
            // "other" is not sold by the store, so only diamonds_100 comes back.
            Assert.Equal("diamonds_100", service.GetProductsAsync(new[] { "diamonds_100", "other" }).Result.Single().ProductId);
            Assert.Same(purchase, service.GetPurchasesAsync().Result.Single());
            Assert.True(service.ConsumePurchaseAsync(purchase).Result);
            Assert.Empty(_store.Purchases);
            // The purchase is already gone, so the store finds nothing and consuming reports
            // false.
            Assert.False(service.ConsumePurchaseAsync(purchase).Result);
            // With the store unreachable, ConnectAsync fails and every call gives its failure
            // value: null for the lists and false for consuming.
            _store.Reachable = false;
            Assert.Null(service.GetProductsAsync(new[] { "diamonds_100" }).Result);
            Assert.Null(service.GetPurchasesAsync().Result);
            Assert.False(service.ConsumePurchaseAsync(purchase).Result);
        }
    }
}
