/*
 * Drives a two-card swipe stack over the job results from its base class. Each swipe can first
 * show a feedback card and then defers to the base swipe handling. Each cache update refreshes the
 * card shown under the top one. Card size is held in CardWidth and CardHeight for the view to
 * bind. SetSecondCard must run after the base cache update so that it reads the refreshed JobList.
 */
using System.Linq;
using System.Threading.Tasks;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.Utils;
using JobseekerApp.Views;

namespace JobseekerApp.ViewModels
{
    public class JobStackViewModel : JobResultsBaseViewModel
    {
        double _cardWidth;
        public double CardWidth
        {
            get { return _cardWidth; }
            set
            {
                // Equal sizes return early, so bindings are not notified again for an unchanged
                // value.
                if (_cardWidth == value)
                    return;

                _cardWidth = value;
                OnPropertyChanged();
            }
        }

        double _cardHeight;
        public double CardHeight
        {
            get { return _cardHeight; }
            set
            {
                if (_cardHeight == value)
                    return;

                _cardHeight = value;
                OnPropertyChanged();
            }
        }

        public JobStackViewModel()
        {
            _toTake = 2;
            ZeroResults = false;
        }

        public async override Task SwipeJob(object sender, bool isShortlisted)
        {
            try
            {
                // The feedback card is handled only when feedback is enabled and the client
                // reports a connection; the base swipe still runs in either case.
                if (ShowFeedback && App.Client.IsConnected)
                {
                    HandleFeedbackCard(isShortlisted);
                }
                await base.SwipeJob(sender, isShortlisted);
            }
            catch (System.Exception ex)
            {
                // Errors are handed to AsyncErrorHandler instead of propagating, so SwipeRight and
                // SwipeLeft, being async void, do not throw out of a failed swipe.
                AsyncErrorHandler.HandleException(ex);
            }
        }

        // A null sender swipes the top card, FirstJob.
        public async void SwipeRight()
        {
            await SwipeJob(null, true);
        }

        public async void SwipeLeft()
        {
            await SwipeJob(null, false);
        }

        public async override void OnJobCacheUpdated(bool userInitiated)
        {
            try
            {
                base.OnJobCacheUpdated(userInitiated);

                // A failure in SetSecondCard is only logged to analytics, so it does not reach the
                // outer handler once the base update has already succeeded.
                try
                {
                    SetSecondCard();
                }
                catch (System.Exception ex)
                {
                    AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                }
            }
            catch (System.Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
            }
        }

        protected void SetSecondCard()
        {
            // Example: with three jobs in JobList, the job at index 1 becomes the visible
            // SecondJob; with one job the card is hidden and SecondJob keeps its last value.
            if (JobList != null && JobList.Count() > 1)
            {
                SecondJobIsVisible = true;
                SecondJob = JobList[1];
            }
            else
            {
                SecondJobIsVisible = false;
            }
        }
    }
}
