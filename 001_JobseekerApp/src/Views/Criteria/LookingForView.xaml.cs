/*
 * Forwards taps on the job title, location and sector lists to the matching clicked-item property
 * of LookingForViewModel, whose setters run the removal logic.
 */
using Xamarin.Forms;
using JobseekerApp.ViewModels;
using JobseekerApp.ViewModels.Criteria;
using JobseekerApp.Utils;

namespace JobseekerApp.Views.Criteria
{
    public partial class LookingForView : BaseContentPage<LookingForViewModel>
    {
        // The casts assume the BindingContext is always a LookingForViewModel.
        void JobTitlesList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = (LookingForViewModel)BindingContext;
            // Assigning the item runs the removal handler. Tapping the last remaining item only
            // clears the selection.
            viewModel.JobTitleItemClicked = (Model.JobTitleItem)e.Item;
        }

        void LocationsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = (LookingForViewModel)BindingContext;
            viewModel.LocationsItemClicked = (Model.LocationItem)e.Item;
        }

        void SectorsList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var viewModel = (LookingForViewModel)BindingContext;
            viewModel.SectorsItemClicked = (Model.SectorItem)e.Item;
        }
    }
}
