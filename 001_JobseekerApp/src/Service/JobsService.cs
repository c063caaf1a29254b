/*
 * Keeps a cached job list and a queue of shortlist/discard feedback in Akavache's local-machine
 * cache, and syncs both with the remote API. GetJobs first sends queued feedback, then reads the
 * cached list so its job ids can go out with the request, and replaces the cache with whatever the
 * server returns. Shortlisting, discarding and applying rewrite a job's source in the cached list
 * through ChangeJobSourceInCache, which stores the whole list again and raises JobsListUpdated.
 * Feedback is appended to a cached queue and posted after a five-second quiet period, and a
 * successful post clears that queue.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fusillade;
using System.Reactive;
using JobseekerApp.RequestObjects;
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using System.Reactive.Linq;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.ServiceInterfaces;
using System.Threading;
using JobseekerApp.Utils;
using JobseekerApp.Helpers;
namespace JobseekerApp.Service
{
    public class JobsService : IJobsService, IApiClientService
    {
        /// <summary>
        /// Static, so it is shared by every instance; it wraps the cache writes in
        /// InsertJobsIntoCache and InsertJobFeedbackIntoCache.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// One slot, static: serialises the read-append-write of the feedback queue across all
        /// instances.
        /// </summary>
        private static readonly SemaphoreSlim _feedbackSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// showLoading is true only when GetJobs ran with UserInitiated priority;
        /// ChangeJobSourceInCache raises the event with false.
        /// </summary>
        public delegate void JobsListUpdateHandler(List<Job> js, bool showLoading = false);

        public event JobsListUpdateHandler JobsListUpdated;

        

        /// <summary>
        /// Each new feedback cancels the previous token, so a burst of quick shortlist/discard
        /// actions ends in one send, five seconds after the last action.
        /// </summary>
        private CancellationTokenSource _discardedOrShortlistedToken;

        /// <summary>
        /// Milliseconds.
        /// </summary>
        private const int _queueDelayToSendJobFeedback = 5000;

        

        public async Task GetJobs(Priority priority, GetJobsRequest request)
        {

            // Queued feedback goes out before the fetch, and only when connected and signed in.
            if (App.Client.IsConnected && App.Client.IsSignedIn)
                await SendCachedJobFeedback();

            // A null cache result becomes an empty list so GetJobsRemoteAsync can filter it.
            var jobsInCache = await LoadJobs() ?? new List<Job>();

            var jobs = await GetJobsRemoteAsync(priority, request, jobsInCache);
            // A null result (offline or failed call) leaves the cache as it is; otherwise the
            // cached list is replaced entirely.
            if (jobs != null)
                InsertJobsIntoCache(jobs, priority == Priority.UserInitiated);
            
        }

        /// <summary>
        /// Looks in the cache first, then asks the server by id; returns null when the job is not
        /// cached and the client is offline.
        /// </summary>
        public async Task<Job> GetJob(int jobId)
        {
            var jobs =  await LoadJobs();
            Job job = jobs?.FirstOrDefault(j => j.JobId == jobId);
            if (job != null)
                return job;

            Job serverJob = null;
            if (App.Client.IsConnected)
            {
                serverJob = await ApiService.Execute(async () =>
                {
                    return await ApiService.Get.UserInitiated.GetJob(jobId, JobSource.JobStack.ToString());
                });
            }

            return serverJob;

        }

        /// <summary>
        /// Marks the job Shortlist in the cache, then queues positive feedback (Response true)
        /// stamped with local time.
        /// </summary>
        public async Task ShortlistJob(Job job)
        {
            await ChangeJobSourceInCache(job, JobSource.Shortlist);

            var jobFeedback = new JobFeedback
            {
                JobId = job.JobId,
                Response = true,
                ResponseDate = DateTime.Now
            };
            await AddCachedJobToTheSendQueue(jobFeedback);
        }

        /// <summary>
        /// Same as ShortlistJob but with source Discardlist and Response false.
        /// </summary>
        public async Task DiscardJob(Job job)
        {
            await ChangeJobSourceInCache(job, JobSource.Discardlist);

            var jobFeedback = new JobFeedback
            {
                JobId = job.JobId,
                Response = false,
                ResponseDate = DateTime.Now
            };
            await AddCachedJobToTheSendQueue(jobFeedback);
        }

        public async Task AddCachedJobToTheSendQueue(JobFeedback feedback)
        {
            // The feedback is persisted whatever the connection state, so offline actions stay
            // queued until a later SendCachedJobFeedback, for example from GetJobs.
            var cachedJobs = await InsertJobFeedbackIntoCache(feedback);

            if (App.Client.IsConnected && App.Client.IsSignedIn)
            {
                if (_discardedOrShortlistedToken != null)
                    _discardedOrShortlistedToken.Cancel();

                _discardedOrShortlistedToken = new CancellationTokenSource();

                // ContinueWith also runs when the delay is cancelled, hence the IsCanceled check.
                // Example: shortlist at 0 s, discard at 2 s; the first timer is cancelled and the
                // second fires at 7 s with a list holding both entries.
                var delay = Task.Delay(_queueDelayToSendJobFeedback, _discardedOrShortlistedToken.Token).ContinueWith(async task =>
                {
                    if (task.IsCanceled)
                        return;

                    await SendCachedJobFeedback(cachedJobs);
                });
                // The async continuation makes this a Task<Task>; awaiting it does not wait for
                // the inner send to finish.
                await delay;
            }

        }
        public async Task SendCachedJobFeedback(List<JobFeedback> cachedFeedback = null)
        {
            if (!App.Client.IsConnected || !App.Client.IsSignedIn)
                return;

            // A null or empty argument falls back to the whole persisted queue.
            if (cachedFeedback == null || cachedFeedback?.Count < 1)
            {
                cachedFeedback = await GetCachedJobFeedback();
            }

            if (cachedFeedback?.Count > 0)
            {
                var feedbackResponse = await ApiService.Execute<PostResponse>(async () =>
                {
                    return await ApiService.Get.UserInitiated.SendCachedJobFeedback(cachedFeedback);
                });
                // The queue is cleared only when Status is true and Error is None; any other
                // outcome leaves it for a later retry.
                if (feedbackResponse != null && feedbackResponse.Status && feedbackResponse.Error == PostErrorCode.None)
                {
                    await ApiService.Jobs.ClearFeedbackCache();
                }
            }
        }

        /// <summary>
        /// The job is marked Applied only when a response came back with Error None; offline, the
        /// response is null and the cache is untouched.
        /// </summary>
        public async Task<ApplyResponse> Apply(ApplyRequest request)
        {
            var response = await ApplyRemoteAsync(request);

            if (response != null && response.Error == ApplyErrorCode.None)
                await ChangeJobSourceInCache(request.Job, JobSource.Applied);

            return response;
        }

        public async Task<bool> EmailJob(EmailJobRequest request)
        {
            bool success = false;
            // Returns false when offline.
            if (App.Client.IsConnected)
            {
                success =await ApiService.Execute(async () =>
                {
                    return await ApiService.Get.UserInitiated.EmailJob(request);
                });
            }

            return success;
        }

        private async Task<List<Job>> GetJobsRemoteAsync(Priority priority, GetJobsRequest request, List<Job> jobs)
        {
            List<Job> jobList = null;

            GetJobsResponse response = new GetJobsResponse();
            // Every cached job still in the JobStack is reported. Example: cache {1 JobStack, 2
            // Shortlist, 3 Discardlist} gives RecommendedJobIds [1]; a signed-out request also
            // gets ShortlistJobIds [2] and DiscardedJobIds [3].
            request.RecommendedJobIds = jobs.Where(j => j.JobSource == JobSource.JobStack).Select(j => j.JobId).ToArray();
            if (request.DeepLinkJobIds == null) request.DeepLinkJobIds = new int[0];

            Task<GetJobsResponse> getJobsTask = null;
            // Any request that is not SignedInGetJobsRequest is cast to SignedOutGetJobsRequest,
            // so it must be one of those two types or the cast throws.
            if (request is SignedInGetJobsRequest)
            {
                // The Fusillade priority selects which client issues the call; any other priority
                // falls back to UserInitiated.
                switch (priority)
                {
                    case Priority.Speculative:
                    {
                        getJobsTask = ApiService.Get.Speculative.SignedInGetJobs((SignedInGetJobsRequest)request);
                        break;
                    }
                    case Priority.UserInitiated:
                    {
                        getJobsTask = ApiService.Get.UserInitiated.SignedInGetJobs((SignedInGetJobsRequest)request);
                        break;
                    }
                    case Priority.Background:
                    {
                        getJobsTask = ApiService.Get.Background.SignedInGetJobs((SignedInGetJobsRequest)request);
                        break;
                    }
                    default:
                    {
                        getJobsTask = ApiService.Get.UserInitiated.SignedInGetJobs((SignedInGetJobsRequest)request);
                        break;
                    }
                }
            }
            else
            {
                ((SignedOutGetJobsRequest)request).ShortlistJobIds = jobs.Where(j => j.JobSource == JobSource.Shortlist).Select(j => j.JobId).ToArray();
                ((SignedOutGetJobsRequest)request).DiscardedJobIds = jobs.Where(j => j.JobSource == JobSource.Discardlist).Select(j => j.JobId).ToArray();

                switch (priority)
                {
                    case Priority.Speculative:
                        {
                            getJobsTask = ApiService.Get.Speculative.SignedOutGetJobs((SignedOutGetJobsRequest)request);
                            break;
                        }
                    case Priority.UserInitiated:
                        {
                            getJobsTask = ApiService.Get.UserInitiated.SignedOutGetJobs((SignedOutGetJobsRequest)request);
                            break;
                        }
                    case Priority.Background:
                        {
                            getJobsTask = ApiService.Get.Background.SignedOutGetJobs((SignedOutGetJobsRequest)request);
                            break;
                        }
                    default:
                        {
                            getJobsTask = ApiService.Get.UserInitiated.SignedOutGetJobs((SignedOutGetJobsRequest)request);
                            break;
                        }
                }
            }
            
            // The task is awaited only when connected; otherwise the Jobs of the freshly
            // constructed response is returned.
            if (App.Client.IsConnected)
            {
                response = await ApiService.Execute(async () => {
                    return await getJobsTask;
                });
            }

            jobList = response?.Jobs;
            return jobList;
        }

        private async Task<ApplyResponse> ApplyRemoteAsync(ApplyRequest request)
        {
            ApplyResponse response = null;

            if (App.Client.IsConnected)
            {
                
                    response = await ApiService.Execute(async () =>
                    {
                        return await ApiService.Get.UserInitiated.Apply(request);
                    });
               
            }

            return response;
        }

        /// <summary>
        /// A missing key yields an empty list; other exceptions propagate to the caller.
        /// </summary>
        public async Task<List<Job>> LoadJobs()
        {
            try
            {
                var jobs = await BlobCache.LocalMachine.GetObject<List<Job>>(ApiService.Keys.jobs.ToString());
                return jobs;
            }
            catch (KeyNotFoundException ex)
            {
                return new List<Job>();
            }
        }

        /// <summary>
        /// This will replace the current job list
        /// </summary>
        /// <param name="jobs">the new list of jobs</param>
        public async Task InsertJobsIntoCache(List<Job> jobs, bool showLoading = false)
        {
            try
            {

                // Drops all cached Job objects, stores the new list under the jobs key and
                // flushes, all under the shared lock.
                lock (_lock)
                {
                    BlobCache.LocalMachine.InvalidateAllObjects<Job>();
                    BlobCache.LocalMachine.InsertObject(ApiService.Keys.jobs.ToString(), jobs);
                    BlobCache.LocalMachine.Flush();
                }

                // Reached only if the writes above did not throw; every exception is swallowed, so
                // callers never see a cache failure.
                if (JobsListUpdated != null)
                    JobsListUpdated(jobs, showLoading);
            }
            catch(KeyNotFoundException ex)
            {

            }
            catch (Exception ex)
            {

            }
            
        }

        private async Task ChangeJobSourceInCache(Job job, JobSource newSource)
        {
            List<Job> jobs = await LoadJobs();

            // Matches on both id and current source, so a cached copy whose source differs from
            // the passed job is not treated as found.
            Job jobInCache = jobs.FirstOrDefault(j => j.JobId == job.JobId && j.JobSource == job.JobSource);


            var duplicatedJobs = jobs.Where(j => j.JobId == job.JobId).ToList();

            // Duplicates are only logged; they stay in the list.
            if (duplicatedJobs.Count > 1)
                AnalyticsHelper.LogDebugToInsights(string.Format($"Duplicate job in joblist, jobId={job.JobId}."));

            if (jobInCache == null)
            {
                // Not found in the cache by id and source: fetched through GetJob, given the new
                // source and appended.
                jobInCache = await GetJob(job.JobId);

                if (jobInCache != null)
                {
                    jobInCache.JobSource = newSource;
                    jobInCache.UpdateJobSource(newSource);
                    jobs.Add(jobInCache);
                }
            }
            else
            {
                jobInCache.UpdateJobSource(newSource);
            }
            

            // The whole list is written back and the event raised even when no job was changed.
            await InsertJobsIntoCache(jobs).ConfigureAwait(false);
        }

        public async Task<DateTimeOffset?> GetJobsCreatedAt()
        {
            // Creation time of the cached jobs entry.
            return await BlobCache.LocalMachine.GetCreatedAt(ApiService.Keys.jobs.ToString());
        }

        public async Task<List<JobFeedback>> GetCachedJobFeedback()
        {
            List<JobFeedback> cachedJobs = new List<JobFeedback>();
            try
            {

                // Takes the first value of the cache observable; any exception, including a
                // missing key, leaves the empty list.
                cachedJobs = await BlobCache.LocalMachine.GetObject<List<JobFeedback>>(ApiService.Keys.feedback.ToString()).FirstOrDefaultAsync();

            }
            catch (Exception ex)
            {

            }

            return cachedJobs;
        }

        private async Task<List<JobFeedback>> InsertJobFeedbackIntoCache(JobFeedback feedback)
        {
            // Reading and appending run on a thread-pool thread; the semaphore serialises the read
            // and write, so each insert sees the additions made before it.
            return await Task.Run(async () =>
            {
                await _feedbackSemaphore.WaitAsync();
                try
                {
                var cachedJobs = await GetCachedJobFeedback();

                // Appended to the list read inside the semaphore, so concurrent inserts do not
                // overwrite each other's entries.
                cachedJobs.Add(feedback);

                try
                {
                    lock (_lock)
                    {
                        BlobCache.LocalMachine.InsertObject(ApiService.Keys.feedback.ToString(), cachedJobs);
                    }
                }
                catch (Exception ex)
                {

                }

                // Returns the full queue, including the new item, even if the write above failed;
                // AddCachedJobToTheSendQueue sends this list.
                return cachedJobs;
                }
                finally
                {
                    // Released in finally so an exception cannot keep the single slot held.
                    _feedbackSemaphore.Release();
                }
            });
        }

        public async Task ClearFeedbackCache()
        {
            try
            {
                // Removes the feedback queue key; errors are swallowed.
                await BlobCache.LocalMachine.InvalidateObject<JobFeedback>(ApiService.Keys.feedback.ToString());
            }
            catch (Exception ex)
            {


            }
        }

    }
}
