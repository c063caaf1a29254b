/*
 * Abstract base for the app's view models. Its property setters skip assignments of an equal value
 * and otherwise raise PropertyChanged through OnPropertyChanged, so views can bind to the title
 * and the custom navigation-bar state. It also supplies shared commands for going back, closing
 * popups, and moving to sign-in, register and job details. The constructor subscribes OnLogout to
 * the client's sign-out event, but only when App.Client already exists. OnAppearing reports a
 * screen load to analytics, and job-detail navigation is gated by a static flag that every view
 * model shares.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.ApiClients;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Auth;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Popups;
using JobseekerApp.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using AuthAction = JobseekerApp.Model.Enums.Auth.Action;

namespace JobseekerApp.ViewModels
{
    public abstract class BaseViewModel : IViewModel, INotifyPropertyChanged
    {
        protected BaseViewModel()
        {
            if (Client != null)
            {
                Client.OnSignOut += OnLogout;
            }
        }

        #region Public Properties

        /// <summary>
        /// This is not cached, so each read returns whatever App.Client currently is.
        /// </summary>
        public ApiClient Client { get { return App.Client; } }

        public INavigation Navigation
        {
            get { return _navigation;}
            set
            {
                // The equality guard stops PropertyChanged from firing when the same value is
                // assigned again, so bound views don't refresh for nothing.
                if (Equals(_navigation, value)) return;
                _navigation = value;
                OnPropertyChanged(nameof(Navigation));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool ShowConnectedView
        {
            get { return _showConnectedView; }
            set
            {
                if (_showConnectedView == value) return;
                _showConnectedView = value;
                OnPropertyChanged(nameof(ShowConnectedView));
            }
        }

        public bool ShowOfflineView
        {
            get { return _showOfflineView; }
            set
            {
                if (_showOfflineView == value) return;
                _showOfflineView = value;
                OnPropertyChanged(nameof(ShowOfflineView));
            }
        }

        public string Title
        {
            get { return _title;}
            set
            {
                // The comparison is ordinal, so a change in case alone still notifies; for
                // example, "Jobs" to "jobs" raises PropertyChanged.
                if (string.Equals(_title, value, StringComparison.Ordinal)) return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string CustomNavRightButtonText
        {
            get { return _customNavRightButtonText;}
            set
            {
                if (string.Equals(_customNavRightButtonText, value, StringComparison.Ordinal)) return;
                _customNavRightButtonText = value;
                OnPropertyChanged(nameof(CustomNavRightButtonText));
            }
        }

        public bool CustomNavRightButtonVisible
        {
            get { return _customNavRightButtonVisible; }
            set
            {
                if (_customNavRightButtonVisible == value) return;
                _customNavRightButtonVisible = value;
                OnPropertyChanged(nameof(CustomNavRightButtonVisible));
            }
        }

        /// <summary>
        /// The property name and its backing field name differ, and notifications use the property
        /// name, so bindings must target CustomNavBrarerelLogoIsVisible.
        /// </summary>
        public bool CustomNavBrarerelLogoIsVisible
        {
            get { return _customNavReedlogoIsVisible; }
            set
            {
                if (_customNavReedlogoIsVisible == value) return;
                _customNavReedlogoIsVisible = value;
                OnPropertyChanged(nameof(CustomNavBrarerelLogoIsVisible));
            }
        }

        public bool CustomNavRightButtonEnabled
        {
            get { return _customNavRightButtonEnabled; }
            set
            {
                if (_customNavRightButtonEnabled == value) return;
                _customNavRightButtonEnabled = value;
                OnPropertyChanged(nameof(CustomNavRightButtonEnabled));
            }
        }

        public ICommand CustomNavBackButtonCommand
        {
            get { return _customNavBackButtonCommand; }
            set
            {
                if (Equals(_customNavBackButtonCommand, value)) return;
                _customNavBackButtonCommand = value;
                OnPropertyChanged(nameof(CustomNavBackButtonCommand));
            }
        }

        public ICommand CustomNavRightButtonCommand
        {
            get { return _customNavRightButtonCommand; }
            set
            {
                if (Equals(_customNavRightButtonCommand, value)) return;
                _customNavRightButtonCommand = value;
                OnPropertyChanged(nameof(CustomNavRightButtonCommand));
            }
        }
        #endregion
        #region Virtual Methods

        public virtual void OnAppearing()
        {
            SendGAOnAppearingView();
        }

        public virtual void OnDisappearing()
        {
        }

        public virtual void OnLogout()
        {
        }

        public virtual void OnBackButtonPressed()
        {
            // The task from PopAsync is not awaited, so its failures are not caught here, unlike
            // in GoBack.
            Navigation.PopAsync();
        }
        /// <summary>
        /// Each read of this property builds a new Command, so no command state carries over
        /// between reads; the same holds for ClosePopup and the sign-in and register commands.
        /// </summary>
        public virtual ICommand GoBack => new Command(async () =>
        {
            try
            {

                // A null Navigation does nothing and logs nothing, while an empty stack only
                // writes a debug message.
                if (Navigation != null && Navigation.NavigationStack.Any())
                {
                    await Navigation.PopAsync();
                }
                else if (Navigation != null)
                {
                    AnalyticsHelper.LogDebugToInsights("Trying to popup a page when the navigation stack is empty.");
                }
            }
            catch (ArgumentOutOfRangeException aoex)
            {
                // Both catch blocks log a warning and swallow the exception, so running the
                // command never throws to the binding.
                AnalyticsHelper.LogError(
                    new ErrorDetails
                    {
                        Exception = aoex,
                        Message = $"BaseViewModel - GoBack - ArgumentOutOfRangeException{aoex.Message}",
                        MessageType = LogMessageType.Warning
                    });
            }
            catch (Exception ex)
            {
                AnalyticsHelper.LogError(
                      new ErrorDetails
                      {
                          Exception = ex,
                          Message = $"BaseViewModel - GoBack - Exception - {ex.Message}",
                          MessageType = LogMessageType.Warning
                      });
            }
        });

        /// <summary>
        /// The popup is removed from the Rg popup stack, not from the page Navigation, and this
        /// method does not check whether any popup is open.
        /// </summary>
        public virtual ICommand ClosePopup => new Command(async () =>
        {
            await PopupNavigation.PopAsync();
        });

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The handler is copied to a local first so a subscriber detaching between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Private Methods

        private void SendGAOnAppearingView()
        {
            // These are exact type matches, so subclasses of these three view models are still
            // tracked.
            if (GetType() == typeof(LoadingPopupViewModel) ||
                GetType() == typeof(DashboardViewModel) ||
                GetType() == typeof (InitializeViewModel))
                return;
            AnalyticsHelper.TrackScreenLoad(GetType());
        }


        #endregion Private Methods
        #region OtherImplementations

        public async Task ShowFeedbackPopup(UserFeedbackType userFeedbackType)
        {
            try
            {
                await AlertsHelper.ShowFeedbackPopup(userFeedbackType);
            }
            catch (Exception e)
            {
                // The exception is reported and then rethrown, so the caller still sees it.
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public void DashboardChangeTab(TabIndex tab, SubTabIndex subTab = SubTabIndex.None)
        {
            // When the main view has not been created yet, the tab change is silently skipped.
            var mainPage = App.MainView;
            if (mainPage == null)
                return;

            mainPage.DetailView.ChangeTab(tab, subTab);
        }

        /// <summary>
        /// Because this flag is static, a click in one view model blocks job-detail navigation from
        /// every other one.
        /// </summary>
        protected static bool _jobDetailsClickEnabled = true;
        private INavigation _navigation;
        private bool _showConnectedView;
        private bool _showOfflineView;
        private string _title;
        private string _customNavRightButtonText;
        /// <summary>
        /// The right navigation button starts out visible and enabled, and the logo starts out
        /// hidden.
        /// </summary>
        private bool _customNavRightButtonVisible = true;
        private bool _customNavReedlogoIsVisible;
        private bool _customNavRightButtonEnabled = true;
        private ICommand _customNavBackButtonCommand;
        private ICommand _customNavRightButtonCommand;

        #region Virtual Methods implementations

        public async Task GoToJobDetails(Job job, bool showLoading = false)
        {
            try
            {
                //Just to make sure 2 clicks won't be called quickly one after the other
                if (_jobDetailsClickEnabled)
                {
                    // The flag is cleared before the first await, so a second call arriving while
                    // loading or pushing sees false and does nothing; this method never sets it
                    // back to true.
                    _jobDetailsClickEnabled = false;
                    await AlertsHelper.ShowLoading();
                    AnalyticsHelper.TrackEvent(EventAction.job_click, EventCategory.key_event, GetType());
                    // The push goes onto the detail page's navigation, not this view model's
                    // Navigation property. If it throws, CloseLoading is skipped and the error
                    // goes to the catch block.
                    await App.MainView.Detail.Navigation.PushAsync(new JobDetailsView(new JobDetailsViewModel(job, showLoading)));
                    await AlertsHelper.CloseLoading();
                }
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                throw;
            }
        }

        public ICommand GoToSignInViewCommand => new Command<AuthAction>(async (action) =>
        {
            // When offline, the tap is ignored without navigating or tracking.
            if (ConnectivityStatusManager.Instance.IsConnected())
            {
                // The analytics source is the active page's type, not this view model's type.
                AnalyticsHelper.TrackEvent(EventAction.sign_in, EventCategory.click_event, App.ActivePage.GetType());
                await Navigation.PushAsync(new SignInView(new SignInViewModel(action, false)));
            }
        });

        public ICommand GoToRegisterViewCommand => new Command<AuthAction>(async (action) =>
        {
            if (ConnectivityStatusManager.Instance.IsConnected())
            {
                AnalyticsHelper.TrackEvent(EventAction.register, EventCategory.click_event, App.ActivePage.GetType());
                // This pushes the same SignInView as the sign-in command and differs only in the
                // tracked event and the action passed in.
                await Navigation.PushAsync(new SignInView(new SignInViewModel(action, false)));
            }
        });

        #endregion Virtual Methods implementations


        #endregion
    }
}
