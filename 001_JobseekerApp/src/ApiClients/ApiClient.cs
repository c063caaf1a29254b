using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.Service;
using JobseekerApp.ViewModels;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using Xamarin.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Extensions;

namespace JobseekerApp.ApiClients
{
    /// <summary>
    /// Root ApiClient
    /// Contains profile, jobs, criteria clients
    /// Handles all login events
    /// Auto hookup to app's sleep / resume events
    /// App should use caches from this class
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// Stays false until a session is started, so SetScheduledCalls does nothing before then
        /// (for example, on a resume during sign-in).
        /// </summary>
        bool _enableAPICalls = false;        
        RegisterRequest _registerRequest = null;
        ApiProfile _apiProfile = null;
        ApiCriteria _apiCriteria = null;
        ApiJobs _apiJobs = null;
        UserInformation _userInformation = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public ApiClient()
        {
        }

        /// <summary>
        /// Initialise the client
        /// Check to see if user is logged in
        /// Act accordingly
        /// If not logged in, clear down
        /// </summary>
        public async Task Init()
        {
            // Handlers are hooked before CheckIsLogged, so cache and token updates raised while
            // the session loads are already caught.
            SetEvents();

            // Counts every launch. HandleOnResumeEvent adds one too, so a launch followed by two
            // resumes gives 3.
            NewSettings.AppOpenCount++; 

            await CheckIsLogged();
        }

        /// <summary>
        /// Hook api client events
        /// Sleep - handle caching for background sleep
        /// Resume - check to see if user authorised
        /// Profile, Jobs, Criteria updates
        /// </summary>
        private void SetEvents()
        {
            // These handlers stay attached for the life of the client. ResetData takes them off,
            // apart from TokenUpdated.
            App.OnSleepEvent += HandleOnSleepEvent;
            App.OnResumeEvent += HandleOnResumeEvent;

            Service.ApiService.Jobs.JobsListUpdated += HandleJobsListUpdated;
            Service.ApiService.Profile.ProfileUpdated += HandleProfileUpdated;
            Service.ApiService.Criteria.CriteriaUpdated += HandleCriteriaUpdated;
            Service.ApiService.Auth.TokenUpdated += HandleTokenUpdated;
        }

        /// <summary>
        /// Remove events
        /// </summary>
        private void RemoveEvents()
        {
            App.OnSleepEvent -= HandleOnSleepEvent;
            App.OnResumeEvent -= HandleOnResumeEvent;

            Service.ApiService.Jobs.JobsListUpdated -= HandleJobsListUpdated;
            Service.ApiService.Profile.ProfileUpdated -= HandleProfileUpdated;
            Service.ApiService.Criteria.CriteriaUpdated -= HandleCriteriaUpdated;
        }

        /// <summary>
        /// Stop schedules on sleep
        /// </summary>
        private void HandleOnSleepEvent()
        {
            // Profile, criteria and job refreshes stop while the app is in the background.
            // HandleOnResumeEvent restarts them.
            DisposeScheduleCalls();
        }

        /// <summary>
        /// Load schedules on resume
        /// </summary>
        private void HandleOnResumeEvent()
        {
            // Nothing is restarted unless a session has already been started (see
            // _enableAPICalls).
            SetScheduledCalls();

            NewSettings.AppOpenCount++;

            //Log active user
            LogSignedInUserActiveStatus();
        }

        /// <summary>
        /// Log active user
        /// </summary>
        private void LogSignedInUserActiveStatus()
        {
            // Guests have no token, so they are never logged as active users.
            if (IsSignedIn)
            {
                // A null time means the user was never logged, so the call is always made.
                if (NewSettings.LastUserActiveTime != null)
                {
                    //If user active time < 24h, return
                    if (NewSettings.LastUserActiveTime.Value.AddDays(1) > DateTime.Now)
                        return;
                }

                //spin off thread to be able to quickly load other resume events
                Task.Run(async () =>
                {
                    // Runs on a worker thread and is not awaited, so resume and LoadData carry on
                    // at once.
                    var response = await Service.ApiService.Profile.LogActiveUser();

                    // The time is saved only after a successful call, so a failed or null response
                    // is retried on the next resume or session start.
                    if (response != null && response.Error == PostErrorCode.None)
                        NewSettings.LastUserActiveTime = DateTime.Now;
                });
            }
        }

