namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class ServiceConfiguration
    {
        public string APPKEY { get; }
        public string ServiceEndpoint { get; }
        public string GuestEndpoint
        {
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
            BeatMyTeamConfiguration beatMyTeamConfig = configurationSettings.BeatMyTeamService;
            APPKEY = beatMyTeamConfig.AppKey;
            ServiceEndpoint = beatMyTeamConfig.ServerBaseUrl;
            PushNotificationServer = beatMyTeamConfig.PushNotificationServer;
            ProviderType = beatMyTeamConfig.ProviderType;
        }

        public string GuestGameEntryUrl(string userId, string culture)
        {
            return GuestEndpoint + "&guestid=" + userId + "&culture=" + culture;
        }

        public string GameEntryForNotificationUrl(string contentType, string contentValue)
        {
            return ServiceEndpoint + "/home/navigate?contenttype=" + contentType + "&contentValue=" + contentValue;
        }

        public string LoginSocialEntryUrl(FacebookUser facebookUser, string externalProvider, string culture)
        {
            return SocialEndpoint + "?firstName=" + facebookUser.FirstName + "&lastName=" + facebookUser.LastName +
                "&email=" + facebookUser.Email + "&profilePictureUrl=image" + "&externalUserId=" + facebookUser.Id +
                "&externalProvider=" + externalProvider + "&culture=" + culture + "&appKey=" + APPKEY +
                "&providerType=" + ProviderType;
        }


        public string LoginSocialEntryUrl(GoogleUser googleUser, string externalProvider, string culture)
        {
            return SocialEndpoint + "?firstName=" + googleUser.Name + "&lastName=" + googleUser.Name +
                "&email=" + googleUser.Email + string.Format("&profilePictureUrl={0}&", googleUser.Picture) + "externalUserId=" + googleUser.Id +
                "&externalProvider=" + externalProvider + "&culture=" + culture + "&appKey=" + APPKEY +
                "&providerType=" + ProviderType;
        }
    }
}
