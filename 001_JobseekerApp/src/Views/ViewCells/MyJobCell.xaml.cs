/*
 * Shows one saved job as a list cell and lets the user move it between the shortlist and the
 * discard list, either by swiping the card left or, when swiping is off, through tap areas.
 * Binding a Job fills _job and picks the background colour and the buttons from the job's source.
 * Swipe and pan handlers slide the card to a stop point and store App.ActionJobId. A handler on
 * App.SwipeCanceled returns the card to rest when another job is named. The tap handlers animate
 * the card away and call the jobs API, guarded by the shared App.IsSwipping flag.
 */
using System;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Jobs;
using MR.Gestures;
using Xamarin.Forms;
using static JobseekerApp.Model.Enums.GA;
using System.Threading.Tasks;
using JobseekerApp.Utils;
using JobseekerApp.Resources;
using JobseekerApp.ViewModels;
using FFImageLoading.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.ViewCells
{
    public partial class MyJobCell : ViewCell
    {
        /// <summary>
        /// Set from BindingContext on each rebind; every handler reads the job's source and id from
        /// here.
        /// </summary>
        private Job _job;
        /// <summary>
        /// True while BounceItem runs; the swipe, pan, panned and cancel handlers ignore input
        /// while it is set.
        /// </summary>
        private bool _isBouncing;
        /// <summary>
        /// Offset the card rests at once a swipe goes through, a quarter of the screen width: a
        /// width of 400 gives 100, so the open card sits at -100.
        /// </summary>
        private double _stopLimit;
        /// <summary>
        /// Each cell instance shows each hint bounce at most once.
        /// </summary>
        private bool _hasShownDiscard;
        private bool _hasShownShortlist;

        public MyJobCell()
        {
            InitializeComponent();
            _hasShownDiscard = false;
            _hasShownShortlist = false;
            // Computed once per cell from App.ScreenWidth.
            _stopLimit = (App.ScreenWidth / 4);

            // The swipe-mode action buttons are wired in both modes.
            SwipeShortlistVisble.Tapped += SwipeShortlistVisble_Tapped;
            SwipeDiscardVisble.Tapped += SwipeDiscardVisble_Tapped;

            //cary on using crap pan gestures
            if (App.AllowListViewSwiping)
            {
                // With swiping allowed, gestures on the card itself drive the actions, and a tap
                // on the card opens the job.
                JobCell.Swiped += PanCell_Swiped;
                JobCell.Panning += PanCell_Panning;
                JobCell.Panned += PanCell_Panned;
                JobCell.Tapped += Handle_TappedOpenJob;
            }
            else
            {
                //button time
                ActionJobTapArea.IsVisible = true;
                // Without swiping, one tap area performs the action and another opens the job.
                ActionJobTapArea.Tapped += ActionJobTapArea_Tapped;
                OpenJobTapArea.IsVisible = true;
                OpenJobTapArea.Tapped += Handle_TappedOpenJob;
            }


        }

        /// <summary>
        /// A discarded job gets shortlisted, a shortlisted job gets discarded, and an applied job
        /// just opens; any other source does nothing.
        /// </summary>
        void ActionJobTapArea_Tapped(object sender, TapEventArgs e)
        {
            switch (_job.JobSource)
            {
                case JobSource.Discardlist:
                    SwipeShortlistVisble_Tapped(sender, e);
                    break;
                case JobSource.Shortlist:
                    SwipeDiscardVisble_Tapped(sender, e);
                    break;
                case JobSource.Applied:
                    Handle_TappedOpenJob(sender, e);
                    break;
            }
        }

        private async void SwipeShortlistVisble_Tapped(object sender, TapEventArgs e)
        {
            // App.IsSwipping is app-wide, so a second action anywhere is dropped until this one
            // ends.
            if (App.IsSwipping)
            {
                return;
            }
            App.IsSwipping = true;

            //ga
            AnalyticsHelper.TrackEvent(EventAction.shortlist_job_button, EventCategory.key_event, GetType());
            await this.JobCell.TranslateTo(-App.ScreenWidth, 0, 200, Easing.CubicIn);
            await BackgroundGrid.FadeTo(0, 200, Easing.CubicOut);
            // The card slides out and fades before the request is awaited, so it vanishes ahead of
            // the server reply.
            await App.Client.ApiJobs.Shortlist(_job);

            // Marks the hint as no longer needed, which stops the bounce on the top discarded job
            // in OnAppearing.
            App.Client.NewSettings.DiscardViewSwippedShortlist = true;
            // The badge count goes up only when the shortlisted tab is not the one showing.
            if (App.SelectedTab != MyJobsTab.Shortlisted)
            {
                App.ShortlistedCount++;
                App.ChangeBadgeNumber(App.ShortlistedCount);
            }
            App.IsSwipping = false;
        }

        private async void SwipeDiscardVisble_Tapped(object sender, TapEventArgs e)
        {
            if (App.IsSwipping)
            {
                return;
            }
            App.IsSwipping = true;

            //ga
            AnalyticsHelper.TrackEvent(EventAction.discard_job_button, EventCategory.key_event, GetType());
            await this.JobCell.TranslateTo(-App.ScreenWidth, 0, 200, Easing.CubicIn);
            await BackgroundGrid.FadeTo(0, 200, Easing.CubicOut);
            await App.Client.ApiJobs.Discard(_job);

            // Stops the hint bounce on the top shortlisted job in OnAppearing.
            App.Client.NewSettings.ShortlistViewSwippedDiscard = true;
            App.IsSwipping = false;
        }

        //PANNING
        private async void PanCell_Swiped(object sender, SwipeEventArgs e)
        {
            //not interested in the app
            if (_job.JobSource == JobSource.Applied)
            {
                return;
            }

            //stop spamming!!
            if (_isBouncing)
            {
                return;
            }

            // Passes this job so that SwipeCanceled listeners can tell this cell apart; the
            // handler below resets only cards for a different job.
            App.CancelSwipe(_job);

            // Green behind a discarded job, which the action would shortlist; red behind a
            // shortlisted one.
            BackgroundCanvas.BackgroundColor = (_job.JobSource == JobSource.Discardlist) ? Colour.SuccessGreen : Colour.ErrorRed;
            if (e.Direction == Direction.Left)
            {
                // Subscribing lets a later cancel naming another job close this card;
                // ReturnToOrigin unsubscribes.
                App.SwipeCanceled += MyJobListViewCell_SwipeCanceled;

                await JobCell.TranslateTo(-_stopLimit, 0, 200, Easing.SinIn);
                App.ActionJobId = _job.JobId;
            }
            else
            {
                await this.ReturnToOrigin();
            }
        }

        private async void PanCell_Panning(object sender, PanEventArgs e)
        {
            //not interested in the app
            if (_job.JobSource == JobSource.Applied)
            {
                return;
            }
            //prevent really small values from getting here
            if (_isBouncing || (JobCell.TranslationX > 0 && !(e.TotalDistance.X < -20)))
            {
                // Skips while bouncing, and while the card sits right of rest unless the drag has
                // gone past 20 units left: TranslationX 5 with TotalDistance.X -10 is skipped, but
                // with -25 it goes on.
                return;
            }

            App.CancelSwipe(_job);

            // On iOS the pan distance is multiplied by App.ScreenScale; on Android it is used as
            // is.
            double currentMove = e.TotalDistance.X;
            //set whicht one is being hit
            Device.OnPlatform(
                iOS: () => currentMove = (e.TotalDistance.X * App.ScreenScale),
                Android: () => currentMove = e.TotalDistance.X);

            // Only a leftward drag, or a card already left of rest, follows the finger; the card
            // is moved to the total drag distance, not stepped from its last spot.
            if (currentMove < 0 || JobCell.TranslationX < 0)
            {
                BackgroundCanvas.BackgroundColor = (_job.JobSource == JobSource.Discardlist) ? Colour.SuccessGreen : Colour.ErrorRed;
                await JobCell.TranslateTo(currentMove, 0, 100, Easing.Linear);
            }
        }

        private async void PanCell_Panned(object sender, PanEventArgs e)
        {
            if (_isBouncing)
            {
                return;
            }

            //not interested in the app
            if (_job.JobSource == JobSource.Applied)
            {
                return;
            }

            // On release, ActionOrIgnore decides whether the card snaps open or goes back.
            await ActionOrIgnore();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (App.AllowListViewSwiping)
            {
                //bounce the first job down if it's easy to apply basically
                if (!_hasShownDiscard && !App.Client.NewSettings.ShortlistViewSwippedDiscard)
                {
                    // Bounces only the cell holding the top shortlisted job, and only while the
                    // user has never discarded from that view.
                    if (App.JobTopShortlisted?.JobId == _job.JobId)
                    {
                        BounceItem(-55);
                        _hasShownDiscard = true;
                    }
                }
                if (!_hasShownShortlist && !App.Client.NewSettings.DiscardViewSwippedShortlist)
                {
                    if (App.JobTopDiscarded?.JobId == _job.JobId)
                    {
                        BounceItem(-55);
                        _hasShownShortlist = true;
                    }
                }
            }
        }


        /// <summary>
        /// Sets _isBouncing before posting to the main thread so gestures are blocked at once; then
        /// waits 500 ms, slides to xMovement over 600 ms and bounces back over 800 ms, about 1.9 s
        /// in all. With -55 it reveals 55 units of the coloured background.
        /// </summary>
        public void BounceItem(double xMovement)
        {
            _isBouncing = true;

            Device.BeginInvokeOnMainThread(async () =>
            {
                //set color first
                BackgroundCanvas.BackgroundColor = (_job.JobSource == JobSource.Discardlist) ? Colour.SuccessGreen : Colour.ErrorRed;
                await Task.Delay(500);
                //bounce left a bit, to show that there is something there
                await JobCell.TranslateTo(xMovement, 0, 600, Easing.CubicIn);
                await JobCell.TranslateTo(0, 0, 800, Easing.BounceOut);
                _isBouncing = false;
            });

        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _job = (Job)BindingContext;

            // Cells are reused, so each rebind snaps the card back to 0 and the background to full
            // opacity in 1 ms, undoing an earlier slide-out.
            JobCell.TranslateTo(0, 0, 1, Easing.SinIn);
            BackgroundGrid.FadeTo(1, 1, Easing.CubicIn);

            //update the background correctly based on jobsource
            Device.BeginInvokeOnMainThread(() =>
            {
                //different buttons
                if (App.AllowListViewSwiping)
                {
                    // Swipe mode shows the coloured canvas and the matching swipe button; button
                    // mode shows the matching button. An applied job gets neither button.
                    BackgroundCanvas.SetValue(VisualElement.OpacityProperty, 1);
                    BackgroundCanvas.SetValue(VisualElement.BackgroundColorProperty, _job.JobSource == JobSource.Discardlist ? Colour.SuccessGreen : Colour.ErrorRed);
                    SwipeShortlistVisble.SetValue(VisualElement.IsVisibleProperty, _job.JobSource == JobSource.Discardlist);
                    SwipeDiscardVisble.SetValue(VisualElement.IsVisibleProperty, _job.JobSource == JobSource.Shortlist);
                }
                else
                {
                    DiscardButtonBv.IsVisible = _job.JobSource == JobSource.Shortlist;
                    DiscardButtonImage.IsVisible = _job.JobSource == JobSource.Shortlist;
                    ShortlistButtonBv.IsVisible = _job.JobSource == JobSource.Discardlist;
                    ShortlistButtonImage.IsVisible = _job.JobSource == JobSource.Discardlist;
                }

            });

        }

        private async Task ActionOrIgnore()
        {
            double target;
            if (App.IsIPad)
            {
                // On iPad the target is the current quarter width; elsewhere it is the value fixed
                // at construction.
                target = (App.ScreenWidth / 4);
            }
            else
            {
                target = _stopLimit;
            }

            // Half the target is the threshold: with target 100, a card moved past 50 snaps to
            // -100, while one at 40 goes back. Math.Abs counts movement in either direction.
            if (Math.Abs(JobCell.TranslationX) > (target * 0.5))
            {
                App.SwipeCanceled += MyJobListViewCell_SwipeCanceled;
                //may need to change passed in propertyname value, don't know where bindings are this far down..
                await JobCell.TranslateTo(-_stopLimit, 0, 200, Easing.SinIn);
                //pass the jobid in
                App.ActionJobId = _job.JobId;
            }
            else
            {
                await this.ReturnToOrigin();
            }
        }

        private async Task ReturnToOrigin()
        {
            // Unsubscribing and clearing ActionJobId to 0 leaves no job marked for action.
            App.SwipeCanceled -= MyJobListViewCell_SwipeCanceled;
            App.ActionJobId = 0;

            await JobCell.TranslateTo(0, 0, 200, Easing.SinIn);
        }




        //when we drag our finger from a quicker action, to a slower one...
        private void MyJobListViewCell_SwipeCanceled(object sender, EventArgs e)
        {
            if (_isBouncing)
            {
                return;
            }
            //stop panned passsing in here
            //1 if it's wrong
            if (((Job)sender)?.JobId != _job?.JobId)
            {
                // The sender is the job given to App.CancelSwipe; if it is another job, this card
                // closes on the main thread, and if it is this job, the card stays open.
                Device.BeginInvokeOnMainThread(async () => await ReturnToOrigin());
            }
        }

        //open job
        private async void Handle_TappedOpenJob(object sender, TapEventArgs e)
        {
            //cancel incase done from a bounce etc
            App.CancelSwipe(_job);

            // If the parent's BindingContext is not a BaseViewModel, the tap does nothing.
            BaseViewModel viewModel = Parent.BindingContext as BaseViewModel;
            //so we can show the 'view again' button
            if (viewModel != null)
            {
                await viewModel.GoToJobDetails(_job, false);
            }
        }

    }
}