        /// <summary>
        /// Update the job cache with the new jobs list
        /// Updates cache
        /// Calls clientside jobs cache handler if assigned
        /// Used when a new logged in session is started!
        /// </summary>
        /// <param name="jobs">List<Job></param>
        public void HandleJobsListUpdated(List<Job> jobs = null, bool showLoading = false)
        {
            // A null list keeps the current job cache, but listeners are still told to refresh.
            if (jobs != null)
                ApiJobs.SetJobs(jobs);

            //API calls after start will return null
            if (JobCacheUpdated != null)
                JobCacheUpdated(showLoading);
        }

        /// <summary>
        /// Update the profile cache with the provided profile
        /// Updates cache
        /// Calls client side profile cache handler if assigned
        /// </summary>
        /// <param name="profile">Profile</param>
        private void HandleProfileUpdated(Profile profile)
        {
            // Replaces the cached profile before listeners are told, so they read the new value.
            ApiProfile.SetProfile(profile);

            //API calls after start will return null
            if (ProfileCacheUpdated != null)
                ProfileCacheUpdated(false);
        }

        /// <summary>
        /// Update the criteria cache with the provided criteria
        /// Updates cache
        /// Calls clientside criteria cache handler if assigned
        /// </summary>
        /// <param name="criteria">Criteria</param>
        private void HandleCriteriaUpdated(Criteria criteria)
        {
            ApiCriteria.SetCriteria(criteria);

            //API calls after start will return null
            if (CriteriaCacheUpdated != null)
                CriteriaCacheUpdated(false);
        }

        /// <summary>
        /// cv progres
        /// </summary>
        /// <param name="progress"></param>
        public void HandleCVUploadProgress(UploadProgressItem progress)
        {
            if (CVUploadProgress != null)
                CVUploadProgress(progress);
        }

        /// <summary>
        /// cv upload complete
        /// </summary>
        public void HandleCVUploadComplete()
        {
            if (CVUploadComplete != null)
                CVUploadComplete();
        }

        /// <summary>
        /// cv upload error
        /// </summary>
        public void HandleCVUploadFailed(object sender, DisplayAlertMessage message)
        {
            if (CVUploadFailed != null)
                CVUploadFailed(sender, message);
        }

        /// <summary>
        /// photo upload error
        /// </summary>
        public void HandlePhotoUploadFailed(object sender, DisplayAlertMessage message)
        {
            if (PhotoUploadFailed != null)
                PhotoUploadFailed(sender, message);
        }

        /// <summary>
        /// Update the token when it is refreshed
        /// </summary>
        /// <param name="token">string: new token</param>
        private void HandleTokenUpdated(string token)
        {
            // A null token clears the signed-in state, because IsSignedIn needs a non-empty token.
            Token = token;
        }

