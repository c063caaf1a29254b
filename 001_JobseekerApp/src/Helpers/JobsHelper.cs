using System.Collections.Generic;
using System.Linq;
using JobseekerApp.Dtos;
using static JobseekerApp.Model.Enums.Jobs;

namespace JobseekerApp.Helpers
{

    /// <summary>
    /// Splits one job list by JobSource. A null list counts as empty. A given list is kept by
    /// reference, so later changes to it show up in the next call.
    /// </summary>
    public class JobsHelper
    {
        private readonly List<Job> _jobs;

        public JobsHelper(List<Job> jobs)
        {
            if (jobs == null)
                _jobs = new List<Job>();
            else
                _jobs = jobs;
        }

        /// <summary>
        /// Each call builds a new list. A job with any other source appears in none of the three
        /// lists.
        /// </summary>
        public List<Job> GetShortlisted()
        {
            return _jobs.Where(j => j.JobSource == JobSource.Shortlist).ToList();
        }
        public List<Job> GetDiscarded()
        {
            return _jobs.Where(j => j.JobSource == JobSource.Discardlist).ToList();
        }
        public List<Job> GetApplied()
        {
            return _jobs.Where(j => j.JobSource == JobSource.Applied).ToList();
        }
    }

	/// <summary>
	/// Jobs count as equal when their JobId matches, so Distinct or Union with this comparer drop
	/// repeats by id.
	/// </summary>
	class JobComparer : IEqualityComparer<Job>
    {
        public JobComparer()
        {
            
        }
        public bool Equals(Job j1, Job j2)
        {
            //Check whether the compared objects reference the same data.
            if (ReferenceEquals(j1, j2)) return true;

            //Check whether any of the compared objects is null.
            if (j1 is null || j2 is null)
                return false;

            //Check whether the jobs' ids are equal.
            return j1.JobId.Equals(j2.JobId);
        }

        // If Equals() returns true for a pair of objects 
        // then GetHashCode() must return the same value for these objects.

        public int GetHashCode(Job job)
        {
            //Get hash code for the JobId field.
            int hashProductCode = job.JobId.GetHashCode();

            // The hash comes from JobId alone, which matches Equals. A null job throws here.
            return hashProductCode;
        }

    }
}
