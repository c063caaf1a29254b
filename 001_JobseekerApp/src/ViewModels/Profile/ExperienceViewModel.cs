/*
 * Backs a page for adding or editing one work-experience entry of a profile. The constructor
 * copies an Experience, or a fresh one when none is given, into bindable edit properties. Each
 * setter raises change notifications and runs an On...Changed hook that recomputes _isModified to
 * enable or disable the save button. Save, cancel and the hardware back button all go through
 * CheckData, which asks whether to keep unsaved changes, runs IsDataValid, writes the edits back
 * into the Experience and sends it with UpdateExperience. Deletion marks that same object and
 * sends it through the same update call.
 */
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using static JobseekerApp.Model.Enums.Profile;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Profile
{
    public class ExperienceViewModel : BaseViewModel
    {
        bool _isNew;
        /// <summary>
        /// True when the constructor got no Experience. It makes _isModified treat any chosen start
        /// date or a ticked current-job box as a change, and it makes the delete command skip the
        /// server call.
        /// </summary>
        public bool IsNew
        {
            get
            {
                return _isNew;
            }
            set
            {
                if (_isNew == value)
                    return;

                _isNew = value;
                OnPropertyChanged(nameof(_isModified));
                OnPropertyChanged(nameof(IsNew));
            }
        }

        Experience _experienceDto;
        /// <summary>
        /// The stored copy that _isModified compares the edit properties against, and that
        /// CheckData overwrites with the edited values before sending it.
        /// </summary>
        public Experience _experience
        {
            get
            {
                return _experienceDto;
            }
            set
            {
                if (Equals(_experienceDto, value))
                    return;

                _experienceDto = value;
                OnPropertyChanged(nameof(_isModified));
                OnPropertyChanged(nameof(_experience));
            }
        }

        string _jobTitle;
        public string JobTitle
        {
            get
            {
                return _jobTitle;
            }
            set
            {
                if (string.Equals(_jobTitle, value, StringComparison.Ordinal))
                    return;

                _jobTitle = value;
                // Each edit setter raises a notification under the name _isModified and then runs
                // its On...Changed hook, so the save button state follows every edit.
                OnPropertyChanged(nameof(_isModified));
                OnJobTitleChanged();
                OnPropertyChanged(nameof(JobTitle));
            }
        }

        string _company;
        public string Company
        {
            get
            {
                return _company;
            }
            set
            {
                if (string.Equals(_company, value, StringComparison.Ordinal))
                    return;

                _company = value;
                OnPropertyChanged(nameof(_isModified));
                OnCompanyChanged();
                OnPropertyChanged(nameof(Company));
            }
        }

        DateTime? _startDate;
        public DateTime? StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                if (_startDate == value)
                    return;

                _startDate = value;
                OnPropertyChanged(nameof(_isModified));
                OnStartDateChanged();
                OnPropertyChanged(nameof(StartDate));
            }
        }

        DateTime? _endDate;
        public DateTime? EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                if (_endDate == value)
                    return;

                _endDate = value;
                OnPropertyChanged(nameof(_isModified));
                OnEndDateChanged();
                OnPropertyChanged(nameof(EndDate));
            }
        }

        bool _iCurrentlyWorkHere;
        public bool ICurrentlyWorkHere
        {
            get
            {
                return _iCurrentlyWorkHere;
            }
            set
            {
                if (_iCurrentlyWorkHere == value)
                    return;

                _iCurrentlyWorkHere = value;
                OnPropertyChanged(nameof(_isModified));
                // Also announces the command property; its getter builds a new Command each time,
                // so bindings receive a fresh instance.
                OnPropertyChanged(nameof(OnClickICurrentlyWorkHereCommand));
                OnICurrentlyWorkHereChanged();
                OnPropertyChanged(nameof(ICurrentlyWorkHere));
            }
        }

        string _responsibilities;
        public string Responsibilities
        {
            get
            {
                return _responsibilities;
            }
            set
            {
                if (string.Equals(_responsibilities, value, StringComparison.Ordinal))
                    return;

                _responsibilities = value;
                // The counter, its over-limit flag and its colour are all computed from
                // Responsibilities, so they are re-announced whenever it changes.
                OnPropertyChanged(nameof(CharacterCount));
                OnPropertyChanged(nameof(CharacterCountExceeded));
                OnPropertyChanged(nameof(CharacterCountColor));
                OnPropertyChanged(nameof(_isModified));
                OnResponsibilitiesChanged();
                OnPropertyChanged(nameof(Responsibilities));
            }
        }

        public string DateFormat
        {
            get
            {
                return JobseekerApp.Utils.StringFormatting.MonthYearDateFormat();
            }
        }

        public Color CharacterCountColor
        {
            get
            {
                return CharacterCountExceeded ? Colour.ErrorRed : Colour.PrimaryGrey;
            }
        }
        /// <summary>
        /// Gives the remaining characters out of 2000 as text, and it can go negative. For example,
        /// 150 characters give "1850" and 2010 give "-10".
        /// </summary>
        public string CharacterCount
        {
            get
            {
                return string.Format(
                    "{0}", 2000 - (Responsibilities ?? string.Empty).Length);
            }
        }

        /// <summary>
        /// Uses Constants.PROFILE_SUMMARY_MAX_LENGTH as its limit, and a null Responsibilities
        /// counts as length zero.
        /// </summary>
        public bool CharacterCountExceeded
        {
            get
            {
                return (Responsibilities ?? string.Empty).Length > Constants.PROFILE_SUMMARY_MAX_LENGTH;
            }
        }

        public ExperienceViewModel(Experience experience = null)
        {
            Title = string.Empty;
            // IsNew is set before the fields are loaded, so the _isModified checks that the
            // setters below trigger already follow the new-entry rules.
            IsNew = experience == null;

            CustomNavBackButtonCommand = OnCancelCommand;
            CustomNavRightButtonCommand = OnSaveCommand;
            CustomNavRightButtonText = Localize.GetString("save");

            // A null argument becomes an empty Experience, so the comparisons in _isModified
            // always have an object to read.
            _experience = experience ?? new Experience();
            JobTitle = _experience.JobTitle;
            Company = _experience.Company;
            // A new entry keeps its dates null for the user to pick. For an existing entry, a
            // missing end date means the job is current. EndDate is loaded before the flag because
            // OnEndDateChanged clears the flag when a date is present.
            if (!IsNew)
            {
                StartDate = _experience.StartDate;
                EndDate = _experience.EndDate;
                ICurrentlyWorkHere = !EndDate.HasValue;
            }
            Responsibilities = _experience.Responsibilities;
            // The setters above update the button while fields are only half loaded, for example
            // after JobTitle is set but before Company. The state is therefore recomputed once
            // everything is in place.
            CustomNavRightButtonEnabled = _isModified;
        }

        public override void OnBackButtonPressed()
        {
            // This call is not awaited, so errors are left to CheckData's own catch block.
            CheckData(false);
        }

        public void OnJobTitleChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnCompanyChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnStartDateChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnEndDateChanged()
        {
            // Picking an end date means the job has ended, so the current-job flag is cleared.
            // Clearing the date does not set the flag back.
            if (EndDate.HasValue)
                ICurrentlyWorkHere = false;

            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnICurrentlyWorkHereChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnResponsibilitiesChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        /// <summary>
        /// Shared by save (saveData true) and by cancel or back (false). An unmodified save does
        /// nothing, while an unmodified cancel just leaves. A modified cancel asks whether to save:
        /// declining leaves without saving, and accepting goes on as a save. If validation fails
        /// the page stays open, and the alert comes from IsDataValid.
        /// </summary>
        async Task CheckData(bool saveData)
        {
            bool loadingShown = false;
            try
            {
                if (!_isModified && saveData)
                {
                    return;
                }

                if (!_isModified && !saveData)
                {
                    GoBack.Execute(null);
                    return;
                }

                if (!saveData)
                    saveData = await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.SaveChanges);

                if (!saveData)
                {
                    GoBack.Execute(null);
                    return;
                }

                if (await IsDataValid())
                {
                    await AlertsHelper.ShowLoading();
                    // loadingShown records that the overlay is up, so the catch block can close it
                    // if the update call throws.
                    loadingShown = true;

                    _experience.JobTitle = JobTitle;
                    _experience.Company = Company;
                    // StartDate.Value cannot throw here because IsDataValid rejects a missing
                    // start date.
                    _experience.StartDate = StartDate.Value;
                    _experience.EndDate = EndDate;
                    _experience.Responsibilities = Responsibilities;

                    await Client.ApiProfile.UpdateExperience(_experience);

                    await AlertsHelper.CloseLoading();
                    loadingShown = false;
                    await AlertsHelper.ShowToast(ToastType.Saved, AlertsHelper.DefaultToastDuration);

                    GoBack.Execute(null);
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // The error is reported here and not rethrown, and any open loading overlay is
                // closed.
                if (loadingShown)
                    await AlertsHelper.CloseLoading();
            }
        }

        /// <summary>
        /// Reports whether any edit differs from the stored Experience. For each text field, a
        /// stored null and an edited empty string count as equal. For example, stored null with
        /// edited "" is skipped, while stored null with edited "Chef" returns true.
        /// </summary>
        bool _isModified
        {
            get
            {
                if ((_experience.JobTitle != null || JobTitle != string.Empty))
                {
                    if (_experience.JobTitle != JobTitle)
                        return true;
                }

                if ((_experience.Company != null || Company != string.Empty))
                {
                    if (_experience.Company != Company)
                        return true;
                }

                // A new entry's stored start date is never compared, so any chosen start date
                // counts as a change.
                if (IsNew && StartDate.HasValue)
                        return true;

                if (!IsNew)
                {
                    if (_experience.StartDate != StartDate)
                        return true;
                }

                if (_experience.EndDate != EndDate)
                    return true;

                // Ticking the current-job box on a new entry counts as a change even though both
                // end dates stay null.
                if (!EndDate.HasValue && ICurrentlyWorkHere && IsNew)
                    return true;

                if ((_experience.Responsibilities != null || Responsibilities != string.Empty))
                {
                    if (_experience.Responsibilities != Responsibilities)
                        return true;
                }

                // Only reached when nothing differs. The text fields are reassigned in trimmed
                // form through their setters, which raise notifications and rerun the hooks when
                // trimming changes a value.
                JobTitle = JobTitle?.Trim();
                Company = Company?.Trim();
                Responsibilities = Responsibilities?.Trim();

                return false;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, showing one alert for it. An
        /// end date equal to the start date passes, but dates after today fail.
        /// </summary>
        async Task<bool> IsDataValid()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(JobTitle))
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskJobTitle);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(Company))
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskCompany);
                    return false;
                }

                if (!StartDate.HasValue)
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskStartDate);
                    return false;
                }

                if (!EndDate.HasValue && !ICurrentlyWorkHere)
                {
                    // When neither an end date nor the current-job flag is set, the alert's answer
                    // becomes the flag. The method still returns false, so no save happens on this
                    // pass.
                    ICurrentlyWorkHere = await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskEndDate);
                    return false;
                }

                if (StartDate.Value > DateTime.Today)
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskStartDateToday);
                    return false;
                }

                if (EndDate.HasValue && EndDate.Value > DateTime.Today)
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.AskEndDateToday);
                    return false;
                }

                if (EndDate.HasValue && EndDate.Value < StartDate.Value)
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.AskCheckDates);
                    return false;
                }

                if (CharacterCountExceeded)
                {
                    await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.LenghtCharacters(Section.ExperienceResponsibilities));
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Rethrows after reporting, so CheckData's catch block also runs.
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public ICommand OnClickICurrentlyWorkHereCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Toggles the flag, and turning it on clears EndDate, since a current job has
                    // no end date.
                    ICurrentlyWorkHere = !ICurrentlyWorkHere;
                    if (ICurrentlyWorkHere)
                        EndDate = null;
                });
            }
        }

        public ICommand OnDeleteExperienceCommand
        {
            get
            {
                return new Command(async () =>
                {
                    var ans = await AlertsHelper.ShowAlert(Data.AlertMessages.Profile.Experience.ConfirmDeleteExperience);

                    if (!ans)
                        return;

                    // Only an entry that exists on the server, with a positive Id, is deleted. For
                    // a new entry, a confirmed delete does nothing and does not navigate back.
                    if (!IsNew && _experience.Id > 0)
                    {
                        await AlertsHelper.ShowLoading();
                        try
                        {
                            // Deletion goes through the same UpdateExperience call as saving, with
                            // the object marked first.
                            _experience.MarkForDelete();
                            await Client.ApiProfile.UpdateExperience(_experience);
                            await AlertsHelper.ShowToast(ToastType.Deleted, AlertsHelper.DefaultToastDuration);

                            // The page is left before the overlay closes. On failure the page
                            // stays open and the overlay is closed in the catch block.
                            GoBack.Execute(null);

                            await AlertsHelper.CloseLoading();
                        }
                        catch (Exception ex)
                        {
                            AsyncErrorHandler.HandleException(ex);
                            await AlertsHelper.CloseLoading();
                        }
                    }
                });
            }
        }

        public ICommand OnCancelCommand
        {
            get
            {
                // Also bound as the custom back button command in the constructor, so it behaves
                // like the hardware back button.
                return new Command(async () =>
                {
                    await CheckData(false);
                });
            }
        }

        public ICommand OnSaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // A tap does nothing when offline or when nothing has changed; otherwise
                    // CheckData runs as a save.
                    if (ConnectivityStatusManager.Instance.IsConnected() && _isModified)
                    {
                        await CheckData(true);
                    }
                });
            }
        }
    }
}
