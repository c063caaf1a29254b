/*
 * Subclasses Slider without adding or overriding any members.
 */
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelSlider : Slider
    {
    }
}
