// Stand-in for the parts of the Android API that the head calls: activities and intents,
// notifications kept in the phone's shade, wake locks, ringtones and the OS version.
using System;
using System.Collections.Generic;

namespace Android.OS
{
    public class Bundle { }

    public enum BuildVersionCodes { N = 24, O = 26, Q = 29 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>29 unless a test's own call sets another.</summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.Q;
        }
    }

    [Flags]
    public enum WakeLockFlags { ScreenBright = 0xa, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }

    public class PowerManager
    {
        /// <summary>
        /// Flags and tag are ignored here; Android applies the flags, so AcquireCausesWakeup turns
        /// the screen on.
        /// </summary>
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new WakeLock();

        public class WakeLock
        {
            public bool IsHeld { get; private set; }
            /// <summary>
            /// A plain flag here; Android's wake locks are reference-counted by default, so each
            /// Acquire needs its own Release.
            /// </summary>
            public void Acquire() => IsHeld = true;
            public void Release() => IsHeld = false;
        }
    }
}

namespace Android.Net
{
    public class Uri
    {
        public Uri(string text) => Text = text;
        public string Text { get; }
        public override string ToString() => Text;
    }
}

namespace Android.Media
{
    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4 }

    public static class RingtoneManager
    {
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => new Android.Net.Uri($"content://settings/system/{type.ToString().ToLower()}_sound");
    }
}

namespace Android.Content
{
    using Android.OS;

    public class Context
    {
        public const string PowerService = "power";

        public Context ApplicationContext => this;

        /// <summary>
        /// Only "power" gives a service here, a new PowerManager on each call; Android also serves
        /// others, such as "notification".
        /// </summary>
        public object GetSystemService(string name) => name switch
        {
            PowerService => new PowerManager(),
            _ => null
        };
    }

    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(string action) { }
        public Intent(Context context, Type type) => Component = type;

        /// <summary>The activity it starts; with the action, what Android matches intents by (extras aside).</summary>
        public Type Component { get; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnNewIntent(Intent intent) { }

        internal void Create(Intent intent)
        {
            Intent = intent;
            OnCreate(null);
        }

        internal void NewIntent(Intent intent) => OnNewIntent(intent);
    }

    public class Service : Context { }

    public enum PendingIntentFlags { OneShot = 0x40000000 }

    /// <summary>
    /// As Android keeps them: while one for the same request code, flags and activity is live, it is
    /// handed back as it was, with its first extras; a one-shot one ends when it is sent.
    /// </summary>
    public class PendingIntent
    {
        readonly int _requestCode;
        readonly PendingIntentFlags _flags;

        PendingIntent(int requestCode, Intent intent, PendingIntentFlags flags) => (_requestCode, Intent, _flags) = (requestCode, intent, flags);
        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var live = Android.Phone.Current.PendingIntents;
            lock (live)
            {
                var pending = live.Find(p => p._requestCode == requestCode && p._flags == flags && p.Intent.Component == intent.Component);
                if (pending == null)
                    live.Add(pending = new PendingIntent(requestCode, intent, flags));
                return pending;
            }
        }

        /// <summary>The intent it carries, or null once a one-shot one has been sent.</summary>
        internal Intent Send()
        {
            var live = Android.Phone.Current.PendingIntents;
            lock (live)
            {
                if (!live.Contains(this))
                    return null;
                if (_flags.HasFlag(PendingIntentFlags.OneShot))
                    live.Remove(this);
                return Intent;
            }
        }
    }

    public enum NotificationImportance { High = 4 }

    [Flags]
    public enum NotificationDefaults { Sound = 1, Vibrate = 2 }

    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) => Id = id;
        public string Id { get; }
        public bool Vibration { get; private set; }
        public void EnableVibration(bool vibration) => Vibration = vibration;
    }

    /// <summary>The shade: notifications by id, so a Notify with a used id replaces one.</summary>
    public class NotificationManager
    {
        public Dictionary<string, NotificationChannel> Channels { get; } = new Dictionary<string, NotificationChannel>();
        public SortedDictionary<int, Notification> Shade { get; } = new SortedDictionary<int, Notification>();

        public static NotificationManager FromContext(Context context) => Android.Phone.Current.Notifications;

        /// <summary>
        /// A used id keeps the old channel untouched here; Android still updates its name and
        /// description.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
            if (!Channels.ContainsKey(channel.Id))
                Channels[channel.Id] = channel;
        }

        /// <summary>
        /// Posts whatever the channel id; from Android O, a notification on a channel that was
        /// never created is not shown.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (Shade)
                Shade[id] = notification;
            Android.Phone.Current.Log($"notification {id}: {notification}");
        }
    }

    public class Notification
    {
        public string ChannelId, Title, Text, Group;
        public bool GroupSummary;
        public PendingIntent ContentIntent;

        public override string ToString() =>
            $"\"{Title}\" \"{Text}\"{(string.IsNullOrEmpty(Group) ? "" : " group " + Group)}{(GroupSummary ? " summary" : "")}";

        public class Style { }

        public class BigTextStyle : Style
        {
            /// <summary>
            /// The text is dropped here; Android shows it when the notification is expanded.
            /// </summary>
            public BigTextStyle BigText(string text) => this;
        }

        public class Builder
        {
            readonly Notification _n = new Notification();

            public Builder(Context context) { }
            public Builder(Context context, string channelId) => _n.ChannelId = channelId;

            /// <summary>
            /// These four setters ignore their argument here; Android needs a small icon to post a
            /// notification.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int color) => this;
            public Builder SetStyle(Style style) => this;
            public Builder SetDefaults(NotificationDefaults defaults) => this;
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetGroup(string group) { _n.Group = group; return this; }
            public Builder SetGroupSummary(bool summary) { _n.GroupSummary = summary; return this; }
            public Notification Build() => (Notification)_n.MemberwiseClone();
        }
    }
}
