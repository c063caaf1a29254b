// Stands in for RoundedBoxView.Forms.Plugin: RoundedBoxView, a BoxView (whose own CornerRadius rounds it)
// with the border colour and thickness the XAML sets.
using Xamarin.Forms;

namespace RoundedBoxView.Forms.Plugin.Abstractions
{
    public class RoundedBoxView : BoxView
    {
        public Color BorderColor { get; set; }

        public int BorderThickness { get; set; }
    }
}
