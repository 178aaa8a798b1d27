/*
 * Same shape as the Facebook contract: Login passes a GoogleUser and a string to the callback.
 */
using System;

namespace Talvoto.BeatMyTeam.Mobile.Services
{
    public interface IGoogleManager
    {
        void Login(Action<Talvoto.BeatMyTeam.Mobile.Models.GoogleUser, string> OnLoginComplete);

        void Logout();
    }
}
