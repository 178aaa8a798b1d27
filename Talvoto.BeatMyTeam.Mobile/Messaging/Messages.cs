/*
 * Message types for the MVVM Light messenger, as MainActivity's use of UserProfileCompleteMessage
 * shows; five carry nothing and signal by type alone, while two carry a game URL or a user id.
 */
namespace Talvoto.BeatMyTeam.Mobile.Messaging
{
    public class LoadGameMessage
    {
        public LoadGameMessage(string gameUrl)
        {
            GameUrl = gameUrl;
        }

        public string GameUrl { get; }
    }

    public class ReloadGameMessage { }

    public class ClosePaymentWindowMessage { }

    public class CanInitializeMessage { }

    public class GameLoadedMessage { }

    public class UserIdRetrievedMessage
    {
        public UserIdRetrievedMessage(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }
    }

    public class UserProfileCompleteMessage { }
}
