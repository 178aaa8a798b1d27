/*
 * Checks how incoming push data messages become notifications in the phone's shade, and that the
 * game page registers the phone's push token with the server. Push sends a data message with
 * message, title, contenttype and contentvalue. The shade is keyed by notification id, and a
 * numeric content value becomes the id of its group's summary. Grouping and channels depend on the
 * Android version, so one test lowers Build.VERSION.SdkInt and puts it back in a finally block;
 * the value is static and would otherwise carry into later tests.
 */
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Talvoto.BeatMyTeam.Mobile.Droid.Helpers;
using Xunit;

namespace Talvoto.BeatMyTeam.Mobile.Tests
{
    public class PushTests : PhoneTest
    {
        /// <summary>
        /// Copies the values so later pushes don't change the list being checked.
        /// </summary>
        List<Android.App.Notification> Shade() => Phone.Notifications.Shade.Values.ToList();

        void Push(string message, string contentType, string contentValue) => Phone.Push(new Dictionary<string, string>
        {
            ["message"] = message, ["title"] = "Team", ["contenttype"] = contentType, ["contentvalue"] = contentValue
        });

        [Fact]
        public void GamePageRegistersThePhoneTokenForTheServerUserId()
        {
            // The flag is static and may be left true by an earlier test, so it is cleared first.
            PushNotificationHelper.PushRegistered = false;
            LaunchGuestGame();
            Assert.True(Phone.WaitUntil(() => PushNotificationHelper.PushRegistered));
            var userId = SavedProfile().UserId;
            // The registration JSON must carry the phone's Firebase token as Handle and the
            // server-issued id, quoted, as UserId.
            Assert.Contains(Backend.Registrations, r => r.Contains($"\"Handle\":\"{Phone.FirebaseToken}\"") && r.Contains($"\"UserId\":\"{userId}\""));
        }

        [Fact]
        public void ContentMessagesAreGroupedUnderOneSummaryWithTheContentValueAsId()
        {
            Push("Match starts", "match", "42");
            // Content value 42 becomes the id of a group summary on channel "channel-01".
            Assert.True(Phone.Notifications.Shade[42].GroupSummary);
            Assert.Equal("channel-01", Phone.Notifications.Shade[42].ChannelId);
            Push("Goal", "match", "42");
            // After the second message the shade holds the summary under 42 and one entry for each
            // message, three in all. The summary now shows the latest text.
            Assert.Equal(3, Shade().Count);
            Assert.Single(Shade(), n => n.GroupSummary);
            Assert.Equal("Goal", Phone.Notifications.Shade[42].Text);
            // The group key is "com.talvoto.beatmyteam." plus the upper-cased content type, then
            // ":" and the value.
            Assert.All(Shade(), n => Assert.Equal("com.talvoto.beatmyteam.MATCH:42", n.Group));
        }

        [Fact]
        public void MessagesWithoutBodyNullContentOrBeforeOreo()
        {
            // A body of only a space posts nothing.
            Push(" ", "match", "42");
            Assert.Empty(Shade());
            // Content given as "(null)" gives a plain notification with no group.
            Push("News", "(null)", "(null)");
            Assert.True(Shade().Single() is { GroupSummary: false, Group: null });
            // N (API 24) comes before Oreo (API 26), which introduced notification channels.
            // Clearing the channels first shows that none is created, and the notification gets no
            // channel and no summary.
            Build.VERSION.SdkInt = BuildVersionCodes.N;
            try
            {
                Phone.Notifications.Channels.Clear();
                Push("Old phone", "match", "7");
                Assert.Empty(Phone.Notifications.Channels);
                Assert.True(Shade().Single(n => n.Text == "Old phone") is { GroupSummary: false, ChannelId: null });
            }
            finally
            {
                Build.VERSION.SdkInt = BuildVersionCodes.Q;
            }
        }

        [Fact]
        public void OpeningANotificationLoadsItsContent()
        {
            LaunchGuestGame();
            Push("Match starts", "match", "42");
            Push("Cup final", "match", "43");
            // Open reports whether a notification with that id exists. Opening 43 before 42 shows
            // that each loads its own content value, not the latest push's.
            Assert.True(Phone.Open(43));
            Assert.True(Phone.WaitUntil(() => Phone.TopWebView.Url == Server + "/home/navigate?contenttype=match&contentValue=43"));
            Assert.True(Phone.Open(42));
            Assert.True(Phone.WaitUntil(() => Phone.TopWebView.Url == Server + "/home/navigate?contenttype=match&contentValue=42"));
        }
    }
}
