/*
 * Holds a jobseeker's profile and tracks which parts of it have changed. Most setters store their
 * value and raise a dirty flag for one section: personal details, experience, education, skills,
 * CV-search opt-in or contact preferences. IsDirty combines several of these flags into one test,
 * and ClearDirtyFlag resets some of them. Name, LookingFor and the plain auto-properties carry
 * data without raising any flag.
 */
using Newtonsoft.Json;
using System;
using JobseekerApp.Dtos;

namespace JobseekerApp.Model
{
    public class V2Profile
    {
        public V2Profile()
        {
        }

        /// <summary>
        /// Newtonsoft writes these four flags in the relative order 1 to 4 when the object is
        /// serialised.
        /// </summary>
        [JsonProperty(Order = 1)]
        public bool SkillsIsDirty { get; set; }

        [JsonProperty(Order = 2)]
        public bool EducationIsDirty { get; set; }

        [JsonProperty(Order = 3)]
        public bool ExperienceIsDirty { get; set; }

        [JsonProperty(Order = 4)]
        public bool PersonalDetailsIsDirty { get; set; }

        /// <summary>
        /// Raised only by the OptIntoCvSearch setter. ClearDirtyFlag does not reset it, so once
        /// raised it keeps IsDirty true.
        /// </summary>
        public bool OptIntoCvSearchIsDirty { get; set; }
        public int NationalityId { get; set; }
        public int UserId { get; set; }
        public bool IsEmpty { get; set; }
        public byte[] CVPreviewImage { get; set; }
        public string CvName { get; set; }

        private string _email;
        private string _phoneNumber;
        private string _coverLetter;
        private string _personalStatement;
        private bool? _eligibleToWorkInUk;
        private bool _optIntoCvSearch;
        /// <summary>
        /// These four backing fields are public. Assigning one directly changes the value that the
        /// matching property returns, but ContactPreferenceIsDirty is not raised.
        /// </summary>
        public bool _optIntoJobAlerts;
        public bool _optIntoBrarerelContact;
        public bool _optIntoBrarerelMarketing;
        public bool _optIntoThirdPartyMarketing;
        private string _postcode;
        private string _country;
        private string _town;
        private Experience[] _workExperience;
        private EducationDto[] _education;
        private Skill[] _userSkills;
        private Criteria _lookingFor;

        /// <summary>
        /// Every setter in this class raises its flag on any assignment, even when the new value
        /// equals the old one.
        /// </summary>
        public bool OptIntoCvSearch
        {
            get
            {
                return _optIntoCvSearch;
            }
            set
            {
                _optIntoCvSearch = value;
                OptIntoCvSearchIsDirty = true;
            }
        }

        public bool OptIntoJobAlerts
        {
            get
            {
                return _optIntoJobAlerts;
            }
            set
            {
                _optIntoJobAlerts = value;
                // All four contact-preference setters share this one flag, so the flag cannot tell
                // which preference changed.
                ContactPreferenceIsDirty = true;
            }
        }

        public bool OptIntoBrarerelContact
        {
            get
            {
                return _optIntoBrarerelContact;
            }
            set
            {
                _optIntoBrarerelContact = value;
                ContactPreferenceIsDirty = true;
            }
        }

        public bool OptIntoBrarerelMarketing
        {
            get
            {
                return _optIntoBrarerelMarketing;
            }
            set
            {
                _optIntoBrarerelMarketing = value;
                ContactPreferenceIsDirty = true;
            }
        }

        public bool OptIntoThirdPartyMarketing
        {
            get
            {
                return _optIntoThirdPartyMarketing;
            }
            set
            {
                _optIntoThirdPartyMarketing = value;
                ContactPreferenceIsDirty = true;
            }
        }

        /// <summary>
        /// This flag is left out of IsDirty, and ClearDirtyFlag never resets it, so it can only be
        /// cleared by assigning it directly.
        /// </summary>
        public bool ContactPreferenceIsDirty { get; set; }

        /// <summary>
        /// Email, PhoneNumber, CoverLetter, PersonalStatement, Postcode, Country, Town and
        /// EligibleToWorkInUk all raise the same PersonalDetailsIsDirty flag.
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public string CoverLetter
        {
            get
            {
                return _coverLetter;
            }
            set
            {
                _coverLetter = value;
                PersonalDetailsIsDirty = true;
            }
        }

        public string PersonalStatement
        {
            get
            {
                return _personalStatement;
            }
            set
            {
                _personalStatement = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public string Postcode
        {
            get
            {
                return _postcode;
            }
            set
            {
                _postcode = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public string Country
        {
            get
            {
                return _country;
            }
            set
            {
                _country = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public string Town
        {
            get
            {
                return _town;
            }
            set
            {
                _town = value;
                PersonalDetailsIsDirty = true;
            }
        }
        public bool? EligibleToWorkInUk
        {
            get
            {
                return _eligibleToWorkInUk;
            }
            set
            {
                _eligibleToWorkInUk = value;
                PersonalDetailsIsDirty = true;
            }
        }

        /// <summary>
        /// Replacing the whole array raises ExperienceIsDirty. Changing an element inside the
        /// existing array does not go through this setter, so no flag is raised.
        /// </summary>
        public Experience[] WorkExperience
        {
            get
            {
                return _workExperience;
            }
            set
            {
                _workExperience = value;
                ExperienceIsDirty = true;
            }
        }

        public EducationDto[] Education
        {
            get
            {
                return _education;
            }
            set
            {
                _education = value;
                EducationIsDirty = true;
            }
        }
        public Skill[] UserSkills
        {
            get
            {
                return _userSkills;
            }
            set
            {
                _userSkills = value;
                SkillsIsDirty = true;
            }
        }
        public DateTime? LastEdited { get; set; }
        public DateTime? CvUploadedOn { get; set; }
        public string Title { get; set; }
        public string Forename { get; set; }
        public string Surname { get; set; }
        public Skill[] SkillSuggestions { get; set; }
        public bool PhotoLastUpdated { get; set; }
        /// <summary>
        /// Unlike the neighbouring array properties, this setter raises no dirty flag, so changing
        /// LookingFor alone leaves IsDirty false.
        /// </summary>
        public Criteria LookingFor
        {
            get
            {
                return _lookingFor;
            }
            set
            {
                _lookingFor = value;
            }
        }

        /// <summary>
        /// The two parts are always joined with a space, even when one is missing. For example,
        /// Forename "Ann" with Surname null gives "Ann ", and both null gives a single space.
        /// </summary>
        public string Name
        {
            get
            {
                return $"{Forename} {Surname}";
            }
        }
        public string ProfileImage { get; set; }

        /// <summary>
        /// Resets only the education, experience, personal-details and skills flags.
        /// OptIntoCvSearchIsDirty and ContactPreferenceIsDirty keep their current values.
        /// </summary>
        public void ClearDirtyFlag()
        {
            EducationIsDirty = false;
            ExperienceIsDirty = false;
            PersonalDetailsIsDirty = false;
            SkillsIsDirty = false;
        }

        /// <summary>
        /// True when any of five flags is set. For example, after only OptIntoJobAlerts is
        /// assigned, this stays false, because ContactPreferenceIsDirty is not one of the five.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return ExperienceIsDirty || EducationIsDirty || PersonalDetailsIsDirty || SkillsIsDirty || OptIntoCvSearchIsDirty;
            }
        }
    }
}
