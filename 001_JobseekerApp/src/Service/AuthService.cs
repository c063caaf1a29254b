/*
 * Handles sign-in, registration, username checks, password reset, device token registration and
 * local token storage for the app's user account. Sign-in and registration both attach the device
 * id and any cached job feedback to the request, and call the remote API only while the client
 * reports a connection. On a response with no errors they clear the feedback cache and persist the
 * result through SaveSignInResponse. That step stores the token in the secure blob cache, saves
 * profile and criteria through other services, sets the push subscriber key and registers the
 * token with the server. Every catch block reports the exception to AsyncErrorHandler and rethrows
 * it, so callers still see the failure.
 */
using System;
using System.Net.Http;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using JobseekerApp.Dtos;
using JobseekerApp.Extensions;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.Utils;
using Newtonsoft.Json;
using Refit;
using JobseekerApp.ApiClients;
using Xamarin.Forms;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Service
{
	public class AuthService:IAuthService, IApiClientService
	{

        /// <summary>
        /// Static, so it is shared by all instances; it serializes the token writes in SaveToken.
        /// </summary>
        private static readonly object _lock = new object();

        public AuthService ()
        {
        }

        #region SignIn

        /// <summary>
        /// Raised by SaveToken with the token that was just written; with no subscribers nothing is
        /// raised.
        /// </summary>
        public delegate void TokenUpdateHandler(string token);
        public event TokenUpdateHandler TokenUpdated;

        /// <summary>
        /// Returns null when offline, and returns a response carrying errors without saving
        /// anything, so callers must check both cases.
        /// </summary>
        public async Task<SignInResponse> SignIn(string email, string password)
        {
            try
            {
                var feedbackList = await ApiService.Jobs.GetCachedJobFeedback();
                var request = new SignInRequest
                {
                    Email = email,
                    Password = password,
                    DeviceToken = App.Client?.UserInformation.DeviceId,
                    JobFeedback = feedbackList
                };
                var response = await GetRemoteSignInAsync(request);
                // Feedback is cleared only after an error-free response, so an offline or rejected
                // attempt keeps it for the next sign-in.
                if (response != null && response.Errors.IsNullOrEmpty())
                {
                    await ApiService.Jobs.ClearFeedbackCache();
                    await SaveSignInResponse(response);
                }
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private async Task<SignInResponse> GetRemoteSignInAsync(SignInRequest request)
        {
            try
            {
                // Returns null instead of throwing when offline; SignIn and the other callers
                // treat null as a failed attempt.
                if (!App.Client.IsConnected)
                    return null;

                // Sign-in goes through the UserInitiated client, while the device token calls
                // below use Background.
                var response = await ApiService.Execute(() => ApiService.Get.UserInitiated.SignIn(request));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private async Task SaveSignInResponse(SignInResponse response)
        {
            try
            {
                // All three parts must be present; if any is null nothing is stored and no error
                // is raised.
                if (response.Token != null && response.Profile != null && response.Criteria != null)
                {
                    await SaveToken(response.Token);
                    await ApiService.Profile.SaveProfile(response.Profile);
                    await ApiService.Criteria.SaveCacheCriteria (response.Criteria);
                    // The push subscriber key is the user id as a string, set before the device
                    // token is registered.
                    DependencyService.Get<ServiceInterfaces.IETPushService>().SetSubscriberKey(response.Profile.UserId.ToString());
                    if (!string.IsNullOrEmpty(response.Token))
                    {
                        // The task is not awaited, so sign-in finishes without waiting for this
                        // call, and its exceptions do not reach the catch below.
                        RegisterDeviceToken(response.Token);
                    }
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        #endregion

        /// <summary>
        /// Writes DeviceToken and JobFeedback into the caller's request object, then follows the
        /// same save-on-success flow as SignIn.
        /// </summary>
        public async Task<SignInResponse> Register(RegisterRequest registerRequest)
        {
            try
            {
                registerRequest.DeviceToken = App.Client?.UserInformation.DeviceId;
                registerRequest.JobFeedback = await ApiService.Jobs.GetCachedJobFeedback();
                var response = await GetRemoteRegisterAsync(registerRequest);
                if (response != null && response.Errors.IsNullOrEmpty())
                {
                    await ApiService.Jobs.ClearFeedbackCache();
                    await SaveSignInResponse(response);
                }
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        private async Task<SignInResponse> GetRemoteRegisterAsync(RegisterRequest request)
        {
            try
            {
                if (!App.Client.IsConnected)
                    return null;
                // As with sign-in, null comes back when offline, and Register then skips the save.
                var response = await ApiService.Execute(() => ApiService.Get.UserInitiated.Register(request));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Returns null when offline; otherwise returns the server's validation result unchanged.
        /// </summary>
        public async Task<RegistrationValidationResponse> CheckIfUsernameExists (string username)
        {
            try
            {
                if (!App.Client.IsConnected)
                    return null;
                var response = await ApiService.Execute(() => ApiService.Get.UserInitiated.CheckIfUsernameExists (username));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Has no connectivity check, so the request goes through Execute whatever the connection
        /// state.
        /// </summary>
        public async Task<bool> ForgottenPassword (string email)
        {
            try
            {
                var response = await ApiService.Execute (() => ApiService.Get.UserInitiated.ForgottenPassword (email));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        #region Device Token

        public async Task<ApiPostResponse> RegisterDeviceToken(string token)
        {
            try
            {
                var response = await ApiService.Execute(() => ApiService.Get.Background.RegisterDeviceToken(token));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        /// <summary>
        /// Mirrors RegisterDeviceToken on the Background client and returns the server's response
        /// as is.
        /// </summary>
        public async Task<UnregisterDeviceTokenResponse> UnregisterDeviceToken(string token)
        {
            try
            {
                var response = await ApiService.Execute(() => ApiService.Get.Background.UnregisterDeviceToken(token));
                return response;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        #endregion

        #region Local Strage

        /// <summary>
        /// Empties both the Secure and the LocalMachine caches, so the stored token is removed
        /// along with all other cached data.
        /// </summary>
        public async Task ClearCache()
        {
            try
            {
                await BlobCache.Secure.InvalidateAll();
                await BlobCache.LocalMachine.InvalidateAll();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task<string> LoadToken()
        {
            try
            {
                // Catch turns a missing key or a read error into null, so an absent token yields
                // null rather than an exception.
                var locationObj = await BlobCache.Secure.GetObject<string>(ApiService.Keys.token.ToString()).Catch(Observable.Return<string>(null));
                return locationObj;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        public async Task SaveToken(string token)
        {
            try
            {
                lock (_lock)
                {
                    BlobCache.Secure.InsertObject(ApiService.Keys.token.ToString(), token);
                }
                // Runs after the write has been started under the lock, passing subscribers the
                // same token that was written.
                if (TokenUpdated == null)
                    return;
                TokenUpdated(token);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                throw;
            }
        }

        #endregion

    }
}
