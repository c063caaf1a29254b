/*
 * Builds the settings page without a navigation bar. It follows connectivity changes from
 * construction onward and refreshes the dashboard bar's buttons each time it appears.
 */
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Settings;
using Xamarin.Forms;

namespace JobseekerApp.Views.Settings
{
    /// <summary>
    /// The dashboard's settings tab: account, CV search, app preferences, feedback and legal links.
    /// </summary>
    public partial class SettingsView : BaseContentPage<SettingsViewModel>
    {
        public SettingsView() : base(new SettingsViewModel())
        {
            OnInitializeComponent(InitializeComponent);
            NavigationPage.SetHasNavigationBar(this, false);

            // The page subscribes once, at construction, to the app-wide connectivity manager and
            // updates its offline message on each change.
            ConnectivityStatusManager.Instance.ConnectivityChanged += (sender, e) =>
            {
                ToggleConnectionStatusMessage(e);
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, so the bar's buttons match the current state whenever the
            // tab is shown.
            dashboardNavBar.SetButtonVisibility();
        }

        public override void InitAutomationID()
        {
            SignOutLnk.AutomationId = JobseekerApp.Model.Enums.Test.SettingsView.SignOutLnk.ToString();
        }
    }
}