        /// <summary>
        /// Check token to see if user is logged in.
        /// </summary>
        public async Task CheckIsLogged()
        {
            // All three caches are loaded before branching. A signed-in session needs token,
            // profile and criteria together.
            var token = await Service.ApiService.Auth.LoadToken();
            var criteria = await ApiService.Criteria.LoadCriteria();
            var profile = await ApiService.Profile.LoadProfile();

            // Member path: the cached profile and criteria are restored and the session starts
            // with the saved token.
            if (token != null && profile != null && criteria != null)
            {
                ApiProfile.SetProfile(profile);
                ApiCriteria.SetCriteria(criteria);
                CheckIsLogged_Complete(token);
            }
            else if (token == null && criteria != null)
            {
                // Guest path: with no token but saved criteria, the session starts with an empty
                // profile and IsSignedIn stays false.
                ApiProfile.SetProfile(new Profile());
                ApiCriteria.SetCriteria(criteria);
                CheckIsLogged_Complete();
            }
            else
            {
                // Only reached when the new caches cannot start a session. The older app's storage
                // is then tried before the user is asked to authenticate.
                try
                {
                    //Check migrated version
                    var settings = DependencyService.Get<ILocalStorage>().Get(Model.Enums.Utils.LocalStorage.UserInformation.ToString());
                    // Nothing stored under the older key means there is nothing to migrate, so the
                    // user must authenticate.
                    if (settings != null)
                    {
                        var userInfo = JsonConvert.DeserializeObject<V2UserInformation>(settings);
                        // Only stored versions beginning with "1." or "2." are migrated. A null
                        // AppVersion throws and ends in the catch below, which also boots the
                        // user.
                        if (userInfo != null && (userInfo.AppVersion.StartsWith("2.") || userInfo.AppVersion.StartsWith("1.")))
                        {
                            //V2 checking user info
                            var sqlPlatform = DependencyService.Get<IV2DataBaseService>().SQLPlatform;
                            var dbPath = DependencyService.Get<IV2DataBaseService>().DatabasePath;

                            // Opens the older database with the platform and path given by the
                            // platform service.
                            var databse = new V2DatabaseHelper(sqlPlatform, dbPath);

                            var profileJson = databse.ReadText("profile");
                            if (profileJson != null)
                            {
                                // The stored profile JSON is read twice: once as a Profile, and
                                // once as raw JSON for its nested criteria.
                                var profileDTO = JsonConvert.DeserializeObject<Profile>(profileJson);

                                //Get a Dynamic back to get Criteria as well
                                var value = JObject.Parse(profileJson);
                                // Criteria are kept inside the profile under "LookingFor". If that
                                // key is missing, the value is null, ToString throws, and the
                                // catch boots the user.
                                var cirteriaJson = value["LookingFor"];

                                var criteriaDTO = JsonConvert.DeserializeObject<Criteria>(cirteriaJson.ToString());

                                var jobs = databse.LoadJobs();

                                // The token comes from local storage, not from the older database.
                                token = DependencyService.Get<ILocalStorage>().Get(Model.Enums.Utils.LocalStorage.token.ToString());

                                // A member is migrated only with a token and a non-zero UserId.
                                // The token and profile are written to the new caches before the
                                // session starts, so later loads find them.
                                if (token != null && profileDTO != null && profileDTO.UserId != 0 && criteriaDTO != null)
                                {
                                    //Insert to new DB
                                    await ApiService.Auth.SaveToken(token);
                                    await ApiService.Profile.SaveProfile(profileDTO);
                                    await ApiService.Criteria.SaveCacheCriteria(criteriaDTO);

                                    if (jobs != null)
                                        await ApiService.Jobs.InsertJobsIntoCache(jobs);

                                    //Re-log the user in
                                    CheckIsLogged_Complete(token);
                                }
                                else if (token == null && criteriaDTO != null && profileDTO != null && profileDTO.UserId == 0)
                                {
                                    //Migrate non member
                                    ApiProfile.SetProfile(new Profile());
                                    // A guest (UserId 0, no token) keeps only criteria and jobs.
                                    // No profile is saved, so the next launch takes the guest path
                                    // above.
                                    await ApiService.Criteria.SaveCacheCriteria(criteriaDTO);

                                    if (jobs != null)
                                        await ApiService.Jobs.InsertJobsIntoCache(jobs);

                                    CheckIsLogged_Complete();
                                }
                                else
                                {
                                    //Clear up and boot the user
                                    ApiProfile.SetProfile(new Profile());
                                    // Empty profile and criteria are put in place so views read
                                    // blank data rather than null while authentication is asked
                                    // for.
                                    ApiCriteria.SetCriteria(new Criteria());
                                    CheckIsLogged_Failed();
                                }
                            }
                            else
                            {
                                //Clear up and boot the user
                                ApiProfile.SetProfile(new Profile());
                                ApiCriteria.SetCriteria(new Criteria());
                                CheckIsLogged_Failed();
                            }
                        }
                        else
                        {
                            //Clear up and boot the user
                            ApiProfile.SetProfile(new Profile());
                            ApiCriteria.SetCriteria(new Criteria());
                            CheckIsLogged_Failed();
                        }
                    }
                    else
                    {
                        //Clear up and boot the user
                        ApiProfile.SetProfile(new Profile());
                        ApiCriteria.SetCriteria(new Criteria());
                        CheckIsLogged_Failed();
                    }

                }
                catch (Exception ex)
                {
                    // Any failure during migration is logged under one method tag and treated the
                    // same as having nothing to migrate.
                    var properties = new Dictionary<string, string>();
                    properties.Add("ClassType", GetType().ToString());
                    properties.Add("Method", "MigratingV2_V3_Failed");

                    var details = new ErrorDetails { Exception = ex, Message = ex.Message };
                    AnalyticsHelper.LogError(details, properties);

                    ApiProfile.SetProfile(new Profile());
                    ApiCriteria.SetCriteria(new Criteria());
                    CheckIsLogged_Failed();
                }
            }
        }

