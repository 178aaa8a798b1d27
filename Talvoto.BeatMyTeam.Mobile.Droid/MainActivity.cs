/*
 * Starts the Android app: it sets up Xamarin.Forms, loads the shared App, then wires push
 * notifications. Push registration waits until a UserProfileCompleteMessage arrives on the MVVM
 * Light messenger. A notification that started the activity is read from its intent in OnCreate,
 * and one that later reopens it is read in OnNewIntent.
 */
using Android.App;
using Android.Content;
using Android.OS;
using GalaSoft.MvvmLight.Messaging;
using Talvoto.BeatMyTeam.Mobile.Droid.Helpers;
using Talvoto.BeatMyTeam.Mobile.Messaging;

namespace Talvoto.BeatMyTeam.Mobile.Droid
{
    [Activity(Label = "Beat My Team", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            LoadApplication(new App());
            Messenger.Default.Register<UserProfileCompleteMessage>(this, async m => await PushNotificationHelper.RegisterAPN());
            PushNotificationHelper.ProcessNotificationFromIntent(this, Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            PushNotificationHelper.ProcessNotificationFromIntent(this, intent);
        }
    }
}
