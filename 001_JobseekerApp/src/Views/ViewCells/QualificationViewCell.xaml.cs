/*
 * Opens an education editing page when a layout in this cell is tapped, by taking the education
 * record bound to that layout and pushing a page built around a view model that wraps it.
 */
using System;

using Xamarin.Forms;

using JobseekerApp.Dtos;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using JobseekerApp.Views.Profile;
using JobseekerApp.ViewModels.Profile;

namespace JobseekerApp.Views.ViewCells
{
    public partial class QualificationViewCell : ContentView
    {
        public QualificationViewCell()
        {
            InitializeComponent();
        }

        public void OnClickedEducationHistoryItemChanged(System.Object sender, System.EventArgs args)
        {
            // The sender must be a StackLayout, or this cast throws.
            var stackLayoutParent = (StackLayout)sender;
            EducationModel education = (EducationModel)stackLayoutParent.BindingContext;
            if (education != null)
            {
                // The push is not awaited, so the handler returns before navigation finishes.
                Navigation.PushAsync(new EducationView(new EducationViewModel(education)));
                education = null;
            }
        }
    }
}
