/*
 * A Xamarin.Forms Frame that adds two bindable integer settings, border width (default 0) and
 * border radius (default 4). Each is stored in its bindable property and read and written through
 * a plain property wrapper.
 */
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelFrame : Frame
    {
        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create("BorderWidth", typeof(int), typeof(BrarerelFrame), 0);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create("BorderRadius", typeof(int), typeof(BrarerelFrame), 4);

        public BrarerelFrame() : base()
        {
        }

        public int BorderWidth
        {
            get { return (int)GetValue(BorderWidthProperty); }
            set
            {
                // Assigning the current value returns early, so neither SetValue nor the change
                // notification runs.
                if (BorderWidth == value) return;

                SetValue(BorderWidthProperty, value);
                OnPropertyChanged(nameof(BorderWidth));
            }
        }

        public int BorderRadius
        {
            get { return (int)GetValue(BorderRadiusProperty); }
            set
            {
                // Same early return as BorderWidth when the radius is unchanged.
                if (BorderRadius == value) return;

                SetValue(BorderRadiusProperty, value);
                OnPropertyChanged(nameof(BorderRadius));
            }
        }
    }
}
