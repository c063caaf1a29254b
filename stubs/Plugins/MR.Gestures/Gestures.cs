// Stands in for MR.Gestures: the Forms layouts and views MyJobCell uses, raising Tapped, Swiped, Panning and
// Panned from Forms' own tap, swipe and pan gesture recognizers.
using System;
using Xamarin.Forms;

namespace MR.Gestures
{
    /// <summary>
    /// Only Left and Right are declared here; the MR.Gestures Direction also has Up and Down.
    /// </summary>
    public enum Direction
    {
        Left,
        Right
    }

    public class TapEventArgs : EventArgs
    {
    }

    public class SwipeEventArgs : EventArgs
    {
        public SwipeEventArgs(Direction direction)
        {
            Direction = direction;
        }

        public Direction Direction { get; }
    }

    public class PanEventArgs : EventArgs
    {
        public PanEventArgs(Point totalDistance)
        {
            TotalDistance = totalDistance;
        }

        public Point TotalDistance { get; }
    }

    public class StackLayout : Xamarin.Forms.StackLayout
    {
        public StackLayout()
        {
            Recognizers.AddTap(this, () => Tapped?.Invoke(this, new TapEventArgs()));
        }

        public event EventHandler<TapEventArgs> Tapped;
    }

    public class BoxView : Xamarin.Forms.BoxView
    {
        public BoxView()
        {
            Recognizers.AddTap(this, () => Tapped?.Invoke(this, new TapEventArgs()));
        }

        public event EventHandler<TapEventArgs> Tapped;
    }

    /// <summary>
    /// This Image raises no gesture events. The MR.Gestures Image raises Tapped and the other
    /// gestures as its layouts do.
    /// </summary>
    public class Image : Xamarin.Forms.Image
    {
    }

    public class Grid : Xamarin.Forms.Grid
    {
        public Grid()
        {
            Recognizers.AddTap(this, () => Tapped?.Invoke(this, new TapEventArgs()));

            // Only horizontal swipes are recognized here, so Swiped never reports an up or down
            // swipe.
            var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Left | SwipeDirection.Right };
            swipe.Swiped += (sender, e) => Swiped?.Invoke(this, new SwipeEventArgs(e.Direction == SwipeDirection.Left ? Direction.Left : Direction.Right));
            GestureRecognizers.Add(swipe);

            // Forms reports no distance when a pan completes, so Panned carries the last distance of Panning.
            var totalDistance = Point.Zero;
            var pan = new PanGestureRecognizer();
            pan.PanUpdated += (sender, e) =>
            {
                if (e.StatusType == GestureStatus.Running)
                {
                    totalDistance = new Point(e.TotalX, e.TotalY);
                    Panning?.Invoke(this, new PanEventArgs(totalDistance));
                }
                else if (e.StatusType == GestureStatus.Completed || e.StatusType == GestureStatus.Canceled)
                {
                    Panned?.Invoke(this, new PanEventArgs(totalDistance));
                }
            };
            GestureRecognizers.Add(pan);
        }

        public event EventHandler<TapEventArgs> Tapped;
        public event EventHandler<SwipeEventArgs> Swiped;
        public event EventHandler<PanEventArgs> Panning;
        public event EventHandler<PanEventArgs> Panned;
    }

    static class Recognizers
    {
        public static void AddTap(View view, Action raise)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => raise();
            view.GestureRecognizers.Add(tap);
        }
    }
}
