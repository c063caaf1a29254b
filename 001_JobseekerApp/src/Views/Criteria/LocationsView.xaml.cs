/*
 * Code-behind for a criteria page that focuses its text entry when the page appears, unfocuses it
 * when the page goes away, and sets automation IDs on the entry and the list.
 */
using static JobseekerApp.Model.Enums;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Criteria;
using Xamarin.Forms;

namespace JobseekerApp.Views.Criteria
{
    public partial class LocationsView : BaseCriteriaContentPage<LocationsViewModel>
    {
        public LocationsView(ICriteriaViewModel vm) : base(vm)
        {
            // InitializeComponent is passed to the base class as a delegate instead of being
            // called here.
            OnInitializeComponent(InitializeComponent);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            ActiveTextEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            ActiveTextEntry.Unfocus();
        }

        public override void InitAutomationID()
        {
            // Automation IDs are the enum member names produced by ToString.
            ActiveTextEntry.AutomationId = Test.LocationsView.AddLocationStepsTxt.ToString();
            LocationsStepsLst.AutomationId = Test.LocationsView.LocationsStepsLst.ToString();
        }
    }
}
