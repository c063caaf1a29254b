/*
 * Extends ListView with a constructor that passes the caching strategy to the base class and a
 * bindable AllowsSelection flag that defaults to true.
 */
using Xamarin.Forms;
using JobseekerApp.Dtos;

namespace JobseekerApp.Controls
{
    public class BrarerelListView : ListView
    {
        public BrarerelListView(ListViewCachingStrategy strategy) : base(strategy)
        {
        }

        public static readonly BindableProperty AllowsSelectionProperty = BindableProperty.Create("AllowsSelection",
            typeof(bool), typeof(BrarerelListView), true, BindingMode.TwoWay);

        public bool AllowsSelection
        {
            get { return (bool)GetValue(AllowsSelectionProperty); }
            set
            {
                // An unchanged value returns before SetValue, so no property change is raised.
                if (AllowsSelection == value) return;
                SetValue(AllowsSelectionProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
