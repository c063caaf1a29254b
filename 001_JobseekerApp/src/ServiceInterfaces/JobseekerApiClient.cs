/*
 * Three service contracts for jobs, sign-in and criteria, each extending IApiClientService.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using Fusillade;
using JobseekerApp.Dtos;
using JobseekerApp.Model;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.ViewModels;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IJobsService : IApiClientService
    {
        /// <summary>
        /// Returns a bare Task, so fetched jobs are not handed back by this call; LoadJobs is the
        /// shown method that returns a job list.
        /// </summary>
        Task GetJobs(Priority priority, GetJobsRequest request);
        Task<ApplyResponse> Apply(ApplyRequest request);
        Task<List<Job>> LoadJobs();
        Task<Job> GetJob(int jobId);
    }

    public interface IAuthService : IApiClientService
    {
        Task<string> LoadToken();
        /// <summary>
        /// SignIn and Register both return SignInResponse; CheckIfUsernameExists takes an email,
        /// which IConfigApi sends as its username query value.
        /// </summary>
        Task<SignInResponse> SignIn(string email, string password);
        Task<RegistrationValidationResponse> CheckIfUsernameExists(string email);
        Task<SignInResponse> Register(RegisterRequest registerRequest);
        Task<bool> ForgottenPassword(string email);
        Task<ApiPostResponse> RegisterDeviceToken(string deviceId);
        Task<UnregisterDeviceTokenResponse> UnregisterDeviceToken(string deviceId);
    }

    public interface ICriteriaService : IApiClientService
    {
        /// <summary>
        /// Like GetJobs, this takes a Fusillade Priority and returns no data; SaveCacheCriteria is
        /// a separate call from UploadCriteria.
        /// </summary>
        Task GetCriteria(Priority priority);
        Task UploadCriteria(Criteria criteria);

        Task SaveCacheCriteria(Criteria criteria);
    }
}
