/*
 * Builds the date-posted criteria page by giving the shared criteria base page a new view model
 * and this page's XAML initializer.
 */
using JobseekerApp.Controls;
using JobseekerApp.ViewModels.Criteria;
using Plugin.Connectivity;
using Xamarin.Forms;

namespace JobseekerApp.Views.Criteria
{
    public partial class DatePostedView : BaseCriteriaContentPage<DatePostedViewModel> 
    {
        public DatePostedView():base(new DatePostedViewModel())
        {
            // The generated InitializeComponent is handed to the base page instead of being called
            // directly here.
            OnInitializeComponent(InitializeComponent);
        }
    }
}
