using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Popups
{
	public partial class AlertPopupView : BasePopupPage<AlertPopupViewModel>
    {

        public AlertPopupView(IViewModel vm)
            : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
            CloseWhenBackgroundIsClicked = false;

            // Checked once here, after InitializeComponent creates the buttons; later changes to
            // Accept or Cancel won't toggle visibility.
            if (string.IsNullOrEmpty(ViewModel.Accept))
                AcceptButton.IsVisible = false;
            if (string.IsNullOrEmpty(ViewModel.Cancel))
                CancelButton.IsVisible = false;
        }
    }
}
