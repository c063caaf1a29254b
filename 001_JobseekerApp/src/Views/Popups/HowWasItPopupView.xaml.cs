/*
 * A popup page bound to its view model that neither a background tap nor the back button can
 * dismiss.
 */
using static JobseekerApp.Model.Enums;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;
using Xamarin.Forms;

namespace JobseekerApp.Views.Popups
{
	public partial class HowWasItPopupView : BasePopupPage<HowWasItPopupViewModel>
	{
		public HowWasItPopupView(IViewModel vm) : base(vm)
		{
			OnInitializeComponent(InitializeComponent);
			CloseWhenBackgroundIsClicked = false;          
		}

		protected override bool OnBackButtonPressed ()
		{
			// Returning true marks the back press as handled, so the popup stays open.
			return true;
		}
	}
}
