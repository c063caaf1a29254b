/*
 * Home page that hides the navigation bar, picks a tablet or phone background, sets test IDs on
 * its three buttons and, on Android, passes the back button to the app.
 */
namespace JobseekerApp.Views {
	public partial class HomeView : BaseContentPage<JobseekerApp.ViewModels.HomeViewModel> {
		
		public HomeView(JobseekerApp.ServiceInterfaces.IViewModel vm) : base(vm) {
			OnInitializeComponent(InitializeComponent);
			Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            BackgroundImage = App.IsIPad ? "tablethomescreen_background" : "homescreen_background";
		}
		
		public override void InitAutomationID() {
			this.SearchJobsBtn.AutomationId = JobseekerApp.Model.Enums.Test.HomeView.SearchJobsBtn.ToString();
			this.SignInBtn.AutomationId = JobseekerApp.Model.Enums.Test.HomeView.SignInBtn.ToString();
			this.RegisterBtn.AutomationId = JobseekerApp.Model.Enums.Test.HomeView.RegisterBtn.ToString();
		}
		
		protected override bool OnBackButtonPressed() {
            if (Xamarin.Forms.Device.OS == Xamarin.Forms.TargetPlatform.Android) {
                App.OnAndroidBackButtonPressed();
                // Returning false marks the press as unhandled, so the platform's default back
                // handling still runs after the app's handler.
                return false;
            }
            return base.OnBackButtonPressed();
		}
	}
}
