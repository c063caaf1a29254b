/*
 * Turns its Content into a draggable card: pan updates move and tilt it within limits, and on
 * release the card either animates back or is thrown off screen to the right or left. Throwing it
 * off raises SwipeCompleted on a background task, then resets the card to the centre at reduced
 * scale. Static flags on App link this to other code: IsSwipping is set while dragging and blocks
 * taps, and CompleteSwipe returns at once while IsPanning is set.
 */
using System;
using System.Threading.Tasks;
using JobseekerApp.Dtos;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class PanContainer : ContentView
    {
        public PanContainer()
        {
            PanGesture = new PanGestureRecognizer();
            PanGesture.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(PanGesture);

            var tap = new TapGestureRecognizer();
            tap.Tapped += RaiseTapped;

            GestureRecognizers.Add(tap);
        }

        public event EventHandler ReleaseTouch;
        public event EventHandler SwipeCompleted;
        public event EventHandler Tapped;

        private JobSource _jobSource;

        public JobSource JobSource
        {
            get { return _jobSource; }
            set
            {
                if(_jobSource == value)
                    return;

                _jobSource = value;
                OnPropertyChanged();
            }
        }

        public PanGestureRecognizer PanGesture { get; }

        /// <summary>
        /// GestureCompleted is started but not awaited, so ReleaseTouch fires before the return or
        /// exit animation finishes.
        /// </summary>
        public void RaiseReleaseTouch()
        {
            GestureCompleted();
            ReleaseTouch?.Invoke(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Handlers get the job as sender, which is null for drag-started swipes, and run on a
        /// thread-pool thread, off the UI thread; being async void, this cannot be awaited.
        /// </summary>
        public async void RaiseSwipeCompleted(Job job, bool isShortlisted)
        {
            var ea = new SwipeEventArgs(isShortlisted);
            await System.Threading.Tasks.Task.Run(() => SwipeCompleted?.Invoke(job, ea));
        }

        private void RaiseTapped(object sender, System.EventArgs e)
        {
            if (!App.IsSwipping)
            {
                Tapped?.Invoke(this, System.EventArgs.Empty);
            }
        }

        public async void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Example: content 300 wide on a 400 wide screen gives (300 + 400) / 2 - 150 = 200, so
            // a TotalX of 260 is clamped to 200 and -260 to -200.
            maxTranslationX = (Content.Width + App.ScreenWidth) / 2 - 150;
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    App.IsSwipping = true;
                    var maxTranslationY = (Content.Height + App.ScreenHeight) / 2 - 100;
                    Content.TranslationX = Math.Max(Math.Min(maxTranslationX, e.TotalX), -Math.Abs(maxTranslationX));
                    if (Content.TranslationX > 0)
                    {
                        // Tilt is 5 / Width degrees per unit of travel, so moving a 300 wide card
                        // by 150 tilts it 2.5 degrees, negative when dragged left.
                        Content.Rotation = (double)(5 / Content.Width) * Content.TranslationX;
                    }
                    else
                    {
                        Content.Rotation = -Math.Abs((double)(5 / Content.Width) * Content.TranslationX);
                    }
                    Content.TranslationY = Math.Max(Math.Min(maxTranslationY, e.TotalY), -Math.Abs(maxTranslationY));
                    break;
                case GestureStatus.Completed:
                    await GestureCompleted();
                    break;
            }
        }

        private double maxTranslationX;

        /// <summary>
        /// These flags drop repeated completion calls while an animation of the same kind is still
        /// running.
        /// </summary>
        private bool _isReturning = false;
        private bool _isFinishing = false;

        private async Task GestureCompleted()
        {
            maxTranslationX = (Content.Width + App.ScreenWidth) / 2 - 150;
            // With the example limit of 200, a card released less than 80 units from centre snaps
            // back; farther travel completes the swipe.
            if (Math.Abs(Content.TranslationX) < maxTranslationX / 2.5)
            {
                JobSource = JobSource.JobStack;

                if (!_isReturning)
                {
                    _isReturning = true;
                    await Content.TranslateTo(0, 0, 500, Easing.SinIn);
                    await Content.RotateTo(0, 200, Easing.SinOut);
                    _isReturning = false;
                    App.IsSwipping = false;
                }
            }
            else
            {
                if (!_isFinishing)
                {
                    _isFinishing = true;

                    // Right of centre means shortlist and left means not; the job argument is null
                    // on this path.
                    if (Content.TranslationX > 0)
                    {
                        await CompleteSwipe(null, true);
                    }
                    else
                    {
                        await CompleteSwipe(null, false);
                    }
                    _isFinishing = false;
                }
            }
        }

        public async Task CompleteSwipe(Job job, bool moveToShortlist)
        {
            if (App.IsPanning)
                return;
            else
                App.IsPanning = true;

            // Not awaited, so the exit animation starts while SwipeCompleted handlers may still be
            // running.
            RaiseSwipeCompleted(job, moveToShortlist);

            if (moveToShortlist)
            {
                await Content.TranslateTo(App.ScreenWidth, (App.ScreenHeight / 4), 300, Easing.SinIn);
            }
            else
            {
                await Content.TranslateTo(-App.ScreenWidth, (App.ScreenHeight / 4), 300, Easing.SinIn);
            }

            // A card that is still visible is put back at the centre, unrotated, at 0.9 scale,
            // then eased to 0.95 over 300 ms.
            if (Content.IsVisible)
            {
                Content.Scale = 0.9;
                Content.TranslationX = 0;
                Content.TranslationY = 0;
                Content.Rotation = 0;
                await Content.ScaleTo(0.95, 300, Easing.SpringOut);
            }
        }
    }
}
