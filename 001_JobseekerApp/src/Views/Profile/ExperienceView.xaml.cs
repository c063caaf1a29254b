/*
 * Code-behind for a work-history editing page. It loads its XAML, adds back and save toolbar
 * buttons on iOS and hides the navigation bar on Android. Pressing return in the job title field
 * moves focus to the company name field. The hardware back button is passed to the view model, and
 * each input control gets an automation ID taken from the matching WorkHistoryView value.
 */
using System;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Test;
using JobseekerApp.Resources;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Profile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Profile
{
    public partial class ExperienceView : BaseContentPage<ExperienceViewModel>
    {
        public ExperienceView(IViewModel vm) : base(vm)
        {
            // The XAML must load before the Completed subscription below, which needs
            // JobTitleWorkHistTxt to exist.
            OnInitializeComponent(InitializeComponent);
            
            if (Device.OS == TargetPlatform.iOS)
            {
                AddLeftButtonToolbar("back","OnCancelCommand");
                AddRightButtonToolbar("save","OnSaveCommand");
            }

            if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }
            this.JobTitleWorkHistTxt.Completed += JobTitleWorkHistTxt_Completed;
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.OnBackButtonPressed();
            // Returning true tells Xamarin.Forms the press is handled, so the page is not popped
            // automatically; the view model decides what happens.
            return true;
        }

        private void JobTitleWorkHistTxt_Completed(object sender, EventArgs e)
        {
            this.CompNameWorkHistTxt.Focus();
        }

        public override void InitAutomationID()
        {
            // The IDs are the names of the WorkHistoryView values, so UI tests can find each
            // control by a stable name.
            JobTitleWorkHistTxt.AutomationId = WorkHistoryView.JobTitleWorkHistTxt.ToString();
            CompNameWorkHistTxt.AutomationId = WorkHistoryView.CompNameWorkHistTxt.ToString();
            StartDateWorkHistPkr.AutomationId = WorkHistoryView.StartDateWorkHistPkr.ToString();
            EndDateWorkHistPkr.AutomationId = WorkHistoryView.EndDateWorkHistPkr.ToString();
            WorkHereWorkHistChk.AutomationId = WorkHistoryView.WorkHereWorkHistChk.ToString();
            DoThereWorkHistEdt.AutomationId = WorkHistoryView.DoThereWorkHistEdt.ToString();
        }
    }
}
