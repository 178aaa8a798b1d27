namespace Talvoto.BeatMyTeam.Mobile.Models
{
    /// <summary>
    /// Platform values start at 1, so an unset Platform field reads as zero and matches no member.
    /// </summary>
    public enum Platform
    {
        iOS = 1,
        Android = 2
    }

    public enum UserType
    {
        /// <summary>
        /// Guest is zero, so a default UserType means no linked account.
        /// </summary>
        Guest = 0,
        Google = 1,
        Facebook = 2
    }
}
