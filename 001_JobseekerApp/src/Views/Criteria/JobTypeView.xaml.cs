using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Criteria;

namespace JobseekerApp.Views.Criteria
{
    /// <summary>
    /// The last step of the search: the job types and hours. The nav bar's right button and the
    /// button at the foot both run the view model's ValidateAndGo.
    /// </summary>
    public partial class JobTypeView : BaseCriteriaContentPage<JobTypeViewModel>
    {
        public JobTypeView(ICriteriaViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
        }

        public override void InitAutomationID()
        {
            SeeJobRecsStepsBtn.AutomationId = JobseekerApp.Model.Enums.Test.JobTypesView.SeeJobRecsStepsBtn.ToString();
        }
    }
}
