/*
 * UI tests that launch the app, sign in through Facebook or Google with an account preset on
 * Phone, and check both the fields of the social login URL loaded in the top web view and the
 * saved profile. The SignIn helper holds the shared steps: wait for the start page, tap the
 * button, wait for the URL, then read its query.
 */
using System;
using System.Linq;
using System.Web;
using Android.Gms.Auth.Api.SignIn;
using Talvoto.BeatMyTeam.Mobile.Models;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class SignInTests : PhoneTest
    {
        /// <summary>The social URL's fields as the server reads them.</summary>
        string[] SignIn(string button)
        {
            Launch();
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible));
            Assert.True(Phone.Tap(button));
            Assert.True(Phone.WaitUntil(() => Phone.TopWebView.Url?.Contains("/account/loginsocial?") == true));
            // ParseQueryString decodes the values, so the expected arrays hold plain text; "Lee &
            // Co" and the picture URL's own "&" come back whole only if the app encoded them.
            var query = HttpUtility.ParseQueryString(new Uri(Phone.TopWebView.Url).Query);
            // Results follow this key order, and a missing key yields null.
            return new[] { "firstName", "lastName", "email", "profilePictureUrl", "externalUserId", "externalProvider", "appKey" }.Select(k => query[k]).ToArray();
        }

        [Fact]
        public void FacebookLoginSavesTheProfileAndLoadsTheSocialUrl()
        {
            Phone.FacebookAccount = new Xamarin.Facebook.Profile
            {
                Id = "1001", FirstName = "Ann Marie", LastName = "Lee & Co", Email = "ann+lee@example.com", PictureUri = new Android.Net.Uri("https://example.com/ann.jpg?s=2&t=1")
            };
            Assert.Equal(new[] { "Ann Marie", "Lee & Co", "ann+lee@example.com", "https://example.com/ann.jpg?s=2&t=1", "1001", "Facebook", "local-app-key" }, SignIn("Login with Facebook"));
            Assert.True(SavedProfile() is { UserType: UserType.Facebook, FacebookUser.Id: "1001" });
        }

        [Fact]
        public void GoogleSignInSavesTheProfileAndLoadsTheSocialUrl()
        {
            Phone.GoogleAccount = new GoogleSignInAccount { Id = "g7", DisplayName = "Bo Li", Email = "bo+team@example.com" };
            // The display name is expected as both first and last name, and the picture field as
            // present but empty.
            Assert.Equal(new[] { "Bo Li", "Bo Li", "bo+team@example.com", "", "g7", "Google", "local-app-key" }, SignIn("Sign in with Google+"));
            Assert.True(SavedProfile() is { UserType: UserType.Google, GoogleUser.Email: "bo+team@example.com" });
        }

        /// <summary>
        /// No account is set here, so neither tap should leave the start page.
        /// </summary>
        [Fact]
        public void CancelledSignInLeavesTheStartPage()
        {
            Launch();
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible));
            Assert.True(Phone.Tap("Login with Facebook"));
            Assert.True(Phone.Tap("Sign in with Google+"));
            // A fixed wait gives any wrong navigation time to happen, since the check below cannot
            // wait for something that should never occur.
            System.Threading.Thread.Sleep(1500);
            Assert.True(Phone.OnUi(() => Main.StartPageVisible && !Main.LoadingVisible));
            Assert.Null(SavedProfile());
        }
    }
}
