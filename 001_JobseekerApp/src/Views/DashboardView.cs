/*
 * Builds the main tabbed page with four tabs: a jobs feed, my jobs, profile and settings. The feed
 * is shown as a list or as a stack, picked from iPad status and a saved setting. When the current
 * page changes, the page records which tab is active, opens a requested sub-tab inside my jobs,
 * and sends an analytics event. ChangeTab stores the sub-tab before raising ChangeTabHandler, so
 * the sub-tab is already set when the resulting page switch runs OnCurrentPageChanged.
 * SetJobsFeedPage swaps the feed at index 0, and the badge count follows the app's badge event.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views
{
    public partial class DashboardView : BaseTabbedPage<DashboardViewModel>
    {
        /// <summary>
        /// Two-way bindable backing store for badgeCount, defaulting to 0, with no change callback.
        /// </summary>
        public static readonly BindableProperty _badgeCount =
            BindableProperty.Create("badgeCount", typeof(int), typeof(DashboardView), 0, BindingMode.TwoWay, propertyChanged: null);

        public event EventHandler<int> ChangeTabHandler;

        /// <summary>
        /// Starts as None so that the first ChangeTab call to any tab passes the guard in
        /// ChangeTab. Only SetSelectedTab and the Android branch of SetJobsFeedPage write it.
        /// </summary>
        private Model.Enums.Utils.TabIndex _selectedTabIndex = Model.Enums.Utils.TabIndex.None;
        /// <summary>
        /// Written by ChangeTab and read when my jobs becomes current. It is never cleared, so a
        /// later plain switch to my jobs reuses the last value.
        /// </summary>
        private SubTabIndex _subTab;
        private List<Page> tabItems;

        public DashboardView()
            : base(new DashboardViewModel())
        {
            OnInitializeComponent(InitializeComponent);
            App.OnBadgeChanged += App_OnBadgeChanged;
            // An iPad always gets the list feed; other devices follow the saved ListViewSelected
            // flag.
            var jobStack = App.IsIPad || App.Client.NewSettings.ListViewSelected ? GetJobListView() : GetJobStackView();
            tabItems = new List<Page>
            {
                jobStack,
                new MyJobsView
                {
                    Icon = "my_jobs_nav"
                },
                new ProfilePage()
                {
                    Icon = "profile_nav"
                },
                new Settings.SettingsView()
                {
                    Icon = "settings_nav",
                    AutomationId = "SettingsBtn"
                }
            };

            // The list order is the tab order, and the feed must stay first because
            // SetJobsFeedPage replaces index 0.
            foreach (var tab in tabItems)
            {
                Children.Add(tab);
            }

            NavigationPage.SetHasNavigationBar(this, false);
        }

        public int badgeCount
        {
            get { return (int) GetValue(_badgeCount); }
            set
            {
                SetValue(_badgeCount, value);
                OnPropertyChanged("badgeCount");
            }
        }

        private void App_OnBadgeChanged(object sender, EventArgs e)
        {
            // The badge event carries the new count as its sender, so it is cast to int; a sender
            // that is not an int would throw here.
            var newBadgeValue = (int) sender;
            badgeCount = newBadgeValue;
        }

        protected override void OnCurrentPageChanged()
        {
            base.OnCurrentPageChanged();
            SetSelectedTab();
            var currentPageType = CurrentPage.GetType();
            // On a feed page the event defaults to the toggle matching the saved form, for example
            // toggle_to_jobstack when ListViewSelected is true. The other page types override it
            // below.
            var action = App.Client.NewSettings.ListViewSelected ? EventAction.toggle_to_jobstack : EventAction.toggle_to_joblist;
            if (currentPageType == typeof(MyJobsView))
            {
                var myJobsView = (MyJobsView) CurrentPage;
                // Apply and Discard open those sub-tabs and None leaves the page as it is. Any
                // other value opens the shortlist.
                switch (_subTab)
                {
                    case SubTabIndex.Apply:
                        myJobsView.SelectAppliedTab();
                        break;
                    case SubTabIndex.Discard:
                        myJobsView.SelectDiscardedTab();
                        break;
                    case SubTabIndex.None:
                        break;
                    default:
                        myJobsView.SelectShortlistTab();
                        break;
                }

                action = EventAction.myjobs_tab;
            }
            else if (currentPageType == typeof(Settings.SettingsView))
            {
                action = EventAction.settings_tab;
            }
            else if (currentPageType == typeof(ProfilePage) || currentPageType == typeof(ApplyPage))
            {
                action = EventAction.profile_tab;
            }

            AnalyticsHelper.TrackEvent(action, EventCategory.click_event, currentPageType);
        }

        private void SetSelectedTab()
        {
            // Page types outside these four leave _selectedTabIndex unchanged.
            var currentPageType = CurrentPage.GetType();
            if (currentPageType == typeof(JobListView) ||
                currentPageType == typeof(JobStackView))
            {
                _selectedTabIndex = Model.Enums.Utils.TabIndex.JobsFeed;
            }
            else if (currentPageType == typeof(MyJobsView))
            {
                _selectedTabIndex = Model.Enums.Utils.TabIndex.MyJobs;
            }
            else if (currentPageType == typeof(ProfilePage))
            {
                _selectedTabIndex = Model.Enums.Utils.TabIndex.Profile;
            }
            else if (currentPageType == typeof(Settings.SettingsView))
            {
                _selectedTabIndex = Model.Enums.Utils.TabIndex.Settings;
            }
        }

        public void ChangeTab(Model.Enums.Utils.TabIndex tab, SubTabIndex subTab = SubTabIndex.None)
        {
            // A request for the tab already selected is dropped whole, sub-tab included. For
            // example, ChangeTab(MyJobs, Apply) while on my jobs does not open the applied
            // sub-tab.
            if (tab == _selectedTabIndex)
            {
                return;
            }

            _subTab = subTab;

            // The handler runs on the main thread and gets the tab as its int value; with no
            // subscriber nothing happens.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (ChangeTabHandler == null)
                {
                    return;
                }
                ChangeTabHandler(this, (int) tab);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The main view's looking-for feature is enabled unless the current page is the list
            // feed, and it is skipped when there is no main view.
            if (CurrentPage.GetType() != typeof(JobListView))
            {
                var mainView = App.MainView;
                if (mainView == null)
                {
                    return;
                }
                mainView.EnableLookingFor();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            var mainView = App.MainView;
            if (mainView == null)
            {
                return;
            }
            mainView.DisableLookingFor();
        }

        private Page GetJobListView()
        {
            return new JobListView
            {
                Icon = "feed_icon"
            };
        }

        private Page GetJobStackView()
        {
            return new JobStackView
            {
                Icon = "feed_icon"
            };
        }

        public async void SetJobsFeedPage(JobsFeedType jobFeedType)
        {
            try
            {
                Page newJobsFeedPage = null;
                switch (jobFeedType)
                {
                    case JobsFeedType.JobStack:
                        newJobsFeedPage = GetJobStackView();
                        AnalyticsHelper.TrackEvent(EventAction.toggle_to_jobstack, EventCategory.click_event, CurrentPage.GetType());
                        App.Client.NewSettings.ListViewSelected = false;
                        break;
                    case JobsFeedType.JobList:
                        newJobsFeedPage = GetJobListView();
                        AnalyticsHelper.TrackEvent(EventAction.toggle_to_joblist, EventCategory.click_event, CurrentPage.GetType());
                        App.Client.NewSettings.ListViewSelected = true;
                        break;
                }

                // CurrentPage is taken as the outgoing feed, and both view models are cast to
                // JobResultsBaseViewModel. The old one detaches its events before the new one
                // loads from the job cache. A feed type other than the two cases leaves
                // newJobsFeedPage null, and the resulting exception is logged below.
                var oldJobsFeedViewModel = CurrentPage.BindingContext as JobResultsBaseViewModel;
                oldJobsFeedViewModel.RemoveEvents();
                var newJobsFeedViewModel = newJobsFeedPage.BindingContext as JobResultsBaseViewModel;
                newJobsFeedViewModel.OnJobCacheUpdated(false);
                // Inserting first puts the new feed at index 0 and pushes the old one to index 1,
                // which is then removed.
                Children.Insert(0, newJobsFeedPage);
                Children.RemoveAt(1);
                if (Device.OS == TargetPlatform.Android)
                {
                    // Resetting to None lets the ChangeTab guard pass, so the feed tab is selected
                    // again.
                    _selectedTabIndex = Model.Enums.Utils.TabIndex.None;
                    ChangeTab(Model.Enums.Utils.TabIndex.JobsFeed);
                }
            }
            catch (Exception ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails
                {
                    Exception = ex,
                    Message = ex.Message
                });
            }

            // The loading indicator is closed whether the swap succeeded or failed.
            await AlertsHelper.CloseLoading();
        }

        protected override bool OnBackButtonPressed()
        {
            if (Device.OS == TargetPlatform.Android)
            {
                // On Android the app handles back itself and this page returns false.
                App.OnAndroidBackButtonPressed();
                return false;
            }
            
            return base.OnBackButtonPressed();
        }
    }
}
