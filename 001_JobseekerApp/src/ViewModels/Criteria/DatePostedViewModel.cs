/*
 * Lets the user pick one "date posted" option for the job filters. The options are loaded from
 * Client.ApiCriteria when the view model is built. Tapping an item through ClickedDatePostedItem
 * makes it the only selected entry. On going back, the selection is compared with the stored value
 * and the user is asked whether to save. Saving writes the selected item through SetDatePosted,
 * then pops the page and closes the loading indicator.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Resources.Resx;
using JobseekerApp.Utils;
using JobseekerApp.Views.Criteria;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using JobseekerApp.Model;

namespace JobseekerApp.ViewModels.Criteria
{
    public class DatePostedViewModel : BaseCriteriaViewModel
    {
        private ObservableCollection<DatePostedItem> _datePostedList;
        private DatePostedItem _clickedDatePostedItem;

        public DatePostedViewModel()
        {
            Title = Localize.GetString("filters_DatePostedTitle");

            DatePostedList = new ObservableCollection<DatePostedItem>(Client.ApiCriteria.GetDatePostedList());
        }

        public ObservableCollection<DatePostedItem> DatePostedList
        {
            get { return _datePostedList; }
            set
            {
                if (Equals(_datePostedList, value))
                {
                    return;
                }

                _datePostedList = value;
                // Raises a change notification under the private property's name as well as for
                // the list itself.
                OnPropertyChanged("_isModified");
                OnPropertyChanged(nameof(DatePostedList));
            }
        }

        public DatePostedItem ClickedDatePostedItem
        {
            get { return _clickedDatePostedItem; }
            set
            {
                if (Equals(_clickedDatePostedItem, value))
                {
                    return;
                }

                _clickedDatePostedItem = value;
                OnClickedDatePostedItemChanged();
                OnPropertyChanged(nameof(ClickedDatePostedItem));
            }
        }

        /// <summary>
        /// Makes the tapped item the only selected one, while tapping an already selected item just
        /// clears the tap. Resetting ClickedDatePostedItem to null re-enters this method through
        /// the setter, which returns at the null check, so the same item can be tapped again.
        /// </summary>
        public void OnClickedDatePostedItemChanged()
        {
            if (ClickedDatePostedItem == null)
            {
                return;
            }

            if (ClickedDatePostedItem.Selected)
            {
                ClickedDatePostedItem = null;
                return;
            }

            // ToList forces the lazy Select to run; without it, no item's Selected flag would
            // change.
            DatePostedList.Select(d => { d.Selected = d.Type == ClickedDatePostedItem.Type; return d;}).ToList();
            ClickedDatePostedItem = null;
        }

        /// <summary>
        /// True when the selected option's Type differs from the one Client.ApiCriteria currently
        /// holds.
        /// </summary>
        private bool _isModified
        {
            get
            {
                var chosenDatePosted = DatePostedList.FirstOrDefault(d => d.Selected);

                if (chosenDatePosted.Type != Client.ApiCriteria.GetDatePosted())
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Asks about saving only when the selection has changed. Declining, or having no change,
        /// pops the page without storing anything.
        /// </summary>
        public override ICommand GoBackToFiltersCommand => new Command(async () =>
        {
            if (_isModified)
            {
                var save = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);

                if (save)
                {
                    await CheckData();
                    return;
                }
            }
            await GoToView();
        });

        public override bool ParentIsFilters => true;
        public override ICommand ValidateAndGo => new Command(async () =>
        {
            await CheckData();
        });

        /// <summary>
        /// Shows the loading indicator that GoToView later closes, and stores the selected item
        /// before navigating.
        /// </summary>
        private async Task CheckData()
        {
            await AlertsHelper.ShowLoading();

            var clickedSaveButton = DatePostedList.FirstOrDefault(d => d.Selected);
            Client.ApiCriteria.SetDatePosted(clickedSaveButton);

            await GoToView();
        }

        private async Task GoToView()
        {
            try
            {
                // Pops only when another page lies below, so the root page is never removed.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }

                await AlertsHelper.CloseLoading();
            }
            catch (System.Exception ex)
            {
                // Navigation or indicator failures are passed to AsyncErrorHandler instead of
                // escaping the async command.
                AsyncErrorHandler.HandleException(ex);
            }
        }
    }
}
