/*
 * Registers the app's services and view models in the shared SimpleIoc container and exposes the
 * view models for binding. SimpleIoc builds MainViewModel and PushNotificationService by resolving
 * their constructor arguments from these registrations.
 */
using GalaSoft.MvvmLight.Ioc;
using Talvoto.BeatMyTeam.Mobile.Models;
using Talvoto.BeatMyTeam.Mobile.Services;
using Talvoto.BeatMyTeam.Mobile.Services.IAP;

namespace Talvoto.BeatMyTeam.Mobile.ViewModels
{
    /// <summary>
    /// http://www.mvvmlight.net
    /// </summary>
    public class ViewModelLocator
    {
        internal SimpleIoc services = SimpleIoc.Default;
        public ViewModelLocator()
        {
            // The factory reads App.ConfigurationSettings only when ServiceConfiguration is first
            // resolved, and registration is skipped if an instance was already created.
            if (!services.ContainsCreated<ServiceConfiguration>()) {
                services.Register<ServiceConfiguration>(() => new ServiceConfiguration(App.ConfigurationSettings));
            }
            services.Register<UserProfileService>();
            services.Register<PushNotificationService>();
            services.Register<IInAppPurchaseService, InAppPurchaseService>();
            services.Register<MainViewModel>();
            services.Register<GameLoadingViewModel>();
        }

        public MainViewModel Main
        {
            // GetInstance without a key returns the same cached instance on every call.
            get { return services.GetInstance<MainViewModel>(); }
        }
        public GameLoadingViewModel GameLoading
        {
            get { return services.GetInstance<GameLoadingViewModel>(); }
        }
    }
}
