/*
 * Drives the main screen by deciding whether to show the start page or load the game. It builds
 * the game entry URL for guest, Facebook or Google users and toggles the visibility flags the view
 * binds to. It talks to the rest of the app through the MvvmLight Messenger: CanInitializeMessage
 * starts Initialize, GameLoadedMessage shows the game, and UserIdRetrievedMessage updates the
 * stored user id; LoadGameMessage or ReloadGameMessage go out when the game should load or reload.
 * The stored UserProfile is the shared state, and every login path saves a profile before LoadGame
 * sends its URL. SetState is the one place that sets the visibility flags as a group.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using GalaSoft.MvvmLight;
using Talvoto.BeatMyTeam.Mobile.Services;
using Talvoto.BeatMyTeam.Mobile.Messaging;
using GalaSoft.MvvmLight.Command;
using Talvoto.BeatMyTeam.Mobile.Models;
using GalaSoft.MvvmLight.Messaging;
using Xamarin.Essentials;

namespace Talvoto.BeatMyTeam.Mobile.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private readonly IGoogleManager _googleManager;
        private readonly IFacebookManager _facebookManager;
        private bool _loading = false;
        private bool _webAppVisible = false;
        private bool _spinnerVisible = false;
        private bool _startPageVisible;
        private bool _playAsGuestVisible = false;
        private bool _connectionLostVisible = false;
        private ViewModelState _previousState = ViewModelState.LoadingInitialData;
        private GoogleUser _googleUser;
        private FacebookUser _facebookUser;
        private RelayCommand _playGuestCommand;
        private UserProfileService _userProfileService;
        private ServiceConfiguration _serviceConfiguration;

        /// <summary>
        /// Each visibility setter raises PropertyChanged on every assignment, even when the value
        /// is unchanged.
        /// </summary>
        public bool WebAppVisible
        {
            get { return _webAppVisible; }
            set
            {
                _webAppVisible = value;
                RaisePropertyChanged("WebAppVisible");
            }
        }

        public bool LoadingVisible
        {
            get { return _loading; }
            set
            {
                _loading = value;
                RaisePropertyChanged("LoadingVisible");
            }
        }

        public bool SpinnerVisible
        {
            get { return _spinnerVisible; }
            set
            {
                _spinnerVisible = value;
                RaisePropertyChanged("SpinnerVisible");
            }
        }

        public bool PlayAsGuestVisible
        {
            get { return _playAsGuestVisible; }
            set
            {
                _playAsGuestVisible = value;
                RaisePropertyChanged("PlayAsGuestVisible");
            }
        }


        public bool StartPageVisible
        {
            get { return _startPageVisible; }
            set
            {
                _startPageVisible = value;
                RaisePropertyChanged("StartPageVisible");
            }
        }

        public bool ConnectionLostVisible
        {
            get { return _connectionLostVisible; }
            set
            {
                _connectionLostVisible = value;
                RaisePropertyChanged("ConnectionLostVisible");
            }
        }

        public RelayCommand PlayGuestCommand
        {
            get { return _playGuestCommand ?? new RelayCommand(PlayGuest); }
        }

        public RelayCommand GoogleLoginCommand { get; set; }

        public RelayCommand FacebookLoginCommand { get; set; }

        public GoogleUser GoogleUser
        {
            get { return _googleUser; }
            set
            {
                _googleUser = value;
                RaisePropertyChanged("GoogleUser");
            }
        }

        public FacebookUser FacebookUser
        {
            get { return _facebookUser; }
            set
            {
                _facebookUser = value;
                RaisePropertyChanged("FacebookUser");
            }
        }

        public MainViewModel(UserProfileService userProfileService, ServiceConfiguration serviceConfiguration)
        {
            _serviceConfiguration = serviceConfiguration;
            _userProfileService = userProfileService;
            // The Facebook and Google login managers are resolved from DependencyService, so each
            // platform supplies its own implementation.
            _facebookManager = DependencyService.Get<IFacebookManager>();
            _googleManager = DependencyService.Get<IGoogleManager>();
            // Initialize runs only when another part of the app sends CanInitializeMessage, not
            // from this constructor.
            Messenger.Default.Register<CanInitializeMessage>(this, m => {
                Initialize();
            });
            Messenger.Default.Register<UserIdRetrievedMessage>(this, async m => {
                //App Center doesn't create the Installation ID until the Play/Step 1 profile is 
                //saved so we instead wait for the user id message to say the user is ready to play,
                //we then store the records for the push notification messaging service.
                UserProfile userProfile = await _userProfileService.LoadProfile();
                // Facebook and Google profiles are saved without a UserId, so their null stored id
                // differs from the message's id and gets replaced; a missing profile is left
                // unsaved.
                if (userProfile != null && userProfile.UserId != m.UserId)
                {
                    userProfile.UserId = m.UserId;
                    await _userProfileService.SaveProfile(userProfile);
                }
                // Sent even when no profile is stored or the id already matched.
                Messenger.Default.Send(new UserProfileCompleteMessage());
            });
            GoogleLoginCommand = new RelayCommand(GoogleLogin);
            FacebookLoginCommand = new RelayCommand(FacebookLogin);
        }

        /// <summary>
        /// Each call adds another ConnectivityChanged handler and GameLoadedMessage registration.
        /// It shows the loading view, then loads the stored profile on the main thread. With no
        /// stored profile it shows the start page; otherwise it loads the game.
        /// </summary>
        public void Initialize()
        {
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            Messenger.Default.Register<GameLoadedMessage>(this, m =>
            {
                SetState(ViewModelState.GameVisible);
            });
            SetState(ViewModelState.LoadingInitialData);
            MainThread.BeginInvokeOnMainThread(async () => {
                UserProfile userProfile = await _userProfileService.LoadProfile();
                if (userProfile == null) {
                    SetState(ViewModelState.StartPage);
                } else {
                    LoadGame(userProfile);
                }
            });
        }

        /// <summary>
        /// Sends the notification's navigate URL without changing state, so the current visibility
        /// flags stay as they are.
        /// </summary>
        public void LoadGameFromNotification(string contentType, string contentValue)
        {
            Messenger.Default.Send(new LoadGameMessage(_serviceConfiguration.GameEntryForNotificationUrl(contentType, contentValue)));
        }

        /// <summary>
        /// Shows the spinner and sends a LoadGameMessage with the entry URL for the profile's
        /// UserType, always with culture 'en'. A null profile does nothing, and a UserType outside
        /// the three cases changes state but sends nothing.
        /// </summary>
        private void LoadGame(UserProfile userProfile)
        {
            if (userProfile != null)
            {
                SetState(ViewModelState.LoadingGame);
                switch (userProfile.UserType)
                {
                    case UserType.Guest:
                        Messenger.Default.Send(new LoadGameMessage(_serviceConfiguration.GuestGameEntryUrl(userProfile.UserId, "en")));
                        break;
                    case UserType.Facebook:
                        Messenger.Default.Send(new LoadGameMessage(_serviceConfiguration.LoginSocialEntryUrl(userProfile.FacebookUser, "Facebook", "en")));
                        break;
                    case UserType.Google:
                        Messenger.Default.Send(new LoadGameMessage(_serviceConfiguration.LoginSocialEntryUrl(userProfile.GoogleUser, "Google", "en")));
                        break;
                }
            }
        }

        /// <summary>
        /// Creates a new guest profile with a fresh GUID on each call and saves it before LoadGame,
        /// so the next Initialize finds it and skips the start page.
        /// </summary>
        private void PlayGuest()
        {
            SetState(ViewModelState.LoadingGame);
            MainThread.BeginInvokeOnMainThread(async () => {
                UserProfile newGuestProfile = UserProfile.GenerateGuestProfile();
                await _userProfileService.SaveProfile(newGuestProfile);
                LoadGame(newGuestProfile);
            });
        }

        /// <summary>
        /// Internet or ConstrainedInternet counts as online and sends ReloadGameMessage on every
        /// such event; any other access level shows the connection-lost overlay.
        /// </summary>
        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            if (e.NetworkAccess == NetworkAccess.Internet || e.NetworkAccess == NetworkAccess.ConstrainedInternet)
            {
                SetState(ViewModelState.ConnectionRegained);
                Messenger.Default.Send(new ReloadGameMessage());
            }
            else
            {
                SetState(ViewModelState.ConnectionLost);
            }
        }

        /// <summary>
        /// Sets every visibility flag for the loading, start page and game states, while the two
        /// connection states touch only ConnectionLostVisible, so the view underneath stays as it
        /// was.
        /// </summary>
        private void SetState(ViewModelState newState)
        {
            switch (newState)
            {
                // Example: LoadingInitialData shows the loading view without the spinner, while
                // LoadingGame shows it with the spinner.
                case ViewModelState.LoadingInitialData:
                    LoadingVisible = true;
                    StartPageVisible = false;
                    SpinnerVisible = false;
                    WebAppVisible = false;
                    ConnectionLostVisible = false;
                    break;
                case ViewModelState.LoadingGame:
                    LoadingVisible = true;
                    StartPageVisible = false;
                    SpinnerVisible = true;
                    WebAppVisible = false;
                    ConnectionLostVisible = false;
                    break;
                case ViewModelState.StartPage:
                    LoadingVisible = false;
                    StartPageVisible = true;
                    SpinnerVisible = false;
                    WebAppVisible = false;
                    ConnectionLostVisible = false;
                    break;
                // LoadingVisible is left true here and cleared on the main thread 3500 ms later,
                // so the loading view stays over the newly visible web app for that time.
                case ViewModelState.GameVisible:
                    StartPageVisible = false;
                    SpinnerVisible = false;
                    WebAppVisible = true;
                    ConnectionLostVisible = false;
                    Device.BeginInvokeOnMainThread(async () => {
                        await Task.Delay(3500);
                        LoadingVisible = false;
                    });
                    break;
                case ViewModelState.ConnectionLost:
                    ConnectionLostVisible = true;
                    break;
                case ViewModelState.ConnectionRegained:
                    ConnectionLostVisible = false;
                    break;
            }
            _previousState = newState;
        }

        /// <summary>
        /// The OnLoginComplete overload whose parameters match the manager's callback type is the
        /// one passed here.
        /// </summary>
        private void FacebookLogin()
        {
            _facebookManager.Login(OnLoginComplete);
        }

        /// <summary>
        /// A null user is ignored and message is not read; otherwise the user is shown, and on the
        /// main thread a Facebook profile is saved and the game loaded.
        /// </summary>
        private void OnLoginComplete(FacebookUser facebookUser, string message)
        {
            if (facebookUser != null)
            {
                FacebookUser = facebookUser;
                MainThread.BeginInvokeOnMainThread(async () => {
                    UserProfile userProfile = new UserProfile { FacebookUser = facebookUser, UserType = UserType.Facebook };
                    await _userProfileService.SaveProfile(userProfile);
                    LoadGame(userProfile);
                });
            }
        }

        private void GoogleLogin()
        {
            _googleManager.Login(OnLoginComplete);
        }

        /// <summary>
        /// Follows the same flow as the Facebook overload, but saves a Google profile.
        /// </summary>
        private void OnLoginComplete(GoogleUser googleUser, string message)
        {
            if (googleUser != null)
            {
                GoogleUser = googleUser;
                MainThread.BeginInvokeOnMainThread(async () => {
                    UserProfile userProfile = new UserProfile { GoogleUser = googleUser, UserType = UserType.Google };
                    await _userProfileService.SaveProfile(userProfile);
                    LoadGame(userProfile);
                });
                
            }
        }

        /// <summary>
        /// Screens the view can be in; SetState maps each one to visibility flags.
        /// </summary>
        private enum ViewModelState
        {
            LoadingInitialData,
            StartPage,
            LoadingGame,
            ConnectionLost,
            ConnectionRegained,
            GameVisible
        }
    }
}