        /// <summary>
        /// check if cv upload complete event is registerred
        /// </summary>
        public bool IsCVUploadCompleteEventRegistered()
        {
            // Lets callers avoid adding the same handler twice.
            return !(CVUploadComplete == null);
        }

        /// <summary>
        /// check if cv upload failed event is registerred
        /// </summary>
        public bool IsCVUploadFailedEventRegistered()
        {
            return !(CVUploadFailed == null);
        }

        /// <summary>
        /// User isn't logged in, or token has expired.
        /// </summary>
        private void CheckIsLogged_Failed()
        {
            //Register device token
            if (!string.IsNullOrEmpty(UserInformation.DeviceId))
                ApiService.Auth.RegisterDeviceToken(UserInformation.DeviceId);

            // The device token is registered first, so push still works while signed out.
            if (AuthenticationNeeded != null)
                AuthenticationNeeded();
        }

        /// <summary>
        /// User is logged in.  Load any saved profiles, load viewmodels with this data
        /// </summary>
        private async Task CheckIsLogged_Complete(string token = null)
        {
            // Must be set before LoadData, which calls SetScheduledCalls and would otherwise
            // return early.
            _enableAPICalls = true;

            // Guests pass null here, which leaves Token null.
            HandleTokenUpdated(token);

            // Data is loaded and InitialisationComplete is raised before analytics identity is
            // sent.
            await LoadData();

            // For guests these fields come from the empty Profile, so UserId is 0 and the names
            // are unset.
            await Task.Run(() =>
           {
               AnalyticsHelper.SendIdentityToXamarinInsight(ApiProfile.Profile.UserId, new Dictionary<string, string>
               {
                   {"firstName", ApiProfile.Profile.Forename},
                   {"lastName", ApiProfile.Profile.Surname},
                   {"email", ApiProfile.Profile.Email}
               });
           });
            //Set user id for ga

            if (IsSignedIn)
                AnalyticsHelper.SetUserId();

        }

        /// <summary>
        /// Kill off any scheduled calls and restart them.
        /// </summary>
        private void SetScheduledCalls()
        {
            // Signed-out users only get job refreshes. Profile and criteria are refreshed only for
            // members.
            if (!_enableAPICalls)
                return;

            if (IsSignedIn)
            {
                ApiProfile.GetScheduledProfile();
                ApiCriteria.GetScheduledCriteria();
            }

            ApiJobs.GetScheduledJobs();
        }

        /// <summary>
        /// Disable scheduled calls
        /// </summary>
        private void DisposeScheduleCalls()
        {
            // Safe to call on sleep even before any schedule was set. Each sub-client handles its
            // own dispose.
            ApiProfile.DisposeScheduledProfile();
            ApiCriteria.DisposeScheduledCriteria();

            ApiJobs.DisposeScheduledJobs();
        }

