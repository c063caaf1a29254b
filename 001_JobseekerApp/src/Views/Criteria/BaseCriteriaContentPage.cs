/*
 * Sets up the custom navigation bar of a criteria page from its view model. On Android the native
 * bar is hidden. The right button's text key depends on whether the page was opened from filters
 * and, if not, on whether the view model is a JobTypeViewModel. The back and right buttons are
 * then wired to view-model commands. On iOS, toolbar buttons are added and tied to those commands
 * by property name.
 */
using Xamarin.Forms;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.Utils;

namespace JobseekerApp.Views.Criteria
{
    public class BaseCriteriaContentPage<TViewModel> : BaseContentPage<TViewModel> where TViewModel : IViewModel
    {
        private readonly ICriteriaViewModel _viewModel;

        public BaseCriteriaContentPage(ICriteriaViewModel viewModel) : base(viewModel)
        {
            _viewModel = viewModel;

            if (Device.OS == TargetPlatform.Android)
            {	//https://social.msdn.microsoft.com/Forums/windows/en-US/ff12a7e3-511b-4161-9e83-716e88f59f1c/hide-the-navigationbar-from-navigationpage-as-containerpage?forum=xamarinforms
                NavigationPage.SetHasNavigationBar(this, false);
            }

            // The same key is localized for the custom bar and passed raw for the iOS toolbar.
            var rightButtonTextKey = string.Empty;

            if (viewModel.ParentIsFilters)
            {
                rightButtonTextKey = "save";
                // Opened from filters, back returns to filters rather than the normal back.
                _viewModel.CustomNavBackButtonCommand = _viewModel.GoBackToFiltersCommand;
            }
            else if (!_viewModel.ParentIsFilters)
            {
                // Only a JobTypeViewModel gets "finish"; every other view model gets "next".
                if (viewModel is JobTypeViewModel) //this prop is set in search criteria AND edit criteria
                {
                    rightButtonTextKey = "finish";					
                }
                else
                {
                    rightButtonTextKey = "next";
                }

                _viewModel.CustomNavBackButtonCommand = _viewModel.GoBack;
            }

            _viewModel.CustomNavRightButtonText = Localize.GetString(rightButtonTextKey);

            _viewModel.CustomNavRightButtonVisible = true;
            _viewModel.CustomNavBrarerelLogoIsVisible = false;

            // The right button runs ValidateAndGo whatever its label says.
            _viewModel.CustomNavRightButtonCommand = _viewModel.ValidateAndGo;

            if (Device.OS == TargetPlatform.iOS) //Accessing from Code bc bug iOS
            {
                // The strings passed here match the command property names set above, so renaming
                // those properties must be mirrored here.
                base.AddLeftButtonToolbar("back", "CustomNavBackButtonCommand");
                base.AddRightButtonToolbar(rightButtonTextKey, "CustomNavRightButtonCommand");
            }
        }
    }
}
