/*
 * A criteria page for entering job titles: it focuses the text entry whenever the page appears or
 * the view model asks, and listens for those requests only while the page is visible. Pressing
 * return in the entry runs the view model's add-job-title command.
 */
using System;
using static JobseekerApp.Model.Enums;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Criteria;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Criteria
{
    public partial class JobTitlesView : BaseCriteriaContentPage<JobTitlesViewModel>
    {
        public JobTitlesView(ICriteriaViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
			ActiveTextEntry.Completed += ActiveTextEntry_Completed;
        }

        /*
         * method to set focus on the entry once the view appears
         */
        public void ShowKeyboard()
        {
            ActiveTextEntry.Focus();
        }

        protected override void OnAppearing()
        {
            // The handler is removed again in OnDisappearing, so the view model cannot focus a
            // hidden page or keep a reference to it.
            ViewModel.OnShowKeyboard += ShowKeyboard;
            base.OnAppearing();
            ShowKeyboard();
        }

        protected override void OnDisappearing()
        {
            ViewModel.OnShowKeyboard -= ShowKeyboard;
            base.OnDisappearing();
            // Unfocusing lets the keyboard close when the user leaves the page.
            ActiveTextEntry.Unfocus();
        }

        void OnKeyboardDown(object sender, FocusEventArgs e)
        {
            // Once hidden, the tutorial layout stays hidden for this page.
            if (JobTitleTutorialLayout.IsVisible)
            {
                JobTitleTutorialLayout.IsVisible = false;
            }
        }

        void ActiveTextEntry_Completed (object sender, EventArgs e)
        {
			// Return runs the same command as the add button, with no parameter.
			ViewModel.AddJobTitleCommand.Execute(null);
        }

		public override void InitAutomationID()
		{
			// The IDs are enum member names, so UI tests can find these controls by stable
			// strings.
			ActiveTextEntry.AutomationId = Test.JobTitlesView.AddJobTitleStepsTxt.ToString();
			AddJobTitleStepsBtn.AutomationId = Test.JobTitlesView.AddJobTitleStepsBtn.ToString();
		}
    }
}
