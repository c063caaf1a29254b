/*
 * Keeps the user's profile in step between a remote API and a local secure cache. Most public
 * methods check connectivity and send one change through ApiService.Execute. They then write a
 * profile back to the cache through SaveProfile, using the profile the server returned, or the
 * cached copy when the response carries none. Within this class SaveProfile is the only method
 * that writes the cache key, and it raises ProfileUpdated after each write. LoadProfile reads the
 * same key and yields null when the read fails. When offline, the save methods do nothing, and the
 * request methods return null or a new, empty response object.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using Fusillade;
using Polly;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Model;
using JobseekerApp.Utils;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Service
{
    public class ProfileService : IProfileService, IApiClientService
    {
        /// <summary>
        /// Static, so calls to SaveProfile from every instance of this service share one lock
        /// around the cache insert.
        /// </summary>
        private static readonly object _lock = new object();

        public ProfileService()
        {

        }

        /// <summary>
        /// Raised by SaveProfile with the profile it just wrote. That profile can be null when both
        /// the server response and the cache fallback had none, so handlers receive whatever was
        /// stored.
        /// </summary>
        public event ProfileUpdateHandler ProfileUpdated;

        /// <summary>
        /// The cache and listeners are touched only when a response with a non-null Profile
        /// arrives. When offline or when the server sends no profile, the cached copy stays as it
        /// was and no event fires.
        /// </summary>
        public async Task GetProfile(Priority priority)
        {
            ProfileResponse response = await GetProfileRemoteAsync(priority);

            if (response != null && response.Profile != null)
            {
                await SaveProfile(response.Profile);
            }
        }

        private async Task<ProfileResponse> GetProfileRemoteAsync(Priority priority)
        {
            ProfileResponse response;

            if (!App.Client.IsConnected)
            {
                return null;
            }

            Task<ProfileResponse> profileTask;

            // Maps the caller's priority to the matching request queue. Any value not listed falls
            // back to UserInitiated, the same as an explicit UserInitiated.
            switch (priority)
            {
                case Priority.Speculative:
                    // The request is created when the switch selects it. Execute then receives a
                    // lambda that returns this existing task.
                    profileTask = ApiService.Get.Speculative.GetProfile();
                    break;
                case Priority.Background:
                    profileTask = ApiService.Get.Background.GetProfile();
                    break;
                case Priority.UserInitiated:
                    profileTask = ApiService.Get.UserInitiated.GetProfile();
                    break;
                default:
                    profileTask = ApiService.Get.UserInitiated.GetProfile();
                    break;
            }

            response = await ApiService.Execute(() => profileTask);

            return response;
        }

        /// <summary>
        /// After the upload, the cache is rewritten with the server's profile. If the response or
        /// its Profile is null, the current cached profile is loaded and saved again, which still
        /// raises ProfileUpdated.
        /// </summary>
        public async Task UploadProfile(Profile profile)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await UploadProfileRemoteAsync(profile);

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        /// <summary>
        /// Requests always go on the UserInitiated queue, regardless of the priority used
        /// elsewhere.
        /// </summary>
        private async Task<ProfileResponse> UploadProfileRemoteAsync(Profile profile)
        {
            ProfileResponse response;

            if (!App.Client.IsConnected)
            {
                return null;
            }

            response = await ApiService.Execute(() =>
            {
                return ApiService.Get.UserInitiated.UploadProfile(profile);
            });

            return response;
        }

        /// <summary>
        /// Sent on the Background queue. Returns null when offline, and the result is handed to the
        /// caller without touching the cache.
        /// </summary>
        public async Task<PostResponse> LogActiveUser()
        {
            PostResponse response;

            if (!App.Client.IsConnected)
            {
                return null;
            }

            response = await ApiService.Execute(() =>
            {
                return ApiService.Get.Background.LogActiveUser();
            });

            return response; 
        }

        /// <summary>
        /// Follows the same steps as UploadProfile: send the change, prefer the returned profile,
        /// fall back to the cached one, then save and notify.
        /// </summary>
        public async Task SavePersonalDetails(PersonalDetails details)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SavePersonalDetails(details);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        public async Task SaveCoverLetter(string coverLetter)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SaveCoverLetter(coverLetter);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        public async Task SavePersonalStatement(string personalStatement)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SavePersonalStatement(personalStatement);
                });

                Profile remoteProfile = response?.Profile;

                if(remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        public async Task SaveContactPreference(ContactPreference preference)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SaveContactPreference(preference);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        public async Task SaveEducation(List<EducationDto> education)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SaveEducation(education);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        /// <summary>
        /// The API returns only a status here, not a profile. On success the cached profile is
        /// therefore patched locally instead of being replaced. The method returns false when
        /// offline, and otherwise returns the server's status.
        /// </summary>
        public async Task<bool> SaveNotificationJobAlert(ApiNotificationDto jobAlertFrequency)
        {
            bool retVal = false;

            if (App.Client.IsConnected)
            {
                PostResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SavePersonalNotificationJobAlert(jobAlertFrequency);
                });

                if (response.Status)
                {
                    // LoadProfile can return null on an empty cache. In that case the cache is
                    // left as it is.
                    Profile localProfile = await LoadProfile();

                    if (localProfile != null)
                    {
                        // Only AlertFrequency is copied from the request. Every other cached field
                        // is kept unchanged before the write-back.
                        localProfile.AlertFrequency = jobAlertFrequency.AlertFrequency;

                        await SaveProfile(localProfile);
                    }
                }

                retVal = response.Status;
            }

            return retVal;
        }

        public async Task SaveExperience(List<Experience> experience)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SaveExperience(experience);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        public async Task SaveSkills(List<Skill> skills)
        {
            if (App.Client.IsConnected)
            {
                ProfileResponse response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.SaveSkills(skills);
                });

                Profile remoteProfile = response?.Profile;

                if (remoteProfile == null)
                {
                    remoteProfile = await LoadProfile();
                }

                Profile updatedProfile = remoteProfile;

                await SaveProfile(updatedProfile);
            }
        }

        /// <summary>
        /// The CV upload reports progress through the supplied IProgress and is retried on network
        /// failure. The cache is updated only when the returned Error equals CVErrorCode.None.
        /// </summary>
        public async Task<UploadCVResponse> UploadCVFileAsync(UploadCVRequest request, IProgress<UploadProgressItem> progress)
        {
            UploadCVResponse response = new UploadCVResponse();

            if (App.Client.IsConnected)
            {
                // Only a WebException triggers a retry, and any other exception propagates to the
                // caller. After the last of ApiServiceData.ServerRetryAttempts retries fails, the
                // WebException is rethrown.
                response = await Policy
                    .Handle<WebException>()
                    .WaitAndRetryAsync(
                    ApiServiceData.ServerRetryAttempts,
                    retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt))
                    )
                    .ExecuteAsync(() => ApiService.Get.UploadFileAsync<UploadCVResponse>(request, progress));
            }

            if (response != null && response.Error == CVErrorCode.None)
            {
                await SaveProfile(response.Profile);
            }

            return response;
        }

        /// <summary>
        /// The photo response goes straight back to the caller and the cached profile is not
        /// changed here. When offline, the caller gets a new, empty UploadPhotoResponse.
        /// </summary>
        public async Task<UploadPhotoResponse> UploadPhotoAsync(UploadPhotoRequest request)
        {
            UploadPhotoResponse response = new UploadPhotoResponse();

            if (App.Client.IsConnected)
            {
                response = await ApiService.Execute(() =>
                {
                    return ApiService.Get.UserInitiated.UploadPhoto(request);
                });
            }

            return response;
        }

        /// <summary>
        /// Contains no await, so the insert is started under the lock and the event is raised on
        /// the calling thread before the returned task completes.
        /// </summary>
        public async Task SaveProfile(Profile profile)
        {
            lock (_lock)
            {
                // writing to the app's cache
                BlobCache.Secure.InsertObject<Profile>(ApiService.Keys.profile.ToString(), profile);
            }
            
            // The null-conditional invoke lets the method run when nobody has subscribed. Handlers
            // run synchronously before SaveProfile returns.
            ProfileUpdated?.Invoke(profile);
        }

        public async Task<Profile> LoadProfile()
        {
            Profile profile = null;

            // Catch turns any error from the read, such as a key that was never written, into a
            // null profile. Callers must therefore handle null rather than an exception.
            profile = await BlobCache.Secure.GetObject<Profile>(ApiService.Keys.profile.ToString()).Catch(Observable.Return<Profile>(null));

            return profile;
        }
    }
}
