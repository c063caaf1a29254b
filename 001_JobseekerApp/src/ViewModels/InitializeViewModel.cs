/*
 * Starts the API client's initialisation in the background and switches the app's main page when
 * the client reports back: a navigation page around the home view if authentication is needed, or
 * the main view once initialisation completes. Both handlers stop the core-loading speed timer
 * before switching.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using JobseekerApp.Views;
using JobseekerApp.ApiClients;
using JobseekerApp.Resources;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.Helpers;

namespace JobseekerApp.ViewModels
{
    public class InitializeViewModel : BaseViewModel
    {
        #region Public Methods

        public InitializeViewModel(ApiClient apiClient = null)
        {
            Title = string.Empty;

            // Handlers are attached before Init starts so that an event raised early in Init is
            // not missed.
            Client.AuthenticationNeeded += HandleAuthenticationNeeded;
            Client.InitialisationComplete += HandleInitialisationComplete;

            Task.Run(() => Client.Init());
        }

        #endregion

        #region Events

        private void HandleAuthenticationNeeded()
        {
            // Only this handler is detached here, so a later InitialisationComplete still switches
            // to the main view.
            Client.AuthenticationNeeded -= HandleAuthenticationNeeded;
            FinishedLoadingCore();

            // Init runs through Task.Run, so these events may arrive on a worker thread, and page
            // changes must be made on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                 App.SetMainPage(new NavigationPage(new HomeView(new HomeViewModel())) { BarBackgroundColor = Colour.White, BarTextColor = Colour.Black });
            });         
        }

        private void HandleInitialisationComplete()
        {
            Client.AuthenticationNeeded -= HandleAuthenticationNeeded;
            Client.InitialisationComplete -= HandleInitialisationComplete;
            FinishedLoadingCore();

            Device.BeginInvokeOnMainThread(() =>
            {
                App.SetMainPage(new MainView());
            });
        }

        #endregion

        #region Private Methods

        private void FinishedLoadingCore()
        {
            AnalyticsHelper.StopTrackSpeed( SpeedTracker.Core, true );
        }

        #endregion
    }
}
