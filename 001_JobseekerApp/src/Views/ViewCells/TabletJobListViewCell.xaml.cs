/*
 * A Xamarin.Forms list cell for one job that lets the user shortlist or discard it, either by
 * tapping one of two areas on any platform or by dragging the cell sideways on iOS. The drag and
 * tap handlers both check and set the static App.IsSwipping flag, so a new gesture is ignored
 * while another is still animating. CompleteSwipe is the shared path: it animates the cell away,
 * raises SwipeCompleted with the bound Job as sender, and then restores visibility, opacity and
 * position so the cell can display again. Tapping the cell body opens the job's details through
 * the parent's view model.
 */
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
    public partial class TabletJobListViewCell
	{
	    /// <summary>
	    /// Set while the cell is sliding back to its resting position, so a repeated Completed
	    /// status cannot start a second return animation.
	    /// </summary>
	    private bool _isReturning = false;
	    /// <summary>
	    /// Set while a completed drag is running CompleteSwipe, so a repeated Completed status
	    /// cannot finish the same swipe twice.
	    /// </summary>
	    private bool _isFinishing = false;

		public TabletJobListViewCell()
		{
			InitializeComponent();

            if (Device.OS == TargetPlatform.iOS)
			{
				var panGestureRecognizer = new PanGestureRecognizer();
                panGestureRecognizer.PanUpdated += OnPanUpdated;
				PanCell.GestureRecognizers.Add(panGestureRecognizer);
			}

            var taps = new TapGestureRecognizer();
            taps.Tapped += ViewJob_Clicked;
            PanCell.GestureRecognizers.Add(taps);

            var shortlistTap = new TapGestureRecognizer();
            shortlistTap.Tapped += OnShortlisted_Tapped;
            ShortlistAreaUnselected.GestureRecognizers.Add(shortlistTap);

            var discardTap = new TapGestureRecognizer();
            discardTap.Tapped += OnDiscarded_Tapped;
            DiscardAreaUnselected.GestureRecognizers.Add(discardTap);
		}

		/// <summary>
		/// Casts BindingContext on every read, so it always reflects the job currently bound to the
		/// cell.
		/// </summary>
		private Job _job => (Job)this.BindingContext;

		public event EventHandler SwipeCompleted;
		/// <summary>
		/// Fades the whole View to transparent over 500 ms, then invokes SwipeCompleted on a
		/// thread-pool thread rather than the UI thread. Any exception is reported to
		/// AsyncErrorHandler and then rethrown to the caller.
		/// </summary>
		public async Task RaiseSwipeCompleted(bool isShortlisted)
		{
            try
            {
                var args = new SwipeEventArgs(isShortlisted);

                // Firstly fade away the View
                await View.FadeTo(0, 500, Easing.SinInOut);

                await Task.Run(() =>
                    SwipeCompleted?.Invoke(_job, args)
                );
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

		public async void OnPanUpdated(object sender, PanUpdatedEventArgs e)
		{
		    if (App.IsSwipping)
		    {
		        return;
		    }

            // Worked example: with JobCell.Width 700 and ScreenWidth 1000, this gives (700 + 1000)
            // / 2 - 425 = 425. Running then clamps TotalX to the range -425 to 425. On Completed,
            // an offset whose size is under 212.5 springs the cell back, and anything larger
            // completes the swipe.
            var swipeDistance = (JobCell.Width + App.ScreenWidth)/2 - 425;

		    switch (e.StatusType) {
                case GestureStatus.Running:
                    // Translate and ensure we don't pan beyond the wrapped user interface element bounds.
                    JobCell.TranslationX = Math.Max(Math.Min(swipeDistance, e.TotalX), -Math.Abs(swipeDistance));

		            // Shows the background for the direction the cell is being dragged; at an
		            // offset of exactly 0, neither background is visible.
		            DiscardBgImage.IsVisible = JobCell.TranslationX < 0;
		            ShortlistBgImage.IsVisible = JobCell.TranslationX > 0;
                    break;
                case GestureStatus.Completed:
                    // Set before any await, so pans and taps that arrive during the animation
                    // return early.
                    App.IsSwipping = true;

                    // TranslationX will be < SwipeDistance if the user's 'swipe' wasn't long enough
                    // i.e. they are just dragging it
		            if (Math.Abs(JobCell.TranslationX) < swipeDistance / 2)
		            {
		                if (!_isReturning)
		                {
		                    _isReturning = true;

		                    await JobCell.TranslateTo(0, 0, 300, Easing.SinIn);

		                    _isReturning = false;

                            App.IsSwipping = false;
                        }
		            }
		            else
		            {
		                if (!_isFinishing)
		                {
		                    _isFinishing = true;

		                    // A positive offset means the cell was dragged right, which shortlists
		                    // the job; a drag to the left discards it.
		                    if (JobCell.TranslationX > 0)
		                    {
		                        await CompleteSwipe(true);
		                    }
		                    else
		                    {
		                        await CompleteSwipe(false);
		                    }

		                    _isFinishing = false;
		                }
		            }
                    break;
		    }
		}

	    private async void OnShortlisted_Tapped(object sender, EventArgs e)
	    {
	        if (App.IsSwipping)
	        {
	            return;
	        }

	        App.IsSwipping = true;

            // Hides the opposite background and switches to the selected shortlist area while the
            // cell animates away. CompleteSwipe later restores all three of these.
            DiscardBgImage.IsVisible = false;
            ShortlistAreaUnselected.IsVisible = false;
            ShortlistAreaSelected.IsVisible = true;

	        await CompleteSwipe(true);

            AnalyticsHelper.TrackEvent(EventAction.shortlist_job_button, EventCategory.key_event, typeof(JobListViewModel));

	        App.IsSwipping = false;
	    }

	    private async void OnDiscarded_Tapped(object sender, EventArgs e)
	    {
	        if (App.IsSwipping)
	        {
	            return;
	        }

	        App.IsSwipping = true;

	        // Mirror of the shortlist tap: hides the shortlist background and shows the selected
	        // discard area until CompleteSwipe restores them.
	        ShortlistBgImage.IsVisible = false;
	        DiscardAreaUnselected.IsVisible = false;
	        DiscardAreaSelected.IsVisible = true;

	        await CompleteSwipe(false);

            AnalyticsHelper.TrackEvent(EventAction.discard_job_button, EventCategory.key_event, typeof(JobListViewModel));

            App.IsSwipping = false;
        }

	    /// <summary>
	    /// On iOS the cell slides a full screen width to the right or left before the event is
	    /// raised; on other platforms it fades out instead.
	    /// </summary>
	    public async Task CompleteSwipe(bool moveToShortlist)
	    {
            try
            {
                if (Device.OS == TargetPlatform.iOS)
                {
                    if (moveToShortlist)
                    {
                        await JobCell.TranslateTo(App.ScreenWidth, 0, 300, Easing.SinIn);
                    }
                    else
                    {
                        await JobCell.TranslateTo(-App.ScreenWidth, 0, 300, Easing.SinIn);
                    }

                    // Raise Swipe Event
                    await RaiseSwipeCompleted(moveToShortlist);

                    // Wait a little for the Workflow etc.
                    await Task.Delay(500);
                }
                else
                {
                    // Fade away the cell
                    await JobCell.FadeTo(0, 300, Easing.Linear);

                    // Raise Swipe Event
                    await RaiseSwipeCompleted(moveToShortlist);
                }

                // Resets only the elements that the tap handler for this direction changed,
                // leaving the cell ready to show another job.
                if (moveToShortlist)
                {
                    DiscardBgImage.IsVisible = true;
                    ShortlistAreaUnselected.IsVisible = true;
                    ShortlistAreaSelected.IsVisible = false;
                }
                else
                {
                    ShortlistBgImage.IsVisible = true;
                    DiscardAreaUnselected.IsVisible = true;
                    DiscardAreaSelected.IsVisible = false;
                }

                // Undoes the fade applied in RaiseSwipeCompleted. iOS then moves the cell back
                // from off screen in 10 ms, while other platforms restore the cell's own opacity
                // after the fade.
                View.Opacity = 1;
                if (Device.OS == TargetPlatform.iOS)
                {
                    await JobCell.TranslateTo(0, 0, 10, Easing.Linear);
                }
                else
                {
                    JobCell.Opacity = 1;
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private async void ViewJob_Clicked(object sender, EventArgs e)
	    {
	        // If the parent's binding context is not a BaseViewModel, the tap does nothing.
	        var viewModel = this.Parent.BindingContext as BaseViewModel;
	        if (viewModel != null)
	        {
	            await viewModel.GoToJobDetails(this._job);
	        }
        }
    }
}
