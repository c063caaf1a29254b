/*
 * Sign-in request body: credentials, a device token, and a list of job feedback entries.
 */
using JobseekerApp.Dtos;
using System.Collections.Generic;

namespace JobseekerApp.RequestObjects
{
    public class SignInRequest
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public string DeviceToken { get; set; }

        public List<JobFeedback> JobFeedback { get; set; }
    }
}