        /// <summary>
        /// Reset user and data
        /// </summary>
        public async Task ResetData()
        {
            // A failed unregister is only logged as a warning and does not stop sign-out.
            try
            {
                ApiService.Auth.UnregisterDeviceToken(UserInformation.DeviceId);
            }
            catch (Exception ex)
            {
                //Log handled warning
                var details = new ErrorDetails { Exception = ex, Message = "Device Token Unregistration failed", MessageType = Model.Enums.LogMessageType.Warning };
                AnalyticsHelper.LogError(details);
            }

            // Schedules and handlers are removed before the cache is cleared, so no refresh
            // reaches the cleared cache during reset.
            DisposeScheduleCalls();
            RemoveEvents();

            await ApiService.Auth.ClearCache();

            //Clear down settings to new user
            NewSettings.ClearSettings();

            // OnSignOut handlers run while the sub-clients are still set, before the fields below
            // are dropped.
            if (OnSignOut != null)
                OnSignOut();
            _enableAPICalls = false;

            _userInformation = null;
            _registerRequest = null;
            // The lazy getters rebuild empty instances if anything touches them after this.
            _apiProfile = null;
            _apiCriteria = null;
            _apiJobs = null;

            Token = null;

            //Kill client
            App._client = null;
        }

        /// <summary>
        /// Load all saved profiles, setup client
        /// </summary>
        private async Task LoadData()
        {
            SetScheduledCalls();

            //Log Active user
            LogSignedInUserActiveStatus();

            //Sync ET User Data
            SyncETUserData();

            // Stored under the same keys the migration path reads, so a later launch can find the
            // token again.
            DependencyService.Get<ILocalStorage>().PutObject(JobseekerApp.Model.Enums.Utils.LocalStorage.UserInformation.ToString(), UserInformation);
            DependencyService.Get<ILocalStorage>().PutString(JobseekerApp.Model.Enums.Utils.LocalStorage.token.ToString(), Token);            

            //Load from new caching methods
            var jobs = await ApiService.Jobs.LoadJobs();
            // Raises JobCacheUpdated before InitialisationComplete, so job views have data when
            // they are told the client is ready.
            HandleJobsListUpdated(jobs);

            if (InitialisationComplete != null)
                InitialisationComplete();
        }

        /// <summary>
        /// Sync ET user data
        /// </summary>
        private void SyncETUserData()
        {
            // Push attributes take the cached profile names. A guest's profile is empty, so these
            // fields are unset.
            DependencyService.Get<IETPushService>().SetAttribute("FirstName", ApiProfile.Profile.Forename);
            DependencyService.Get<IETPushService>().SetAttribute("LastName", ApiProfile.Profile.Surname);

            //Register token
            if (!string.IsNullOrEmpty(UserInformation.DeviceId))
                ApiService.Auth.RegisterDeviceToken(UserInformation.DeviceId);
        }

        /// <summary>
        /// Reset user and data, then return to the start page
        /// </summary>
        public async Task SignOut()
        {
            await ResetData();

            // Page changes must run on the UI thread, and the reset is finished before the start
            // page is shown.
            Device.BeginInvokeOnMainThread(() =>
            {
                App.SetMainPage(new InitializeView(new InitializeViewModel(null)));
            });
        }

