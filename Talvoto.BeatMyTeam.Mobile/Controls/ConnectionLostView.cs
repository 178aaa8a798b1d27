/*
 * Builds its whole look once in the constructor, as a black background with a centred white label
 * of fixed text; it does not watch the network itself, so other code must show and hide it.
 */
using Xamarin.Forms;

namespace Talvoto.BeatMyTeam.Mobile.Controls
{
    /// <summary>
    /// Tells the player that the connection is lost.
    /// </summary>
    public class ConnectionLostView : ContentView
    {
        public ConnectionLostView()
        {
            BackgroundColor = Color.Black;
            Content = new Label
            {
                Text = "Connection lost. Waiting for the network...",
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
