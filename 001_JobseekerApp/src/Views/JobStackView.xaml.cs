/*
 * Drives a swipeable stack of job cards. The constructor connects the pan container's release,
 * swipe-completion, pan-update and tap events, and adds tap recognizers to the discard and
 * shortlist images. Dragging left enlarges the discard image and dragging right enlarges the
 * shortlist image, in proportion to the drag distance. Releasing the card or finishing the gesture
 * animates both images back to normal size. Tapping an image calls the view model's left or right
 * swipe, tapping the card opens job details, and connectivity changes toggle a status message.
 */
using System;
using Xamarin.Forms;
using JobseekerApp.Utils;
using Xamarin.Forms.Xaml;
using JobseekerApp.ViewModels;
using static JobseekerApp.Model.Enums.Test;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Views
{
    public partial class JobStackView : BaseContentPage<JobStackViewModel>
    {
        public JobStackView() : base(new JobStackViewModel())
        {
            OnInitializeComponent(InitializeComponent);
            NavigationPage.SetHasNavigationBar(this, false);

            PanContainer.ReleaseTouch += OnReleaseTouch;
            PanContainer.SwipeCompleted += OnSwipeCompleted;
            PanContainer.PanGesture.PanUpdated += OnPanUpdated;
            PanContainer.Tapped += (sender, args) =>
            {
                ViewModel.GoToJobDetails();
            };

            // Both card layouts start at 95% scale.
            SecondCardLayout.Scale = .95;
            FirstCardLayout.Scale = .95;
            DiscardImage.AnchorX = 0;
            DiscardImage.AnchorY = -DiscardImage.Height;
            var tapDiscard = new TapGestureRecognizer();
            tapDiscard.Tapped += tapDiscard_Tapped;
            DiscardImage.GestureRecognizers.Add(tapDiscard);

            ShortlistImage.AnchorX = -ShortlistImage.Width;
            ShortlistImage.AnchorY = -ShortlistImage.Height;
            var tapShortlist = new TapGestureRecognizer();
            tapShortlist.Tapped += tapShortlist_Tapped;
            ShortlistImage.GestureRecognizers.Add(tapShortlist);

			// The connectivity manager is a shared singleton, so this page receives every
			// connectivity change for as long as the subscription holds.
			ConnectivityStatusManager.Instance.ConnectivityChanged += (object sender, ConnectionStatusView e) =>
			{
				ToggleConnectionStatusMessage(e);
			};
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Refreshes the navigation bar's buttons, then raises its optional OnAppearing
            // callback with this page as the sender.
            dashboardNavBar.SetButtonVisibility();
            dashboardNavBar.OnAppearing?.Invoke(this, new EventArgs());
        }

        async void tapShortlist_Tapped(object sender, EventArgs e)
        {
            var jobSeekerId = LocalSettingsUtility.JobseekerId;
            ViewModel.SwipeRight();
        }


        async void tapDiscard_Tapped(object sender, EventArgs e)
        {
            var jobSeekerId = LocalSettingsUtility.JobseekerId;
            ViewModel.SwipeLeft();
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // A TotalX of exactly 0 matches neither branch, so the image scales stay as they are.
            if (e.StatusType == GestureStatus.Running && e.TotalX < 0)
            {
                // The growth is linear: a 100-unit drag to the left gives 1 + 100/200 = 1.5, and a
                // 200-unit drag gives 2.
                DiscardImage.Scale = 1 + Math.Abs(e.TotalX / 200);
                ShortlistImage.Scale = 1;
            }

            if (e.StatusType == GestureStatus.Running && e.TotalX > 0)
            {
                DiscardImage.Scale = 1;
                ShortlistImage.Scale = 1 + Math.Abs(e.TotalX / 200);
            }

            if (e.StatusType == GestureStatus.Completed)
            {
                ShortlistImage.ScaleTo(1, 500, Easing.SinIn);
                DiscardImage.ScaleTo(1, 500, Easing.SinIn);
            }

        }

        async void OnSwipeCompleted(object sender, EventArgs sea)
        {
            var jobSeekerId = LocalSettingsUtility.JobseekerId;
		}
        void OnReleaseTouch(object sender, EventArgs e)
        {
            // On release, a synthetic Completed update with a total of 0 is passed to the
            // container's own pan handler.
            PanContainer.OnPanUpdated(sender, new PanUpdatedEventArgs(GestureStatus.Completed, 0));

            ShortlistImage.ScaleTo(1, 500, Easing.SinIn);
            DiscardImage.ScaleTo(1, 500, Easing.SinIn);
        }

        /// <summary>
        /// Each automation ID is the name of the matching Test.JobStackView enum member, taken from
        /// ToString.
        /// </summary>
        public override void InitAutomationID()
        {
            ShortlistImage.AutomationId = JobseekerApp.Model.Enums.Test.JobStackView.ShortlistJobstackBtn.ToString();
            PanContainer.AutomationId = JobseekerApp.Model.Enums.Test.JobStackView.JobStackCrd.ToString();
            JobTitleJobStackLbl.AutomationId = JobseekerApp.Model.Enums.Test.JobStackView.JobTitleJobStackLbl.ToString();
        }
    }
}
