/*
 * Holds the contact and marketing opt-in flags; only CV search is a required boolean, the others
 * may be null.
 */
using Newtonsoft.Json;

namespace JobseekerApp.Dtos
{
    public class ContactPreference
    {
        public bool OptIntoCVSearch { get; set; }

        public bool? OptIntoJobAlerts { get; set; }

        public bool? OptIntoBrarerelContact { get; set; }

        public bool? OptIntoBrarerelMarketing { get; set; }

        public bool? OptIntoThirdPartyMarketing { get; set; }
    }
}
