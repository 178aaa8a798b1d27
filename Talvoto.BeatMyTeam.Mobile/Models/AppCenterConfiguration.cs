/*
 * Holds the App Center section of the app's configuration settings.
 */
namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class AppCenterConfiguration
    {
        public string ApiKey { get; set; }

    }
}
