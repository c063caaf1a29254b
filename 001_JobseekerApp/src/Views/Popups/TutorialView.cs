/*
 * Tutorial popup page: the constructor builds the XAML layout through the base class and takes its
 * background-click closing behavior from the view model, while InitAutomationID tags the dismiss
 * button for UI tests.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using JobseekerApp.Controls;
using JobseekerApp.Utils;

using JobseekerApp.ServiceInterfaces;

using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ViewModels.Popups;

using JobseekerApp.Resources;

namespace JobseekerApp.Views.Popups
{	
	public partial class TutorialView : BasePopupPage<TutorialViewModel>
	{
		public TutorialView (IViewModel vm) : base(vm)
		{
			OnInitializeComponent (InitializeComponent);

			CloseWhenBackgroundIsClicked = ViewModel.CloseOnBackgroundClick;
		}

        public override void InitAutomationID()
        {
            // The enum member's name becomes the automation ID that tests use to find the button.
            DismissTutorialBtn.AutomationId = Test.Popups.DismissTutorialBtn.ToString();
        }
	}
}
