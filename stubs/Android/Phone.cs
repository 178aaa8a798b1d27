// The stand-in phone: starts an app's main activity as Android's launcher does, runs its UI
// thread, keeps its notification shade and network state, and prints what the app does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Firebase.Messaging;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Android
{
    public sealed class Phone : IDisposable
    {
        readonly Assembly _app;
        Activity _activity;

        public Phone(Assembly app)
        {
            _app = app;
            Current = this;
        }

        public static Phone Current { get; private set; }
        public UiThread Ui { get; } = new UiThread();
        public NotificationManager Notifications { get; } = new NotificationManager();
        internal List<PendingIntent> PendingIntents { get; } = new List<PendingIntent>();
        /// <summary>None until Firebase has made it, in the background, after the app first asks.</summary>
        public string FirebaseToken => _firebaseToken;
        string _firebaseToken;
        public List<Timer> Timers { get; } = new List<Timer>();
        /// <summary>The accounts that the sign-ins hand back; none, and they cancel.</summary>
        public Xamarin.Facebook.Profile FacebookAccount { get; set; }
        public Gms.Auth.Api.SignIn.GoogleSignInAccount GoogleAccount { get; set; }
        /// <summary>Every line the phone printed.</summary>
        public List<string> Lines { get; } = new List<string>();

        public void Log(string line)
        {
            lock (Lines)
                Lines.Add(line);
            Console.WriteLine(line);
        }

        /// <summary>Starts the activity marked as the main launcher, as Android does.</summary>
        public void Launch() => OnUi(() =>
        {
            var type = _app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            _activity = (Activity)Activator.CreateInstance(type);
            _activity.Create(new Intent(Intent.ActionMain));
            (_activity as FormsAppCompatActivity)?.FormsApplication?.SendStart();
        });

        public T OnUi<T>(Func<T> func)
        {
            var done = new TaskCompletionSource<T>();
            Ui.Post(_ =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            return done.Task.GetAwaiter().GetResult();
        }

        public void OnUi(Action action) => OnUi(() => { action(); return true; });

        public bool WaitUntil(Func<bool> condition, double seconds = 15)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!OnUi(condition))
            {
                if (DateTime.UtcNow > deadline)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        public void SetNetwork(bool on) => OnUi(() => Connectivity.SetNetworkAccess(on ? NetworkAccess.Internet : NetworkAccess.None));

        Page TopPage => Xamarin.Forms.Application.Current.MainPage.Navigation.ModalStack.LastOrDefault() ?? Xamarin.Forms.Application.Current.MainPage;

        public WebViewRenderer TopWebView => WebViewRenderer.Attached[TopPage.Descendants().OfType<WebView>().First()];

        /// <summary>The web view on top follows a link to url.</summary>
        public void Navigate(string url) => OnUi(() => TopWebView.Navigate(url));

        FirebaseMessagingService MessagingService() =>
            (FirebaseMessagingService)Activator.CreateInstance(_app.GetTypes().First(t => t.IsSubclassOf(typeof(FirebaseMessagingService))));

        /// <summary>Firebase makes the token and hands it to the app's messaging service.</summary>
        internal void MakeFirebaseToken() => Task.Run(() =>
        {
            if (Interlocked.CompareExchange(ref _firebaseToken, Guid.NewGuid().ToString("N"), null) == null)
                MessagingService().OnNewToken(_firebaseToken);
        });

        /// <summary>A Firebase data message reaches the app's messaging service.</summary>
        public void Push(IDictionary<string, string> data) =>
            Task.Run(() => MessagingService().OnMessageReceived(new RemoteMessage(data))).Wait();

        /// <summary>Taps the notification with that id: its intent reaches the activity.</summary>
        public bool Open(int id)
        {
            Notification notification;
            lock (Notifications.Shade)
                if (!Notifications.Shade.TryGetValue(id, out notification))
                    return false;
            var intent = notification.ContentIntent.Send();
            if (intent != null)
                OnUi(() => _activity.NewIntent(intent));
            return true;
        }

        /// <summary>What is visible: the main page and any modal page on top.</summary>
        public string Screen() => OnUi(() =>
        {
            var text = new StringBuilder();
            foreach (var page in new[] { Xamarin.Forms.Application.Current.MainPage }.Concat(TopPage.Navigation.ModalStack))
                Describe(page, text, 0);
            return text.ToString();
        });

        static IEnumerable<Element> Visible(Element element) =>
            element is VisualElement v && !v.IsVisible ? Enumerable.Empty<Element>()
                : new[] { element }.Concat(element.LogicalChildren.SelectMany(Visible));

        static void Describe(Element element, StringBuilder text, int depth)
        {
            if (element is VisualElement v && !v.IsVisible)
                return;
            var line = element switch
            {
                WebView w => $"web view {(WebViewRenderer.Attached.TryGetValue(w, out var r) ? r.Url : null)}",
                Label l when !string.IsNullOrEmpty(l.Text) && l.Opacity > 0 => $"\"{l.Text}\"",
                Page or ContentView when !element.GetType().Namespace.StartsWith("Xamarin.Forms") => element.GetType().Name,
                _ => null
            };
            if (line != null)
                text.AppendLine(new string(' ', 2 * depth++) + line);
            foreach (var child in element.LogicalChildren)
                Describe(child, text, depth);
        }

        /// <summary>Taps the visible control that shows text.</summary>
        public bool Tap(string text) => OnUi(() =>
        {
            Element element = Visible(TopPage).OfType<Label>().FirstOrDefault(l => l.Text == text);
            for (; element != null; element = element.Parent)
            {
                var tap = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)element);
                    return true;
                }
            }
            return false;
        });

        public void Dispose()
        {
            Ui.Stop();
            foreach (var timer in Timers)
                timer.Dispose();
        }
    }
}
