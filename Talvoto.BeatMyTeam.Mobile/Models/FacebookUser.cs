/*
 * Holds a Facebook user's id, token, names, email and picture for social login, plus the Platform
 * and UserType enums.
 */
namespace Talvoto.BeatMyTeam.Mobile.Models
{
    /// <summary>
    /// Represents the Facebook User object.
    /// </summary>
    public class FacebookUser
    {
        public FacebookUser(string id, string token, string firstName, string lastName, string email, string imageUrl)
        {
            Id = id;
            Token = token;
            FirstName = firstName;
            LastName = lastName;
            Email = email;
            Picture = imageUrl;
        }

        public string Id { get; set; }
        public string Token { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Picture { get; set; }
    }

    public enum Platform
    {
        iOS = 1,
        Android = 2
    }

    public enum UserType
    {
        /// <summary>
        /// Guest is 0, the enum default, so stored profile JSON without a UserType value loads as a
        /// guest.
        /// </summary>
        Guest = 0,
        Google = 1,
        Facebook = 2
    }
}
