/*
 * Declares the view-model contract: an API client, title, navigation, appearing and disappearing
 * hooks, and a custom navigation bar's text, visibility and commands.
 */
using JobseekerApp.ApiClients;
using Xamarin.Forms;
using System.Windows.Input;


namespace JobseekerApp.ServiceInterfaces
{
    public interface IViewModel 
    {
		ApiClient Client { get; }
		string Title { get; set; }
		INavigation Navigation { get; set; }
		void OnAppearing();
		void OnDisappearing();

        string CustomNavRightButtonText { get; set; }
        bool CustomNavRightButtonVisible { get; set; }
        bool CustomNavBrarerelLogoIsVisible { get; set; }
        bool CustomNavRightButtonEnabled { get; set; }
        ICommand CustomNavBackButtonCommand { get; set; }
        ICommand CustomNavRightButtonCommand { get; set; }
        /// <summary>
        /// This is read-only, while callers may replace the custom back button command.
        /// </summary>
        ICommand GoBack { get; }
	
	}
}
