/*
 * Holds a Google user's name, email, picture address and id for social login.
 */
using System;

namespace Talvoto.BeatMyTeam.Mobile.Models
{
    public class GoogleUser
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public Uri Picture { get; set; }
        public string Id { get; set; }
    }
}
