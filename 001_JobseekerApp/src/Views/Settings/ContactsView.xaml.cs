/*
 * Creates the contacts settings page with a fresh ContactsViewModel and hides its navigation bar
 * on Android.
 */
using JobseekerApp.ViewModels.Settings;
using Xamarin.Forms;

namespace JobseekerApp.Views.Settings
{
    public partial class ContactsView : BaseContentPage<ContactsViewModel>
    {
        public ContactsView() : base(new ContactsViewModel())
        {
            // Passes InitializeComponent to the base page rather than calling it here.
            OnInitializeComponent(InitializeComponent);

            if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
        }
    }
}
