/*
 * Keeps the My Jobs screen's three lists (shortlisted, applied, discarded) in step with the
 * client's job cache, and exposes visibility flags, counts and titles for the view. The
 * constructor subscribes OnJobCacheUpdated to Client.JobCacheUpdated and runs it once. Each run
 * builds a JobsHelper over Client.ApiJobs.Jobs and creates any list that is still null. It then
 * reconciles by JobId only the list for SelectedTab and sets that tab's flags, empty message,
 * counts and title. The Shortlisted, Applied and Discarded commands set SelectedTab and
 * App.SelectedTab before running the refresh again, so the newly shown list is brought up to date;
 * lists for other tabs keep their old contents until they are selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using JobseekerApp.ApiClients;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels
{
    public class MyJobsViewModel : BaseViewModel
    {
        /// <summary>
        /// Rebuilt from the client's current job data on every refresh; all three lists read their
        /// jobs from it.
        /// </summary>
        private JobsHelper _jobsModel;
	    /// <summary>
	    /// After their first creation these collections are changed in place, so bound views
	    /// receive item adds and removes rather than a replaced list.
	    /// </summary>
	    private ObservableCollection<Job> _shortJobsList;
		private ObservableCollection<Job> _appliedJobsList;
		private ObservableCollection<Job> _discardedJobsList;
		/// <summary>
		/// Holds the count for whichever tab is selected, whereas ShortlistedCount is only set
		/// while the shortlisted tab is refreshed.
		/// </summary>
		private int _jobsCount;
		private int _shortlistedCount;
		private MyJobsTab _selectedTab;
		private Job _jobSelected;
		private bool _showShortListView;
		private bool _showAppliedListView;
		private bool _showDiscardedListView;
		private bool _showEmptyView;
		private string _noJobsTitle;
		private bool _isSignedOut;
		private string _jobsTitle;

        public MyJobsViewModel()
        {
			Title = Localize.GetString("dashboardMyJobsTab");
            // Initial sign-in state; ClientOnInitialisationComplete reads it again when the client
            // raises InitialisationComplete.
            IsSignedOut = !Client.IsSignedIn;
            Client.JobCacheUpdated += OnJobCacheUpdated;
            Client.InitialisationComplete += ClientOnInitialisationComplete;
            // Running the refresh here means the lists exist and the current tab is filled before
            // any cache event arrives.
            OnJobCacheUpdated();
        }

        public ObservableCollection<Job> ShortJobsList
        {
            get => _shortJobsList;
            set
            {
                // ObservableCollection compares by reference, so assigning the same instance again
                // raises nothing.
                if (Equals(_shortJobsList, value))
                {
                    return;
                }

                _shortJobsList = value;
                // Also raises change for the three command properties; each read of those builds a
                // new Command, so bindings that re-read them get fresh instances.
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(ShortJobsList));
            }
        }

        public ObservableCollection<Job> AppliedJobsList
        {
            get => _appliedJobsList;
            set
            {
                if (Equals(_appliedJobsList, value))
                {
                    return;
                }

                _appliedJobsList = value;
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(AppliedJobsList));
            }
        }

        public ObservableCollection<Job> DiscardedJobsList
        {
            get => _discardedJobsList;
            set
            {
                if (Equals(_discardedJobsList, value))
                {
                    return;
                }

                _discardedJobsList = value;
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(DiscardedJobsList));
            }
        }

        public int JobsCount
        {
            get => _jobsCount;
            set
            {
                if (_jobsCount == value)
                {
                    return;
                }

                _jobsCount = value;
                OnPropertyChanged(nameof(JobsCount));
            }
        }

        public int ShortlistedCount
        {
            get => _shortlistedCount;
            set
            {
                if (_shortlistedCount == value)
                {
                    return;
                }

                _shortlistedCount = value;
                OnPropertyChanged(nameof(ShortlistedCount));
            }
        }

		public MyJobsTab SelectedTab
        {
            get => _selectedTab;
            set
            {
                if (_selectedTab == value)
                {
                    return;
                }

                _selectedTab = value;
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(SelectedTab));
            }
        }

        public Job JobSelected
        {
            get => _jobSelected;
            set
            {
                if (Equals(_jobSelected, value))
                {
                    return;
                }

                _jobSelected = value;
                OnPropertyChanged(nameof(JobSelected));
            }
        }

        public bool ShowShortListView
        {
            get => _showShortListView;
            set
            {
                if (_showShortListView == value)
                {
                    return;
                }

                _showShortListView = value;
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(ShowShortListView));
            }
        }

        public bool ShowAppliedListView
        {
            get => _showAppliedListView;
            set
            {
                if (_showAppliedListView == value)
                {
                    return;
                }

                _showAppliedListView = value;
                OnPropertyChanged(nameof(ShowAppliedListView));
            }
        }

        public bool ShowDiscardedListView
        {
            get => _showDiscardedListView;
            set
            {
                if (_showDiscardedListView == value)
                {
                    return;
                }

                _showDiscardedListView = value;
                OnPropertyChanged(nameof(Shortlisted));
                OnPropertyChanged(nameof(Discarded));
                OnPropertyChanged(nameof(Applied));
                OnPropertyChanged(nameof(ShowDiscardedListView));
            }
        }

        public bool ShowEmptyView
        {
            get => _showEmptyView;
            set
            {
                if (_showEmptyView == value)
                {
                    return;
                }
            
                _showEmptyView = value;
                OnPropertyChanged(nameof(ShowEmptyView));
            }
        }
        
        public string NoJobsTitle
        {
            get => _noJobsTitle;
            set
            {
                if (string.Equals(_noJobsTitle, value))
                {
                    return;
                }

                _noJobsTitle = value;
                OnPropertyChanged(nameof(NoJobsTitle));
            }
        }

        public bool IsSignedOut
        {
            get => _isSignedOut;
            set
            {
                if (_isSignedOut == value)
                {
                    return;
                }

                _isSignedOut = value;
                OnPropertyChanged(nameof(IsSignedOut));
            }
        }

        public string JobsTitle
        {
            get => _jobsTitle;
            set
            {
                if (string.Equals(_jobsTitle, value))
                {
                    return;
                }

                _jobsTitle = value;
                OnPropertyChanged(nameof(JobsTitle));
            }
        }

        private void ClientOnInitialisationComplete()
        {
            IsSignedOut = !Client.IsSignedIn;
        }

		/// <summary>
		/// Runs on every JobCacheUpdated event and after every tab command; with an unchanged
		/// cache, a repeat call leaves the lists as they are.
		/// </summary>
		public void OnJobCacheUpdated(bool showLoading = false)
        {
	        // The analytics event is sent on every run, including runs caused by tab switches.
	        AnalyticsHelper.TrackEventInsights(InsightsEvent.JobsUpdated, GetType());	        
			_jobsModel = new JobsHelper(Client.ApiJobs.Jobs);

            // Simply set the values for the first time
			if (ShortJobsList == null)
			{
				ShortJobsList = new ObservableCollection<Job>(_jobsModel.GetShortlisted());
			}

			if (AppliedJobsList == null)
			{
				AppliedJobsList = new ObservableCollection<Job>(_jobsModel.GetApplied());
			}

            if (DiscardedJobsList == null)
			{
				DiscardedJobsList = new ObservableCollection<Job>(_jobsModel.GetDiscarded());
			}
			
			// Check each selected tab. If there are new updates to the tabs then refresh that tab
			if (SelectedTab == MyJobsTab.Shortlisted)
			{
				ShowAppliedListView = false;
				ShowDiscardedListView = false;

				var shortJobsListCache = _jobsModel.GetShortlisted();

				// Snapshot taken before editing, because removing from ShortJobsList while
				// enumerating it would throw, and the add loop must compare against the contents
				// from before removal.
				var shortJobsList = ShortJobsList.ToList();

				foreach (var job in shortJobsList)
				{
					if (!shortJobsListCache.Any(x => x.JobId == job.JobId))
					{
						ShortJobsList.Remove(job);
					}
				}

				// Example: list A, B, C and cache A, C, D gives removal of B and an append of D,
				// so the list becomes A, C, D. Jobs that are kept stay the same objects, even if
				// the cache holds another object with that JobId.
				foreach (var job in shortJobsListCache)
				{
					if (!shortJobsList.Any(x => x.JobId == job.JobId))
					{
						ShortJobsList.Add(job);
					}
				}

				NoJobsTitle = Localize.GetString("no_jobs_shortlisted_message");

				// The list cannot be null here because of the creation step above, so this is true
				// exactly when it has items.
				ShowShortListView = ShortJobsList?.Count > 0;

				if (ShowShortListView)
				{
					// Publishes the first shortlisted job app-wide; when the list is empty the
					// previous value is left unchanged.
					App.JobTopShortlisted = ShortJobsList.FirstOrDefault();
				}

				ShowEmptyView = ShortJobsList?.Count == 0;

				JobsCount = ShortJobsList.Count;
				ShortlistedCount = ShortJobsList.Count;

				// The app-wide count and the badge are only touched when the count actually
				// differs.
				if (App.ShortlistedCount != ShortJobsList.Count)
				{
					App.ShortlistedCount = ShortJobsList.Count;
					App.ChangeBadgeNumber(ShortJobsList.Count);
				}

                // Joins the localized tab name and the found label with a single space.
                JobsTitle = string.Format($"{Localize.GetString("shortlisted")} {Localize.GetString("jobsFoundLabel")}");
			}

			if (SelectedTab == MyJobsTab.Applied)
			{
				ShowShortListView = false;
				ShowDiscardedListView = false;

				var appliedJobsCache = _jobsModel.GetApplied();
				var appliedJobsList = AppliedJobsList.ToList();

				foreach (var job in appliedJobsList)
				{
					// Same reconciliation as in the shortlisted branch; All with != is equivalent
					// to the negated Any with ==.
					if (appliedJobsCache.All(x => x.JobId != job.JobId))
					{
						AppliedJobsList.Remove(job);
					}
				}

				foreach (var job in appliedJobsCache)
				{
					if (appliedJobsList.All(x => x.JobId != job.JobId))
					{
						AppliedJobsList.Add(job);
					}
				}

				NoJobsTitle = Localize.GetString("no_jobs_applied_message");

				ShowAppliedListView = AppliedJobsList?.Count > 0;
				ShowEmptyView = AppliedJobsList?.Count == 0;

                // This tab sets JobsCount but leaves ShortlistedCount, the app badge and the
                // top-job value alone.
                JobsCount = AppliedJobsList.Count;

                JobsTitle = string.Format($"{Localize.GetString("applied")} {Localize.GetString("jobsFoundLabel")}");
            }

            if (SelectedTab == MyJobsTab.Discarded)
			{
				ShowShortListView = false;
				ShowAppliedListView = false;

				// Same snapshot-then-reconcile steps as the other tabs, applied to
				// DiscardedJobsList.
				var discardedJobsCache = _jobsModel.GetDiscarded();
				var discardedJobsList = DiscardedJobsList.ToList();

				foreach (var job in discardedJobsList)
				{
					if (discardedJobsCache.All(x => x.JobId != job.JobId))
					{
						DiscardedJobsList.Remove(job);
					}
				}

				foreach (var job in discardedJobsCache)
				{
					if (discardedJobsList.All(x => x.JobId != job.JobId))
					{
						DiscardedJobsList.Add(job);
					}
				}

				NoJobsTitle = Localize.GetString("no_jobs_discarded_message");

				ShowDiscardedListView = DiscardedJobsList?.Count > 0;

				if (ShowDiscardedListView)
				{
					// Publishes the first discarded job app-wide, in the same way as the
					// shortlisted branch does.
					App.JobTopDiscarded = DiscardedJobsList.FirstOrDefault();
				}

				ShowEmptyView = DiscardedJobsList?.Count == 0;

                JobsCount = DiscardedJobsList.Count;

                JobsTitle = string.Format($"{Localize.GetString("discarded")} {Localize.GetString("jobsFoundLabel")}");
			}

			// Closes the loading indicator at the end of every run, whichever tab was refreshed,
			// and posts the call to the main thread because it touches the UI.
			Device.BeginInvokeOnMainThread(async () => await AlertsHelper.CloseLoading());
		}

		/// <summary>
		/// The chained assignment sets SelectedTab first, whose setter raises its notifications,
		/// and then copies the same value into App.SelectedTab. The refresh afterwards reconciles
		/// the newly selected list.
		/// </summary>
		public ICommand Shortlisted => new Command(() =>
		{
			App.SelectedTab = SelectedTab = MyJobsTab.Shortlisted;
			OnJobCacheUpdated();
		});

	    public ICommand Discarded => new Command(() =>
	    {
		    App.SelectedTab = SelectedTab = MyJobsTab.Discarded;
		    OnJobCacheUpdated();
        });

	    public ICommand Applied => new Command(() =>
	    {
		    App.SelectedTab = SelectedTab = MyJobsTab.Applied;
		    OnJobCacheUpdated();
        });
	}
}
