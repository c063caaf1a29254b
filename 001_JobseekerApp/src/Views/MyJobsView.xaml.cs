/*
 * Code-behind for the My Jobs page, which switches between Shortlisted, Applied and Discarded
 * tabs. Each tab's click handler calls a public Select method that clears every tab highlight,
 * highlights its own tab, logs a screen load to analytics and runs the matching view model
 * command. When the page appears, it reports the selected tab as a screen load and refreshes the
 * navigation bar buttons. It also reacts to connectivity changes and forwards tapped jobs to the
 * parent page's view model to open their details.
 */
using Akavache;
using JobseekerApp.Controls;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Test;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JobseekerApp.Utils;
using JobseekerApp.Resources;

namespace JobseekerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyJobsView : BaseContentPage<MyJobsViewModel>
    {
        /// <summary>
        /// Highlight colour marks the selected tab's text and bar, and the lowlight colour marks
        /// unselected tab text.
        /// </summary>
        private readonly Color _highlightColour = Colour.LinkBlue;
        private readonly Color _lowlightColour = Colour.PrimaryGrey;

        public MyJobsView() : base(new MyJobsViewModel())
        {
            OnInitializeComponent(InitializeComponent);
            // Shortlisted starts highlighted at construction, without running its command or
            // logging analytics.
            ShortlistedButtonHighlight.BackgroundColor = _highlightColour;
            ShortlistedButton.TextColor = _highlightColour;
            // All three platform values are zero, so the top padding is zero on every platform.
            Padding = new Thickness(0, Device.OnPlatform<double>(0, 0, 0), 0, 0);
            ConnectivityStatusManager.Instance.ConnectivityChanged += (sender, e) =>
            {
                // Updates the connection status message on each connectivity change raised by the
                // shared manager.
                ToggleConnectionStatusMessage(e);
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            App.MainView?.DisableLookingFor();

            // Applied is the fallback label and is replaced only when the view model's selected
            // tab is Shortlisted or Discarded.
            var screenToTrack = EventLabel.AppliedTab.ToString();
            if (ViewModel.SelectedTab == MyJobsTab.Shortlisted)
            {
                screenToTrack = EventLabel.ShortlistTab.ToString();
            }
            if (ViewModel.SelectedTab == MyJobsTab.Discarded)
            {
                screenToTrack = EventLabel.DiscardTab.ToString();
            }
            AnalyticsHelper.TrackScreenLoad(screenToTrack);
            dashboardNavBar.SetButtonVisibility();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void Button_Shortlisted(object sender, System.EventArgs e)
        {
            SelectShortlistTab();
        }

        public void SelectShortlistTab()
        {
            // Resetting first leaves only one tab looking selected; the highlight text colour is
            // then queued on the main thread, so it lands after the lowlight colour set
            // synchronously here.
            ResetHighlightColours();
            ShortlistedButtonHighlight.BackgroundColor = _highlightColour;
            Device.BeginInvokeOnMainThread(() => ShortlistedButton.SetValue(Button.TextColorProperty, _highlightColour));
            AnalyticsHelper.TrackScreenLoad(EventLabel.ShortlistTab.ToString());
            ViewModel.Shortlisted.Execute(null);
        }

        private void Button_Applied(object sender, System.EventArgs e)
        {
            SelectAppliedTab();
        }

        public void SelectAppliedTab()
        {
            ResetHighlightColours();
            AppliedButtonHighlight.BackgroundColor = _highlightColour;
            Device.BeginInvokeOnMainThread(() => AppliedButton.SetValue(Button.TextColorProperty, _highlightColour));

            AnalyticsHelper.TrackScreenLoad(EventLabel.AppliedTab.ToString());
            ViewModel.Applied.Execute(null);
        }

        private void Button_Discarded(object sender, System.EventArgs e)
        {
            SelectDiscardedTab();
        }

        public void SelectDiscardedTab()
        {
            ResetHighlightColours();
            DiscardedButtonHighlight.BackgroundColor = _highlightColour;
            Device.BeginInvokeOnMainThread(() => DiscardedButton.SetValue(Button.TextColorProperty, _highlightColour));

            AnalyticsHelper.TrackScreenLoad(EventLabel.DiscardTab.ToString());
            ViewModel.Discarded.Execute(null);
        }

        /// <summary>
        /// Puts all three tabs into the unselected look: a transparent highlight bar and grey text.
        /// </summary>
        private void ResetHighlightColours()
        {
            ShortlistedButtonHighlight.BackgroundColor = Colour.Transparent;
            AppliedButtonHighlight.BackgroundColor = Colour.Transparent;
            DiscardedButtonHighlight.BackgroundColor = Colour.Transparent;
            ShortlistedButton.TextColor = _lowlightColour;
            AppliedButton.TextColor = _lowlightColour;
            DiscardedButton.TextColor = _lowlightColour;
        }

        public override void InitAutomationID()
        {
            // Only the shortlisted list receives an automation ID here.
            ShortJobsListView.AutomationId = JobseekerApp.Model.Enums.Test.MyJobsView.ShortlistedJobLbl.ToString();
        }

        async void Handle_Tapped(object sender, ItemTappedEventArgs e)
        {
            var selectedJob = (Job)sender;
            // If the parent's binding context is not a BaseViewModel, the tap does nothing;
            // otherwise the job is passed to GoToJobDetails with the flag false.
            var parentVm = Parent.BindingContext as BaseViewModel;
            if (parentVm != null)
            {
                await parentVm.GoToJobDetails(selectedJob, false);
            }
        }
    }
}
