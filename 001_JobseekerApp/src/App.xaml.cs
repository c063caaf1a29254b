/*
 * Hosts the Xamarin.Forms application object and static state shared across pages and view models.
 * That state covers screen metrics, gesture flags, a lazily created API client, and static events
 * that pages subscribe to for sleep, resume, Android back, badge, swipe-cancel, list-appearing and
 * keyboard notifications. The constructor hooks connectivity changes, starts speed tracking on a
 * background task and shows an initialization page. The lifecycle overrides keep _onBackground
 * current, and SetMainPage reads it to decide whether an Android page swap is shown or only
 * stored. Deep links, whether passed in with a source or delivered by the platform, are saved to
 * local storage before the base handler runs.
 */
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.DeepLinks;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using Akavache;
using Xamarin.Forms;
using System;
using System.Threading.Tasks;
using JobseekerApp.ApiClients;
using JobseekerApp.Dtos;
using System.Net.Http;
using JobseekerApp.Converters;
using JobseekerApp.Utils;
using Plugin.Connectivity;

namespace JobseekerApp
{
    public partial class App : Application
    {
        public static double ScreenWidth, ScreenHeight, ScreenScale;
        public static bool IsPanning, IsLoading, IsSwipping;
        public static int ActionJobId, KeyboardHeight;
        public static event ActionRequired OnSleepEvent;
        public static event ActionRequired OnResumeEvent;
        public static event ActionRequired OnAndroidBackButtonPressedEvent;
        public static BrarerelContentPage ActivePage;
        public static bool _onBackground;
        public static Page SavedStateMainPage;
        public static event EventHandler ListOnAppearing;
        public static event EventHandler SwipeCanceled;
        public static event EventHandler OnBadgeChanged;
        public static event EventHandler OnKeyboardShown;

        public static MyJobsTab SelectedTab { get; set; }

        public static bool FirstLoadJobsFeed { get; set; } = true;

        public static Job JobToplisted { get; set; }
        public static Job JobTopShortlisted { get; set; }
        public static Job JobTopDiscarded { get; set; }

        /// <summary>
        /// Set by OnDeepLinkReceived and never cleared, so a later link delivered straight to
        /// OnAppLinkRequestReceived is tagged with the last source given; while still 0 it maps to
        /// Web.
        /// </summary>
        private DeepLinks.Source _deeplinkSource;

        public static ApiClient _client;
        /// <summary>
        /// Built on the first read and reused afterwards; because _client is public, assigning it
        /// directly replaces the instance every caller of Client gets.
        /// </summary>
        public static ApiClient Client
        {
            get
            {
                if (_client == null)
                {
                    _client = new ApiClient();
                }
                return _client;
            }

        }

        /// <summary>
        /// The int margin travels as the event sender, boxed, so handlers must cast sender back to
        /// int; with no subscribers the call does nothing.
        /// </summary>
        public static void keyboardShown(int addMargin)
        {
            if (OnKeyboardShown == null) return;
            OnKeyboardShown(addMargin, new EventArgs());
        }

        public static int ShortlistedCount { get; set; }
        /// <summary>
        /// As with keyboardShown, the badge number is passed as the sender object rather than in
        /// the EventArgs.
        /// </summary>
        public static void ChangeBadgeNumber(int badgeNumber)
        {
            if (OnBadgeChanged == null) return;
            OnBadgeChanged(badgeNumber, new EventArgs());
        }

        public static void CancelSwipe(Job job)
        {
            if (SwipeCanceled == null) return;
            SwipeCanceled(job, new EventArgs());
        }

        /// <summary>
        /// The sender is a newly created, empty ListView, not any page's list, so handlers cannot
        /// use it to tell which list appeared.
        /// </summary>
        public static void ListAppearing()
        {
            if (ListOnAppearing == null) return;
            ListOnAppearing(new ListView(), new EventArgs());
        }

        public App()
        {
            _onBackground = false;
            InitializeComponent();
            CrossConnectivity.Current.ConnectivityChanged += ConnectivityStatusManager.Instance.Current_ConnectivityChanged;

            // Runs on a thread-pool task so starting the three speed trackers does not hold up
            // construction.
            Task.Run(() =>
            {
                AnalyticsHelper.StartTrackSpeed(SpeedTracker.Core);
                AnalyticsHelper.StartTrackSpeed(SpeedTracker.Dashboard);
                AnalyticsHelper.StartTrackSpeed(SpeedTracker.JobStack);
            });

            // _onBackground was set to false above, so on Android this page is applied immediately
            // rather than stored.
            SetMainPage(new InitializeView(new InitializeViewModel(null)));
            IsPanning = false;
            IsSwipping = false;
            ActionJobId = 0;
        }

