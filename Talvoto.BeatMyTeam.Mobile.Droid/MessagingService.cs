using Firebase.Messaging;
using Talvoto.BeatMyTeam.Mobile.Droid.Helpers;

namespace Talvoto.BeatMyTeam.Mobile.Droid
{
    /// <summary>
    /// Receives the Firebase data messages and shows them as notifications, and registers a new
    /// token for push.
    /// </summary>
    public class MessagingService : FirebaseMessagingService
    {
        public override void OnNewToken(string token)
        {
            _ = PushNotificationHelper.RegisterHub(token);
        }

        public override void OnMessageReceived(RemoteMessage message)
        {
            PushNotificationHelper.ProcessNotification(this, message);
        }
    }
}
