// Stand-in for the Facebook and Google sign-in SDKs: each hands back the account the phone
// holds (Phone.FacebookAccount, Phone.GoogleAccount), and cancels when it holds none.
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Facebook.Login;

namespace Xamarin.Facebook
{
    public class AccessToken
    {
        public string Token { get; set; }
    }

    public class Profile
    {
        public string Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public Android.Net.Uri PictureUri { get; set; }
    }

    public interface IFacebookCallback
    {
        void OnSuccess(LoginResult result);
        void OnCancel();
    }
}

namespace Xamarin.Facebook.Login
{
    public class LoginResult
    {
        public AccessToken AccessToken { get; set; }
        public Profile Profile { get; set; }
    }

    public class LoginManager
    {
        public static LoginManager Instance { get; } = new LoginManager();
        public AccessToken CurrentAccessToken { get; private set; }

        /// <summary>
        /// Permissions are ignored and nothing is asked of the user, unlike the Facebook SDK, which
        /// requests them in a login dialog.
        /// </summary>
        public void LogInWithReadPermissions(IEnumerable<string> permissions, IFacebookCallback callback)
        {
            var account = Android.Phone.Current.FacebookAccount;
            if (account == null)
            {
                callback.OnCancel();
                return;
            }
            CurrentAccessToken = new AccessToken { Token = System.Guid.NewGuid().ToString("N") };
            callback.OnSuccess(new LoginResult { AccessToken = CurrentAccessToken, Profile = account });
        }

        public void LogOut() => CurrentAccessToken = null;
    }
}

namespace Android.Gms.Auth.Api.SignIn
{
    public class GoogleSignInAccount
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string Email { get; set; }
        public Android.Net.Uri PhotoUrl { get; set; }
    }

    public class GoogleSignInClient
    {
        /// <summary>The signed-in account, or null when the player cancels.</summary>
        public Task<GoogleSignInAccount> SignInAsync() => Task.FromResult(Android.Phone.Current.GoogleAccount);

        /// <summary>
        /// Does nothing here, whereas Google's client signs the account out.
        /// </summary>
        public Task SignOutAsync() => Task.CompletedTask;
    }

    public static class GoogleSignIn
    {
        public static GoogleSignInClient GetClient(Android.Content.Context context) => new GoogleSignInClient();
    }
}