        /// <summary>
        /// Utility method to sign in user
        /// </summary>
        /// <param name="email">string</param>
        /// <param name="password">string</param>
        public async Task SignIn(string email, string password)
        {
            //Check for username / pass in storage
            var response = await Service.ApiService.Auth.SignIn(email, password);

            DisplayAlertMessage message;

            // Any missing part or any error code counts as a failed sign-in.
            if (response == null || response.Profile == null || response.Token == null || response.Criteria == null || !response.Errors.IsNullOrEmpty())
            {
                //Response contains ErrorResponse entity
                message = AlertMessages.Auth.Failed;

                if (response != null && !response.Errors.IsNullOrEmpty())
                {
                    // Only the first error code is used to choose the message.
                    if (response.Errors[0] == TokenErrorCode.AccountLocked)
                    {
                        // A locked account triggers a password reset email. If the email fails,
                        // the recovery page is opened in the browser instead.
                        var emailSent = await ApiService.Auth.ForgottenPassword(email);

                        //Locked Account - attempt to unlock it
                        if (emailSent)
                            message = AlertMessages.Auth.AccountLocked(email);
                        else
                            Device.OpenUri(new Uri("https://www.jobboard.example/account/recover"));
                    }
                    else
                        message = AlertMessages.Auth.IncorrectPassword;
                }

                // Failure handlers are awaited, so the caller waits until the alert is handled.
                if (AuthenticationFailed != null)
                    await AuthenticationFailed(this, message);

                return;
            }

            // When the server reports empty criteria, no session is started here and no login is
            // tracked: the user is sent to the criteria steps, whose end starts the session.
            if (!response.CriteriaEmpty)
            {
                AnalyticsHelper.ResumeTrackSpeed(Model.Enums.GA.SpeedTracker.Dashboard);
                AnalyticsHelper.ResumeTrackSpeed(Model.Enums.GA.SpeedTracker.JobStack);

                //Start a new session
                await CheckIsLogged_Complete(response.Token);

                AnalyticsHelper.TrackLogin(App.ActivePage.GetType());
                AnalyticsHelper.SetAppsFlyerCandidateEmail(response.Profile.Email);                    
            }
            else if (CriteriaNeeded != null)
                CriteriaNeeded();
        }

        /// <summary>
        /// utility method to check registration
        /// </summary>
        /// <param name="email"></param>
        /// <param name="password"></param>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="optInToJobAlerts"></param>
        /// <param name="criteriaNeeded"></param>
        /// <returns></returns>
        public async Task CheckRegistration(string email, string password, string firstName, string lastName, bool optInToJobAlerts, bool criteriaNeeded)
        {
            // An invalid response here means the email is already taken.
            var response = await ApiService.Auth.CheckIfUsernameExists(email);

            DisplayAlertMessage message;

            if (response == null || !response.IsValid)
            {
                message = AlertMessages.Auth.RegistrationFailed;

                if (response != null && !response.IsValid)
                    message = AlertMessages.Auth.EmailAlreadyExists;

                if (AuthenticationFailed != null)
                    await AuthenticationFailed(this, message);

                return;
            }

            // Kept so that FinishedSearchProcess can register after the user picks criteria. The
            // criteria are filled in later by Register.
            _registerRequest = new RegisterRequest
            {
                Email = email,
                Password = password,
                FirstName = firstName,
                LastName = lastName,
                Criteria = new Criteria(),
                OptInToJobAlerts = optInToJobAlerts
            };

            //If criteria needed continue to criteria page
            if (criteriaNeeded && CriteriaNeeded != null)
            {
                // Registration waits for the criteria page only when a handler is attached. With
                // no handler, the user is registered at once.
                if (CriteriaNeeded != null)
                    CriteriaNeeded();
            }

            //Otherwise register, start session etc
            else
            {
                var userId = await Register();

                // userId is 0 here if registration failed.
                AnalyticsHelper.TrackEvent(Model.Enums.GA.EventAction.quick_reg, Model.Enums.GA.EventCategory.key_event, userId.ToString(), null);
            }
        }

        /// <summary>
        /// Send forgotten password e-mail
        /// </summary>
        /// <param name="email">string: email address</param>
        /// <returns></returns>
        public async Task<bool> ForgottenPassword(string email)
        {
            return await Service.ApiService.Auth.ForgottenPassword(email);
        }

