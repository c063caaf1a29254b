/*
 * Sector-selection criteria page that passes its view model to the base page and gives its list
 * view an automation ID for UI tests.
 */
using Xamarin.Forms;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.Utils;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms.Xaml;
using static JobseekerApp.Model.Enums.Test;
using System.Reactive.Linq;

namespace JobseekerApp.Views.Criteria
{
    public partial class SectorsView : BaseCriteriaContentPage<SectorsViewModel>
    {
        public SectorsView(ICriteriaViewModel vm) : base(vm)
        {
            // InitializeComponent is passed as a delegate, so the base page decides when the XAML
            // is loaded.
            OnInitializeComponent(InitializeComponent);
        }

		/// <summary>
		/// Initialse automation ID for UI test "touch"
		/// </summary>
		public override void InitAutomationID()
		{
			// The ID is the enum member's name, so renaming that member changes the ID the tests
			// look for.
			SectorsListView.AutomationId = JobseekerApp.Model.Enums.Test.SectorsView.SectorStepsLst.ToString();
		}
	}
}
