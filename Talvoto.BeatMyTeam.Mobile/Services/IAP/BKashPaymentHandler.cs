/*
 * Handles a bKash payment by pushing a modal PaymentProcessPage for the payment URL onto the
 * current main page's navigation, then returns an empty string.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Talvoto.BeatMyTeam.Mobile.Services.IAP
{
    public class BKashPaymentHandler : PaymentHandler
    {
        public override async Task<string> HandlePaymentUrlAsync(string url)
        {
            var paymentProcessPage = new PaymentProcessPage(url);
            await Application.Current.MainPage.Navigation.PushModalAsync(paymentProcessPage);
            return string.Empty;
        }
    }
}
