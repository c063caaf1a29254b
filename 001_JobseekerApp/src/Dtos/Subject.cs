/*
 * Bindable subject row for the education editor, raising PropertyChanged for each real change and
 * SubjectChanged when the name or the picked grade changes. The grade is held twice, as the
 * GradeType value and as SelectedGradeType, an index into GradeTypeItems, whose contents depend on
 * QualificationTypeId; setting either one updates the other. Each setter returns early on an
 * unchanged value, which is what ends the back-and-forth between the two.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using JobseekerApp.Data;
using JobseekerApp.Extensions;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.Utils;

namespace JobseekerApp.Dtos
{
    public class Subject : INotifyPropertyChanged
    {
        /// <summary>
        /// A public delegate field rather than an event, raised with null args; callers attach
        /// handlers directly.
        /// </summary>
        public EventHandler SubjectChanged;
        int _id;
        Guid _internalId;
 
        string _subjectName;
        int _selectedGradeType;
        GradeType _gradeType;
        string _gradeDetail;
 
        QualificationType _qualificationTypeId;
   
        bool _toDelete;

        public Subject()
        {
        }

        public int Id
        {
            get => _id;
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(nameof(Id));
            }
        }

        public Guid InternalId
        {
            get => _internalId;
            set
            {
                if (Equals(_internalId, value))
                {
                    return;
                }
                _internalId = value;
                OnPropertyChanged(nameof(InternalId));
            }
        }
        
        public string SubjectName
        {
            get => _subjectName;
            set
            {
                // Compared with current-culture rules; an equal name raises nothing, a new one
                // fires SubjectChanged before PropertyChanged.
                if (string.Equals(_subjectName, value, StringComparison.CurrentCulture)) return;
                _subjectName = value;
                OnSubjectNameChanged();

                OnPropertyChanged(nameof(SubjectName));
            }
        }

        /// <summary>
        /// Display names of GradeTypeItems, in the same order, so a picker's index lines up with
        /// SelectedGradeType.
        /// </summary>
        public ObservableCollection<string> GradeTypeItemsName => new ObservableCollection<string>(GradeTypeItems.Select(o => o.ToFriendlyString()));

        /// <summary>
        /// Builds a new collection on each read; qualification types without a grade list, such as
        /// Other, give an empty one.
        /// </summary>
        public ObservableCollection<GradeType> GradeTypeItems
        {
            get
            {
                if (QualificationTypeId == QualificationType.ALevel || QualificationTypeId == QualificationType.GCSE)
                {
                    return new ObservableCollection<GradeType>(DataConstants.ALevelGCSEGrades);
                }
               
                if (QualificationTypeId == QualificationType.UniversityDegree)
                {
                    return new ObservableCollection<GradeType>(DataConstants.UniversityGrades);
                }

                if (QualificationTypeId == QualificationType.MastersDegree || QualificationTypeId == QualificationType.PhD)
                {
                    return new ObservableCollection<GradeType>(DataConstants.MasterGrades);
                }
                
                return new ObservableCollection<GradeType>();
            }
        }

        public int SelectedGradeType
        {
            get => _selectedGradeType;
            set
            {
                if (_selectedGradeType == value)
                {
                    return;
                }

                _selectedGradeType = value;
                OnSelectedGradeTypeChanged();

                OnPropertyChanged(nameof(SelectedGradeType));
            }
        }

        public void OnSelectedGradeTypeChanged()
        {
            var gradeTypeItems = GradeTypeItems;

            // Out-of-range indexes, including -1 or any index into an empty list, are ignored.
            if (gradeTypeItems.Count == 0 || SelectedGradeType < 0 || SelectedGradeType >= gradeTypeItems.Count)
            {
                return;
            }

            // E.g. for a GCSE subject, index 2 picks the third entry of the A-level/GCSE grades;
            // setting GradeType then calls OnGradeTypeChanged, which finds index 2 already
            // selected and stops.
            var result = gradeTypeItems[SelectedGradeType];

            if (GradeType == result)
            {
                return;
            }

            GradeType = result;
            // SubjectChanged fires here only after a change that came from the index; setting
            // GradeType directly updates the index but does not reach this line, because the index
            // path then finds the grade already equal.
            SubjectChanged?.Invoke(this, null);

        }

        public GradeType GradeType
        {
            get => _gradeType;
            set
            {
                if (_gradeType == value) return;
                _gradeType = value;

                // GradeName is derived from GradeType, so its change is announced too.
                OnPropertyChanged(nameof(GradeName));

                OnGradeTypeChanged();

                OnPropertyChanged(nameof(GradeType));
            }
        }

        public void OnGradeTypeChanged()
        {
            // A grade absent from the current list gives -1, which sets SelectedGradeType to -1
            // without touching GradeType.
            var gradeIndex = GradeTypeItems.IndexOf(GradeType);

            if (gradeIndex == SelectedGradeType) return;

            SelectedGradeType = gradeIndex;
        }

        public string GradeName
        {
            get { return GradeType.ToFriendlyString(); }
        }

        public string GradeDescription
        {
            get => _gradeDetail;
            set
            {
                if (string.Equals(_gradeDetail, value, StringComparison.CurrentCulture)) return;
                _gradeDetail = value;
                OnPropertyChanged(nameof(GradeDescription));
            }
        }

        public QualificationType QualificationTypeId
        {
            get => _qualificationTypeId;
            set
            {
                if (_qualificationTypeId == value)
                {
                    return;
                }
                _qualificationTypeId = value;
              
                // The grade list changes with the qualification, so bindings are told to re-read
                // it and the index of the current grade is looked up again; e.g. moving a subject
                // from GCSE to PhD keeps GradeType but sets the index to its place among the
                // master grades, or -1.
                OnPropertyChanged(nameof(GradeTypeItems));
                OnPropertyChanged(nameof(GradeTypeItemsName));
                OnGradeTypeChanged();

                OnPropertyChanged(nameof(SubjectNameLabel));
                OnPropertyChanged(nameof(IsALevelGCSEOQualification));
                OnPropertyChanged(nameof(IsOtherQualification));

                OnPropertyChanged(nameof(QualificationTypeId));
            }
        }

        public string SubjectNameLabel
        {
            get
            {
                // Other shows the qualification label, A-level and GCSE the subject label, every
                // other type the degree-name label, all from localized strings.
                if (QualificationTypeId == QualificationType.Other)
                {
                    return Localize.GetString("qualification");
                }
                return QualificationTypeId == QualificationType.ALevel || QualificationTypeId == QualificationType.GCSE ? Localize.GetString("subject") : Localize.GetString("degreeName");
            }
        }

        public bool IsALevelGCSEOQualification => QualificationTypeId == QualificationType.ALevel || QualificationTypeId == QualificationType.GCSE;

        public bool IsOtherQualification => QualificationTypeId == QualificationType.Other;

        public bool ToDelete
        {
            get => _toDelete;
            set
            {
                if (_toDelete == value)
                {
                    return;
                }

                _toDelete = value;
                OnPropertyChanged(nameof(ToDelete));
            }
        }

        public void OnSubjectNameChanged()
        {
            SubjectChanged?.Invoke(this, null);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
