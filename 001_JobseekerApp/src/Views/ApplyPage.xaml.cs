/*
 * Hosts a profile view bound to the page's view model and sends back navigation through that view
 * model's CheckGoBack command. When the page appears with a CV name set, and on each submit click,
 * it scrolls the profile view to an invalid field.
 */
namespace JobseekerApp.Views
{
	using System;
	using System.Threading.Tasks;
	using Xamarin.Forms;
	using JobseekerApp.Controls;
	using JobseekerApp.ViewModels;
	using JobseekerApp.ServiceInterfaces;

	public partial class ApplyPage : BaseContentPage<ApplyViewModel>
	{
		public ApplyPage(IViewModel vm)
			: base(vm)
		{
			OnInitializeComponent(InitializeComponent);
			if (Device.OS == TargetPlatform.Android)
			{
				NavigationPage.SetHasNavigationBar(this, false);
			}
			if (Device.OS == TargetPlatform.iOS)
			{
				AddLeftButtonToolbar("back", "CheckGoBack");
			}

			ViewProfile.SetViewModel(ViewModel);
		}

		protected override bool OnBackButtonPressed()
		{
			// Returning true cancels the default back navigation, so only CheckGoBack decides
			// whether to leave.
			ViewModel.CheckGoBack.Execute(null);

			return true;
		}

		protected override async void OnAppearing()
		{
			base.OnAppearing();

			ViewProfile.OnAppearing();

			if (!string.IsNullOrEmpty(ViewModel.CVName))
			{
				// Waits briefly before scrolling, after the profile view's own OnAppearing has
				// run.
				await Task.Delay(5);

				await ViewProfile.ScrollToInvalidField();
			}
		}

		async void OnSubmitApplicationClicked(object sender, EventArgs e)
		{
			await Task.Delay(5);

			await ViewProfile.ScrollToInvalidField();
		}
	}
}
