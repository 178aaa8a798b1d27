/*
 * Login hands back a FacebookUser and a string through the callback instead of returning them;
 * Logout takes no arguments.
 */
using System;

using Talvoto.BeatMyTeam.Mobile.Models;

namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public interface IFacebookManager
    {
        void Login(Action<FacebookUser, string> onLoginComplete);

        void Logout();
    }
}
