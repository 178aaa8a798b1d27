/*
 * Turns the BeatMyTeam service settings into the URLs the app opens to enter the game. The
 * constructor copies the settings once into getter-only properties. Each URL method then
 * concatenates those values with caller-supplied ids, culture and provider. Guest entry builds on
 * GuestEndpoint, and social entry builds on SocialEndpoint with one overload per user type.
 */
using System.Web;

namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class ServiceConfiguration
    {
        public string APPKEY { get; }
        public string ServiceEndpoint { get; }
        public string GuestEndpoint
        {
            // string.Join on two items inserts a single '/', so base '<base>' with key K and
            // provider P yields '<base>/account/loginguest?appkey=K&providertype=P'; a base ending
            // in '/' would give a double slash.
            get { return string.Join("/", new[] { ServiceEndpoint, "account/loginguest?appkey=" + APPKEY + "&providertype=" + ProviderType }); }
        }

        public string SocialEndpoint
        {
            get { return string.Join("/", new[] { ServiceEndpoint, "account/loginsocial" }); }
        }

        public string ProviderType { get; }
        public string PushNotificationServer { get; }

        public ServiceConfiguration(ConfigurationSettings configurationSettings)
        {
            // A null BeatMyTeamService section throws NullReferenceException here.
            BeatMyTeamConfiguration beatMyTeamConfig = configurationSettings.BeatMyTeamService;
            APPKEY = beatMyTeamConfig.AppKey;
            ServiceEndpoint = beatMyTeamConfig.ServerBaseUrl;
            PushNotificationServer = beatMyTeamConfig.PushNotificationServer;
            ProviderType = beatMyTeamConfig.ProviderType;
        }

        public string GuestGameEntryUrl(string userId, string culture)
        {
            // GuestEndpoint already carries a query string, so these values are appended with '&',
            // e.g. '...&providertype=P&guestid=abc&culture=en'.
            return GuestEndpoint + "&guestid=" + userId + "&culture=" + culture;
        }

        public string GameEntryForNotificationUrl(string contentType, string contentValue)
        {
            return ServiceEndpoint + "/home/navigate?contenttype=" + contentType + "&contentValue=" + contentValue;
        }

        public string LoginSocialEntryUrl(FacebookUser facebookUser, string externalProvider, string culture)
        {
            // Names, email and picture pass through HttpUtility.UrlEncode so spaces or '&' in them
            // stay inside their own parameter.
            return SocialEndpoint + "?firstName=" + HttpUtility.UrlEncode(facebookUser.FirstName) + "&lastName=" + HttpUtility.UrlEncode(facebookUser.LastName) +
                "&email=" + HttpUtility.UrlEncode(facebookUser.Email) + "&profilePictureUrl=" + HttpUtility.UrlEncode(facebookUser.Picture) + "&externalUserId=" + facebookUser.Id +
                "&externalProvider=" + externalProvider + "&culture=" + culture + "&appKey=" + APPKEY +
                "&providerType=" + ProviderType;
        }


        public string LoginSocialEntryUrl(GoogleUser googleUser, string externalProvider, string culture)
        {
            // GoogleUser has one Name, which is sent as both firstName and lastName; a null
            // Picture makes UrlEncode return null, which concatenates as empty and gives
            // '&profilePictureUrl=&externalUserId=...', the same shape as the Facebook overload.
            return SocialEndpoint + "?firstName=" + HttpUtility.UrlEncode(googleUser.Name) + "&lastName=" + HttpUtility.UrlEncode(googleUser.Name) +
                "&email=" + HttpUtility.UrlEncode(googleUser.Email) + string.Format("&profilePictureUrl={0}&", HttpUtility.UrlEncode(googleUser.Picture?.ToString())) + "externalUserId=" + googleUser.Id +
                "&externalProvider=" + externalProvider + "&culture=" + culture + "&appKey=" + APPKEY +
                "&providerType=" + ProviderType;
        }
    }
}
