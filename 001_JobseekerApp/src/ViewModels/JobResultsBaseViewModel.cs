/*
 * Drives a swipeable stack of job cards. When the client raises its job-cache event, the handler
 * takes the cached jobs, keeps only JobStack-source ones, and applies the saved date-posted
 * filter. It then publishes up to _toTake of them to JobList, FirstJob and the card and
 * zero-results flags. Swiping removes the top job, shortlists or discards it through the API, and
 * updates counters in NewSettings; CheckNotifications then reads those counters to pick one
 * prompt. The constructor subscribes to JobCacheUpdated, so RemoveEvents has to be called to let
 * go of that subscription.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.ApiClients;
using JobseekerApp.Data;
using static JobseekerApp.Data.AlertMessages;
using JobseekerApp.Dtos;
using JobseekerApp.Extensions;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Criteria;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels.Popups;
using JobseekerApp.Views;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels
{
    /// <summary>
    /// Base view model for job result pages; OnJobCacheUpdated and SwipeJob are virtual so derived
    /// pages can change the refresh and swipe steps.
    /// </summary>
    public class JobResultsBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds every JobStack job from the latest refresh before the date filter, so analytics
        /// can tell an empty feed from one emptied only by the filter.
        /// </summary>
        private List<Job> _jobListTotalField;
        private DatePostedType _datePostedTypeField;
        private ObservableCollection<Job> _jobList;
        private int _jobsCount;
        private bool _jobsHaveBeenFiltered;
        private bool _showFeedback;
        private bool _zeroResults;
        private bool _showCards;
        private bool _secondJobIsVisible;
        private Job _firstJob;
        private Job _secondJob;
        /// <summary>
        /// Upper bound on how many filtered jobs are copied into JobList on each refresh.
        /// </summary>
        private int _toTakeToShowJobs;

        // Filters
        protected List<Job> _jobListTotal
        {
            get
            {
                return _jobListTotalField;
            }
            set
            {
                // List does not override Equals, so this is a reference check: assigning the same
                // list instance raises no notification.
                if (Equals(_jobListTotalField, value))
                {
                    return;
                }

                _jobListTotalField = value;

                OnPropertyChanged("_jobListTotal");
            }
        }

        protected DatePostedType _datePostedType
        {
            get
            {
                return _datePostedTypeField;
            }
            set
            {
                if (_datePostedTypeField == value)
                    return;

                _datePostedTypeField = value;

                // DatePostedFilterMessage is computed from this value, so its binding must be told
                // it changed too.
                OnPropertyChanged("DatePostedFilterMessage");
                OnPropertyChanged("_datePostedType");
            }
        }

        public ObservableCollection<Job> JobList
        {
            get { return _jobList; }
            set
            {
                if (Equals(_jobList, value))
                {
                    return;
                }

                _jobList = value;

                OnPropertyChanged("JobList");
            }
        }

        public int JobsCount
        {
            get { return _jobsCount; }
            set
            {
                if (_jobsCount == value)
                    return;

                _jobsCount = value;

                OnPropertyChanged("JobsCount");
            }
        }

        public bool JobsHaveBeenFiltered
        {
            get { return _jobsHaveBeenFiltered; }
            set
            {
                if (_jobsHaveBeenFiltered == value)
                    return;

                _jobsHaveBeenFiltered = value;

                // JobsHaveNotBeenFiltered is derived from this flag and has no setter of its own,
                // so it is raised here.
                OnPropertyChanged("JobsHaveNotBeenFiltered");
                OnPropertyChanged("JobsHaveBeenFiltered");
            }
        }

        public bool JobsHaveNotBeenFiltered
        {
            get
            {
                return !JobsHaveBeenFiltered;
            }
        }


        public string DatePostedFilterMessage
        {
            get
            {
                // Fills the localized template with the display text of the current date filter.
                return string.Format(Localize.GetString("expandDatePostedLabel"), _datePostedType.ToFriendlyString());
            }
        }

        public bool ShowFeedback
        {
            get
            {
                return _showFeedback;
            }
            set
            {
                if (_showFeedback == value)
                    return;

                _showFeedback = value;

                OnPropertyChanged("ShowFeedback");
            }
        }

        public bool ZeroResults
        {
            get
            {
                return _zeroResults;
            }

            set
            {
                if (_zeroResults == value)
                    return;

                _zeroResults = value;

                OnPropertyChanged("ZeroResults");
            }
        }

        public bool ShowCards
        {
            get
            {
                return _showCards;
            }

            set
            {
                if (_showCards == value)
                    return;

                _showCards = value;

                OnPropertyChanged("ShowCards");
            }
        }

        public bool SecondJobIsVisible
        {
            get
            {
                return _secondJobIsVisible;
            }

            set
            {
                if (_secondJobIsVisible == value)
                    return;

                _secondJobIsVisible = value;

                OnPropertyChanged("SecondJobIsVisible");
            }
        }

        public Job FirstJob
        {
            get
            {
                return _firstJob;
            }

            set
            {
                if (Equals(_firstJob, value))
                {
                    return;
                }

                _firstJob = value;

                OnPropertyChanged("FirstJob");
            }
        }

        public Job SecondJob
        {
            get
            {
                return _secondJob;
            }

            set
            {
                if (Equals(_secondJob, value))
                {
                    return;
                }

                _secondJob = value;

                OnPropertyChanged("SecondJob");
            }
        }

        protected int _toTake
        {
            get
            {
                return _toTakeToShowJobs;
            }

            set
            {
                if (_toTakeToShowJobs == value)
                    return;

                _toTakeToShowJobs = value;

                OnPropertyChanged("_toTake");
            }
        }

        // Constructor
        public JobResultsBaseViewModel()
        {
            // The event subscription keeps this instance reachable from Client until RemoveEvents
            // runs.
            Title = Localize.GetString("dashboardJobsFeedTab");
            JobList = new ObservableCollection<Job>();

            Client.JobCacheUpdated += OnJobCacheUpdated;
        }

        // Event handlers models
        public virtual async void OnJobCacheUpdated(bool userInitiated)
        {
            // As an async void handler nobody can await it or see its exceptions, so every failure
            // is logged here and the finally block always clears the loading, swiping and panning
            // flags and closes the loading overlay.
            try
            {
                App.IsLoading = true;

                AnalyticsHelper.TrackEventInsights(InsightsEvent.JobsUpdated, GetType());

                // A null cache is treated as an empty feed rather than failing.
                List<Job> _jobListFiltered = Client.ApiJobs.Jobs ?? new List<Job>();
                if (_jobListFiltered.Any())
                {
                    _jobListFiltered = _jobListFiltered.Where(j => j.JobSource == JobSource.JobStack).ToList();
                }

                // Set all the jobs to the _jobListTotal variable
                _jobListTotal = new List<Job>(_jobListFiltered);

                _datePostedType = Client.ApiCriteria.GetDatePosted();
                // Any setting other than Anytime counts as a filter and shows the filtered banner.
                JobsHaveBeenFiltered = (_datePostedType != DatePostedType.Anytime) ? true : false;

                if (_jobListFiltered.Count > 0 && JobsHaveBeenFiltered)
                {
                    // The enum's numeric value is used directly as an hour offset from now; jobs
                    // posted at or after that instant are kept.
                    var datePostedCut = DateTime.Now.AddHours((int)_datePostedType);
                    _jobListFiltered = new List<Job>( _jobListTotal.Where(j => _datePostedType == DatePostedType.Anytime || j.PostedOn >= datePostedCut));
                }

                // Take is deferred, so this query is re-run by each Any and foreach below; it
                // stays consistent because _jobListFiltered is not changed after this point.
                var jobListWithFilters = _jobListFiltered.Take(_toTake);

                // Replacing the collection gives the view one reset notification instead of many
                // add and remove events.
                if (userInitiated) // Force redraw of the list becomes smoother and faster
                {
                    JobList = new ObservableCollection<Job>(jobListWithFilters);
                }
                else
                {
                    // Animation when new jobs found loggin in and from No results found to jobs found
                    List<Job> JobToRemove = new List<Job>();
                    // Matching by JobId, the code first removes cards that are gone, then appends
                    // new ones, so the view animates each change. Kept cards keep their place, and
                    // new cards go to the end. For example, JobList [A,B,C] with a new result
                    // [B,D] becomes [B,D]. Removals are collected first because removing from
                    // JobList while enumerating it would throw.
                    foreach (Job check in JobList)
                    {
                        if (!jobListWithFilters.Any(x => x.JobId == check.JobId))
                        {
                            JobToRemove.Add(check);
                        }
                    }
                    foreach (Job j in JobToRemove)
                    {
                        JobList.Remove(j);
                    }
                    foreach (var item in jobListWithFilters)
                    {
                        if (!JobList.Any(x => x.JobId == item.JobId))
                        {
                            JobList.Add(item);
                        }
                    }
                }

                // Counts every job that passed the date filter, not only the ones taken into
                // JobList.
                JobsCount = _jobListFiltered.Count;

                if (JobList.Any())
                {
                    ShowCards = true;
                    ZeroResults = false;

                    // The first card becomes the top job; SecondJob is not set by this refresh.
                    var firstJob = JobList[0];
                    FirstJob = firstJob;
                    App.JobToplisted = firstJob;

                    if (!Client.NewSettings.JobStackTutorialShown)
                    {
                        // ShowJobstackTutorial is async void, so this await ends as soon as that
                        // method reaches its own first await, not when the popup closes.
                        await Task.Run(() => ShowJobstackTutorial());
                    }
                }
                else
                {
                    ShowCards = false;
                    ZeroResults = true;
                }

                // Analytics is started without awaiting, so it cannot delay or fail the refresh.
                SendToGAOnJobCacheUpdated(userInitiated);

            }
            catch (Exception e)
            {
                AnalyticsHelper.LogError(new ErrorDetails
                {
                    Exception = e,
                    Message = e.Message
                });
            }
            finally
            {
                App.IsLoading = false;
                App.IsSwipping = false;
                App.IsPanning = false;

                await AlertsHelper.CloseLoading();
            }
        }

        protected void SendToGAOnJobCacheUpdated(bool userInitiated)
        {
            // This task is not awaited, and it reads _jobListTotal from a background thread, where
            // a later refresh may already have replaced the list.
            Task.Run(() =>
            {
                if (userInitiated)
                {
                    // The label is the signed-in user's id, or the signed_out label when no one is
                    // signed in.
                    AnalyticsHelper.TrackEvent(EventAction.jobstack_count, EventCategory.key_event, App.Client.IsSignedIn ? App.Client.SignedInUserId.ToString() : EventLabel.signed_out.ToString());

                    // This uses the list from before the date filter, so a date filter that hides
                    // every job does not count as no results.
                    if (!_jobListTotal.Any())
                    {
                        AnalyticsHelper.TrackEvent(EventAction.no_search_results, EventCategory.key_event, App.ActivePage.GetType());
                    }
                }
            });
        }

        protected async void ShowJobstackTutorial()
        {
            // The flag is set before the delay, so refreshes that arrive during the wait do not
            // queue a second tutorial.
            if (Client.NewSettings.JobStackTutorialShown)
                return;

            Client.NewSettings.JobStackTutorialShown = true;

            // ContinueWith with an async lambda yields a Task of Task; awaiting it waits for the
            // one-second delay and the start of the popup, not for the popup to close.
            await Task.Delay(1000).ContinueWith(async task => await AlertsHelper.ShowTutorialJobstackPopup());
        }

        public void RemoveEvents()
        {
            // Must be called when the page is torn down; it undoes the constructor's subscription.
            Client.JobCacheUpdated -= OnJobCacheUpdated;
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // The flag is cleared before refreshing, so only the first appearance loads the feed
            // here. The refresh is not awaited, so the speed tracker stops before the refresh
            // finishes.
            if (App.FirstLoadJobsFeed)
            {
                App.FirstLoadJobsFeed = false;

                OnJobCacheUpdated(false);
                AnalyticsHelper.StopTrackSpeed(SpeedTracker.JobStack, true);
            }
        }

        public virtual async Task SwipeJob(object sender, bool isShortlisted)
        {
            // A null sender means the swipe acted on the current top card.
            var jobToRemove = (sender == null) ? FirstJob : (Job)sender;
            
            // The top card moves on before the API call finishes; SecondJob itself is left
            // unchanged here.
            FirstJob = SecondJob;

            if (jobToRemove != null)
            {
                // The removal is posted to the UI thread, so it may run after the shortlist or
                // discard request has started.
                Device.BeginInvokeOnMainThread(() => JobList.Remove(jobToRemove));

                if (isShortlisted)
                {
                    await Client.ApiJobs.Shortlist(jobToRemove);
                    // ShortlistCount counts all shortlists. Clearing LastJobDiscarded ends the
                    // current discard streak.
                    Client.NewSettings.ShortlistCount++;
                    Client.NewSettings.LastJobDiscarded = false;

                    AnalyticsHelper.TrackEvent(EventAction.shortlist_job, EventCategory.key_event, GetType());

                    // The badge only goes up when the user is not already looking at the
                    // Shortlisted tab.
                    if (App.SelectedTab != MyJobsTab.Shortlisted)
                    {
                        App.ShortlistedCount++;
                        App.ChangeBadgeNumber(App.ShortlistedCount);
                    }
                }
                else
                {
                    await Client.ApiJobs.Discard(jobToRemove);

                    // DiscardCount counts consecutive discards. For example, shortlist, discard,
                    // discard: the first discard sees LastJobDiscarded false and sets the count to
                    // 1, and the second raises it to 2.
                    if (Client.NewSettings.LastJobDiscarded)
                        Client.NewSettings.DiscardCount++;
                    else
                        Client.NewSettings.DiscardCount = 1;

                    Client.NewSettings.LastJobDiscarded = true;

                    AnalyticsHelper.TrackEvent(EventAction.discard_job, EventCategory.key_event, GetType());
                }

                // Not awaited, so any prompt opens after the swipe has completed.
                CheckNotifications(isShortlisted);
            }
        }

        /// <summary>
        /// The checks run in priority order: shortlist tutorial, good results, feedback card, bad
        /// results. Each branch returns once it acts, so a swipe causes at most one prompt.
        /// </summary>
        public async void CheckNotifications(bool isShortlisted)
        {
            // It's the first time the user is using the swipe / Shortlist option --> Show tutorial
            if (!Client.NewSettings.JobStackShortlistTutorialShown && isShortlisted)
            {
                await AlertsHelper.ShowTutorialJobstackShortlistPopup();

                // The flag is set only after the popup is dismissed.
                Client.NewSettings.JobStackShortlistTutorialShown = true;
                return;
            } 
   
            // The user has shortlisted 5 jobs --> Redirect to Shortlisted page
            if (!Client.NewSettings.GoodResultsShown && Client.NewSettings.ShortlistCount >= Constants.SHORTLIST_COUNT_PROMPT_MYJOBS && isShortlisted)
            {
                // Fires at most once, because GoodResultsShown is set straight away. It uses >=,
                // so a threshold passed while an earlier branch was returning still triggers on
                // the next shortlist.
                AnalyticsHelper.TrackEvent(EventAction.good_results, EventCategory.key_event, GetType());

                Client.NewSettings.GoodResultsShown = true;
                var alert = new DisplayAlertMessage(string.Format(Localize.GetString("great_youve_shortlisted_NUM_jobs"), Constants.SHORTLIST_COUNT_PROMPT_MYJOBS), Localize.GetString("view_shortlist_message"), Localize.GetString("view_shortlist_title"), Localize.GetString("close"));

                bool result = await AlertsHelper.ShowAlert(alert);

                if (result)
                {
                    // Confirming the alert switches the dashboard to the shortlist sub-tab under
                    // My Jobs.
                    DashboardChangeTab(TabIndex.MyJobs, SubTabIndex.Shortlist);                  
                }

                return;
            }

            // Not many results and 10 times the user opened the app or the user applies for 1 Job --> Ask user feedback
            if (!Client.NewSettings.RequestFeedbackShown && !Client.NewSettings.UserWentToRateApp)
            {
                // This ignores isShortlisted, so either kind of swipe can qualify. While the
                // condition holds it returns every time, which holds back the bad-results check
                // until HandleFeedbackCard sets RequestFeedbackShown or the user goes to rate the
                // app.
                if (Client.NewSettings.AppOpenCount >= Constants.APP_OPEN_COUNT_PROMPT || Client.NewSettings.ApplicationMadeCount >= Constants.APPLICATION_MADE_COUNT_PROMPT_LOW)
                {
                    // Stops a second feedback popup from opening while the card is already up.
                    if (!ShowFeedback)
                    {
                        ShowFeedback = true;
                        ShowFeedbackCard();
                    }

                    return;
                }
            }

            // The user has not like 5 jobs --> Show Popup --> Ask for edit Search Criteria
            if (!Client.NewSettings.BadResultsShown && Client.NewSettings.DiscardCount == Constants.DISCARD_COUNT_PROMPT && !isShortlisted)
            {
                // Uses ==, so it fires only when the discard streak equals the constant exactly.
                // If an earlier branch returned at that moment, longer streaks will not trigger it
                // until the streak resets and reaches the value again.
                AnalyticsHelper.TrackEvent(EventAction.bad_results, EventCategory.key_event, GetType());

                Client.NewSettings.BadResultsShown = true;
                var alert = new DisplayAlertMessage(Localize.GetString("not_finding_the_right_thing"), Localize.GetString("edit_search_criteria_message"), Localize.GetString("edit_search_criteria_title"), Localize.GetString("close"));

                bool result = await AlertsHelper.ShowAlert(alert);

                if (result)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // MainView may be null, in which case nothing opens; the navigation runs
                        // on the UI thread.
                        App.MainView?.ShowLookingFor();
                    });
                }

                return;
            }
        }

        // Events methods to control UI changes
        public async void ShowFeedbackCard()
        {
            // The popup calls back into HowWasItPopupRespondedEvent, which passes on the user's
            // choice.
            await AlertsHelper.ShowHowWasItPopup(HowWasItPopupRespondedEvent);
        }

        private async void HowWasItPopupRespondedEvent(object sender, EventArgs e)
        {
            var feedbackPopup = (HowWasItPopupViewModel)sender;

            // The popup's view model is the sender, and TappedThumbsUp carries which thumb was
            // tapped.
            await HandleFeedbackCard(feedbackPopup.TappedThumbsUp);
        }

        public async Task HandleFeedbackCard(bool positiveFeedback)
        {
            try
            {
                // Marked as shown before any await, so CheckNotifications will not offer it again
                // even if a later step fails.
                Client.NewSettings.RequestFeedbackShown = true;
                ShowFeedback = false;

                if (positiveFeedback)
                {
                    AnalyticsHelper.TrackEvent(EventAction.positive_feedback, EventCategory.click_event, GetType());

                    var result = await AlertsHelper.ShowAlert(AlertMessages.JobStackView.StoreRateMessage);

                    if (result)
                    {
                        AnalyticsHelper.TrackEvent(EventAction.app_reviewed, EventCategory.click_event, GetType());

                        // UserWentToRateApp also blocks the feedback branch in CheckNotifications
                        // from then on.
                        UrlSchemeHelper.OpenUrl(Constants.REVIEW_URL);

                        App.Client.NewSettings.UserWentToRateApp = true;
                    }
                    else
                    {
                        AnalyticsHelper.TrackEvent(EventAction.not_reviewed, EventCategory.click_event, GetType());

                        // Declining leaves the flag false, but RequestFeedbackShown, set above,
                        // still stops the feedback card from coming back.
                        App.Client.NewSettings.UserWentToRateApp = false;
                    }
                }
                else
                {
                    AnalyticsHelper.TrackEvent(EventAction.negative_feedback, EventCategory.click_event, GetType());

                    // Negative feedback skips the store prompt and opens the in-app feedback form
                    // as an issue report.
                    await ShowFeedbackPopup(UserFeedbackType.Issue); // The App needs some work
                }
            }
            catch (Exception ex)
            {
                // Errors go to the shared async handler because callers from event paths cannot
                // observe them.
                AsyncErrorHandler.HandleException(ex);
            }
        }

        public async void GoToJobDetails()
        {
            // While the feedback card is shown, a tap on the card area does not open job details.
            if (!ShowFeedback)
            {
                await GoToJobDetails(FirstJob, false);
            }
        }

        // Commands method to execute events
        public ICommand EditSearchCommand
        {
            get
            {
                // Each read of the property builds a new Command; it opens the search-criteria
                // view when MainView exists.
                return new Xamarin.Forms.Command(() => App.MainView?.ShowLookingFor());
            }
        }
    }
}
