/*
 * Page for entering a salary criterion that connects an entry and a tappable label to the
 * SalaryViewModel the base page exposes as ViewModel. Text edits are capped at
 * Constants.SALARY_LENGTH_LIMIT and passed to the view model, tapping the label switches the
 * salary type, and completing the entry runs ValidateAndGo.
 */
using System;
using System.ComponentModel;
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums.Test;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Criteria;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Criteria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalaryView : BaseCriteriaContentPage<SalaryViewModel>
    {
        public SalaryView(ICriteriaViewModel vm) : base(vm)
        {
            // The hookups below use SalaryEntry and SalarySwitchLabel, which InitializeComponent
            // creates from the XAML, so they must come after this call.
            OnInitializeComponent(InitializeComponent);
            SalarySwitchLabel.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(OnSalarySwitchTapped)
            });

            SalaryEntry.Completed += SalaryEntry_Completed;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus is requested on every appearance, so returning to the page puts the cursor
            // back in the salary entry.
            SalaryEntry.Focus();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            SalaryEntry.Unfocus();
        }

        void HandleSalaryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Text")
            {
                var text = SalaryEntry.Text;

                // Overlong text is cut through the view model's SalaryString rather than on the
                // entry directly.
                if (SalaryEntry.Text.Length > Constants.SALARY_LENGTH_LIMIT)
                {
                    ViewModel.SalaryString = text.Substring(0, Constants.SALARY_LENGTH_LIMIT);
                }

                ViewModel.OnSalaryEntryChanged(SalaryEntry.Text);
            }
        }

        void OnSalarySwitchTapped(object obj)
        {
            ViewModel.ChangedSalaryType();
        }

        void SalaryEntry_Completed (object sender, EventArgs e)
        {
            ViewModel.ValidateAndGo.Execute(null);
         }

        public override void InitAutomationID()
        {
            // Each AutomationId is the name of a Test.SalaryView enum member.
            SalaryEntry.AutomationId = JobseekerApp.Model.Enums.Test.SalaryView.MinSalaryStepsTxt.ToString();
            SalarySwitchLabel.AutomationId = JobseekerApp.Model.Enums.Test.SalaryView.PerHourStepsLnk.ToString();
        }
    }
}
