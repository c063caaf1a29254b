using Xamarin.Forms;

using JobseekerApp.Dtos;
using JobseekerApp.Views.Profile;
using JobseekerApp.ViewModels.Profile;

namespace JobseekerApp.Views.ViewCells
{
    /// <summary>
    /// One work history entry on the profile; tapping it opens the entry for editing.
    /// </summary>
    public partial class ExperienceViewCell : ContentView
    {
        public ExperienceViewCell()
        {
            InitializeComponent();
        }

        public void OnClickedWorkHistoryItemChanged(System.Object sender, System.EventArgs args)
        {
            var experience = (Experience)((StackLayout)sender).BindingContext;
            if (experience != null)
            {
                Navigation.PushAsync(new ExperienceView(new ExperienceViewModel(experience)));
            }
        }
    }
}
