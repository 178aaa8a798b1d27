/*
 * Every four seconds the view fades its scrollText label out, sets it to the next string from its
 * GameLoadingViewModel binding context, and fades it back in.
 */
using System;
using Talvoto.BeatMyTeam.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Talvoto.BeatMyTeam.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GameLoadingView : ContentView
    {
        public GameLoadingView()
        {
            InitializeComponent();

            ShowScrollText();
        }

        private void ShowScrollText()
        {
            Device.StartTimer(TimeSpan.FromSeconds(4), () =>
            {
                // The label is changed on the main thread because the timer callback may run
                // elsewhere.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await scrollText.FadeTo(0);
                    // This throws if BindingContext is not a GameLoadingViewModel.
                    scrollText.Text = (BindingContext as GameLoadingViewModel).ShowNewText();
                    await scrollText.FadeTo(1, 500);
                });
                // Returning true keeps the timer repeating.
                return true;
            });
        }
    }
}
