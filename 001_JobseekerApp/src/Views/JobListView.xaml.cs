/*
 * Shows a job list page that picks a phone or tablet item template by device idiom and passes
 * connectivity changes to ToggleConnectionStatusMessage. Swipe results go to the view model as
 * shortlisted or not, and the next set of jobs is loaded once the last item scrolls into view.
 */
using System;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using JobseekerApp.Views.ViewCells;
using Xamarin.Forms.Xaml;
using JobseekerApp.Controls;
using JobseekerApp.Utils;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Views
{
    public partial class JobListView : BaseContentPage<JobListViewModel>
    {
        public JobListView() : base(new JobListViewModel())
        {
            NavigationPage.SetHasNavigationBar(this, false);
            // JobList is used just below, so the markup has to be loaded first.
            OnInitializeComponent(InitializeComponent);

            if (Device.Idiom == TargetIdiom.Phone)
            {
                JobList.ItemTemplate = PhoneTemplate;
            }
            else
            {
                JobList.ItemTemplate = TabletTemplate;
            }

            ConnectivityStatusManager.Instance.ConnectivityChanged += (object sender, Model.Enums.Utils.ConnectionStatusView e) =>
            {
                ToggleConnectionStatusMessage(e);
            };

            JobList.ItemAppearing += JobList_ItemAppearing;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.MainView?.DisableLookingFor();
            dashboardNavBar.SetButtonVisibility();
        }

        async void OnSwipeCompleted(object sender, EventArgs sea)
        {         
            // The sender is passed through untouched, so the view model can tell which item was
            // swiped.
            if (((SwipeEventArgs)sea).IsShortlisted)
            {
                await ViewModel.SwipeJob(sender, true);
            }
            else
            {       
                await ViewModel.SwipeJob(sender, false);
            }
        }

        async void JobList_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // With 20 jobs, showing JobList[19] loads the next set unless App.IsLoading is set. A
            // list of zero or one job never triggers paging.
            if (!App.IsLoading && ViewModel.JobList.Count > 1 && e.Item == ViewModel.JobList[ViewModel.JobList.Count - 1])
            {
                await ViewModel.LoadNextSetInList();
            }
        }
    }
}
