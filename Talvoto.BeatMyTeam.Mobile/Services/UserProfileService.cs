/*
 * Persists the current UserProfile as JSON in SecureStorage under one fixed key, so at most one
 * profile is stored.
 */
using System.Threading.Tasks;
using Talvoto.BeatMyTeam.Mobile.Models;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public class UserProfileService
    {
        private const string _USERPROFILE = "UserProfile";

        public UserProfileService()
        {
        }

        public async Task<UserProfile> LoadProfile()
        {
            UserProfile userProfile = null;
            var storedJson = await SecureStorage.GetAsync(_USERPROFILE);
            // A missing or empty entry yields null, which MainViewModel.Initialize treats as a
            // first run and answers by showing the start page.
            if (!string.IsNullOrEmpty(storedJson)) {
                userProfile = JsonConvert.DeserializeObject<UserProfile>(storedJson);
            }
            return userProfile;
        }

        public async Task SaveProfile(UserProfile profile)
        {
            // A null profile is ignored, leaving any stored profile unchanged.
            if (profile != null) {
                string json = JsonConvert.SerializeObject(profile);
                await SecureStorage.SetAsync(_USERPROFILE, json);
            }
        }
    }
}
