/*
 * Declares the app's service contracts: a holder of three IConfigApi clients, event and error
 * reporting, push settings, event tracking, and the HTTP API itself. IConfigApi is a Refit
 * interface, so each method maps to one HTTP verb and path, and a placeholder in braces in a path
 * is filled from the parameter of the same name. Among the other contracts, the timed-event pair
 * is the one call order the signatures show: StopTimedEvent takes the handle that StartTimedEvent
 * returned.
 */
using System.Threading.Tasks;
using JobseekerApp.ApiClients;
using JobseekerApp.ResponseObjects;
using Refit;

namespace JobseekerApp.ServiceInterfaces
{
	/// <summary>
	/// Three clients of the same API, named after the Fusillade priority levels that
	/// IJobsService.GetJobs and ICriteriaService.GetCriteria also take as an argument.
	/// </summary>
	public interface IApiService {

	    IConfigApi Speculative { get;  }
		IConfigApi UserInitiated { get; }
	    IConfigApi Background { get; }
    }

	public interface IInsightsService
	{
	    void SendEvent(string eventName, System.Collections.Generic.Dictionary<string, string> parameters);
	    void SendIdentity(string uniqueUserIdentifier, System.Collections.Generic.Dictionary<string, string> traits);
	    /// <summary>
	    /// Returns an opaque handle; keep it and pass it to StopTimedEvent to end that timing.
	    /// </summary>
	    object StartTimedEvent(string eventName);
	    void StopTimedEvent(object timeHandle);
	    /// <summary>
	    /// The parameter defaults to false, so calling DisableInsight() with no argument passes
	    /// false, not true.
	    /// </summary>
	    void DisableInsight(bool disable = false);
	    /// <summary>
	    /// extraData may be left out; isError defaults to true, so pass false to report something
	    /// that is not an error.
	    /// </summary>
	    void Report(System.Exception exception, System.Collections.IDictionary extraData = null, bool isError = true);
	    bool IsInitialized { get; }
	    void LogDebug(string message, string tag = "jobboard.example");
	    void LogError(string message, string tag = "jobboard.example");
	}

    /// <summary>
    /// TogglePush has no parameter, so the resulting state is decided inside the implementation;
    /// AreNotificationsEnabled is the shown way to read it.
    /// </summary>
    public interface IETPushService
    {
        string ETDeviceId { get; }
        string SDKState { get; }
        bool AreNotificationsEnabled{ get; }
        void SetSubscriberKey(string userId);
        void SetAttribute(string key, string attribute);
        void TogglePush();
    }

    public interface IAppsFlyerService
    {
        void TrackEvent(string eventType, System.Collections.Generic.Dictionary<string, object> eventData);
        void TrackLogin();
        void SetCandidateEmail(string email);
    }

    /// <summary>
    /// This Refit attribute adds the Accept header to every request of the interface.
    /// </summary>
    [Headers("Accept: application/json")]
	public interface IConfigApi
	{
        [Post("/api/jobseeker/v3/signedingetjobs")]
        Task<GetJobsResponse> SignedInGetJobs(RequestObjects.SignedInGetJobsRequest signedInJobsRequest);

        [Post("/api/jobseeker/v3/signedoutgetjobs")]
        Task<GetJobsResponse> SignedOutGetJobs(RequestObjects.SignedOutGetJobsRequest signedOutJobsRequest);

        /// <summary>
        /// ShortlistJob, DiscardJob and SendCachedJobFeedback all post a JobFeedback list to this
        /// same path; only the declared response type differs.
        /// </summary>
        [Post("/api/jobseeker/v3/feedback")]
        Task<JobFeedbackResponse> ShortlistJob(System.Collections.Generic.List<Dtos.JobFeedback> request);

        [Post("/api/jobseeker/v3/feedback")]
        Task<JobFeedbackResponse> DiscardJob(System.Collections.Generic.List<Dtos.JobFeedback> request);

        [Post("/api/jobseeker/v3/feedback")]
        Task<PostResponse> SendCachedJobFeedback(System.Collections.Generic.List<Dtos.JobFeedback> request);

        /// <summary>
        /// Both id and source fill the path and query placeholders by parameter name.
        /// </summary>
        [Get("/api/jobseeker/v3/job/{id}?source={source}")]
        Task<Dtos.Job> GetJob(int id, string source);

