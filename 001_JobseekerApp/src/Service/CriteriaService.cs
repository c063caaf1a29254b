/*
 * Fetches and uploads the job-search criteria through the API client, and keeps the latest copy in
 * Akavache's secure blob cache. GetCriteria and UploadCriteria each call a private remote method,
 * which returns null when the client is offline. They then pass the result to SaveCacheCriteria,
 * which writes it under the criteria key and raises CriteriaUpdated. LoadCriteria reads the same
 * key back. Each async method reports exceptions to AsyncErrorHandler before rethrowing them.
 */
using System;
using JobseekerApp.ResponseObjects;
using System.Threading.Tasks;
using JobseekerApp.Dtos;
using Xamarin.Forms.Internals;
using Akavache;
using JobseekerApp.Utils;
using JobseekerApp.ServiceInterfaces;
using Fusillade;
using System.Net.Http;
using System.Reactive.Linq;

namespace JobseekerApp.Service
{
    public class CriteriaService : ICriteriaService, IApiClientService
    {

        public delegate void CriteriaUpdateHandler(Criteria criteria);

        /// <summary>
        /// Raised after every successful cache write, with the criteria just stored, so subscribers
        /// see both downloaded and uploaded values.
        /// </summary>
        public event CriteriaUpdateHandler CriteriaUpdated;
        
        public CriteriaService()
        {
        }

        public async Task GetCriteria(Priority priority)
        {
            try
            {
                CriteriaResponse criteria = await GetCriteriaRemoteAsync(priority);

                // A null response (offline) or a response without criteria skips the cache write,
                // so the previously cached criteria and subscribers stay untouched.
                if (criteria != null && criteria.Criteria != null)
                {
                    await SaveCacheCriteria(criteria.Criteria);
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }
        }

        private async Task<CriteriaResponse> GetCriteriaRemoteAsync(Priority priority)
        {
            try
            {
                if (!App.Client.IsConnected)
                {
                    return null;
                }

                CriteriaResponse results = null;

                Task<CriteriaResponse> criteriaTask = null;

                // Chooses the Fusillade priority queue for the request. Any value other than
                // Speculative or Background, including UserInitiated, goes to the user-initiated
                // queue.
                switch(priority)
                {
                    case Priority.Speculative:
                        // The request starts when the task is created here. The lambda passed to
                        // Execute only awaits this already-running task.
                        criteriaTask = ApiService.Get.Speculative.GetCriteria();
                        break;
                    case Priority.Background:
                        criteriaTask = ApiService.Get.Background.GetCriteria();
                        break;
                    case Priority.UserInitiated:
                    default:
                        criteriaTask = ApiService.Get.UserInitiated.GetCriteria();
                        break; 
                }

                results = await ApiService.Execute<CriteriaResponse>(
                    async () =>
                    {
                        return await criteriaTask;
                    });

                return results;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }
        }

        public async Task UploadCriteria(Criteria criteria)
        {
            try
            {
               CriteriaResponse uploaded = await UploadCriteriaRemoteAsync(criteria);

                //Save local cache after upload
                Criteria uploadedCriteria = uploaded?.Criteria ?? criteria;
                // When the client is offline or the server returns no criteria, the caller's own
                // criteria are cached instead, so local edits persist and listeners are notified
                // either way.
                await SaveCacheCriteria(uploadedCriteria);

            }
            catch(Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }
        }

        private async Task<CriteriaResponse> UploadCriteriaRemoteAsync(Criteria criteria)
        {
            try
            {
                if (!App.Client.IsConnected)
                {
                    return null;
                }

                var result = await ApiService.Execute<CriteriaResponse>(
                    async () =>
                    {
                        // Uploads always go through the user-initiated queue, whereas GetCriteria
                        // lets the caller pick the priority.
                        return await ApiService.Get.UserInitiated.UploadCriteria(criteria);
                      
                    });

                return result;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }
        }

        public async Task SaveCacheCriteria(Criteria criteria)
        {
            try
            { 
                // Awaiting the observable returned by InsertObject waits for the write to finish
                // before subscribers are notified. The key matches the one LoadCriteria reads.
                await BlobCache.Secure.InsertObject(ApiService.Keys.criteria.ToString(), criteria);

                if (CriteriaUpdated != null)
                {
                    CriteriaUpdated(criteria);
                }
            }
            catch(Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }

        }

        public async Task<Criteria> LoadCriteria()
        {
            try
            {
                // Catch turns any read error, such as a key that was never written, into null.
                // Callers therefore get null rather than an exception when nothing is cached.
                var criteria = await BlobCache.Secure.GetObject<Criteria>(ApiService.Keys.criteria.ToString())
                    .Catch(Observable.Return<Criteria>(null));
                return criteria;
            }
            catch(Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw ex;
            }

        }
    }
}
