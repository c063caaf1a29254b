/*
 * Backs the settings screen by exposing sign-in state and the CV-search opt-in as change-notifying
 * flags, plus commands for account actions, navigation, feedback and outside pages. The
 * constructor seeds the flags from the shared Client and subscribes to its InitialisationComplete
 * and ProfileCacheUpdated events, whose handlers refresh the same flags later. Most commands check
 * ConnectivityStatusManager first and simply do nothing when the device is offline. Every command
 * getter builds a new Command each time it is read.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.ApiClients;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Auth;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using JobseekerApp.Views.Settings;
using Version.Plugin;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Settings
{
    public class SettingsViewModel : BaseViewModel
    {
        /// <summary>
        /// Counts taps on ShowETDeviceID, and is reset to zero only after the information alert has
        /// been shown.
        /// </summary>
        private int _clickCount;
        private bool _isSignedIn;
        private bool _isSignedOut;
        private bool _isCVSearchable;

        public SettingsViewModel()
        {
            Title = Localize.GetString("settings");

            // Subscribing before the initial values are read lets changes raised after
            // construction update the flags through the handlers below.
            Client.InitialisationComplete += Client_InitialisationComplete;
            Client.ProfileCacheUpdated += ClientOnProfileCacheUpdated;

            // A missing profile at construction shows as not searchable, as in the update
            // handler below.
            IsCVSearchable = Client.ApiProfile?.Profile?.OptIntoCvSearch ?? false;
            // IsSignedIn and IsSignedOut are always set as a pair, each the inverse of the other,
            // both here and in Client_InitialisationComplete.
            IsSignedIn = Client.IsSignedIn;
            IsSignedOut = !Client.IsSignedIn;
        }

        public bool IsSignedIn
        {
            get => _isSignedIn;
            set
            {
                // Returning early on an equal value means PropertyChanged is raised only for a
                // real change, so repeated refreshes from the client events do not rebind the
                // view.
                if (_isSignedIn == value) return;
                _isSignedIn = value;
                OnPropertyChanged(nameof(IsSignedIn));
            }
        }

        public bool IsSignedOut
        {
            get => _isSignedOut;
            set
            {
                if (_isSignedOut == value) return;
                _isSignedOut = value;
                OnPropertyChanged(nameof(IsSignedOut));
            }
        }

        public bool IsCVSearchable
        {
            get => _isCVSearchable;
            set
            {
                if (_isCVSearchable == value) return;
                _isCVSearchable = value;
                OnPropertyChanged(nameof(IsCVSearchable));
            }
        }

        /// <summary>
        /// Built from a localized label, the plugin's version string and BuildConfiguration, giving
        /// for example "Version: 1.2.3 (Release)" when the label resolves to "Version".
        /// </summary>
        public string AppVersion => Localize.GetString("settings_Version") + ": " + CrossVersion.Current.Version + " (" + BuildConfiguration + ")";

        /// <summary>
        /// Shows a loading overlay, flips the opt-in locally, saves the new value through the
        /// profile API and then closes the overlay.
        /// </summary>
        public ICommand ToggleIsCVSearchable
        {
            get
            {
                return new Command(async () =>
                {
                    await AlertsHelper.ShowLoading();
                    // The flag is flipped before the save, so the view already shows the new state
                    // while the request runs, and the saved value is the flipped one.
                    IsCVSearchable = !IsCVSearchable;
                    await Client.ApiProfile.SaveOptIntoCVSearch(IsCVSearchable);
                    await AlertsHelper.CloseLoading();
                });
            }
        }

        /// <summary>
        /// Re-reads the opt-in from the cached profile whenever the client reports a cache update,
        /// falling back to false when the profile is missing.
        /// </summary>
        private void ClientOnProfileCacheUpdated(bool showLoading)
        {
            IsCVSearchable = Client.ApiProfile?.Profile?.OptIntoCvSearch ?? false;
        }

        /// <summary>
        /// Refreshes both sign-in flags once the client reports that initialisation is complete.
        /// </summary>
        private void Client_InitialisationComplete()
        {
            IsSignedIn = Client.IsSignedIn;
            IsSignedOut = !Client.IsSignedIn;
        }

        // Helper to get current build configuration
        private static string BuildConfiguration
        {
            get
            {
                return "Release";
            }
        }

        public ICommand ChangeEmailOrPassword
        {
            get
            {
                return new Command(async () =>
                {
                    // When offline the command returns without any message; the page opens only if
                    // the user accepts the ChangeEmailOrPassword alert.
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        var displayOptions = await AlertsHelper.ShowAlert(AlertMessages.SettingsView.ChangeEmailOrPassword);
                        if(displayOptions)
                        {
                            UrlSchemeHelper.OpenUrl("https://www.jobboard.example/account/signin");
                        }
                    }
                });
            }
        }

        public ICommand GoToContacts
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new ContactsView());
                });
            }
        }

        public ICommand GoToNotifications
        {
            get
            {
                return new Command(async () =>
                {
                    await Navigation.PushAsync(new NotificationsView());
                });
            }
        }

        public ICommand SendFeedback
        {
            get
            {
                return new Command(async () =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        // Passes UserFeedbackType.Willingly to the shared feedback popup.
                        await ShowFeedbackPopup(UserFeedbackType.Willingly);
                    }
                });
            }
        }

        public ICommand RateApp
        {
            get
            {
                return new Command(() =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        UrlSchemeHelper.OpenUrl(Constants.REVIEW_URL);
                    }
                });
            }
        }

        public ICommand TweetApp
        {
            get
            {
                return new Command(async () =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        // Hands the deeplink constant, the URL constant and an identifier string
                        // to OpenDeeplinkOrUrl, running the call on a thread-pool thread through
                        // Task.Run.
                        await Task.Run(() => UrlSchemeHelper.OpenDeeplinkOrUrl(Constants.TWITTERDEEPLINK, Constants.TWITTERURL, "com.twitter"));
                    }
                });
            }
        }

        public ICommand ShowTutorial
        {
            get
            {
                return new Command(async () =>
                {
                    // The dashboard is switched to the jobs feed tab, with no sub tab, before the
                    // tutorial popup is shown.
                    DashboardChangeTab(TabIndex.JobsFeed, SubTabIndex.None);
                    await AlertsHelper.ShowTutorialJobstackPopup();
                });
            }
        }

        public ICommand TermsConditions
        {
            get
            {
                return new Command(() =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        UrlSchemeHelper.OpenUrl("https://www.jobboard.example/terms");
                    }
                });
            }
        }

        public ICommand PrivacyPolicy
        {
            get
            {
                return new Command(() =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        UrlSchemeHelper.OpenUrl("https://www.jobboard.example/privacy");
                    }
                });
            }
        }

        public ICommand SignInOut
        {
            get
            {
                return new Command(async () =>
                {
                    // The branch depends on the client's live sign-in state rather than the bound
                    // flags.
                    if (Client.IsSignedIn)
                    {
                        var displayOptions = await AlertsHelper.ShowAlert(AlertMessages.SettingsView.Logout);
                        if (displayOptions)
                        {
                            await AlertsHelper.ShowLoading();
                            // Keeps the loading overlay up for one second before SignOut is
                            // awaited.
                            await Task.Delay(1000);
                            await Client.SignOut();
                            await AlertsHelper.CloseLoading();
                            // Recorded only when the user confirmed the logout alert and after
                            // SignOut and CloseLoading have both completed.
                            AnalyticsHelper.TrackEvent(EventAction.sign_out, EventCategory.key_event, GetType());
                        }
                    }
                    else
                    {
                        // Signing out needs no connectivity check, but opening the sign-in page
                        // does.
                        if (ConnectivityStatusManager.Instance.IsConnected())
                        {
                            // The same SignInView is used for signing in and for registering, with
                            // the Action passed to its view model choosing the mode.
                            await Navigation.PushAsync(new SignInView(new SignInViewModel(Action.SignIn)));
                        }
                    }
                });
            }
        }

        public ICommand Register
        {
            get
            {
                return new Command(async () =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        // Registration is offered only when the device is online and no user is
                        // signed in; otherwise the command does nothing.
                        if (!Client.IsSignedIn)
                        {
                            await Navigation.PushAsync(new SignInView(new SignInViewModel(Action.Register)));
                        }
                    }
                });
            }
        }

        public ICommand ShowETDeviceID
        {
            get
            {
                return new Command(async () =>
                {
                    // The first ten taps only advance the counter: taps one to ten leave it at 1
                    // to 10 and return, and the eleventh makes it 11, so the alert appears.
                    _clickCount++;
                    if (_clickCount <= 10)
                        return;

                    string msg = "Device ID: " + Client.UserInformation.DeviceId;
                    msg += "\r\n User ID: " + Client.UserInformation.UserId;
                    msg += "\r\n Environment: " + "Live";

                    await AlertsHelper.ShowBrarerelAlert(new DisplayAlertMessage("Information", msg));
                    // Resetting after the alert means another eleven taps are needed to show it
                    // again.
                    _clickCount = 0;
                });
            }
        }
    }
}
