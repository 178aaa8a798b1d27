/*
 * Shows the given URL in its own web view. When a navigation URL contains the callback marker, it
 * cancels that load and sends ClosePaymentWindowMessage, which MainPage handles by popping this
 * modal and calling closeShop().
 */
using GalaSoft.MvvmLight.Messaging;
using Talvoto.BeatMyTeam.Mobile.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Talvoto.BeatMyTeam.Mobile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentProcessPage : ContentPage
    {
        public string Url { get; }
        public PaymentProcessPage(string url)
        {
            InitializeComponent();
            this.Url = url;
            webView.Source = url;
        }

        void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            if(e != null && 
                e.Url != null &&
                e.Url.ToLower().Contains("bkashpaymentcallback"))
            {
                e.Cancel = true;
                Messenger.Default.Send(new ClosePaymentWindowMessage());
            }
        }
    }
}
