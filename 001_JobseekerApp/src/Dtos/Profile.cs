/*
 * The user's full profile as exchanged with the server, plus a grouped view of education for
 * display. Assigning Education rebuilds EducationList, merging A-level and GCSE rows that share
 * type, dates and institution into one EducationModel with several Subject entries.
 * GetPersonalDetails and GetContactPreference copy subsets of the profile's fields into the
 * smaller objects sent when those sections change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static JobseekerApp.Model.Enums.Profile;
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class Profile
    {
        public int NationalityId { get; set; }

        public int UserId { get; set; }

        public bool IsEmpty { get; set; }

        public string CVPreviewImage { get; set; }

        public string CvName { get; set; }

        public bool OptIntoCvSearch { get; set; }

        public bool OptIntoJobAlerts { get; set; }

        public bool OptIntoBrarerelContact { get; set; }

        public bool OptIntoBrarerelMarketing { get; set; }

        public bool OptIntoThirdPartyMarketing { get; set; }

        public string Email { get; set; }

        public string PhoneNumber { get; set; }
        
        public string CoverLetter { get; set; }

        public string PersonalStatement { get; set; }
        
        public string Postcode { get; set; }

        public string Country { get; set; }

        public string Town { get; set; }

        public bool? EligibleToWorkInUk { get; set; }

        public ApiJobAlertFrequency AlertFrequency { get; set; }

        public List<Experience> WorkExperience { get; set; }

        /// <summary>
        /// Backing list for Education; adding to or removing from it after assignment does not
        /// refresh EducationList, only assigning the property does.
        /// </summary>
        [JsonIgnore]
        public List<EducationDto> _education;

        public List<EducationDto> Education
        {
            get => _education;
            set
            {
                _education = value;
                SetEducationList();
            }
        }
 
        public DateTime? LastEdited { get; set; }
  
        public DateTime? CvUploadedOn { get; set; }

        public string Title { get; set; }

        public string Forename { get; set; }

        public string Surname { get; set; }
 
        public bool PhotoLastUpdated { get; set; }
   
        public bool PersonalDetailsIsDirty { get; set; }
   
        public bool SkillsIsDirty { get; set; }
   
        public bool EducationIsDirty { get; set; }
   
        public bool ExperienceIsDirty { get; set; }
   
        public bool OptIntoCVSearchIsDirty { get; set; }
   
        public bool ContactPreferenceIsDirty { get; set; }     

        public string Name => $"{Forename} {Surname}";

        public string ProfileImage { get; set; }

        [JsonIgnore]
        public List<EducationModel> EducationList { get; set; }

        /// <summary>
        /// Method that merges A-levels and GCSE grades
        /// </summary>
        void SetEducationList()
        {
            // Always starts from a new list, so a null Education leaves an empty grouping rather
            // than stale entries.
            EducationList = new List<EducationModel>();

            if (Education == null)
            {
                return;
            }

            foreach (var educationItem in Education)
            {
                if (educationItem.QualificationTypeId == QualificationType.ALevel || educationItem.QualificationTypeId == QualificationType.GCSE)
                {
                    // Only earlier models of the same A-level or GCSE type, with equal start and
                    // end dates and exactly equal institution text, take the row; e.g. two GCSE
                    // rows from one school with the same dates become one model holding both
                    // subjects, while a differing end date starts a new model.
                    var educ = EducationList.FirstOrDefault(x => x.QualificationTypeId == educationItem.QualificationTypeId
                                                                 && x.StartDate == educationItem.StartDate
                                                                 && x.EndDate == educationItem.EndDate && x.InstitutionName == educationItem.InstitutionName);
                    if (educ != null)
                    {
                        educ.Subjects.Add(GetSubject(educationItem));
                        continue;
                    }
                }
  
                // Other types, and A-level or GCSE rows with no match, start a model whose GradeId
                // comes from this first row.
                var education = new EducationModel
                {
                    QualificationTypeId = educationItem.QualificationTypeId, 
                    InstitutionName = educationItem.InstitutionName,
                    StartDate = educationItem.StartDate,
                    EndDate = educationItem.EndDate,
                    Subjects = new List<Subject> { GetSubject(educationItem) },
                    GradeId = educationItem.GradeId
                };

                EducationList.Add(education);
            }

            // Newest end date first; entries without an end date sort after all dated ones, since
            // null compares lowest.
            EducationList = EducationList.OrderByDescending(we => we.EndDate).ToList();
        }

        Subject GetSubject(EducationDto education)
        {
            // Copies the per-row details into a Subject; GradeId becomes the subject's GradeType,
            // whose setter also syncs SelectedGradeType, and QualificationTypeId is set before
            // GradeType so the grade index is looked up in the list for that qualification.
            return new Subject
            {
                Id = education.Id,
                SubjectName = education.SubjectName,
                QualificationTypeId = education.QualificationTypeId,
                GradeDescription = education.GradeDescription,
                GradeType = education.GradeId
            };
        }

        public PersonalDetails GetPersonalDetails()
        {
            return new PersonalDetails
            {
                NationalityId = NationalityId,
                EligibleToWorkInUk = EligibleToWorkInUk,
                PhoneNumber = PhoneNumber,
                Postcode = Postcode,
                Town = Town,
                Country = Country
            };
        }

        public ContactPreference GetContactPreference()
        {
            // The profile's plain booleans fill the request's nullable flags, so every field is
            // sent with a value.
            return new ContactPreference
            {
                OptIntoCVSearch = OptIntoCvSearch,
                OptIntoJobAlerts = OptIntoJobAlerts,
                OptIntoBrarerelContact = OptIntoBrarerelContact,
                OptIntoBrarerelMarketing = OptIntoBrarerelMarketing,
                OptIntoThirdPartyMarketing = OptIntoThirdPartyMarketing
            };
        }
    }
}
