/*
 * Base of the phone tests. Field initializers run before the constructor body, so Dispose can
 * restore the app's server settings as they were when the instance was made. The constructor then
 * points those settings at this class's own server and clears every static piece of app state a
 * previous test may have changed. Tests share the static server, the app's static settings, the
 * messenger and the store, so the assembly attribute runs them one at a time; run in parallel, one
 * test's settings would overwrite another's.
 */
using System;
using System.IO;
using System.Linq;
using Android;
using Backend;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using Talvoto.BeatMyTeam.Mobile.Droid;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services;
using Talvoto.BeatMyTeam.Mobile.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    /// <summary>
    /// A new phone per test, as a freshly started process: empty data folder, network on, the
    /// server at a port of the tests' own.
    /// </summary>
    public abstract class PhoneTest : IDisposable
    {
        /// <summary>
        /// HttpListener prefixes must end in "/", so the slash is added where the server is built.
        /// </summary>
        protected const string Server = "http://127.0.0.1:5081";
        /// <summary>
        /// The server is static, created once and shared by every test.
        /// </summary>
        protected static readonly GameServer Backend = new GameServer(Server + "/");
        /// <summary>
        /// xUnit makes a new instance of the test class for each test, so every test gets its own
        /// Phone.
        /// </summary>
        protected readonly Phone Phone = new Phone(typeof(MainActivity).Assembly);

        /// <summary>
        /// These values are captured before the constructor overwrites them and are written back in
        /// Dispose.
        /// </summary>
        readonly string _server = App.ConfigurationSettings.BeatMyTeamService.ServerBaseUrl;
        readonly string _pushServer = App.ConfigurationSettings.BeatMyTeamService.PushNotificationServer;

        protected PhoneTest()
        {
            // Touching Backend makes sure the shared server has been created and is listening
            // before any test launches the app.
            GC.KeepAlive(Backend);
            Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
            SimpleIoc.Default.Reset();
            Messenger.Reset();
            // A test may have left the network off; setting it also raises ConnectivityChanged.
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
            var settings = App.ConfigurationSettings.BeatMyTeamService;
            settings.ServerBaseUrl = Server;
            settings.PushNotificationServer = Server + "/api/";
            // ProviderType is forced because the bKash test switches it.
            settings.ProviderType = "GooglePlay";
        }

        protected MainViewModel Main => App.Locator.Main;

        /// <summary>
        /// The profile is read from storage and blocks on the result.
        /// </summary>
        protected static UserProfile SavedProfile() => new UserProfileService().LoadProfile().Result;

        protected void Launch() => Phone.Launch();

        /// <summary>Launches with a saved guest profile and waits until the game page is shown.</summary>
        protected void LaunchGuestGame()
        {
            new UserProfileService().SaveProfile(UserProfile.GenerateGuestProfile()).Wait();
            Launch();
            // The game page from the test server carries the userHidden field, so seeing it in the
            // printout shows the server's answer was loaded, not just requested.
            Assert.True(Phone.WaitUntil(() => Main.WebAppVisible && Printout().Any(l => l.Contains("userHidden"))));
        }

        protected string[] Printout()
        {
            // Copies Phone.Lines under a lock on it, so callers search a snapshot rather than the
            // live list.
            lock (Phone.Lines)
                return Phone.Lines.ToArray();
        }

        /// <summary>
        /// Only exact lines count, so the same URL with another query string is not counted.
        /// </summary>
        protected int Loads(string url) => Printout().Count(l => l == "web view: loading " + url);

        public void Dispose()
        {
            Phone.Dispose();
            var settings = App.ConfigurationSettings.BeatMyTeamService;
            settings.ServerBaseUrl = _server;
            settings.PushNotificationServer = _pushServer;
            // ProviderType goes back to "GooglePlay" rather than to a captured value.
            settings.ProviderType = "GooglePlay";
        }
    }
}
