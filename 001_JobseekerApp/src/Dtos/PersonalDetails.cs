/*
 * Carries the contact, location, nationality and UK work-eligibility fields that
 * Profile.GetPersonalDetails copies out of a profile.
 */
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class PersonalDetails
    {
        public string PhoneNumber { get; set; }

        public string Postcode { get; set; }

        public int NationalityId { get; set; }

        public bool? EligibleToWorkInUk { get; set; }

        public string Town { get; set; }

        public string Country { get; set; }
    }
}
