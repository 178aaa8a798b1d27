// Stand-in for Xamarin.Forms' Android platform: Forms.Init, FormsAppCompatActivity, the
// platform services (UI thread, timers, ticker), the system resources and a web view that
// fetches its pages with HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new PlatformServices(Android.Phone.Current.Ui);
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(Device.PlatformServices.CreateTicker());
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        internal Application FormsApplication { get; private set; }

        /// <summary>
        /// Only web views already on the main page or on a pushed modal get a renderer here;
        /// Xamarin.Forms renders every view, including ones added later.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            FormsApplication = application;
            WebViewRenderer.AttachAll(application.MainPage);
            application.ModalPushed += (s, e) => WebViewRenderer.AttachAll(e.Modal);
        }
    }

    /// <summary>The phone's UI thread: posted actions and awaited continuations run here in order.</summary>
    public sealed class UiThread : SynchronizationContext
    {
        readonly System.Collections.Concurrent.BlockingCollection<Action> _queue = new System.Collections.Concurrent.BlockingCollection<Action>();
        public Thread Thread { get; }

        public UiThread()
        {
            Thread = new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var action in _queue.GetConsumingEnumerable())
                {
                    if (_queue.IsAddingCompleted)
                        break;
                    try { action(); }
                    catch (Exception e) { global::Android.Phone.Current.Log($"app error: {e}"); }
                }
            }) { IsBackground = true, Name = "ui" };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            try { _queue.Add(() => d(state)); }
            catch (InvalidOperationException) { } // the phone is off
        }

        /// <summary>Switches the phone off: what is running ends, what is waiting never runs.</summary>
        public void Stop()
        {
            _queue.CompleteAdding();
            Thread.Join();
        }
    }

    class PlatformServices : IPlatformServices
    {
        readonly UiThread _ui;
        public PlatformServices(UiThread ui) => _ui = ui;

        public bool IsInvokeRequired => Thread.CurrentThread != _ui.Thread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always Light here; Xamarin.Forms reports the device's theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(_ => action(), null);
        public Ticker CreateTicker() => new PhoneTicker(_ui);
        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => GetMD5Hash(input);
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLower();
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
            size switch { NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20, _ => 14 };
        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => WebViewRenderer.Http.GetStreamAsync(uri, cancellationToken);
        /// <summary>
        /// Throws here; Xamarin.Forms on Android hands back the app's isolated storage.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// Only logs here; Xamarin.Forms on Android opens the URI in another app, such as the
        /// browser.
        /// </summary>
        public void OpenUriAction(Uri uri) => global::Android.Phone.Current.Log($"open {uri}");
        public void QuitApplication() => global::Android.Phone.Current.Log("quit");
        /// <summary>
        /// Always a zero size here; Xamarin.Forms measures the native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(0, 0));

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _ui.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
            global::Android.Phone.Current.Timers.Add(timer);
        }
    }

    class PhoneTicker : Ticker
    {
        readonly UiThread _ui;
        Timer _timer;
        public PhoneTicker(UiThread ui) => _ui = ui;

        protected override void EnableTimer() =>
            _timer = new Timer(_ => _ui.Post(__ => SendSignals(), null), null, 16, 16);

        protected override void DisableTimer() => _timer?.Dispose();
    }

    class SystemResourcesProvider : ISystemResourcesProvider
    {
        /// <summary>
        /// An empty dictionary here; Xamarin.Forms' Android provider fills it with the
        /// Device.Styles text styles.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>
    /// A web view that fetches each page with HttpClient: Navigating first (a cancel stops there),
    /// then Navigated with Success on a 2xx answer, Failure on any other or with the network off.
    /// </summary>
    public class WebViewRenderer
    {
        internal static readonly HttpClient Http = new HttpClient();
        internal static readonly Dictionary<WebView, WebViewRenderer> Attached = new Dictionary<WebView, WebViewRenderer>();
        readonly WebView _view;
        string _html;

        public string Url { get; private set; }

        WebViewRenderer(WebView view)
        {
            _view = view;
            view.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == WebView.SourceProperty.PropertyName && view.Source is UrlWebViewSource source)
                    Navigate(source.Url);
            };
            var controller = (IWebViewController)view;
            controller.ReloadRequested += (s, e) => { if (Url != null) Navigate(Url, WebNavigationEvent.Refresh); };
            controller.EvaluateJavaScriptRequested += Evaluate;
            if (view.Source is UrlWebViewSource initial)
                Navigate(initial.Url);
        }

        internal static void AttachAll(Page page)
        {
            foreach (var view in page.Descendants().OfType<WebView>())
                Attached[view] = new WebViewRenderer(view);
        }

        /// <summary>Loads url as when the page follows a link to it; runs on the UI thread.</summary>
        public async void Navigate(string url, WebNavigationEvent navigationEvent = WebNavigationEvent.NewPage)
        {
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(navigationEvent, source, url);
            ((IWebViewController)_view).SendNavigating(navigating);
            if (navigating.Cancel)
            {
                global::Android.Phone.Current.Log($"web view: navigation to {url} cancelled by the app");
                return;
            }
            Url = url;
            global::Android.Phone.Current.Log($"web view: loading {url}");
            var result = WebNavigationResult.Failure;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    var response = await Http.GetAsync(url);
                    _html = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode)
                        result = WebNavigationResult.Success;
                }
                catch (HttpRequestException) { }
            }
            global::Android.Phone.Current.Log($"web view: {result} {url}");
            ((IWebViewController)_view).SendNavigated(new WebNavigatedEventArgs(navigationEvent, source, url, result));
        }

        /// <summary>
        /// Answers only a script of the form document.getElementById('x').value, and reads the
        /// fetched HTML's value attribute rather than anything typed since. Any other script gives
        /// null here, where a real web view runs it.
        /// </summary>
        Task<string> Evaluate(string script)
        {
            global::Android.Phone.Current.Log($"script: {script}");
            var lookup = Regex.Match(script, @"^document\.getElementById\('([^']*)'\)\.value;$");
            if (!lookup.Success || _html == null)
                return Task.FromResult<string>(null);
            var element = Regex.Match(_html, $@"<[^>]*\bid=[""']{Regex.Escape(lookup.Groups[1].Value)}[""'][^>]*>");
            var value = Regex.Match(element.Value, @"\bvalue=[""']([^""']*)[""']");
            return Task.FromResult(value.Success ? value.Groups[1].Value : null);
        }
    }
}
