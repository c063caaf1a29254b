/*
 * LookingForCell is a list row whose content is a new LookingForCellView, and that view's
 * constructor loads its XAML-defined layout.
 */
using JobseekerApp.Resources;
using Xamarin.Forms;

namespace JobseekerApp.Views.Criteria
{
    public partial class LookingForCellView : ContentView
    {
        public LookingForCellView()
        {
            InitializeComponent();
        }
    }

    public class LookingForCell : ViewCell
    {
        public LookingForCell()
        {
            View = new LookingForCellView();
        }
    }
}
