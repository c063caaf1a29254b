/*
 * Builds the ContactsView page, typed by ContactsViewModel, from its XAML layout.
 */
using Xamarin.Forms;
using JobseekerApp.ViewModels.Settings;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Settings
{
    public partial class ContactsView : BaseContentPage<ContactsViewModel>
    {
        public ContactsView()
        {
            // Creates the XAML-defined elements, so it must run before any of them are used.
            InitializeComponent();
        }
    }
}
