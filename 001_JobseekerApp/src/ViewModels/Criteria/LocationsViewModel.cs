/*
 * Lets the user pick job-search locations, either as a step of the search setup or from the
 * filters screen, depending on the parent view model type. With no typed text it shows a fixed top
 * list from DataConstants or the current selection. Typed text of three or more trimmed characters
 * fetches suggestions from the API off the UI thread. Adding a suggestion or tapping a selected
 * item replaces LocationsSelected so that bound flags refresh. ValidateAndGo saves the selection
 * through ApiCriteria.SetLocations and then either pops back to the filters or pushes the job type
 * step.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.Views.Criteria;
using Xamarin.Forms;
using Localize = JobseekerApp.Utils.Localize;

namespace JobseekerApp.ViewModels.Criteria
{
    public class LocationsViewModel : BaseCriteriaViewModel
    {
        private BaseViewModel parent;
        private string activeText;

        private ObservableCollection<LocationItem> locationsTop10;
        private ObservableCollection<LocationItem> locationsSuggestions;
        private ObservableCollection<LocationItem> locationsSelected;
        private LocationItem clickedAddLocation;

        private ICommand _validateAndGo;

        public LocationsViewModel(BaseViewModel parent)
        {
            // Parent must be set before Title is computed, because ParentIsFilters calls
            // Parent.GetType() and would throw on a null parent.
            Parent = parent;
            Title = ParentIsFilters ? Localize.GetString("filters_LocationsTitle") : Localize.GetString("searchProcess_LocationsTitle");
            ActiveText = string.Empty;
            // Each DataConstants.Location entry becomes an unselected LocationItem built from its
            // key and value.
            LocationsTop10 = new ObservableCollection<LocationItem>(DataConstants.Location.Select(s => new LocationItem(s.Key, s.Value, false)));
            LocationsSuggestions = new ObservableCollection<LocationItem>();
            // Starting from the stored locations is what lets _isModified report false until the
            // user changes something.
            LocationsSelected = new ObservableCollection<LocationItem>(Client.ApiCriteria.GetLocations());

            // The command must exist before any add or remove runs, since both cast _validateAndGo
            // to Command to refresh its can-execute state.
            LoadValidateAndGoCommand();

            CustomNavRightButtonEnabled = HasLocationsSelected;
        }

        private BaseViewModel Parent
        {
            get { return parent; }

            set
            {
                if (Equals(parent, value))
                {
                    return;
                }

                parent = value;
                // ParentIsFilters is derived from Parent, so it is notified alongside it.
                OnPropertyChanged("ParentIsFilters");
                OnPropertyChanged();
            }
        }

        public string ActiveText
        {
            get { return activeText; }

            set
            {
                // An unchanged text returns here, so no new suggestion lookup is started.
                if (string.Equals(activeText, value, StringComparison.Ordinal))
                {
                    return;
                }
                activeText = value;
                // The visibility flags all depend on the text, so they are raised before the
                // lookup starts.
                OnPropertyChanged("HasActiveText");
                OnPropertyChanged("ShowLocationsTop10");
                OnPropertyChanged("ShowLocationsSuggestions");
                OnPropertyChanged("ShowLocationsSelected");
                OnActiveTextChanged();
                OnPropertyChanged();
            }
        }

        public ObservableCollection<LocationItem> LocationsTop10
        {
            get
            {
                return locationsTop10;
            }

            private set
            {
                if (Equals(locationsTop10, value))
                {
                    return;
                }

                locationsTop10 = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<LocationItem> LocationsSuggestions
        {
            get
            {
                return locationsSuggestions;
            }

            private set
            {
                if (Equals(locationsSuggestions, value))
                {
                    return;
                }

                locationsSuggestions = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<LocationItem> LocationsSelected
        {
            get
            {
                return locationsSelected;
            }

            private set
            {
                if (Equals(locationsSelected, value))
                {
                    return;
                }

                locationsSelected = value;
                // Every derived member that reads the collection is notified here, because callers
                // replace the collection instead of relying on item-level change events.
                OnPropertyChanged("HasLocationsSelected");
                OnPropertyChanged("ShowLocationsTop10");
                OnPropertyChanged("ShowLocationsSelected");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnClickLocationSelected");
                OnPropertyChanged();
            }
        }

        public LocationItem ClickedAddLocation
        {
            get
            {
                return clickedAddLocation;
            }

            set
            {
                if (Equals(clickedAddLocation, value))
                {
                    return;
                }

                clickedAddLocation = value;
                OnClickedAddLocationChanged();
                OnPropertyChanged();
            }
        }

        public bool HasActiveText
        {
            // Whitespace-only text counts as text here, so the suggestions list is shown, but
            // OnActiveTextChanged starts no lookup for it.
            get { return !string.IsNullOrEmpty(ActiveText); }
        }

        public bool HasLocationsSelected
        {
            get
            {
                return LocationsSelected != null && LocationsSelected.Any();
            }
        }

        public bool ShowLocationsTop10
        {
            // The three Show flags are mutually exclusive: any text shows suggestions; with no
            // text, the selection is shown if non-empty, otherwise the top list.
            get { return !HasLocationsSelected && !HasActiveText; }
        }

        public bool ShowLocationsSuggestions
        {
            get { return HasActiveText; }
        }

        public bool ShowLocationsSelected
        {
            get { return HasLocationsSelected && !HasActiveText; }
        }

        public sealed override bool ParentIsFilters
        {
            // This is an exact type match, so a subclass of LookingForViewModel would not count as
            // the filters parent.
            get { return Parent.GetType() == typeof (LookingForViewModel); }
        }

        public override void OnAppearing()
        {
            // Clearing the text on each appearance returns the view to the top list or the
            // selection; the setter does nothing if the text is already empty.
            ActiveText = string.Empty;
            base.OnAppearing();
        }

        #region Suggestions
        private void OnActiveTextChanged()
        {
            if (string.IsNullOrWhiteSpace(ActiveText))
            {
                return;
            }

            // The lookup runs on a pool thread; results are applied on the UI thread, and only
            // when they still match the current text.
            Task.Run(async () =>
            {
                try
                {
                    // The task from Task.Run is not awaited, so a rethrown exception only faults
                    // that discarded task after HandleException has received it.
                    await RefreshSuggestions();
                }
                catch (Exception ex)
                {
                    Utils.AsyncErrorHandler.HandleException(ex);
                    throw;
                }
            });
        }

        private async Task RefreshSuggestions()
        {
            try
            {
                // Trimming happens before the length check: "Pa " becomes "Pa" (two characters)
                // and clears the list, while "Par" triggers a lookup.
                string prefix = this.ActiveText.Trim();
                if (prefix.Length >= 3)
                {
                    // The names of the current selections are sent along with the prefix.
                    List<LocationItem> list =
                        await
                            Client.ApiCriteria.GetLocationSuggestions(
                                new SuggestionObject(prefix, LocationsSelected.Select(t => t.Name).ToList()));
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A stale reply is dropped. If the user typed "Pari" before the "Par"
                        // reply arrived, "Par" no longer matches the trimmed text. A null list
                        // keeps the previous suggestions.
                        if (list != null && string.Equals(prefix, (ActiveText ?? string.Empty).Trim(), StringComparison.Ordinal))
                        {
                            this.LocationsSuggestions = new ObservableCollection<LocationItem>(list);
                        }
                    });
                }
                else
                {
                    // The collection is bound to the UI, so it is replaced on the main thread.
                    Device.BeginInvokeOnMainThread(() => this.LocationsSuggestions = new ObservableCollection<LocationItem>());
                }
            }
            catch (Exception ex)
            {
                Utils.AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private void OnClickedAddLocationChanged()
        {
            if (ClickedAddLocation == null)
            {
                return;
            }

            // Duplicates are detected by name, with only the clicked name trimmed: if "Lyon" is
            // already selected, clicking "Lyon " adds nothing.
            if (LocationsSelected.All(t => t.Name != ClickedAddLocation.Name.Trim()))
            {
                ObservableCollection<LocationItem> lstSuggestions = LocationsSelected;
                ClickedAddLocation.Selected = true;
                lstSuggestions.Add(ClickedAddLocation);
                // Copying into a new instance makes the setter's Equals check pass, so all
                // dependent notifications fire.
                LocationsSelected = new ObservableCollection<LocationItem>(lstSuggestions);
            }

            CustomNavRightButtonEnabled = HasLocationsSelected;
            ActiveText = string.Empty;
            ((Command)_validateAndGo).ChangeCanExecute();
            // Resetting to null lets the same item be clicked again, since the setter ignores an
            // equal value. The nested call returns at the null check.
            ClickedAddLocation = null;
        }

        /// <summary>
        /// Tapping a selected item clears its flag and removes it. The collection is then replaced
        /// for the same notification reason as when adding.
        /// </summary>
        private void RemoveLocation(LocationItem item)
        {
            ObservableCollection<LocationItem> lst = LocationsSelected;
            item.Selected = false;
            lst.Remove(item);
            LocationsSelected = new ObservableCollection<LocationItem>(lst);

            ((Command)_validateAndGo).ChangeCanExecute();
        }
        #endregion

        public override ICommand GoBackToFiltersCommand
        {
            get
            {
                // A new Command is built on each read. If the list is modified and the user
                // confirms, CheckData saves and navigates. With nothing selected it does nothing,
                // so the view stays. Declining, or having no changes, navigates without saving.
                return new Command(async () =>
                {
                    #region Validate and Go
                    if (_isModified)
                    {
                        bool confirmation = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);
                        if (confirmation)
                        {
                            await CheckData();
                            return;
                        }
                    }

                    await GoToView();
                    #endregion
                });
            }
        }

        private bool _isModified
        {
            get
            {
                // The stored list is fetched on every read. The comparison is positional on Name
                // and Radius, so stored [A, B] against selected [B, A] counts as modified.
                List<LocationItem> dbObj = Client.ApiCriteria.GetLocations();
                if (dbObj.Count() != LocationsSelected.Count())
                    return true;

                int i = 0;
                foreach (var item in LocationsSelected)
                {
                    if (item.Name != dbObj[i].Name)
                        return true;

                    if (item.Radius != dbObj[i].Radius)
                        return true;

                    i++;
                }

                return false;
            }
        }

        private async Task CheckData()
        {
            try
            {
                // An empty selection is neither saved nor navigated from.
                if (LocationsSelected.Any())
                {
                    // The loading indicator is shown only for the filters parent; GoToView or the
                    // catch block closes it.
                    if (ParentIsFilters)
                        await AlertsHelper.ShowLoading();

                    await Client.ApiCriteria.SetLocations(LocationsSelected.ToList(), ParentIsFilters);
                    await GoToView();
                }
            }
            catch (Exception ex)
            {
                Utils.AsyncErrorHandler.HandleException(ex);
                // Not rethrown: both commands that call this run as async void.
                if (ParentIsFilters)
                    await AlertsHelper.CloseLoading();
            }
        }

        private async Task GoToView()
        {
            try
            {
                // From filters, the page is popped only if another page lies beneath it, and the
                // loading indicator opened by CheckData is closed.
                if (ParentIsFilters)
                {
                    if (Navigation.NavigationStack.Count > 1)
                        await Navigation.PopAsync();

                    await AlertsHelper.CloseLoading();
                    return;
                }

                // In the setup flow, the job type step is the next page.
                await Navigation.PushAsync(new JobTypeView(new Criteria.JobTypeViewModel()));
            }
            catch (Exception ex)
            {
                Utils.AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

		public ICommand OnClickLocationSelected
		{
			get
			{
				// The command parameter is the tapped selected item, which is handed to
				// RemoveLocation.
				return new Command<LocationItem>(RemoveLocation);
			}
		}

        private void LoadValidateAndGoCommand()
        {
            // Can-execute follows HasLocationsSelected, but it is only re-evaluated when
            // ChangeCanExecute is called after an add or a remove.
            this._validateAndGo = new Command(async () =>
            {
                await CheckData();
            }, () => HasLocationsSelected);
        }

        public override ICommand ValidateAndGo
        {
            get
            {
                // The same instance is returned each time, so ChangeCanExecute reaches controls
                // already bound to it.
                return this._validateAndGo;
            }
        }
    }
}
