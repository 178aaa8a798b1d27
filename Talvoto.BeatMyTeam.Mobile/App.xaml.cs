/*
 * Sets up the Xamarin.Forms application: the constructor builds the XAML-defined UI and shows
 * MainPage, and OnStart starts App Center analytics and crash reporting. The App Center key comes
 * from settings that are read lazily from an embedded JSON resource and cached in a static field.
 */
using Talvoto.BeatMyTeam.Mobile.Models;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using Talvoto.BeatMyTeam.Mobile.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Talvoto.BeatMyTeam.Mobile
{
    public partial class App : Application
    {
        /// <summary>
        /// Loads on first access and caches the result; a null load is not cached, so later
        /// accesses try again.
        /// </summary>
        public static ConfigurationSettings ConfigurationSettings => _configurationSettings ?? (_configurationSettings = LoadConfigurationSettings());
        private static ConfigurationSettings _configurationSettings;
        /// <summary>
        /// The "as" cast yields null if the "Locator" resource is not a ViewModelLocator.
        /// </summary>
        public static ViewModelLocator Locator => Current.Resources["Locator"] as ViewModelLocator;

        public App()
        {
            InitializeComponent();

            MainPage = new MainPage();

        }

        protected override void OnStart()
        {
            // Needs the settings to have loaded, because their AppCenter section is read here.
            AppCenter.Start(ConfigurationSettings.AppCenter.ApiKey,
                  typeof(Analytics), typeof(Crashes));
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        private static ConfigurationSettings LoadConfigurationSettings()
        {
            // The resource name is the App namespace plus the file name, e.g.
            // "Talvoto.BeatMyTeam.Mobile.appsettings.json", so the embedded file must keep that
            // logical name.
            var res = typeof(App).GetTypeInfo().Assembly?.GetManifestResourceStream($"{typeof(App).Namespace}.appsettings.json");
            // A missing resource gives null instead of an exception.
            if (res == null)
            {
                return null;
            }

            using (var sRdr = new StreamReader(res))
            {
                return JsonConvert.DeserializeObject<ConfigurationSettings>(sRdr.ReadToEnd());
            }
        }
    }
}