        /// <summary>
        /// Utility method to register user
        /// </summary>
        /// <returns>int: user id</returns>
        public async Task<int> Register()
        {
            // Stays 0 on any failure or exception. Callers can treat 0 as "not registered".
            int userId = 0;

            try
            {
                // The criteria chosen during the search steps are sent with the request.
                _registerRequest.Criteria = ApiCriteria.Criteria;

                var response = await Service.ApiService.Auth.Register(_registerRequest);

                DisplayAlertMessage message = AlertMessages.Auth.RegistrationFailed;
                bool success = true;

                if (response == null || response.Profile == null || response.Criteria == null || response.Token == null)
                {
                    message = AlertMessages.Auth.RegistrationFailed;
                    success = false;
                }

                // Errors are checked even when every part is present. Any error marks the attempt
                // as failed.
                if (response != null && !response.Errors.IsNullOrEmpty())
                {
                    if (response.Errors[0] == TokenErrorCode.UsernameUnavailable)
                        message = AlertMessages.Auth.EmailAlreadyExists;

                    success = false;
                }

                if (!success)
                {
                    if (AuthenticationFailed != null)
                        await AuthenticationFailed(this, message);
                }
                else
                {
                    // Not awaited, so the ids and events below are read while the session is still
                    // loading.
                    CheckIsLogged_Complete(response.Token);

                    userId = response.Profile.UserId;

                    AnalyticsHelper.TrackEvent(Model.Enums.GA.EventAction.jobseeker_registration, Model.Enums.GA.EventCategory.key_event, userId.ToString(), null);

                    if (!string.IsNullOrEmpty(response.Profile.Email))
                    {
                        var analyticsProperties = new Dictionary<string, object>();
                        analyticsProperties.Add("af_complete_registration", "InApp");
                        analyticsProperties.Add("username", response.Profile.Email);

                        AnalyticsHelper.TrackAppsFlyerEvent("af_complete_registration", analyticsProperties);
                        AnalyticsHelper.SetAppsFlyerCandidateEmail(response.Profile.Email);
                    }
                }
            }
            catch (Exception ex)
            {
                var properties = new Dictionary<string, string>();
                properties.Add("ClassType", GetType().ToString());
                properties.Add("Method", "Register failed, trying to see where it fails");

                var details = new ErrorDetails { Exception = ex, Message = ex.Message };
                AnalyticsHelper.LogError(details, properties);
            }

            return userId;
        }

        /// <summary>
        /// Utility method to finish searching for job
        /// </summary>
        /// <returns></returns>
        public async Task FinishedSearchProcess()
        {
            // A pending registration request means the search flow ended a sign-up. Otherwise the
            // criteria are saved (uploaded when signed in) and a session starts with the token held.
            if (_registerRequest != null)
                await Register();
            else
            {
                await ApiCriteria.UpdateData();

                CheckIsLogged_Complete(Token);
            }
        }

        /// <summary>
        /// Send the supplied feedback to the server
        /// </summary>
        /// <param name="feedback"></param>
        /// <returns></returns>
        public async Task<bool> SendUserFeedback(AppFeedback feedback)
        { 
            return await ApiService.Utils.SendUserFeedback(feedback);
        }

        /// <summary>
        /// Calling server to email job
        /// </summary>
        /// <param name="request"></param>
        /// <return>bool</return>
        public async Task<bool> EmailJob(EmailJobRequest request)
        {
            return await ApiService.Jobs.EmailJob(request);
        }

        /// <summary>
        /// utility method to send a message to slack
        /// </summary>
        /// <param name="message"></param>
        /// <param name="channelUrl"></param>
        /// <returns></returns>
        public static async Task SendMessageToSlack(string message, string channelUrl)
        {
            try
            {
                var webRequest = (HttpWebRequest)WebRequest.Create(channelUrl);
                webRequest.ContentType = "application/json";
                webRequest.Method = "POST";

                // The message is inserted as it stands into a form-style body whose "payload"
                // field holds JSON.
                var payload = "payload={\"text\": \"" + message + "\"}";
                using (var streamWriter = new StreamWriter(await webRequest.GetRequestStreamAsync()))
                {
                    streamWriter.Write(payload);
                }
                var response = await webRequest.GetResponseAsync();
            }
            catch (Exception ex)
            {
                // Errors are passed to the shared handler and not rethrown, so callers never see a
                // failed post.
                AsyncErrorHandler.HandleException(ex);
            }
        }

