/*
 * Checks the settings embedded in the app and the URLs and payment handler built from them,
 * without launching the phone. Parallel runs are off for the test assembly, so no PhoneTest is
 * holding its redirected server values while the first test reads App.ConfigurationSettings. The
 * URL test builds its own ServiceConfiguration instead, so its expected strings depend only on the
 * values given here.
 */
using System;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services.IAP;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class ConfigurationTests
    {
        [Fact]
        public void SettingsLoadFromTheEmbeddedAppSettings()
        {
            var settings = App.ConfigurationSettings;
            Assert.False(string.IsNullOrEmpty(settings.AppCenter.ApiKey));
            Assert.Equal("GooglePlay", settings.BeatMyTeamService.ProviderType);
            Assert.Equal("http://127.0.0.1:5080", settings.BeatMyTeamService.ServerBaseUrl);
            Assert.Equal("http://127.0.0.1:5080/api/", settings.BeatMyTeamService.PushNotificationServer);
            Assert.Equal("/payment/", settings.BeatMyTeamService.PaymentUrlFragment);
        }

        static ServiceConfiguration Configuration() => new ServiceConfiguration(new ConfigurationSettings
        {
            BeatMyTeamService = new BeatMyTeamConfiguration { ServerBaseUrl = "http://host", AppKey = "key", ProviderType = "GooglePlay" }
        });

        [Fact]
        public void ServiceConfigurationBuildsTheEntryUrls()
        {
            var configuration = Configuration();
            // Parameter order and letter case are part of the contract: appkey and providertype
            // here are lower case.
            Assert.Equal("http://host/account/loginguest?appkey=key&providertype=GooglePlay&guestid=g1&culture=en",
                configuration.GuestGameEntryUrl("g1", "en"));
            // The email's "@" is escaped as %40. The social URL spells appKey and providerType in
            // camel case and puts them last.
            Assert.Equal("http://host/account/loginsocial?firstName=Ann&lastName=Lee&email=a%40b.c&profilePictureUrl=p&externalUserId=7&externalProvider=Facebook&culture=en&appKey=key&providerType=GooglePlay",
                configuration.LoginSocialEntryUrl(new FacebookUser("7", "t", "Ann", "Lee", "a@b.c", "p"), "Facebook", "en"));
            Assert.Equal("http://host/account/loginsocial?firstName=Bo&lastName=Bo&email=b%40c.d&profilePictureUrl=http%3a%2f%2fp%2f&externalUserId=8&externalProvider=Google&culture=en&appKey=key&providerType=GooglePlay",
                configuration.LoginSocialEntryUrl(new GoogleUser { Id = "8", Name = "Bo", Email = "b@c.d", Picture = new Uri("http://p") }, "Google", "en"));
            // contenttype stays lower case while contentValue is camel case.
            Assert.Equal("http://host/home/navigate?contenttype=match&contentValue=42",
                configuration.GameEntryForNotificationUrl("match", "42"));
        }

        [Fact]
        public void PaymentHandlerIsPickedByProviderTypeCaseAside()
        {
            // Provider names match regardless of case. Assert.Throws<Exception> needs exactly
            // System.Exception for an unknown provider, not a subclass.
            Assert.IsType<GooglePaymentHandler>(PaymentHandler.GetHandler("GOOGLEPLAY"));
            Assert.IsType<BKashPaymentHandler>(PaymentHandler.GetHandler("bKash"));
            Assert.Throws<Exception>(() => PaymentHandler.GetHandler("paypal"));
        }
    }
}
