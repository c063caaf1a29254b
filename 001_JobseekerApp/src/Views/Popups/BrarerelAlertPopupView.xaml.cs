/*
 * Shows an alert popup that stays open when the background is tapped and shows each button only
 * when the view model gives it a label.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Test;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;

namespace JobseekerApp.Views.Popups
{
    public partial class BrarerelAlertPopupView : BasePopupPage<AlertPopupViewModel>
    {
        public BrarerelAlertPopupView(IViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);

            CloseWhenBackgroundIsClicked = false;

            // A null or empty label hides its button, so setting only Accept gives a one-button
            // alert.
            if (string.IsNullOrEmpty(ViewModel.Accept))
            {
                AcceptButton.IsVisible = false;
            }

            if (string.IsNullOrEmpty(ViewModel.Cancel))
            {
                CancelButton.IsVisible = false;
            }
        }

        public override void InitAutomationID()
        {
            // This method sets an automation ID on the cancel button only.
            CancelButton.AutomationId = Model.Enums.Test.Popups.CancelPopUp.ToString();
        }
    }
}
