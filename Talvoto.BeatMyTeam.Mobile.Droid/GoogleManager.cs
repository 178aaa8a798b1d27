/*
 * Signs the user in with Google on Android and reports to the caller's callback. On success it
 * passes a GoogleUser built from the account, with an empty message; when no account comes back or
 * sign-in throws, it passes null with a message. One client, made with the manager, serves both
 * sign-in and sign-out, and the Dependency attribute exposes it to shared code.
 */
using System;
using Android.Gms.Auth.Api.SignIn;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services;

[assembly: Xamarin.Forms.Dependency(typeof(Talvoto.BeatMyTeam.Mobile.Droid.GoogleManager))]
namespace Talvoto.BeatMyTeam.Mobile.Droid
{
    public class GoogleManager : IGoogleManager
    {
        private readonly GoogleSignInClient _client = GoogleSignIn.GetClient(null);

        public async void Login(Action<GoogleUser, string> OnLoginComplete)
        {
            try
            {
                var account = await _client.SignInAsync();
                if (account == null)
                {
                    OnLoginComplete?.Invoke(null, "Google sign-in cancelled");
                    return;
                }
                OnLoginComplete?.Invoke(new GoogleUser
                {
                    Id = account.Id,
                    Name = account.DisplayName,
                    Email = account.Email,
                    Picture = account.PhotoUrl == null ? null : new Uri(account.PhotoUrl.ToString())
                }, string.Empty);
            }
            catch (Exception ex)
            {
                OnLoginComplete?.Invoke(null, ex.Message);
            }
        }

        public async void Logout()
        {
            await _client.SignOutAsync();
        }
    }
}
