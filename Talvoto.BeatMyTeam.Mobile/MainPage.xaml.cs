/*
 * Hosts the game in a web view and ties it to the rest of the app through MVVM Light messages. The
 * constructor subscribes to load, reload and close-payment messages, then sends
 * CanInitializeMessage. Navigations to the configured payment fragment are cancelled and passed to
 * a payment handler, and the script it returns runs in the page. A successful load announces
 * GameLoadedMessage and passes on the page's hidden user id, while a failed load is retried.
 */
using GalaSoft.MvvmLight.Messaging;
using Talvoto.BeatMyTeam.Mobile.Messaging;
using Talvoto.BeatMyTeam.Mobile.Services.IAP;
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Talvoto.BeatMyTeam.Mobile
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
            webView.Navigated += WebView_Navigated;
            webView.Navigating += WebView_Navigating;
            Messenger.Default.Register<LoadGameMessage>(this, (m) =>
            {
                // Waits one second on the thread delivering the message before pointing the web
                // view at the game URL.
                Thread.Sleep(1000);
                webView.Source = m.GameUrl;
            });
            Messenger.Default.Register<ReloadGameMessage>(this, (m) =>
            {
                webView.Reload();
            });
            Messenger.Default.Register<ClosePaymentWindowMessage>(this, async (m) =>
            {
                // Pops only when a modal is open; closeShop() runs after the pop has finished.
                if(Navigation.ModalStack.Count > 0)
				{
                    await Navigation.PopModalAsync();
                    await webView.EvaluateJavaScriptAsync("closeShop();");
                }
            });

            // Sent after every registration above, so handlers that answer it can already reach
            // this page.
            Messenger.Default.Send(new CanInitializeMessage());
        }

        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Only the URL is lowercased, so the configured fragment matches only when written in
            // lower case.
            if(e?.Url != null && 
                e.Url.ToLower().Contains(App.ConfigurationSettings.BeatMyTeamService.PaymentUrlFragment))
            {
                // Cancelling keeps the web view on its current page, where the handler's returned
                // script is then evaluated.
                e.Cancel = true;

                Device.BeginInvokeOnMainThread(async () =>
                {
                    var javaScript = await PaymentHandler.GetHandler(App.ConfigurationSettings.BeatMyTeamService.ProviderType)
                                                .HandlePaymentUrlAsync(e.Url);
                    await webView.EvaluateJavaScriptAsync(javaScript);
                });
            }
        }

        private async void WebView_Navigated(object sender, WebNavigatedEventArgs e)
        {
            if (e.Result == WebNavigationResult.Success)
            {
                // Waits 1.3 seconds after a successful load before announcing it.
                await Task.Delay(1300);
                Messenger.Default.Send(new GameLoadedMessage());
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var hidden = await this.GetUserHiddenId();
                    // A null or empty result sends no user id message.
                    if (!string.IsNullOrEmpty(hidden))
                    {
                        Messenger.Default.Send(new UserIdRetrievedMessage(hidden));
                    }
                });
            }
            else
            {
                // Any non-success result reloads after two seconds, and that reload raises
                // Navigated again, so retries repeat until a load succeeds.
                await Task.Delay(2000);
                webView.Reload();
            }
        }

        private async Task<string> GetUserHiddenId()
        {
            return await webView.EvaluateJavaScriptAsync("document.getElementById('userHidden').value;");
        }
    }
}
