using System;

namespace Talvoto.BeatMyTeam.Mobile.Models
{
    /// <summary>
    /// This stores information about the current user like whether they are a guest
    /// </summary>
    public class UserProfile
    {
        public string UserId { get; set; }

        public UserType UserType { get; set; }

        public FacebookUser FacebookUser { get; set; }

        public GoogleUser GoogleUser { get; set; }

        /// <summary>
        /// Each call makes a new random GUID, so a guest id stays stable only once the profile is
        /// saved.
        /// </summary>
        public static UserProfile GenerateGuestProfile()
        {
            return new UserProfile {
                    UserId = Guid.NewGuid().ToString(),
                    UserType = UserType.Guest
            };
        }
    }
}
