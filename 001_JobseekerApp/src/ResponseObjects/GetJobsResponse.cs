/*
 * Carries the result of a jobs query as settable lists of jobs and recruiter profiles, plus a
 * count of new recommendations.
 */
using System.Collections.Generic;
using JobseekerApp.Dtos;

namespace JobseekerApp.ResponseObjects
{
    public class GetJobsResponse
    {
        public GetJobsResponse() { }

        public List<RecruiterProfile> RecruiterProfiles { get; set; }
		/// <summary>
		/// A list of jobs kept separate from Jobs.
		/// </summary>
		public List<Job> DeepLink { get; set; }
        public List<Job> Jobs { get; set; }
        public int NewRecommendationsCount { get; set; }
    }
}