        #region Properties

        /// <summary>
        /// Gets the profile api service
        /// </summary>
        public ApiProfile ApiProfile
        {
            get
            {
                // Created on first use, and again after ResetData sets it to null.
                if (_apiProfile == null)
                    _apiProfile = new ApiProfile(this);

                return _apiProfile;
            }
        }

        /// <summary>
        /// Gets the criteria api service
        /// </summary>
        public ApiCriteria ApiCriteria
        {
            get
            {
                if (_apiCriteria == null)
                    _apiCriteria = new ApiCriteria(this);

                return _apiCriteria;
            }
        }

        /// <summary>
        /// Gets the jobs api service
        /// </summary>
        public ApiJobs ApiJobs
        {
            get
            {
                if (_apiJobs == null)
                    _apiJobs = new ApiJobs(this);

                return _apiJobs;
            }
        }

        /// <summary>
        /// Gets the JobSeeker token
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// bool: user is signed in
        /// </summary>
        public bool IsSignedIn
        {
            get
            {
                // Guests and signed-out users have a null or empty token.
                return !String.IsNullOrEmpty(Token);
            }
        }

        /// <summary>
        /// Gets the singed in user ID
        /// </summary>
        public int SignedInUserId
        {
            get
            {
                // Returns 0 for guests, or when no profile is cached.
                if (IsSignedIn && ApiProfile?.Profile != null)
                    return ApiProfile.Profile.UserId;

                return 0;
            }
        }

        /// <summary>
        /// Gets the singleton Settings instance.
        /// </summary>
        public NewSettings NewSettings => NewSettings.Instance;

        /// <summary>
        /// Is the device connected
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Both the connectivity plugin and the status manager must report a connection.
                return CrossConnectivity.Current.IsConnected && ConnectivityStatusManager.Instance.HasInternet;
            }
        }

        /// <summary>
        /// Gets the UserInformation
        /// Uses this for Analytics user details
        /// </summary>
        public UserInformation UserInformation
        {
            get
            {
                // Created empty on first use. It is also rebuilt after ResetData.
                if (_userInformation == null)
                    _userInformation = new UserInformation();

                return _userInformation;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event to notify the calling client that authentication is needed!
        /// </summary>
        public event ActionRequired AuthenticationNeeded;

        /// <summary>
        /// Event to notify the calling client that registration criteria is needed!
        /// </summary>
        public event ActionRequired CriteriaNeeded;

        /// <summary>
        /// Event to notify the calling client the caching service has failed to login
        /// </summary>
        public event RequestFailed AuthenticationFailed;

        /// <summary>
        /// Event to notify the caller that the client is initialised and ready
        /// </summary>
        public event ActionRequired InitialisationComplete;

        /// <summary>
        /// Event to notify the UI to update with new data!
        /// </summary>
        public event DataUpdated JobCacheUpdated;

        /// <summary>
        /// Event to notify the UI to update with new data!
        /// </summary>
        public event DataUpdated CriteriaCacheUpdated;

        /// <summary>
        /// Event to notify the UI to update with new data!
        /// </summary>
        public event DataUpdated ProfileCacheUpdated;

        /// <summary>
        /// Event to allow external calls after logging out
        /// </summary>
        public event ActionRequired OnSignOut;

        /// <summary>
        /// Event to follow cv upload progress
        /// </summary>
        public event UploadProgressEvent CVUploadProgress;

        /// <summary>
        /// Event to follow cv upload progress
        /// </summary>
        public event ActionRequiredAsync CVUploadComplete;

        /// <summary>
        /// Event to notify CV Upload Failed
        /// </summary>
        public event RequestFailed CVUploadFailed;

        /// <summary>
        /// Event to notify Photo Upload Failed
        /// </summary>
        public event RequestFailed PhotoUploadFailed;

        #endregion
    }
}
