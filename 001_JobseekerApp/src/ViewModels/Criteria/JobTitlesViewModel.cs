/*
 * View model for picking the job titles used as search criteria. Typing into ActiveText queries a
 * locally loaded pool of suggestion strings and shows at most three matches. Tapping a suggestion,
 * or submitting the typed text with AddJobTitleCommand, goes through ClickedSuggestionItem to add
 * it to JobTitlesSelected, and tapping a selected item removes it. The selection starts from the
 * titles saved in Client.ApiCriteria. ValidateAndGo saves the selection, then either pops back
 * when the parent is a LookingForViewModel or pushes the sectors view. Each add or remove must
 * call ChangeCanExecute on the stored command so its enabled state follows the selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.Utils;
using JobseekerApp.Views.Criteria;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Criteria
{
    public class JobTitlesViewModel : BaseCriteriaViewModel
    {
        private BaseViewModel _parent;
        /// <summary>
        /// Full pool of suggestion strings, loaded once in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly List<string> _suggestions;
        private string _activeText;
        private JobTitleItem _clickedSuggestionItem;
        private JobTitleItem _clickedSelectedItem;
        private ObservableCollection<JobTitleItem> _jobTitlesSuggestions;
        private ObservableCollection<JobTitleItem> _jobTitlesSelected;
        private string _selectedTextCount;
        private bool _isTutorialShowing;
        private ICommand _validateAndGo;

        public JobTitlesViewModel(BaseViewModel parent)
        {
            Parent = parent;
            Title = ParentIsFilters ? Localize.GetString("filters_JobTitleTitle") : Localize.GetString("searchProcess_JobTitleTitle");

            JobTitlesSuggestions = new ObservableCollection<JobTitleItem>();
            _suggestions = new List<string>();
            _suggestions = new List<string>(TextUtils.LoadJobTitlesSuggestions());

            // The initial selection comes from the saved criteria; _isModified later re-reads the
            // same source to detect edits.
            JobTitlesSelected = new ObservableCollection<JobTitleItem>(Client.ApiCriteria.GetJobTitles());
            // Must run before any add or remove, because those cast _validateAndGo to Command to
            // refresh it.
            LoadValidateAndGoCommand();

            CustomNavRightButtonEnabled = HasJobsSelected;
        }


        private BaseViewModel Parent
        {
            get { return _parent; }
            set
            {
                // ParentIsFilters is derived from the parent's type, so it is re-raised whenever
                // the parent changes.
                if (Equals(_parent, value))
                {
                    return;
                }
                _parent = value;
                OnPropertyChanged(nameof(ParentIsFilters));
                OnPropertyChanged(nameof(Parent));
            }
        }

        public string ActiveText
        {
            get { return _activeText; }
            set
            {
                if (String.Equals(_activeText, value))
                {
                    return;
                }
                _activeText = value;
                OnPropertyChanged(nameof(HasActiveText));
                OnPropertyChanged(nameof(ShowSuggestions));
                OnPropertyChanged(nameof(ShowSelected));
                // AddJobTitleCommand builds a new Command on every get, so raising it makes
                // bindings fetch a fresh instance.
                OnPropertyChanged(nameof(AddJobTitleCommand));
                // Runs before ActiveText itself is announced, so suggestions are already refreshed
                // when the view sees the new text.
                OnActiveTextChanged();
                OnPropertyChanged(nameof(ActiveText));
            }
        }

        public JobTitleItem ClickedSuggestionItem
        {
            get { return _clickedSuggestionItem; }
            set
            {
                if (Equals(_clickedSuggestionItem, value))
                {
                    return;
                }
                // The change handler adds the item and then resets this back to null, so tapping
                // the same suggestion again still counts as a change.
                _clickedSuggestionItem = value;
                OnClickedSuggestionItemChanged();
                OnPropertyChanged(nameof(ClickedSuggestionItem));
            }
        }

        public JobTitleItem ClickedSelectedItem
        {
            get { return _clickedSelectedItem; }
            set
            {
                if (Equals(_clickedSelectedItem, value))
                {
                    return;
                }
                // As with suggestions, the handler resets this to null so a later tap on any
                // selected item is seen as a change.
                _clickedSelectedItem = value;
                OnClickedSelectedItemChanged();
                OnPropertyChanged(nameof(ClickedSelectedItem));
            }
        }

        public ObservableCollection<JobTitleItem> JobTitlesSuggestions
        {
            get { return _jobTitlesSuggestions; }
            private set
            {
                if (Equals(_jobTitlesSuggestions, value))
                {
                    return;
                }
                _jobTitlesSuggestions = value;
                OnPropertyChanged(nameof(HasJobsSuggested));
                OnPropertyChanged(nameof(ShowSuggestions));
                OnPropertyChanged(nameof(JobTitlesSuggestions));
            }
        }

        public ObservableCollection<JobTitleItem> JobTitlesSelected
        {
            get { return _jobTitlesSelected; }
            private set
            {
                if (Equals(_jobTitlesSelected, value))
                {
                    return;
                }
                _jobTitlesSelected = value;
                OnPropertyChanged(nameof(JobTitlePlaceholder));
                OnPropertyChanged(nameof(HasJobsSelected));
                OnPropertyChanged(nameof(ShowSelected));
                OnPropertyChanged(nameof(_isModified));
                OnPropertyChanged(nameof(JobTitlesSelected));
            }
        }
        public string SuggestionsText => Localize.GetString("jobTitles_SuggestionsLabel");

        /// <summary>
        /// The placeholder text switches once at least one title is selected.
        /// </summary>
        public string JobTitlePlaceholder => Localize.GetString(JobTitlesSelected.Any() ? "jobTitles_EntryPlaceholderJobs" : "jobTitles_EntryPlaceholderNoJobs");

        public string SelectedTextCount
        {
            get { return _selectedTextCount; }
            set
            {
                if (String.Equals(_selectedTextCount, value))
                {
                    return;
                }
                _selectedTextCount = value;
                OnPropertyChanged(nameof(SelectedTextCount));
            }
        }

        public string SelectedText => Localize.GetString("jobTitles_SelectedLabel");

        public string TutorialTitle => Localize.GetString("jobTitlesTutorialTitle");

        public string TutorialDescription => Localize.GetString("jobTitlesTutorialDescritpion");


        public bool HasActiveText => !string.IsNullOrEmpty(ActiveText);

        public bool HasJobsSelected => JobTitlesSelected != null && JobTitlesSelected.Any();

        public bool HasJobsSuggested => JobTitlesSuggestions != null && JobTitlesSuggestions.Any();

        /// <summary>
        /// The suggestions list is visible only while typing and with matches. For example, text
        /// "dev" with two matches shows suggestions and hides the selected list.
        /// </summary>
        public bool ShowSuggestions => HasJobsSuggested && HasActiveText;

        /// <summary>
        /// The selected list is shown only when the entry is empty, so the two lists never show at
        /// once.
        /// </summary>
        public bool ShowSelected => HasJobsSelected && !HasActiveText;

        /// <summary>
        /// Exact type comparison, so a subclass of LookingForViewModel as parent yields false.
        /// </summary>
        public sealed override bool ParentIsFilters => Parent.GetType() == typeof(LookingForViewModel);

        public bool IsTutorialShowing
        {
            get { return _isTutorialShowing; }
            set
            {
                if (_isTutorialShowing == value)
                {
                    return;
                }
                _isTutorialShowing = value;
                OnPropertyChanged(nameof(IsTutorialShowing));
            }
        }

        # region events
        /// <summary>
        /// Lets the view refocus the entry; with no subscriber, invoking it does nothing.
        /// </summary>
        public event Action OnShowKeyboard;

        public void ShowKeyboard()
        {
            OnShowKeyboard?.Invoke();
        }
        public override void OnAppearing()
        {
            // Clearing the text on each appearance hides suggestions and shows the selected list.
            ActiveText = string.Empty;
            base.OnAppearing();
            // The tutorial appears only outside the filters flow, and the setting is marked shown
            // at once, so it appears a single time.
            if (!ParentIsFilters && !Client.NewSettings.JobTitlesTutorialShown)
            {
                IsTutorialShowing = true;
                Client.NewSettings.JobTitlesTutorialShown = true;
            }
        }

        public void OnActiveTextChanged()
        {
            // Empty text keeps the old suggestions in the collection, but ShowSuggestions is false
            // because HasActiveText is false.
            if (string.IsNullOrEmpty(ActiveText))
            {
                return;
            }
            // The first typed character dismisses the tutorial alert and asks the view to bring
            // the keyboard back.
            if (IsTutorialShowing)
            {
                AlertsHelper.CloseAll();
                IsTutorialShowing = false;
                ShowKeyboard();
            }
            RefreshSuggestions();
        }

        public void OnClickedSuggestionItemChanged()
        {
            if (ClickedSuggestionItem == null)
            {
                return;
            }
            // AddJobTitle reads ClickedSuggestionItem, so it must run before the reset below.
            AddJobTitle();
            ClickedSuggestionItem = null;
            JobTitlesSuggestions.Clear();
        }

        public void OnClickedSelectedItemChanged()
        {
            if (ClickedSelectedItem == null)
            {
                return;
            }
            RemoveJobTitle();
            ClickedSelectedItem = null;
        }

        private void RemoveJobTitle()
        {
            // The clicked item comes from this same collection, so Remove finds it by reference or
            // equality.
            JobTitlesSelected.Remove(ClickedSelectedItem);
            UpdateSelectedJobsCount();
            CustomNavRightButtonEnabled = HasJobsSelected;
            ((Command)_validateAndGo).ChangeCanExecute();
        }

        public void AddJobTitle()
        {
            // Duplicates are detected by exact, case-sensitive name against the trimmed clicked
            // name. For example, " Nurse" is skipped when "Nurse" is already selected. The text is
            // still cleared and the button state refreshed either way.
            if (JobTitlesSelected.All(t => t.Name != ClickedSuggestionItem.Name.Trim()))
            {
                ClickedSuggestionItem.Selected = true;
                JobTitlesSelected.Add(ClickedSuggestionItem);
                ShowKeyboard();
                UpdateSelectedJobsCount();
            }
            CustomNavRightButtonEnabled = HasJobsSelected;
            // Clearing the text hides the suggestion list and shows the selected list again.
            ActiveText = string.Empty;
            ((Command)_validateAndGo).ChangeCanExecute();
        }

        private void UpdateSelectedJobsCount()
        {
            SelectedTextCount = JobTitlesSelected.Count.ToString();
        }

        public void RefreshSuggestions()
        {
            // Empty text resets the list, and the query below still runs afterwards.
            if (ActiveText.Length < 1)
            {
                JobTitlesSuggestions = new ObservableCollection<JobTitleItem>();
            }
            // The current selection's names are passed along with the typed text to the suggestion
            // lookup.
            var suggestionObject = new SuggestionObject(ActiveText, JobTitlesSelected.Select(t => t.Name).ToList());
            var result = TextUtils.GetTextSuggestions(suggestionObject, _suggestions);
            if(result != null)
            {
                // Only the first three results become items. A null result leaves the previous
                // suggestions in place.
                JobTitlesSuggestions = new ObservableCollection<JobTitleItem>(result.Select(s => new JobTitleItem(s)).Take(3).ToList());
            }
        }
        #endregion

        private async Task CheckData()
        {
            // An empty selection shows an alert and stops without saving or navigating.
            if (!JobTitlesSelected.Any())
            {
                await AlertsHelper.ShowAlert(AlertMessages.Criteria.NoJobsSelected);
                return;
            }
            if (ParentIsFilters)
            {
                // The loading overlay is used only in the filters flow, and GoToView closes it
                // after popping.
                await AlertsHelper.ShowLoading();
            }
            // The selection is saved before any navigation, with the flag telling the API which
            // flow is saving.
            await Client.ApiCriteria.SetJobTitles(JobTitlesSelected.ToList(), ParentIsFilters);
            await GoToView();
        }

        private async Task GoToView()
        {
            if (ParentIsFilters)
            {
                // The pop only happens when there is a page beneath this one.
                if (Navigation.NavigationStack.Count > 1)
                {
                    await Navigation.PopAsync();
                }
                await AlertsHelper.CloseLoading();
            }
            else
            {
                // The search flow continues to sectors, passing this view model as the next page's
                // parent.
                await Navigation.PushAsync(new SectorsView(new SectorsViewModel(this)));
            }
        }

        /// <summary>
        /// When edits exist, the user is asked to save. Yes runs CheckData, which saves and
        /// navigates or shows the empty-selection alert. No navigates without saving.
        /// </summary>
        public override ICommand GoBackToFiltersCommand => new Command(async () =>
        {
            if (_isModified)
            {
                var shouldSave = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);
                if (shouldSave)
                {
                    await CheckData();
                    return;
                }
            }
            await GoToView();
        });

        /// <summary>
        /// Compares names position by position, so order matters. Saved [A, B] against selected [B,
        /// A] counts as modified, as does any difference in count.
        /// </summary>
        private bool _isModified
        {
            get
            {
                var savedJobs = new List<JobTitleItem>(Client.ApiCriteria.GetJobTitles());
                if (savedJobs.Count != JobTitlesSelected.Count) return true;
                var i = 0;
                foreach (var job in savedJobs)
                {
                    if (job.Name != JobTitlesSelected[i].Name) return true;
                    i++;
                }
                return false;
            }
        }

        /// <summary>
        /// Typed text is submitted as a new trimmed item through the same path as a tapped
        /// suggestion. Whitespace-only text is ignored.
        /// </summary>
        public ICommand AddJobTitleCommand => new Command(() =>
        {
            if (String.IsNullOrWhiteSpace(ActiveText))
            {
                return;
            }
            ClickedSuggestionItem = new JobTitleItem(ActiveText.Trim());
        });

        private void LoadValidateAndGoCommand()
        {
            // The command can run only while something is selected, re-checked only when
            // ChangeCanExecute is called.
            _validateAndGo = new Command(async () => await CheckData(), () => HasJobsSelected);
        }

        /// <summary>
        /// Returns the single stored instance, so ChangeCanExecute reaches the controls bound to
        /// it.
        /// </summary>
        public override ICommand ValidateAndGo => _validateAndGo;
    }
}
