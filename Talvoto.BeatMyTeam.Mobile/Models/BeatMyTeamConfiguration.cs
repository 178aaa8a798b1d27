/*
 * Holds the BeatMyTeam service settings that ServiceConfiguration copies into its getter-only
 * endpoint, key and provider values.
 */
namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class BeatMyTeamConfiguration
    {
        public string ProviderType { get; set; }
        public string ServerBaseUrl { get; set; }
        public string AppKey { get; set; }
        public string PushNotificationServer { get; set; }
        public string PaymentUrlFragment { get; set; }
    }
}
