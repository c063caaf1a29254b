/*
 * Shows a white criteria page with three lists (job titles, locations and sectors) that size
 * themselves to their contents. A PropertyChanged event on a list sets its HeightRequest to the
 * matching view model collection's count times the list's row height. Taps on rows go to per-list
 * handlers. The navigation bar is hidden whenever the page appears.
 */
using JobseekerApp.Resources;
using JobseekerApp.ViewModels.Criteria;
using Xamarin.Forms;
using JobseekerApp.Controls;

namespace JobseekerApp.Views.Criteria
{
    public partial class LookingForView : BaseContentPage<LookingForViewModel>
    {
        public LookingForView(): base(new LookingForViewModel())
        {
            // The named lists are fields filled from the XAML, so this comes before the
            // subscriptions below.
            OnInitializeComponent(InitializeComponent);

            BackgroundColor = Colour.White;

            // Any property change on the list, including its row height or source, triggers a
            // recompute.
            JobTitlesList.PropertyChanged += (sender, e) => {
                CalculateJobTitlesListSize();
            };

            LocationsList.PropertyChanged += (sender, e) => {
                CalculateLocationsListSize();
            };

            SectorsList.PropertyChanged += (sender, e) => {
                CalculateSectorsListSize();
            };

            // Tapping a row hands the item to the view model, which removes it from the criterion.
            JobTitlesList.ItemTapped += JobTitlesList_ItemTapped;
            LocationsList.ItemTapped += LocationsList_ItemTapped;
            SectorsList.ItemTapped += SectorsList_ItemTapped;

        }



        void CalculateSectorsListSize()
        {
            // With no view model or no collection, the list keeps its previous height.
            if (ViewModel?.Sectors == null)
            {
                return;
            }
            // For example, three sectors with a row height of 40 request a height of 120.
            SectorsList.HeightRequest = ViewModel.Sectors.Count * SectorsList.RowHeight;
        }

        void CalculateLocationsListSize()
        {
            if (ViewModel?.Locations == null)
            {
                return;
            }
            LocationsList.HeightRequest = ViewModel.Locations.Count * LocationsList.RowHeight;
        }

        void CalculateJobTitlesListSize()
        {
            if (ViewModel?.JobTitles == null)
            {
                return;
            }
            JobTitlesList.HeightRequest = ViewModel.JobTitles.Count * JobTitlesList.RowHeight;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This is set on every appearance, so returning to the page hides the bar again.
            NavigationPage.SetHasNavigationBar(this, false);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }


    }
}
