/*
 * Body that PushNotificationService serializes to JSON and posts to the push server's register
 * endpoint.
 */
namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class PushNotificationRegistration
    {
        public string LanguageId { get; set; }
        public string InstallationId { get; set; }
        public string UserId { get; set; }
        public Platform Platform { get; set; }
        public string Handle { get; set; }
        public string[] Tags { get; set; }
    }
}
