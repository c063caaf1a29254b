using System;
using System.Threading.Tasks;
using JobseekerApp.Controls;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.ViewModels;
using Xamarin.Forms;

using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.Utils;

namespace JobseekerApp.Views.ViewCells
{
    /// <summary>
    /// A job in the phone list: tapping the details opens the job, and the shortlist and discard
    /// areas fade the cell out and raise SwipeCompleted, as TabletJobListViewCell does.
    /// </summary>
    public partial class PhoneJobListViewCell
    {
        public PhoneJobListViewCell()
        {
            InitializeComponent();

            var taps = new TapGestureRecognizer();
            taps.Tapped += ViewJob_Clicked;
            DetailsArea.GestureRecognizers.Add(taps);

            var shortlistTap = new TapGestureRecognizer();
            shortlistTap.Tapped += (sender, e) => OnAreaTapped(true);
            ShortlistArea.GestureRecognizers.Add(shortlistTap);

            var discardTap = new TapGestureRecognizer();
            discardTap.Tapped += (sender, e) => OnAreaTapped(false);
            DiscardArea.GestureRecognizers.Add(discardTap);
        }

        private Job _job => (Job)this.BindingContext;

        public event EventHandler SwipeCompleted;

        private async void OnAreaTapped(bool isShortlisted)
        {
            if (App.IsSwipping)
            {
                return;
            }

            App.IsSwipping = true;

            try
            {
                await JobCell.FadeTo(0, 300, Easing.Linear);

                // Subscribers get the job as sender, on a thread-pool thread as from the tablet cell.
                var job = _job;
                await Task.Run(() => SwipeCompleted?.Invoke(job, new SwipeEventArgs(isShortlisted)));

                // Cells are reused for other jobs, so the cell is shown again.
                JobCell.Opacity = 1;

                AnalyticsHelper.TrackEvent(isShortlisted ? EventAction.shortlist_job_button : EventAction.discard_job_button, EventCategory.key_event, typeof(JobListViewModel));
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }

            App.IsSwipping = false;
        }

        private async void ViewJob_Clicked(object sender, EventArgs e)
        {
            var viewModel = this.Parent.BindingContext as BaseViewModel;
            if (viewModel != null)
            {
                await viewModel.GoToJobDetails(this._job);
            }
        }
    }
}