        public static void SetMainPage(Page mainPage)
        {
            try
            {
                // On Android, a page set while backgrounded is only kept in SavedStateMainPage and
                // not shown; a foreground call shows it and clears any stored page. Any exception
                // is logged and swallowed.
                if (Device.OS == TargetPlatform.Android)
                {
                    if (!_onBackground)
                    {
                        Application.Current.MainPage = mainPage;
                        SavedStateMainPage = null;
                    }
                    else
                    {
                        SavedStateMainPage = mainPage;
                    }
                }
                else
                {
                    Application.Current.MainPage = mainPage;
                }
            }
            catch (Exception e)
            {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = e, Message = "Still happening - SetMainPage!" + e.Message });
            }
        }

        public static MainView MainView
        {
            get
            {
                // Null whenever the current main page is not a MainView, for example while the
                // InitializeView set in the constructor is showing.
                return Application.Current.MainPage as MainView;
            }
        }


        public static bool IsIPad => Device.OS != TargetPlatform.Android && Device.Idiom == TargetIdiom.Tablet;

        public static bool AllowListViewSwiping => !(Device.OS == TargetPlatform.Android);

        protected override void OnStart()
        {
            ConnectivityStatusManager.Instance.StartConnectionChecking();
        }

        protected override void OnSleep()
        {
            // Set before the sleep handlers run so any SetMainPage call they make on Android is
            // stored instead of applied.
            _onBackground = true;
            ConnectivityStatusManager.Instance.StopConnectionChecking();

            OnSleepEvent?.Invoke();

            // On iOS the active page and the detail page get explicit disappearing calls; the
            // exact type check skips classes derived from MainView, which the as-cast in MainView
            // would still accept.
            if (Device.OS == TargetPlatform.iOS)
            {
                if (ActivePage != null) ActivePage.SendDisappearing();
                if (MainView?.GetType() == typeof(MainView))
                    MainView.DetailView.SendDisappearing();
            }
        }

        protected override void OnResume()
        {
            _onBackground = false;
            ConnectivityStatusManager.Instance.StartConnectionChecking();
            // Reassigned on every resume, before the resume handlers run, so cache access they
            // start uses this application name.
            BlobCache.ApplicationName = "BrarerelJobSeeker";
            OnResumeEvent?.Invoke();

            if (Device.OS == TargetPlatform.iOS)
            {
                if (ActivePage != null) ActivePage.SendAppearing();
                if (MainView?.GetType() == typeof(MainView))
                    MainView.DetailView.SendAppearing();
            }
        }

        public void OnDeepLinkReceived(string urlString, DeepLinks.Source deeplinkSource)
        {
            _deeplinkSource = deeplinkSource;
            // new Uri throws UriFormatException for a string that is not a valid absolute URI,
            // before anything is stored.
            OnAppLinkRequestReceived(new Uri(urlString));
        }

        protected override void OnAppLinkRequestReceived(Uri uri)
        {
            DependencyService.Get<IInsightsService>().LogDebug("OnAppLinkRequestReceived called with link: " + uri.OriginalString, "brarerel.co.uk");
                
            var deeplink = new DeepLink
            {
                Source = _deeplinkSource != 0 ? _deeplinkSource : DeepLinks.Source.Web,
                Deeplink = uri
            };
            // Stored under the enum member's name as the key, so readers must use
            // LocalStorage.DeepLinkInUse.ToString() to find it.
            DependencyService.Get<ILocalStorage>().PutObject(LocalStorage.DeepLinkInUse.ToString(), deeplink);
            DependencyService.Get<IInsightsService>().LogDebug("processed deeplink: " + uri.OriginalString, "brarerel.co.uk");
            // The link is persisted first, so it is already in local storage when the base handler
            // runs.
            base.OnAppLinkRequestReceived(uri);
            DependencyService.Get<IInsightsService>().LogDebug("done deeplink", "brarerel.co.uk");

        }

        public static void OnAndroidBackButtonPressed()
        {
            OnAndroidBackButtonPressedEvent?.Invoke();
        }
    }
}
