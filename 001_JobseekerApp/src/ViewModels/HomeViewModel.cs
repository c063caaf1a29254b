/*
 * Backs the home screen, where three commands each disable their button, log an analytics click
 * event, push a page and re-enable the button. Sign-in and register both go through NavigateTo to
 * the same SignInView, differing only in the Action parameter and the logged event. Search pushes
 * the job titles page instead. On the first appearance of an instance two speed trackers are
 * paused; on every appearance a stored deep-link flag is checked and, if present, an alert is
 * shown.
 */
using System;

using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Auth;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.Views;
using JobseekerApp.Views.Criteria;
using Xamarin.Forms;
using Action = JobseekerApp.Model.Enums.Auth.Action;

namespace JobseekerApp.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// Set true in the constructor and cleared after the first OnAppearing, so the speed
        /// trackers are paused only once per instance.
        /// </summary>
        private bool _firstLoad;
        /// <summary>
        /// The three button flags start true; each command sets its flag false for the length of
        /// its navigation, so a bound button cannot start a second push while the first is awaited.
        /// </summary>
        bool _searchButtonEnabled = true;
        bool _signInButtonEnabled = true;
        bool _registerButtonEnabled = true;

        public HomeViewModel()
        {
            Title = string.Empty;
            _firstLoad = true;
        }

        public bool SearchButtonEnabled
        {
            get { return _searchButtonEnabled; }
            set
            {
                // Returning early on an unchanged value means PropertyChanged is raised only for
                // real changes.
                if (_searchButtonEnabled == value)
                    return;
                _searchButtonEnabled = value;
                OnPropertyChanged(nameof(SearchButtonEnabled));
            }
        }

        public bool SignInButtonEnabled
        {
            get { return _signInButtonEnabled; }
            set
            {
                if (_signInButtonEnabled == value)
                    return;
                _signInButtonEnabled = value;
                OnPropertyChanged(nameof(SignInButtonEnabled));
            }
        }

        public bool RegisterButtonEnabled
        {
            get { return _registerButtonEnabled; }
            set
            {
                if (_registerButtonEnabled == value)
                    return;
                _registerButtonEnabled = value;
                OnPropertyChanged(nameof(RegisterButtonEnabled));
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
            if (_firstLoad)
            {
                AnalyticsHelper.PauseTrackSpeed(SpeedTracker.Dashboard);
                AnalyticsHelper.PauseTrackSpeed(SpeedTracker.JobStack);
                _firstLoad = false;
            }

            // Runs on every appearance, not only the first.
            CheckIfDeepLinkInUse();
        }

		/// <summary>
		/// If Deeplink in use then show 'Please Sign In First' and remove DeepLinkInUse from storage
		/// </summary>
		public async void CheckIfDeepLinkInUse()
		{
            var storage = DependencyService.Get<ILocalStorage>();
            // The key is the enum member's name from ToString; a null result ends the check
            // without an alert.
            var deepLink = storage.GetAndRemove(LocalStorage.DeepLinkInUse.ToString());

            if (deepLink == null)
                return;

            await AlertsHelper.ShowAlert(AlertMessages.Auth.PleaseSignInFirst);
            
		}

        public ICommand GoToSignInView
        {
            get
            {
                // A new Command is built on each read of the property; the Action arrives as the
                // command parameter from the view.
                return new Command<Action>(async (Action action) =>
                {
                    SignInButtonEnabled = false;
                    AnalyticsHelper.TrackEvent(EventAction.sign_in, EventCategory.click_event, this.GetType());
                    // Awaiting the push keeps the button disabled until navigation completes.
                    await NavigateTo(action);
                    SignInButtonEnabled = true;
                });
            }
        }

        public ICommand GoToRegisterView
        {
            get
            {
                // Matches the sign-in command except for the logged event.
                return new Command<Action>(async (Action action) =>
                {
                    RegisterButtonEnabled = false;
                    AnalyticsHelper.TrackEvent(EventAction.register, EventCategory.click_event, this.GetType());
                    await NavigateTo(action);
                    RegisterButtonEnabled = true;
                });
            }
        }

        public ICommand GoToSearchJobsView
        {
            get
            {
                return new Command(async () =>
                {
                    SearchButtonEnabled = false;
                    AnalyticsHelper.TrackEvent(EventAction.explore_jobs, EventCategory.click_event, this.GetType());
                    // The home view model is passed to the new JobTitlesViewModel.
                    await Navigation.PushAsync(new JobTitlesView(new JobTitlesViewModel(this)));
                    SearchButtonEnabled = true;
                });
            }
        }

        private async Task NavigateTo(Action action)
        {
            try
            {
                // The Action is handed to SignInViewModel with true as its second argument.
                await Navigation.PushAsync(new SignInView(new SignInViewModel(action, true)));
            }
            catch (Exception ex)
            {
                // After reporting, the exception is rethrown, so the command's lines after its
                // await do not run.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }
    }
}
