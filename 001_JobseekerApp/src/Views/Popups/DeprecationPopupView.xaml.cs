/*
 * Shows a popup page bound to its view model that the user cannot dismiss by tapping outside it or
 * pressing the back button.
 */
using Xamarin.Forms;
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Popups;

namespace JobseekerApp.Views.Popups
{
    public partial class DeprecationPopupView : BasePopupPage<DeprecationPopupViewModel>
    {
        public DeprecationPopupView(IViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
            CloseWhenBackgroundIsClicked = false;
        }
        
        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the popup stays open.
            return true;
        }
    }
}
