/*
 * Backs a screen that creates or edits one education entry of a profile: qualification type,
 * institution, start and end dates, and a list of subjects. The constructor copies the model's
 * values into bindable properties. Each setter raises change notifications and recomputes whether
 * the save button is enabled, through _isModified, which compares the edited values against the
 * stored model. Subject edits raise SubjectChanged, which refreshes the same button. Saving goes
 * through CheckData, which validates, writes the edits back into the model, sends it to the
 * profile API and navigates back. Deleting flags every subject ToDelete and sends the same update,
 * undoing the flags if the call throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Extensions;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Profile
{
    public partial class EducationViewModel : BaseViewModel
    {
        /// <summary>
        /// A null argument means a new entry, so an empty EducationModel is used and later
        /// comparisons still have a model to compare against.
        /// </summary>
        public EducationViewModel(EducationModel education = null)
        {
            Title = string.Empty;
            
            // The back button runs the cancel flow, which may prompt to save, and the right button
            // runs the save flow.
            CustomNavBackButtonCommand = OnCancelCommand;
            CustomNavRightButtonCommand = OnSaveCommand;
            CustomNavRightButtonText = Utils.Localize.GetString("save");

            // IsNew has to be read from the argument before _education is assigned, because after
            // the next line _education is never null.
            IsNew = education == null;
            _education = education ?? new EducationModel();

            QualificationTypeItems =
                new ObservableCollection<string>(
                    DataConstants.QualificationTypes.Select(qt => qt.ToFriendlyString()));

            // The picker index is the model's type's position in DataConstants.QualificationTypes,
            // the same list and order used to build the items above, so QualificationType can map
            // the index back to the enum.
            SelectedQualificationType = DataConstants.QualificationTypes.IndexOf(_education.QualificationTypeId);

            InstitutionName = _education.InstitutionName;

            // Dates are loaded only for existing entries, so a new entry starts with both dates
            // null.
            if (!IsNew) 
            {
                StartDate = _education.StartDate;
                EndDate = _education.EndDate;
            }

            var list = new ObservableCollection<Subject>();

            // A null or empty subject list gets one blank subject, so the form starts with at
            // least one row.
            if (_education.Subjects == null || _education.Subjects.Count == 0)
            {
                list.Add(GetNewSubject());
            }
            else
            {
                foreach (var s in _education.Subjects)
                {
                    // Each subject is copied into a new object, so edits change only the copy, and
                    // _isModified can compare the copies against the model's originals until save.
                    var subjectTemp = new Subject
                    {
                        QualificationTypeId = s.QualificationTypeId,
                        Id = s.Id,
                        SubjectName = s.SubjectName,
                        GradeType = s.GradeType,
                        GradeDescription = s.GradeDescription
                    };

                    // Any edit to a copied subject recomputes whether saving is enabled.
                    subjectTemp.SubjectChanged += (sender, e) =>
                    {
                        CustomNavRightButtonEnabled = _isModified;
                    };

                    list.Add(subjectTemp);
                }
            }

            Subjects = new ObservableCollection<Subject>(list);

            // Saving starts enabled only if _isModified already finds a difference from the model.
            CustomNavRightButtonEnabled = _isModified;
        }

        #region Parameters

        bool _IsNew;
        public bool IsNew
        {
            get { return _IsNew; }
            set
            {
                if (_IsNew == value)
                    return;

                _IsNew = value;
                // The setter also notifies the _isModified and command names, so bindings re-read
                // them; each read of a command property builds a new Command.
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnPropertyChanged();
            }
        }

        EducationModel _Education;
        /// <summary>
        /// The stored model is both the baseline for _isModified and the object that CheckData
        /// fills and sends on save.
        /// </summary>
        public EducationModel _education
        {
            get { return _Education; }
            set
            {
                if (Equals(_Education, value))
                    return;

                _Education = value;
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnPropertyChanged();
            }
        }

        string _institutionName;
        public string InstitutionName
        {
            get { return _institutionName; }
            set
            {
                if (string.Equals(_institutionName, value, StringComparison.Ordinal))
                    return;

                _institutionName = value;
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnInstitutionNameChanged();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The label follows the selected type, and SelectedQualificationType raises its change.
        /// </summary>
        public string InstitutionNameLabel => 
            QualificationType == QualificationType.Other ? Localize.GetString("awardingBody") : Localize.GetString("schoolOrCollegeName");

        internal DateTime? _startDate;
        public DateTime? StartDate
        {
            get { return _startDate; }
            set
            {
                if (_startDate == value)
                    return;

                _startDate = value;
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnStartDateChanged();
                OnPropertyChanged();
            }
        }

        internal DateTime? _endDate;
        public DateTime? EndDate
        {
            get { return _endDate; }
            set
            {
                if (_endDate == value)
                    return;

                _endDate = value;
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnEndDateChanged();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Format string for the year-only date pickers.
        /// </summary>
        public string DateFormat => StringFormatting.YearDateFormat();

        public ObservableCollection<string> _qualificationTypeItems;
        public ObservableCollection<string> QualificationTypeItems
        {
            get { return _qualificationTypeItems; }
            set
            {
                if (Equals(_qualificationTypeItems, value))
                    return;

                _qualificationTypeItems = value;
                OnPropertyChanged();
            }
        }

        int _SelectedQualificationType;
        public int SelectedQualificationType
        {
            get { return _SelectedQualificationType; }
            set
            {
                if (_SelectedQualificationType == value)
                    return;

                _SelectedQualificationType = value;
                OnPropertyChanged("QualificationType");
                OnPropertyChanged("InstitutionNameLabel");
                OnPropertyChanged("IsQualificationSelected");
                OnPropertyChanged("IsOtherQualification");
                OnPropertyChanged("IsALevelGCSEOQualification");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnSelectedQualificationTypeChanged();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Maps the picker index back through the same list used for QualificationTypeItems; index
        /// 0 gives the list's first entry.
        /// </summary>
        public QualificationType QualificationType => DataConstants.QualificationTypes[SelectedQualificationType];

        public bool IsQualificationSelected => QualificationType != QualificationType.Unselected;

        public bool IsOtherQualification => QualificationType == QualificationType.Other;

        public bool IsALevelGCSEOQualification =>
            QualificationType == QualificationType.ALevel || QualificationType == QualificationType.GCSE;

        public ObservableCollection<Subject> _Subjects;
        public ObservableCollection<Subject> Subjects
        {
            get { return _Subjects; }
            set
            {
                if (Equals(_Subjects, value))
                    return;

                _Subjects = value;
                OnPropertyChanged("SubjectsToShow");
                OnPropertyChanged("OnlyOneSubjectInCollection");
                OnPropertyChanged("_isModified");
                OnPropertyChanged("OnAddAnotherSubjectCommand");
                OnPropertyChanged("OnDeleteSubjectCommand");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Built anew on each read and hiding subjects flagged ToDelete, so every change to
        /// Subjects goes through its setter, which raises SubjectsToShow.
        /// </summary>
        public ObservableCollection<Subject> SubjectsToShow =>
            new ObservableCollection<Subject>(Subjects.Where(x => !x.ToDelete).Select(x => x));

        #endregion
        
        /// <summary>
        /// The hardware back button takes the same path as cancel: leave if unchanged, otherwise
        /// ask.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            CheckData(false);
        }

        public bool OnlyOneSubjectInCollection => Subjects.Count == 1;

        /// <summary>
        /// With saveData false, an unchanged form just goes back, and a changed one asks the user
        /// first; with true, the ask is skipped and the data is validated and saved.
        /// </summary>
        async Task CheckData(bool saveData)
        {
            try
            {
                if (!_isModified && !saveData)
                {
                    GoBack.Execute(null);
                    return;
                }
                    
                //Show dialog asking if want to save changes
                if (!saveData)
                    saveData = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);

                // If the user declines to save, the edits are dropped and the page closes.
                if (saveData)
                {
                    //Check enterede data are valid
                    if (await IsDataValid())
                    {
                        // The edited values are written to the model only after validation passes.
                        await AlertsHelper.ShowLoading();

                        _education.QualificationTypeId = QualificationType;
                        _education.InstitutionName = InstitutionName;
                        _education.StartDate = StartDate;
                        _education.EndDate = EndDate.Value;
                        // The full list is written, including subjects flagged ToDelete, not the
                        // filtered SubjectsToShow.
                        _education.Subjects = Subjects.ToList();

                        // The loading indicator is closed whether or not this call throws.
                        try
                        {
                            await Client.ApiProfile.UpdateEducation(_education);
                        }
                        finally
                        {
                            await AlertsHelper.CloseLoading();
                        }

                        // The toast and navigation happen only if the update returned without
                        // throwing; otherwise control jumps to the catch and the page stays open.
                        await AlertsHelper.ShowToast(Model.Enums.Utils.ToastType.Saved);

                        GoBack.Execute(null);
                    }
                }
                else
                    GoBack.Execute(null);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // The error is handled here and not passed on to the calling command.
            }
        }

        /// <summary>
        /// Compares the edited values with the stored model and returns true on the first
        /// difference. Only when nothing differs does it trim the subject names, the Other grade
        /// descriptions and the institution name. Comparison happens before trimming, so "Leeds "
        /// against a stored "Leeds" counts as a change.
        /// </summary>
        bool _isModified
        {
            get
            {
                if (_education.QualificationTypeId != QualificationType)
                    return true;

                if (_education.InstitutionName != InstitutionName)
                    return true;

                if (_education.StartDate != StartDate)
                    return true;

                // For a new entry, any chosen end date counts as a change.
                if (IsNew)
                {
                    if (EndDate != null)
                        return true;
                }

                if (_education.EndDate != EndDate)
                    return true;

                if (!IsNew && _education.EndDate != EndDate)
                    return true;

                // Subjects are compared by count and then by position. Adding one to a two-subject
                // entry gives 3 against 2 and returns true.
                if (_education.Subjects != null && Subjects != null)
                {
                    if (_education.Subjects.Count != Subjects.Count())
                        return true;

                    for (var i = 0; i < _education.Subjects.Count; i++)
                    {
                        // A subject flagged for deletion at any position counts as a change.
                        if (Subjects[i].ToDelete)
                            return true;

                        if (_education.Subjects[i].SubjectName != Subjects[i].SubjectName)
                            return true;

                        if (_education.Subjects[i].GradeType != Subjects[i].GradeType)
                            return true;

                        // Grade descriptions are compared and trimmed only for the Other type,
                        // where the grade is free text.
                        if (QualificationType == QualificationType.Other)
                        {
                            if (_education.Subjects[i].GradeDescription != Subjects[i].GradeDescription)
                                return true;

                            Subjects[i].GradeDescription = Subjects[i].GradeDescription?.Trim();
                        }

                        Subjects[i].SubjectName = Subjects[i].SubjectName?.Trim();
                    }
                }

                InstitutionName = InstitutionName?.Trim();

                return false;
            }
        }

        /// <summary>
        /// Every subject takes the new type and has its grade choice reset to index 0. Select
        /// followed by ToList is used only to run the lambda on each item. Types other than A-Level
        /// and GCSE keep just the first subject, so switching from GCSE with three subjects to
        /// Other leaves one.
        /// </summary>
        public void OnSelectedQualificationTypeChanged()
        {
            if (Subjects == null)
                return;

            Subjects.Select(x =>
            {
                x.QualificationTypeId = QualificationType;
                x.SelectedGradeType = 0;

                return x;
            })
            .ToList();

            Subjects = new ObservableCollection<Subject>
                (IsALevelGCSEOQualification ? Subjects : Subjects.Take(1));

            // Saving also requires that a real type is selected, not the Unselected entry.
            CustomNavRightButtonEnabled = (QualificationType != QualificationType.Unselected) && _isModified;
        }

        public void OnInstitutionNameChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnStartDateChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public void OnEndDateChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        /// <summary>
        /// After the Add, the collection is reassigned as a copy, because setting the same instance
        /// returns early and would not raise SubjectsToShow and OnlyOneSubjectInCollection.
        /// </summary>
        public ICommand OnAddAnotherSubjectCommand => 
            new Command(() =>
            {
                Subjects.Add(GetNewSubject());
                Subjects = new ObservableCollection<Subject>(Subjects);
                CustomNavRightButtonEnabled = _isModified;
            });

        /// <summary>
        /// Creates a blank subject for the current type with no grade chosen, and wires its edits
        /// to refresh the save button like the copied ones. The fresh InternalId gives each new
        /// subject its own identity, since no Id is assigned here.
        /// </summary>
        Subject GetNewSubject()
        {
            var subjectTemp = new Subject
            {
                QualificationTypeId = QualificationType,
                GradeType = GradeType.Unselected,
                SelectedGradeType = 0,
                InternalId = Guid.NewGuid()
            };

            subjectTemp.SubjectChanged += (sender, e) =>
            {
                CustomNavRightButtonEnabled = _isModified;
            };

            return subjectTemp;
        }

        /// <summary>
        /// A subject with Id 0 is removed from the list outright. Any other subject is only flagged
        /// ToDelete, so the next save sends the deletion. Reassigning a copy then refreshes
        /// SubjectsToShow.
        /// </summary>
        public ICommand OnDeleteSubjectCommand => 
            new Command<Subject>(subject =>
            {
                if (subject.Id == 0)
                    Subjects.Remove(subject);
                else
                    subject.ToDelete = true;

                Subjects = new ObservableCollection<Subject>(Subjects);
                CustomNavRightButtonEnabled = _isModified;
            });

        /// <summary>
        /// Asks for confirmation. Only an existing entry is sent to the API; for a new entry,
        /// confirming does nothing further.
        /// </summary>
        public ICommand OnDeleteEducationCommand =>
            new Command(async () =>
            {
                var delete = await AlertsHelper.ShowAlert(AlertMessages.Profile.Education.ConfirmDeleteEducation);
                if (delete)
                {
                    if (!IsNew)
                    {
                        // The previous subject list is kept, along with the subjects not already
                        // flagged. On failure, only those are unflagged, so deletions made earlier
                        // in the session stay flagged.
                        var previousSubjects = _education.Subjects;
                        var flagged = Subjects.Where(s => !s.ToDelete).ToList();
                        foreach (var subject in Subjects)
                        {
                            subject.ToDelete = true;
                        }
                        _education.Subjects = Subjects.ToList();

                        // The loading indicator is closed once on each path: in the catch before
                        // returning, or after a successful update.
                        await AlertsHelper.ShowLoading();
                        try
                        {
                            await Client.ApiProfile.UpdateEducation(_education);
                        }
                        catch (Exception ex)
                        {
                            await AlertsHelper.CloseLoading();
                            foreach (var subject in flagged)
                            {
                                subject.ToDelete = false;
                            }
                            _education.Subjects = previousSubjects;
                            AsyncErrorHandler.HandleException(ex);
                            return;
                        }
                        await AlertsHelper.CloseLoading();
                        await AlertsHelper.ShowToast(Model.Enums.Utils.ToastType.Deleted);

                        GoBack.Execute(null);
                    }
                }
            });

        /// <summary>
        /// Cancel shares CheckData with the back button, so unsaved edits prompt before leaving.
        /// </summary>
        public ICommand OnCancelCommand =>
            new Command(async () =>
            {
                await CheckData(false);
            });

        /// <summary>
        /// Tapping save does nothing when offline or when _isModified finds no change; otherwise
        /// CheckData runs with saving already confirmed.
        /// </summary>
        public ICommand OnSaveCommand =>
            new Command(async () =>
            {
                if (ConnectivityStatusManager.Instance.IsConnected() && _isModified)
                {
                    await CheckData(true);
                }
            });
    }
}
