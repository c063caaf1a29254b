/*
 * Fetches, shortlists, discards, applies to and loads single jobs through ApiService.Jobs, and can
 * poll for job listings on a timer. For listings it builds a signed-in or signed-out request, and
 * it shows the loading alert only for user-initiated fetches. Each call reports exceptions to
 * AsyncErrorHandler and then rethrows, so callers still see the failure. GetScheduledJobs starts
 * the reactive timer held in _jobsTimer, replacing any timer already running, and
 * DisposeScheduledJobs stops it.
 */
using Fusillade;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.RequestObjects;
using JobseekerApp.Service;
using JobseekerApp.Utils;
using JobseekerApp.ResponseObjects;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace JobseekerApp.ApiClients
{
    public class ApiJobs
    {
        readonly ApiClient _apiClient;
        /// <summary>
        /// Subscription handle of the polling timer; null means no polling is active, and timer
        /// ticks check it before fetching.
        /// </summary>
        IDisposable _jobsTimer;

        public ApiJobs(ApiClient apiClient)
        {
            _apiClient = apiClient;
        }
        public List<Job> Jobs { get; private set; }

        internal void SetJobs(List<Job> jobs)
        {
            Jobs = jobs;
        }

        /// <summary>
        /// Only Priority.UserInitiated shows the loading alert; any other priority fetches without
        /// it.
        /// </summary>
        public async Task GetJobs(Priority priority = Priority.UserInitiated)
        {
            GetJobsRequest request;

            try
            {
                if (_apiClient.IsSignedIn)
                {
                    request = new SignedInGetJobsRequest();
                }
                else
                {
                    // Signed-out requests carry the search criteria from ApiCriteria, while
                    // signed-in requests are sent without any criteria set here.
                    request = new SignedOutGetJobsRequest();
                    ((SignedOutGetJobsRequest)request).Criteria = _apiClient.ApiCriteria.Criteria;
                }

                if (priority == Priority.UserInitiated)
                {
                    await AlertsHelper.ShowLoading();
                }
                await ApiService.Jobs.GetJobs(priority, request);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // Rethrowing keeps the original stack trace after the error has been reported, so
                // the caller can still react to the failure.
                throw;
            }
        }

        public async Task Shortlist(Job job)
        {
            try
            {
                await ApiService.Jobs.ShortlistJob(job);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task Discard(Job job)
        {
            try
            {
                await ApiService.Jobs.DiscardJob(job);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task<ApplyResponse> Apply(ApplyRequest request)
        {
            try
            {
                return await ApiService.Jobs.Apply(request);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task<Job> GetJob(int jobId)
        {
            try
            {
                return await ApiService.Jobs.GetJob(jobId);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }



        public void GetScheduledJobs()
        {
            // Disposing the previous subscription first keeps a single timer active; otherwise the
            // old one would keep firing alongside the new one.
            if (_jobsTimer != null)
            {
                DisposeScheduledJobs();
            }
            _jobsTimer = GetJobsTimer();
        }
        IDisposable GetJobsTimer()
        {
            // The first tick comes after one second and then every JobScheduleDuration; for
            // example, a five-minute duration gives ticks at 1 s (index 0), 5 min 1 s (index 1),
            // and so on.
            return Observable
                    .Timer(TimeSpan.FromSeconds(1), ApiServiceData.JobScheduleDuration)
                    .Subscribe(async index =>
                    {
                        // A tick still in flight after DisposeScheduledJobs sees a null timer and
                        // skips the fetch; listings refresh only once the jobs cache entry is older
                        // than the schedule duration (IsCacheValidForKey is true when a fetch is due).
                        if (_jobsTimer != null &&
                     await ApiServiceData.IsCacheValidForKey(ApiService.Keys.jobs.ToString(), ApiServiceData.JobScheduleDuration)){
                            try
                            {
                                // Index 0 is the first tick, so the first scheduled fetch shows
                                // the loading alert and later fetches run at background priority.
                                await GetJobs(index == 0 ? Priority.UserInitiated : Priority.Background);
                            }
                            catch (Exception)
                            {
                                // GetJobs has already passed the error to the central handler; the
                                // next tick tries again.
                            }
                        }
                    });
                   
        }

        public void DisposeScheduledJobs()
        {
            // The null-conditional call lets this run when no timer exists, and clearing the field
            // makes any tick still in flight skip its fetch.
            _jobsTimer?.Dispose();
            _jobsTimer = null;
        }
    }
}
