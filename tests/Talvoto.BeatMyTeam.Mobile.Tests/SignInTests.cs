using Android.Gms.Auth.Api.SignIn;
using Talvoto.BeatMyTeam.Mobile.Models;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class SignInTests : PhoneTest
    {
        string SignIn(string button)
        {
            Launch();
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible));
            Assert.True(Phone.Tap(button));
            Assert.True(Phone.WaitUntil(() => Phone.TopWebView.Url?.Contains("/account/loginsocial?") == true));
            return Phone.TopWebView.Url;
        }

        [Fact]
        public void FacebookLoginSavesTheProfileAndLoadsTheSocialUrl()
        {
            Phone.FacebookAccount = new Xamarin.Facebook.Profile { Id = "1001", FirstName = "Ann", LastName = "Lee", Email = "ann@example.com" };
            var url = SignIn("Login with Facebook");
            Assert.Contains("firstName=Ann&lastName=Lee&email=ann@example.com&profilePictureUrl=image&externalUserId=1001&externalProvider=Facebook", url);
            Assert.True(SavedProfile() is { UserType: UserType.Facebook, FacebookUser.Id: "1001" });
        }

        [Fact]
        public void GoogleSignInSavesTheProfileAndLoadsTheSocialUrl()
        {
            Phone.GoogleAccount = new GoogleSignInAccount { Id = "g7", DisplayName = "Bo", Email = "bo@example.com" };
            var url = SignIn("Sign in with Google+");
            Assert.Contains("firstName=Bo&lastName=Bo&email=bo@example.com&profilePictureUrl=&externalUserId=g7&externalProvider=Google", url);
            Assert.True(SavedProfile() is { UserType: UserType.Google, GoogleUser.Email: "bo@example.com" });
        }

        [Fact]
        public void CancelledSignInLeavesTheStartPage()
        {
            Launch();
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible));
            Assert.True(Phone.Tap("Login with Facebook"));
            Assert.True(Phone.Tap("Sign in with Google+"));
            System.Threading.Thread.Sleep(1500);
            Assert.True(Phone.OnUi(() => Main.StartPageVisible && !Main.LoadingVisible));
            Assert.Null(SavedProfile());
        }
    }
}
