/*
 * Layers a Label over an Image in a single-cell Grid, so the text is drawn on top of the picture.
 * Its properties pass straight through to those two children and are not bindable, so they can be
 * set in code or XAML but cannot be data-bound.
 */
using Xamarin.Forms;

namespace Talvoto.BeatMyTeam.Mobile.Controls
{
    /// <summary>
    /// A button drawn as its text over a background image; taps come through GestureRecognizers.
    /// </summary>
    public class GameButton : ContentView
    {
        private readonly Image _background = new Image();
        private readonly Label _label = new Label
        {
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };

        public GameButton()
        {
            // In a single Grid cell, later children draw on top, so _label must come after
            // _background.
            Content = new Grid { Children = { _background, _label } };
        }

        public string Text { get => _label.Text; set => _label.Text = value; }
        public double FontSize { get => _label.FontSize; set => _label.FontSize = value; }
        public Color TextColor { get => _label.TextColor; set => _label.TextColor = value; }
        public ImageSource BackgroundImage { get => _background.Source; set => _background.Source = value; }
        public Aspect BackgroundImageAspect { get => _background.Aspect; set => _background.Aspect = value; }
    }
}
