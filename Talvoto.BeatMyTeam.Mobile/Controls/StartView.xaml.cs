/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time rather than parsed at
 * runtime.
 */
using System;
using Talvoto.BeatMyTeam.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Talvoto.BeatMyTeam.Mobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartView : ContentView
    {
        public StartView()
        {
            // Builds the elements declared in the XAML; named controls are null until this call
            // runs.
            InitializeComponent();
        }

        void btnPlay_Clicked(object sender, EventArgs e)
        {

        }
    }
}
