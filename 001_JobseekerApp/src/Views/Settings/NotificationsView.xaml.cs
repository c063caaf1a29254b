using JobseekerApp.ViewModels.Settings;
using Xamarin.Forms;

namespace JobseekerApp.Views.Settings
{
    public partial class NotificationsView : BaseContentPage<NotificationsViewModel>
    {
        /// <summary>
        /// Creates a new NotificationsViewModel for each page instance and passes it to the base
        /// page.
        /// </summary>
        public NotificationsView() : base(new NotificationsViewModel())
        {
            OnInitializeComponent(InitializeComponent);

            // Only Android hides the navigation bar; other platforms keep it.
            if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
        }
    }
}
