/*
 * Root configuration object that groups the App Center and BeatMyTeam service sections.
 */
namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class ConfigurationSettings
    {
        public AppCenterConfiguration AppCenter { get; set; }
        public BeatMyTeamConfiguration BeatMyTeamService { get; set; }
    }
}
