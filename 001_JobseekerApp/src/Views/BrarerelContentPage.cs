/*
 * Content page whose public SendAppearing and SendDisappearing run its protected lifecycle hooks.
 */
using Xamarin.Forms;

namespace JobseekerApp.Views
{
	public class BrarerelContentPage : ContentPage
    {
	    public BrarerelContentPage()
	    {
	    }

	    public void SendAppearing()
	    {
		    OnAppearing();
	    }

	    public void SendDisappearing()
	    {
		    OnDisappearing();
	    }
    }
}
