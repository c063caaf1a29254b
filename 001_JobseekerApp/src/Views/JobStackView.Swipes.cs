/*
 * Button actions and the swipe-end handler for the job card stack: the buttons finish a swipe on
 * PanContainer, and SwipeEnded passes the outcome to the view model.
 */
using System;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using JobseekerApp.Controls;

namespace JobseekerApp.Views
{
    public partial class JobStackView : BaseContentPage<JobStackViewModel>
    {
        private async void ShortlistJobAsync()
        {
            await PanContainer.CompleteSwipe(null, true);
        }

        private async void DiscardJobAsync()
        {
           await PanContainer.CompleteSwipe(null, false);
        }

        private async void SwipeEnded(object sender, EventArgs ev)
        {
            var eventArgs = ev as SwipeEventArgs;
            // True shortlists the job; false discards it.
            if (eventArgs.IsShortlisted)
                await ViewModel.SwipeJob(sender, true);
            else
                await ViewModel.SwipeJob(sender, false);
        }
    }
}
