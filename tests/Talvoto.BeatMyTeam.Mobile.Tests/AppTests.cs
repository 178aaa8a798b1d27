using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using GalaSoft.MvvmLight.Messaging;
using Talvoto.BeatMyTeam.Mobile.Controls;
using Talvoto.BeatMyTeam.Mobile.Messaging;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.ViewModels;
using Xamarin.Forms;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class AppTests : PhoneTest
    {
        [Fact]
        public void NewUserGetsTheStartPage()
        {
            Launch();
            // The data folder is empty, so no profile is saved and the start page must appear once
            // loading ends. The screen offers only the two social logins as text, with no "Play as
            // Guest" text.
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible && !Main.LoadingVisible));
            var screen = Phone.Screen();
            Assert.Contains("Login with Facebook", screen);
            Assert.Contains("Sign in with Google+", screen);
            Assert.DoesNotContain("Play as Guest", screen);
        }

        [Fact]
        public void SavedGuestGoesStraightToTheGame()
        {
            var guest = UserProfile.GenerateGuestProfile();
            new Services.UserProfileService().SaveProfile(guest).Wait();
            Launch();
            // The top web view may have no URL yet. The "== true" turns that null into false, so
            // the wait keeps polling instead of failing.
            Assert.True(Phone.WaitUntil(() => Phone.TopWebView.Url?.Contains("/account/loginguest?") == true));
            // The saved guest's own id must travel in the entry URL as guestid, which is how
            // GuestGameEntryUrl builds it.
            Assert.Contains("guestid=" + guest.UserId, Phone.TopWebView.Url);
            Assert.False(Main.StartPageVisible);
        }

        [Fact]
        public void GuestCommandLoadsTheGameAndSavesTheServerId()
        {
            var completed = false;
            Launch();
            Assert.True(Phone.WaitUntil(() => Main.StartPageVisible));
            // The message is registered before the tap so a UserProfileCompleteMessage sent
            // straight after it is not missed. PhoneTest's constructor reset the messenger, so no
            // earlier test's handlers are left.
            Messenger.Default.Register<UserProfileCompleteMessage>(this, m => completed = true);
            // Single throws unless the start page holds exactly one GameButton with exactly one
            // tap recognizer. The tap is sent through Phone.OnUi.
            Phone.OnUi(() => Application.Current.MainPage.Descendants().OfType<GameButton>().Single()
                .GestureRecognizers.OfType<TapGestureRecognizer>().Single().SendTapped(null));
            // All three must hold at once: the web app is shown, the loading overlay is still up,
            // and the profile message has arrived.
            Assert.True(Phone.WaitUntil(() => Main.WebAppVisible && Main.LoadingVisible && completed));
            Assert.Contains("/account/loginguest?", Phone.TopWebView.Url);
            // The test server numbers accounts 1, 2, 3, … in the order it first sees them, so
            // after the guest entry page the saved UserId must parse as an int.
            Assert.True(int.TryParse(SavedProfile().UserId, out _));
            // Loading must then end, with 5 passed as this wait's limit.
            Assert.True(Phone.WaitUntil(() => !Main.LoadingVisible, 5));
        }

        /// <summary>The longest the UI thread took to run a tap in that time.</summary>
        TimeSpan LongestUiWait(double seconds)
        {
            var longest = TimeSpan.Zero;
            // The loop samples every 50 ms until the time is up, so a 2-second call takes at most
            // about 40 samples.
            for (var end = DateTime.UtcNow.AddSeconds(seconds); DateTime.UtcNow < end; Thread.Sleep(50))
            {
                // The timer includes queueing, so a sample measures how long the UI thread was
                // busy before it reached the empty action.
                var watch = Stopwatch.StartNew();
                Phone.OnUi(() => { });
                longest = watch.Elapsed > longest ? watch.Elapsed : longest;
            }
            return longest;
        }

        [Fact]
        public void PageLoadsLeaveTheScreenFreeAndFailedOnesAreRetried()
        {
            LaunchGuestGame();
            // Reloading the current game URL starts a real page load, and the UI thread must never
            // stall for more than 500 ms during it.
            Phone.Navigate(Phone.TopWebView.Url);
            Assert.InRange(LongestUiWait(2), TimeSpan.Zero, TimeSpan.FromMilliseconds(500));
            // The test server answers /missing with 404. This failed load must not stall the UI
            // either, and it must be loaded again, so at least two matching printout lines appear.
            Phone.Navigate(Server + "/missing");
            Assert.InRange(LongestUiWait(3), TimeSpan.Zero, TimeSpan.FromMilliseconds(500));
            Assert.True(Phone.WaitUntil(() => Loads(Server + "/missing") >= 2));
        }

        [Fact]
        public void ConnectionLostShowsItsViewAndRegainedReloads()
        {
            LaunchGuestGame();
            var game = Phone.TopWebView.Url;
            // The load count is taken before the network drops, so the wait below needs a fresh
            // load of the same game URL.
            var loads = Loads(game);
            Phone.SetNetwork(false);
            Assert.True(Phone.WaitUntil(() => Main.ConnectionLostVisible));
            Assert.Contains("ConnectionLostView", Phone.Screen());
            Phone.SetNetwork(true);
            // Both conditions must hold: the lost-connection view is hidden again and the game
            // page has been reloaded.
            Assert.True(Phone.WaitUntil(() => !Main.ConnectionLostVisible && Loads(game) > loads));
        }

        [Fact]
        public void LoadingScreenShowsATipEveryFourSeconds()
        {
            Launch();
            Label tip = null;
            // The lookup runs inside Phone.OnUi and needs exactly one GameLoadingView holding
            // exactly one Label, the tip.
            Phone.OnUi(() => tip = Application.Current.MainPage.Descendants().OfType<GameLoadingView>().Single().Descendants().OfType<Label>().Single());
            // No tip text is set right after launch.
            Assert.True(Phone.OnUi(() => tip.Text == null));
            // A limit of 6 leaves room beyond the four-second interval. The tip must be fully
            // shown (Opacity 1), and its text must be one of a fresh GameLoadingViewModel's
            // ScrollText entries.
            Assert.True(Phone.WaitUntil(() => tip.Opacity == 1 && new GameLoadingViewModel().ScrollText.Contains(tip.Text), 6));
        }
    }
}
