/*
 * Lets the user pick job sectors from a fixed catalog, either inside filters (when the parent is
 * exactly a LookingForViewModel) or as one step of the search process. The constructor builds one
 * SectorItem per catalog entry and pre-selects those already saved. It then sets up the validate
 * command and the initial button and cell state. Each tap arrives through ClickedSectorItem, which
 * toggles the item unless the limit blocks it, then refreshes the nav button, the cell colours and
 * the command. Saving sends the list to the API and then either pops back to filters or pushes the
 * salary step.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using JobseekerApp.Views.Criteria;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Criteria
{
    public class SectorsViewModel : BaseCriteriaViewModel
    {
        #region variables

        private BaseViewModel _parent;

        private ObservableCollection<SectorItem> _sectorsList;

        private SectorItem _clickedSectorItem;

        public Action<bool> LimitEnabled;

        /// <summary>
        /// Limit state last painted onto the cells, so UpdateCellsBackground repaints only when
        /// that state flips; it starts false, so the constructor repaints only if the saved
        /// selections already reach the limit.
        /// </summary>
        private bool _limitEnabledStatus;

        private ICommand _validateAndGo;

        #endregion variables

        #region constructor

        public SectorsViewModel(BaseViewModel parent)
        {
            Parent = parent;

            Title = ParentIsFilters
                ? Localize.GetString("filters_SectorsTitle") // Label for top of sectors field in filters
                : Localize.GetString("searchProcess_SectorsTitle"); // Label for top of sectors field in search process

            // Saved sector ids, used to decide which catalog entries start out selected.
            var sec = Client.ApiCriteria.GetSectors();

            SectorsList = new ObservableCollection<SectorItem>(DataConstants.Sectors
                .Select(s => new SectorItem(s.Key, s.Value, sec.Contains(s.Key))));

            LoadValidateAndGoCommand();

            CustomNavRightButtonEnabled = HasSectorsSelected;

            UpdateCellsBackground();
        }

        #endregion constructor

        #region properties

        private BaseViewModel Parent
        {
            get { return _parent; }
            set
            {
                if (Equals(_parent, value))
                {
                    return;
                }
                _parent = value;
                OnPropertyChanged("ParentIsFilters");
                OnPropertyChanged("Parent");
            }
        }

        public ObservableCollection<SectorItem> SectorsList
        {
            get { return _sectorsList; }
            set
            {
                if (Equals(_sectorsList, value))
                {
                    return;
                }
                _sectorsList = value;
                OnPropertyChanged("HasReachedLimit");
                OnPropertyChanged("HasSectorsSelected");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("SectorsList");
            }
        }

        public SectorItem ClickedSectorItem
        {
            get { return _clickedSectorItem; }
            set
            {
                if (Equals(_clickedSectorItem, value))
                {
                    return;
                }
                _clickedSectorItem = value;
                OnClickedSectorItemChanged();
                OnPropertyChanged("ClickedSectorItem");
            }
        }

        /// <summary>
        /// Equality counts as reached: once the number of selected items equals SECTORS_LIMIT, no
        /// more can be added.
        /// </summary>
        public bool HasReachedLimit => SectorsList.Count(s => s.Selected) >= Constants.SECTORS_LIMIT;

        public bool HasSectorsSelected => SectorsList.Any(s => (s.Selected == true));

        /// <summary>
        /// Exact type comparison, so a subclass of LookingForViewModel would not count as the
        /// filters parent.
        /// </summary>
        public sealed override bool ParentIsFilters => Parent.GetType() == typeof (LookingForViewModel);

        #endregion properties

        #region ClickedCommands

        public void OnClickedSectorItemChanged()
        {
            if (ClickedSectorItem == null)
            {
                return;
            }
            // At the limit, a tap on an unselected item is ignored, but a tap on a selected one
            // still goes through so the user can deselect it.
            if (HasReachedLimit && !ClickedSectorItem.Selected)
            {
                ClickedSectorItem = null;
                return;
            }
            ClickedSectorItem.Selected = !ClickedSectorItem.Selected;
            CustomNavRightButtonEnabled = HasSectorsSelected;
            UpdateCellsBackground();
            ((Command)_validateAndGo).ChangeCanExecute();
            // Resetting to null re-enters the setter, which calls this method again but stops at
            // the null check; it also lets the same item be tapped again, since the setter ignores
            // an unchanged value.
            ClickedSectorItem = null;
        }

        private void UpdateCellsBackground()
        {
            if (_limitEnabledStatus == HasReachedLimit) return;
            foreach (var sectorItem in SectorsList)
            {
                // At the limit, selected cells stay white and unselected ones turn grey to show
                // they cannot be added.
                if (HasReachedLimit)
                    sectorItem.BackgroundColor = sectorItem.Selected
                        ? Colour.White
                        : Colour.DisabledGrey;
                else
                    sectorItem.BackgroundColor = Colour.White;
            }
            _limitEnabledStatus = HasReachedLimit;
        }

        #endregion ClickedCommands

        #region ToolBarCommands

        public override ICommand GoBackToFiltersCommand
        {
            get
            {
                // A new Command instance is built each time the property is read.
                return new Command(async () =>
                {
                    if (_isModified) // Data has changed, prompts confirmation
                    {
                        var result = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);
                        // Declining skips saving and leaves without sending anything; confirming
                        // with nothing selected makes CheckData return early, so the page stays
                        // open.
                        if (result) // confirm = Apply changes and close
                        {
                            await CheckData();
                            return;
                        }
                    }
                    await GoToView();
                });
            }
        }

        /// <summary>
        /// Compares the current selection with the saved ids, e.g. saved {1,2} and selected {1,3}
        /// have equal counts but 3 is missing, so the result is true.
        /// </summary>
        private bool _isModified
        {
            get
            {
                var saved = Client.ApiCriteria.GetSectors();
                var selected = SectorsList.Where(s => s.Selected).ToList();
                if (saved.Count() != selected.Count)
                {
                    return true;
                }
                foreach (var sector in selected)
                {
                    if (!saved.Contains(sector.Id))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private async Task CheckData()
        {
            // With no selection nothing is saved and no navigation happens; the command's
            // CanExecute also blocks this case from the nav button.
            if (!HasSectorsSelected)
            {
                return;
            }
            if (ParentIsFilters)
            {
                // The loading overlay is shown only in filters mode and is closed in GoToView's
                // filters branch.
                await AlertsHelper.ShowLoading();
            }

            // Sends every item, selected or not, together with the filters flag.
            await Client.ApiCriteria.SetSectors(SectorsList.ToList(), ParentIsFilters);

            await GoToView();
        }

        private async Task GoToView()
        {
            if (ParentIsFilters)
            {
                // Pops only when there is a page below this one to return to.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }
                await AlertsHelper.CloseLoading();
            }
            else
            {
                // The search process continues to the salary step, with this view model passed in
                // as its parent.
                await Navigation.PushAsync(new SalaryView(new SalaryViewModel(this)));
            }
        }

        #endregion ToolBarCommands

        #region ClickedRightNavCommand

        private void LoadValidateAndGoCommand()
        {
            // CanExecute follows HasSectorsSelected, and each toggle calls ChangeCanExecute so the
            // bound button re-reads it.
            _validateAndGo = new Command(async () => { await CheckData(); }, () => HasSectorsSelected);
        }

        public override ICommand ValidateAndGo => _validateAndGo;

        #endregion ClickedRightNavCommand
    }
}
