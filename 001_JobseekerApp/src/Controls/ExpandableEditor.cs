/*
 * Editor that re-measures its layout whenever its text changes.
 */
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    public class ExpandableEditor : Editor
    {
        public ExpandableEditor()
        {
            TextChanged += (sender, e) => { InvalidateMeasure(); };
        }
    }
}
