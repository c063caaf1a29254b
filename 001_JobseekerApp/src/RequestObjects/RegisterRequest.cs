/*
 * Defines request bodies for registering and for fetching jobs while signed out or signed in.
 * RegisterRequest holds account fields plus CreatedBy, a platform tag worked out from Device.OS on
 * each read. SignedOutGetJobsRequest adds criteria, shortlist and discard ids, and a string
 * parameter dictionary. SignedInGetJobsRequest adds nothing.
 */
using JobseekerApp.Dtos;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JobseekerApp.RequestObjects
{
    public class RegisterRequest
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string DeviceToken { get; set; }

        public List<JobFeedback> JobFeedback { get; set; }

        public string CreatedBy
        {
            get
            {
                // Android and iOS each get their own tag. Every other platform, not only iPad,
                // falls through to the last value.
                if (Device.OS == TargetPlatform.Android) return "T2CandidateMobApp";
                if (Device.OS == TargetPlatform.iOS) return "T2CandidateMobAppIos";
                return "T2CandidateMobAppIPad";
            }
        }

        public bool OptInToJobAlerts { get; set; }

        public Criteria Criteria { get; set; }
    }

    public class SignedOutGetJobsRequest : GetJobsRequest
    {
        public SignedOutGetJobsRequest()
        {
            // The dictionary is created empty so callers can add entries straight away without a
            // null check.
            Parameters = new Dictionary<string, string>();
        }

        public Criteria Criteria { get; set; }

        public int[] ShortlistJobIds { get; set; }

        public int[] DiscardedJobIds { get; set; }

        public Dictionary<string, string> Parameters { get; set; }
    }

    /// <summary>
    /// A signed-in user's criteria and job lists are kept by the server, so nothing beyond the
    /// base ids is sent.
    /// </summary>
    public class SignedInGetJobsRequest : GetJobsRequest
    {
    }
}