	    [Post("/api/jobseeker/v3/token")]
		Task<SignInResponse> SignIn(RequestObjects.SignInRequest signInRequest);

        /// <summary>
        /// The device id travels in the query string, and the same path called with DELETE
        /// unregisters it.
        /// </summary>
        [Post("/api/jobseeker/v3/devicetoken?devicetoken={deviceId}")]
        Task<ApiPostResponse> RegisterDeviceToken(string deviceId);

        [Delete("/api/jobseeker/v3/devicetoken?devicetoken={deviceId}")]
        Task<UnregisterDeviceTokenResponse> UnregisterDeviceToken(string deviceId);

        [Post("/api/jobseeker/v3/logerror")]
        Task<bool> LogErrors(System.Collections.Generic.List<Model.ErrorDetails> errors); 

		[Post("/api/jobseeker/v3/register")]
		Task<SignInResponse> Register(RequestObjects.RegisterRequest registerRequest);

		[Post("/api/jobseeker/v3/criteria")]
		Task<CriteriaResponse> UploadCriteria(Dtos.Criteria criteria);

		[Get("/api/jobseeker/v3/profile")]
		Task<ProfileResponse> GetProfile();

		[Post("/api/jobseeker/v3/profile")]
		Task<ProfileResponse> UploadProfile(Dtos.Profile profile);

		[Post("/api/jobseeker/v3/logactiveuser")]
        Task<PostResponse> LogActiveUser();

		[Post("/api/jobseeker/v3/education")]
		Task<ProfileResponse> SaveEducation(System.Collections.Generic.List<Dtos.EducationDto> education);

		[Post("/api/jobseeker/v3/experience")]
		Task<ProfileResponse> SaveExperience(System.Collections.Generic.List<Dtos.Experience> experience);

		[Post("/api/jobseeker/v3/skills")]
		Task<ProfileResponse> SaveSkills(System.Collections.Generic.List<Dtos.Skill> skills);

		[Post("/api/jobseeker/v3/personaldetails")]
		Task<ProfileResponse> SavePersonalDetails(Dtos.PersonalDetails details);

		[Post("/api/jobseeker/v3/contactpreference")]
		Task<ProfileResponse> SaveContactPreference(Dtos.ContactPreference preference);

		[Post("/api/jobseeker/v3/coverletter")]
		Task<ProfileResponse> SaveCoverLetter(string coverLetter);

		[Post("/api/jobseeker/v3/personalstatement")]
		Task<ProfileResponse> SavePersonalStatement(string personalStatement);

		[Post("/api/jobseeker/v3/notification")]
        Task<PostResponse> SavePersonalNotificationJobAlert(Dtos.ApiNotificationDto jobAlertFrequency);

		[Post("/api/jobseeker/v3/apply")]
		Task<ApplyResponse> Apply(RequestObjects.ApplyRequest profile);

		[Post("/api/jobseeker/v3/uploadphoto")]
		Task<UploadPhotoResponse> UploadPhoto(RequestObjects.UploadPhotoRequest request);

		[Get("/api/jobseeker/v3/criteria")]
		Task<CriteriaResponse> GetCriteria();

		/// <summary>
		/// This call uses GET, so the email address is carried in the query string.
		/// </summary>
		[Get("/api/jobseeker/v3/forgottenpassword?email={email}")]
        Task<bool> ForgottenPassword(string email);

		/// <summary>
		/// The validation, location and email-job paths sit outside the /api/jobseeker/v3 prefix
		/// that most methods here use.
		/// </summary>
		[Get("/api/validation/isusernameavailable?username={username}")]
		Task<RegistrationValidationResponse> CheckIfUsernameExists(string username);

		[Get("/api/location/getlocationsautocomplete?term={term}&resultscount={resultscount}")]
		Task<string[]> GetLocationSuggestions(string term, int resultscount);

		[Post("/api/job/emailjob")]
		Task<bool> EmailJob(RequestObjects.EmailJobRequest request);


		[Get("/api/location/getpostcodeautocomplete?term={term}&resultscount={resultscount}")]
		Task<string[]> GetPostcodeSuggestions(string term, int resultscount);

	    [Post("/api/jobseeker/v3/appfeedback")]
	    Task<bool> SendUserFeedback(Model.AppFeedback feedback);
	}
}
