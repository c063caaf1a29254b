/*
 * Profile screen that gives its ProfileViewModel to the embedded profile control, passes appearing
 * and automation-ID setup on to that control, and shows a connection message when connectivity
 * changes.
 */
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public partial class ProfilePage : BaseContentPage<ProfileViewModel>
	{
		public ProfilePage() : base(new ProfileViewModel())
		{
			
			// Runs before ViewProfile is used below, because InitializeComponent creates the
			// controls named in the page markup.
			OnInitializeComponent(InitializeComponent);

			// Allow the access of our viewmodel from the userControl.
			ViewProfile.SetViewModel(ViewModel);

			ConnectivityStatusManager.Instance.ConnectivityChanged += (sender, e) =>
			{
                // The event argument converts implicitly to the status that picks the message
                // shown.
                ConnectionStatusView status = e;
				ToggleConnectionStatusMessage(status);
			};
		}

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ViewProfile.OnAppearing();
            dashboardNavBar.SetButtonVisibility();
        }

        public override void InitAutomationID()
        {
            base.InitAutomationID();

			ViewProfile.InitAutomationID();
        }

    }
}
