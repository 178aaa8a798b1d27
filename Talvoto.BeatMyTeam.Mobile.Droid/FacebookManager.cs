/*
 * Signs the user in with Facebook on Android, asking for public profile and email, and passes the
 * outcome to the callback given to Login. On success that is a FacebookUser built from the profile
 * and token, with an empty message; on cancel it is null with a message. The Dependency attribute
 * exposes it to shared code through DependencyService.
 */
using System;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

[assembly: Xamarin.Forms.Dependency(typeof(Talvoto.BeatMyTeam.Mobile.Droid.FacebookManager))]
namespace Talvoto.BeatMyTeam.Mobile.Droid
{
    public class FacebookManager : IFacebookManager, IFacebookCallback
    {
        private Action<FacebookUser, string> _onLoginComplete;

        public void Login(Action<FacebookUser, string> onLoginComplete)
        {
            // Kept because the result arrives later, in OnSuccess or OnCancel; a second Login
            // before then replaces the earlier callback.
            _onLoginComplete = onLoginComplete;
            LoginManager.Instance.LogInWithReadPermissions(new[] { "public_profile", "email" }, this);
        }

        public void Logout()
        {
            LoginManager.Instance.LogOut();
        }

        public void OnSuccess(LoginResult result)
        {
            var profile = result.Profile;
            _onLoginComplete?.Invoke(new FacebookUser(profile.Id, result.AccessToken.Token, profile.FirstName, profile.LastName,
                profile.Email, profile.PictureUri?.ToString()), string.Empty);
        }

        public void OnCancel()
        {
            _onLoginComplete?.Invoke(null, "Facebook login cancelled");
        }
    }
}
