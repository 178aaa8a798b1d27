/*
 * Registers this Android device's Firebase token with the app's push service, turns incoming
 * Firebase data messages into system notifications, and routes a tapped notification back into the
 * app. RegisterAPN reads the current token and passes it to RegisterHub on the main thread.
 * RegisterHub pairs the token with the loaded user profile and records in PushRegistered whether
 * the server accepted it. ProcessNotification puts the message fields as extras on an intent for
 * MainActivity, and ProcessNotificationFromIntent reads them back, so the extra keys in both
 * methods must stay matched.
 */
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Ioc;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Firebase.Messaging;
using Android.OS;
using Android.Media;
using System;

namespace Talvoto.BeatMyTeam.Mobile.Droid.Helpers
{
    public static class PushNotificationHelper
    {
        /// <summary>
        /// Set only by RegisterHub, from the HTTP status of the registration call; it keeps its
        /// previous value when no profile loads or the token is not yet available.
        /// </summary>
        public static bool PushRegistered { get; set; }

        public static async System.Threading.Tasks.Task RegisterAPN()
        {
            var pServ = SimpleIoc.Default.GetInstance<PushNotificationService>();

            FirebaseInstanceId fbInstance = FirebaseInstanceId.Instance;

            // The token is read inside a main-thread callback, so the returned task can complete
            // before registration has run or finished.
            Device.BeginInvokeOnMainThread(async () =>
            {
                // On a first launch Firebase may not have made the token yet; MessagingService
                // registers it when it comes.
                if (fbInstance.Token != null)
                    await RegisterHub(fbInstance.Token);
            });
        }

        public static async System.Threading.Tasks.Task RegisterHub(string deviceToken)
        {
            // Strips spaces and angle brackets, so a token given as "<ab cd>" is sent as "abcd".
            var strDeviceToken = deviceToken.Replace(" ", "").Replace("<", "").Replace(">", "");
            string currentCulture = "en";
            var userService = SimpleIoc.Default.GetInstance<UserProfileService>();
            var pushService = SimpleIoc.Default.GetInstance<PushNotificationService>();
            UserProfile user = await userService.LoadProfile();
            // With no stored profile nothing is sent, because the registration needs the user id.
            if (user != null)
            {
                var reg = new PushNotificationRegistration()
                {
                    LanguageId = currentCulture.ToLower(),
                    InstallationId = user.UserId,
                    Handle = strDeviceToken,
                    UserId = user.UserId,
                    Platform = Platform.Android
                };

                var response = await pushService.Register(reg);
                PushRegistered = response.IsSuccessStatusCode;
            }
        }

