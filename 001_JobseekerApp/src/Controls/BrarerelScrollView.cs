/*
 * Subclasses ScrollView without adding or overriding any members.
 */
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class BrarerelScrollView : ScrollView
    {
    }
}