        public static void ProcessNotification(FirebaseMessagingService messagingService, RemoteMessage message)
        {
            var notificationManager = NotificationManager.FromContext(messagingService);

            Notification.Builder notificationBuilder = null;
            Notification.Builder summaryNotification = null;

            // A missing key leaves its variable null; only a missing or blank body stops the
            // notification from being shown.
            message.Data.TryGetValue("message", out string messageBody);
            message.Data.TryGetValue("title", out string title);
            message.Data.TryGetValue("contenttype", out string contentType);
            message.Data.TryGetValue("contentvalue", out string contentValue);

            if (string.IsNullOrWhiteSpace(messageBody))
            {
                return;
            }

            // The literal text "(null)" counts as absent, so a message carrying it in either
            // content field is shown ungrouped.
            if (!string.IsNullOrEmpty(contentType) && contentType.Contains("(null)"))
                contentType = null;

            if (!string.IsNullOrEmpty(contentValue) && contentValue.Contains("(null)"))
                contentValue = null;

            // For example, contentType "game" and contentValue "42" give
            // "com.talvoto.beatmyteam.GAME:42"; if either field is null the key is empty.
            string notificationGroup = contentType != null && contentValue != null ? $"com.talvoto.beatmyteam.{contentType.ToUpper()}:{contentValue}" : string.Empty;

            var intent = new Intent(messagingService, typeof(MainActivity));
            intent.PutExtra("messagebody", messageBody);
            intent.PutExtra("title", title);
            intent.PutExtra("contenttype", contentType);
            intent.PutExtra("contentvalue", contentValue);
            // A request code of its own keeps a pending intent that is still live, with its older
            // extras, from being handed back for this one.
            var pendingIntent = PendingIntent.GetActivity(messagingService, new Random().Next(), intent, PendingIntentFlags.OneShot);

            var notificationSoundUri = RingtoneManager.GetDefaultUri(RingtoneType.Notification);
            var channelId = "channel-01";
            var channelName = "Channel Name";
            var importance = NotificationImportance.High;

            // From Android 8.0 on, a notification needs a channel. Creating a channel whose id
            // already exists does not fail, so doing it for every message is allowed.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                NotificationChannel notificationChannel = new NotificationChannel(channelId, channelName, importance);

#pragma warning disable XA0022 // Properties or methods that are only present in an SDK version might break on older version devices
                notificationChannel.EnableVibration(true);
#pragma warning restore XA0022 // Properties or methods that are only present in an SDK version might break on older version devices
                notificationManager.CreateNotificationChannel(notificationChannel);

                notificationBuilder = new Notification.Builder(messagingService, channelId)
                    .SetSmallIcon(Resource.Mipmap.ic_stat_ic_stat_bmt)
                    .SetColor(0)
                    .SetContentTitle(title)
                    .SetContentText(messageBody)
                  .SetContentIntent(pendingIntent)
                  .SetStyle(new Notification.BigTextStyle().BigText(messageBody));

                // A message tied to content is grouped under a summary that carries the same text
                // and tap intent.
                if (contentType != null && contentValue != null)
                {
                    notificationBuilder.SetGroup(notificationGroup);
                    summaryNotification = new Notification.Builder(messagingService, channelId)
                              .SetSmallIcon(Resource.Mipmap.ic_stat_ic_stat_bmt)
                              .SetColor(0)
                              .SetContentTitle(title)
                              .SetContentText(messageBody)
                              .SetContentIntent(pendingIntent)
                              .SetStyle(new Notification.BigTextStyle().BigText(messageBody))
                              .SetGroupSummary(true)
                              .SetGroup(notificationGroup);
                }
            }
            else
            {
                // Before Android 8.0 there are no channels, so sound and vibration come from the
                // notification defaults instead.
                notificationBuilder = new Notification.Builder(messagingService)
                    .SetSmallIcon(Resource.Mipmap.ic_stat_ic_stat_bmt_notification)
                    .SetContentTitle(title)
                    .SetContentText(messageBody)
                    .SetStyle(new Notification.BigTextStyle().BigText(messageBody))
                    .SetContentIntent(pendingIntent);
                notificationBuilder.SetDefaults(NotificationDefaults.Sound | NotificationDefaults.Vibrate);
            }

            var pm = (PowerManager)messagingService.ApplicationContext.GetSystemService(Context.PowerService);
            var wl = pm.NewWakeLock(WakeLockFlags.ScreenBright | WakeLockFlags.AcquireCausesWakeup | WakeLockFlags.OnAfterRelease, "");

            if (summaryNotification != null)
            {
                // The summary id comes from contentValue, so later messages for the same numeric
                // value replace one summary. A value such as "42" gives id 42, while a non-numeric
                // value or "0" parses to 0 and gets a random id.
                int.TryParse(contentValue, out int summaryNotificationId);
                notificationManager.Notify(summaryNotificationId == 0 ? new Random().Next() : summaryNotificationId, summaryNotification.Build());
            }

            // Send the notification.
            notificationManager.Notify(new Random().Next(), notificationBuilder.Build());
            // The lock is acquired after posting and released at once, so with these flags it only
            // briefly wakes the screen.
            wl.Acquire();

            if (wl != null)
            {
                wl.Release();
                wl = null;
            }
        }

        /// <summary>
        /// Reads the extras written by ProcessNotification and repeats its "(null)" normalisation.
        /// The game is loaded on the main thread only when a message body is present, and the
        /// content type or value may still be null.
        /// </summary>
        public static void ProcessNotificationFromIntent(Context context, Intent intent)
        {
            var messageBody = intent.GetStringExtra("messagebody");
            string title = intent.GetStringExtra("title");
            string contentType = intent.GetStringExtra("contenttype");
            string contentValue = intent.GetStringExtra("contentvalue");

            if (!string.IsNullOrEmpty(contentType) && contentType.Contains("(null)"))
                contentType = null;

            if (!string.IsNullOrEmpty(contentValue) && contentValue.Contains("(null)"))
                contentValue = null;

            if (!string.IsNullOrEmpty(messageBody))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    App.Locator.Main.LoadGameFromNotification(contentType, contentValue);
                });
            }
        }
    }
}
