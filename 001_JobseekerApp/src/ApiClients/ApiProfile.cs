/*
 * Keeps the user's Profile in memory and applies local edits to it, setting the matching dirty
 * flag and then sending the change through ApiService.Profile only when the owning ApiClient is
 * signed in; most save methods also record an analytics event. A repeating Rx timer refreshes the
 * profile, first after five seconds and then every ApiServiceData.ProfileScheduleDuration, and
 * skips any tick whose cache check returns false. Profile is replaced only through SetProfile, and
 * the save methods dereference it, so it must be set before they run. A CV from the cloud chooser
 * or document picker passes through AddCloudCV on the main thread, then LoadFile validation, then
 * UploadFile, with progress and results reported back to the ApiClient.
 */
using System;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Fusillade;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Profile;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.Service;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;

namespace JobseekerApp.ApiClients
{
    public class ApiProfile
    {
        /// <summary>
        /// The owning client, read for IsSignedIn and told about CV and photo upload progress,
        /// success and failure.
        /// </summary>
        private readonly ApiClient _client;
        /// <summary>
        /// Subscription of the refresh timer; null means no schedule is running.
        /// </summary>
        private IDisposable _profileTimer;

        public ApiProfile(ApiClient client)
        {
            _client = client;
        }

        public Profile Profile { get; private set; }

        /// <summary>
        /// Calling this with nothing scheduled does nothing; afterwards GetScheduledProfile can
        /// start a fresh timer.
        /// </summary>
        public void DisposeScheduledProfile()
        {
            if (_profileTimer == null)
            {
                return;
            }
            _profileTimer.Dispose();
            _profileTimer = null;
        }

        /// <summary>
        /// Any running timer is disposed first, so this instance keeps at most one schedule;
        /// calling it again restarts the five-second delay.
        /// </summary>
        public void GetScheduledProfile()
        {
            if (_profileTimer != null)
            {
                DisposeScheduledProfile();
            }
            _profileTimer = GetProfileTimer();
        }

        /// <summary>
        /// Observable.Timer(due, period) emits 0 after five seconds, then 1, 2 and so on every
        /// ProfileScheduleDuration. With a ten-minute duration, ticks come at 0:05, 10:05, 20:05;
        /// only tick 0 fetches with UserInitiated priority, later ones with Background.
        /// </summary>
        private IDisposable GetProfileTimer()
        {
            return Observable
                .Timer(TimeSpan.FromSeconds(5), ApiServiceData.ProfileScheduleDuration)
                .Subscribe(async index =>
                {
                    // Stops a tick that arrives after DisposeScheduledProfile has cleared the
                    // field.
                    if (_profileTimer == null)
                    {
                        return;
                    }
                    //check if the cache is valid, if it isn't don't run it.
                    var isCacheValid = await ApiServiceData.IsCacheValidForKey(ApiService.Keys.profile.ToString(),
                        ApiServiceData.ProfileScheduleDuration);

                    // A skipped tick is not retried; the next tick checks the cache again.
                    if (!isCacheValid)
                    {
                        return;
                    }
                    await GetProfile(index == 0 ? Priority.UserInitiated : Priority.Background);
                });
        }

        /// <summary>
        /// A method called internally when the ApiClient has called the get profile request
        /// </summary>
        internal void SetProfile(Profile profile)
        {
            // Only the reference is replaced; the dirty flags on the new object are whatever it
            // carries.
            Profile = profile;
        }

        /// <summary>
        /// Called to get the profile
        /// </summary>
        public async Task GetProfile(Priority priority)
        {
            // Does not assign Profile itself; ConfigureAwait(false) lets the continuation run off
            // the UI thread.
            await ApiService.Profile.GetProfile(priority).ConfigureAwait(false);
        }

        /// <summary>
        /// A method called internally whenever the user updates the personal details section
        /// </summary>
        public async Task SavePersonalDetails()
        {
            // The flag is set before the sign-in check, so an edit made while signed out stays
            // marked dirty.
            Profile.PersonalDetailsIsDirty = true;
          
            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SavePersonalDetails(Profile.GetPersonalDetails());
            }
        }

        /// <summary>
        /// Sends the whole Profile and changes no dirty flag.
        /// </summary>
        public async Task Update()
        {
            if (_client.IsSignedIn)
            {
                await ApiService.Profile.UploadProfile(Profile);
            }
        }

        /// <summary>
        /// A method called internally when the user updates their contact preferences
        /// </summary>
        public async Task SaveContactPreference()
        {
            // Same pattern as SavePersonalDetails: flag first, upload only when signed in.
            Profile.ContactPreferenceIsDirty = true;
                
            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SaveContactPreference(Profile.GetContactPreference());
            }
        }

        /// <summary>
        /// A method called internally when the user updates their CV search opt-in / opt-out
        /// </summary>
        public async Task SaveOptIntoCVSearch(bool optIn)
        {
            // The new value and its flag are set locally, then the same contact-preference payload
            // as SaveContactPreference is sent.
            Profile.OptIntoCvSearch = optIn;
            Profile.OptIntoCVSearchIsDirty = true;
            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SaveContactPreference(Profile.GetContactPreference());
            }
            // The event follows the stored value (true gives recruiter_searchable) and is tracked
            // even when signed out.
            AnalyticsHelper.TrackEvent(Profile.OptIntoCvSearch ? EventAction.recruiter_searchable : EventAction.recruiter_not_searchable, EventCategory.key_event, App.ActivePage.GetType());
        }

        /// <summary>
        /// A method called internally when the user updates their cover letter
        /// </summary>
        public async Task SaveCoverLetter(string coverLetter)
        {
            // A cover letter edit is tracked under the personal details flag.
            Profile.CoverLetter = coverLetter;
            Profile.PersonalDetailsIsDirty = true;
           
            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SaveCoverLetter(coverLetter);
            }
            AnalyticsHelper.TrackEvent(EventAction.cover_letter_save, EventCategory.click_event, App.ActivePage.GetType());
        }

        /// <summary>
        /// A method called internally when the user updates the profile job alert
        /// </summary>
        public async Task<bool> SaveNotificationJobAlert(ApiNotificationDto requestData)
        {
            // Unlike the other saves, there is no sign-in check and no local Profile change; the
            // service's bool is returned as is.
            return await ApiService.Profile.SaveNotificationJobAlert(requestData);
        }

        /// <summary>
        /// A method called internally when the user updates their personal statement
        /// </summary>
        public async Task SavePersonalStatement(string personalStatement)
        {
            // Also tracked under the personal details flag, like the cover letter.
            Profile.PersonalStatement = personalStatement;
            Profile.PersonalDetailsIsDirty = true;

            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SavePersonalStatement(personalStatement);
            }
            AnalyticsHelper.TrackEvent(EventAction.personal_statement_save, EventCategory.click_event, App.ActivePage.GetType());
        }

        /// <summary>
        /// A method called internally when the user updates their work experience
        /// </summary>
        public async Task UpdateExperience(Experience workExperience)
        {
            // A non-zero Id means an existing entry. It is matched first by its device-side
            // InternalId, then by its server Id. The argument replaces the matched entry, so an
            // edit made on an entry of an earlier copy of the profile is kept. If neither lookup
            // matches, the list below is still re-sorted and saved.
            if (workExperience.Id != 0)
            {
                // Example: an argument with Id 42 and an empty InternalId skips the first lookup
                // and matches the stored entry whose Id is 42.
                var storedExperience = Profile.WorkExperience.FirstOrDefault(exp => exp.InternalId == workExperience.InternalId && workExperience.InternalId != Guid.Empty) //uses the device ID if id is 0
                                ?? Profile.WorkExperience.FirstOrDefault(exp => exp.Id == workExperience.Id && workExperience.Id > 0); //if id >0 then use it to find the appropriate entry
                // Select builds a new list with the match swapped in; entries are compared by
                // reference.
                Profile.WorkExperience = Profile.WorkExperience.Select(exp => exp == storedExperience ? workExperience : exp).ToList();
            }
            else
            {
                // A new entry (Id 0) gets a fresh InternalId so a later edit can find it before
                // the server assigns an Id; it is added to the list from the getter and assigned
                // back.
                var tempWorkExperience = Profile.WorkExperience;
                workExperience.InternalId = Guid.NewGuid();
                tempWorkExperience.Add(workExperience);
                Profile.WorkExperience = tempWorkExperience;
            }

            // Newest start date first; OrderByDescending is stable, so entries with equal
            // StartDate keep their previous order.
            Profile.WorkExperience = Profile.WorkExperience.OrderByDescending(we => we.StartDate).ToList();

            // Flagged and tracked whether or not the user is signed in.
            Profile.ExperienceIsDirty = true;
            AnalyticsHelper.TrackEvent(EventAction.work_experience_save, EventCategory.click_event, typeof(ProfileViewModel));

            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SaveExperience(Profile.WorkExperience);
            }
        }

        /// <summary>
        /// A method called internally when the user updates their education
        /// </summary>
        public async Task UpdateEducation(EducationModel educationModel)
        {
            // A null model skips the merge but still re-sorts, flags and saves the existing list.
            if (educationModel != null)
            {
                foreach (var education in educationModel.Subjects)
                {
                    // Each subject maps to its own EducationDto; here the InternalId and Id > 0
                    // tests are made on the stored entry.
                    if (education.Id != 0)
                    {
                        var educationTemp =
                            Profile.Education.FirstOrDefault(
                                ed => ed.InternalId == education.InternalId && ed.InternalId != Guid.Empty) //uses the device ID if id is 0
                            ?? Profile.Education.FirstOrDefault(ed => ed.Id == education.Id && ed.Id > 0);
                            //if id >0 then use it to find the appropriate entry
                        if (educationTemp == null)
                        {
                            // A subject with a non-zero Id and no matching entry is skipped, not
                            // added.
                            continue;
                        }

                        // The stored entry is changed in place: shared fields come from the model,
                        // subject name and grade from the subject.
                        educationTemp.QualificationTypeId = educationModel.QualificationTypeId;
                        educationTemp.InstitutionName = educationModel.InstitutionName;
                        educationTemp.StartDate = educationModel.StartDate;
                        educationTemp.EndDate = educationModel.EndDate;
                        educationTemp.SubjectName = education.SubjectName;
                        educationTemp.GradeId = education.GradeType;
                        educationTemp.InternalId = education.InternalId;
                        // GradeDescription is kept only for QualificationType.Other and cleared
                        // otherwise.
                        educationTemp.GradeDescription = (educationModel.QualificationTypeId == QualificationType.Other)
                            ? education.GradeDescription
                            : null;
                        // ToDelete is copied, so deletions are sent with the save rather than
                        // removed from the local list.
                        educationTemp.ToDelete = education.ToDelete;
                    }
                    else
                    {
                        // Each new subject copies the list, appends and assigns it back; its
                        // InternalId is taken from the subject, not generated here.
                        var tempEducationList = Profile.Education.ToList();
                        var education1 = new EducationDto
                        {
                            InternalId = education.InternalId,
                            QualificationTypeId = educationModel.QualificationTypeId,
                            InstitutionName = educationModel.InstitutionName,
                            StartDate = educationModel.StartDate,
                            EndDate = educationModel.EndDate,
                            SubjectName = education.SubjectName,
                            GradeId = education.GradeType,
                            GradeDescription = (educationModel.QualificationTypeId == QualificationType.Other)
                                ? education.GradeDescription
                                : null,
                            ToDelete = education.ToDelete
                        };
                        tempEducationList.Add(education1);
                        Profile.Education = tempEducationList;
                    }
                }
            }

            // Newest end date first.
            Profile.Education = Profile.Education.OrderByDescending(we => we.EndDate).ToList();

            Profile.EducationIsDirty = true;
            // Records the same event action as UpdateExperience.
            AnalyticsHelper.TrackEvent(EventAction.work_experience_save, EventCategory.click_event, typeof(ProfileViewModel));

            if (_client.IsSignedIn)
            {
                await ApiService.Profile.SaveEducation(Profile.Education);
            }
        }

        public void LoadDropboxFile(EventHandler<CloudChooserResult> callback)
        {
            // On other platforms the callback is never invoked.
            if (Device.OS == TargetPlatform.iOS) //the cloud picker only works in iOS :/
            {
                DependencyService.Get<IDataStorage>().SelectDropboxFile(callback);
            }
        }

        public void LoadDocumentPicker(EventHandler<CloudChooserResult> callback)
        {
            // No platform check here, unlike LoadDropboxFile.
            DependencyService.Get<IDataStorage>().SelectDocumentPicker(callback);
        }

        /// <summary>
        /// The returned Task completes as soon as the work is queued; the confirmation and upload
        /// run later on the main thread, so awaiting this does not wait for the upload.
        /// </summary>
        public async Task AddCloudCV(CloudChooserResult result)
        {
            //this method hangs for Android, need to run it on main
            Device.BeginInvokeOnMainThread(async () =>
            {
                // Any error code, a null result or a null name counts as a failure.
                if (result == null || result.Error != CVErrorCode.None ||
                    result.Name == null)
                {
                    var message = AlertMessages.Profile.CV.FailedLoadCV;
                    // FailedLoadCV is the default; UnsupportedFiletype overrides it, and Cancelled
                    // returns without any alert.
                    if (result?.Error == CVErrorCode.UnsupportedFiletype)
                    {
                        message = AlertMessages.Profile.CV.FailedUnsupportedFiletype;
                    }
                    //the user cancelling the selection doesn't require an alert.
                    if (result?.Error == CVErrorCode.Cancelled)
                    {
                        return;
                    }

                    _client.HandleCVUploadFailed(this, message);
                    return;
                }

                // The file type is checked before asking the user; ValidateFile checks it again
                // inside LoadFile.
                if (!ValidationUtils.IsValidCVFile(result.Name))
                {
                    _client.HandleCVUploadFailed(this, AlertMessages.Profile.CV.FailedUnsupportedFiletype);
                    return;
                }

                // The user must confirm replacing the CV; declining ends the flow silently.
                var replace = await AlertsHelper.ConfirmCVUpload(result.Name);
                if (!replace)
                {
                    return;
                }

                // Bytes delivered by the chooser are used first; otherwise the file is downloaded
                // from Path, and with neither nothing happens.
                if (result.CvBytes != null)
                {
                    await LoadFile(result.CvBytes, result.Name);
                    return;
                }
                if (result.Path == null)
                {
                    return;
                }
                // If the download yields null, ValidateFile returns UnknownError and the generic
                // FailedLoadCV message is shown.
                var bytes = await ApiService.DownloadFileByteArray(result.Path);
                await LoadFile(bytes, result.Name);
            });
        }

        ///<summary>An awaitable method to load a file into a byte array, and upload it.
        ///</summary>

        public async Task LoadFile(byte[] fileByteArray, string fileName)
        {
            var fileRequest = new UploadCVRequest(fileByteArray, fileName);
            var validateErrorCode = ValidateFile(fileRequest);
            if (validateErrorCode == CVErrorCode.None)
            {
                await UploadFile(fileRequest);
                return;
            }

            var message = AlertMessages.Profile.CV.FailedLoadCV;
            // UnknownError has no case and keeps FailedLoadCV.
            switch (validateErrorCode)
            {
                case CVErrorCode.CVTooLarge:
                    message = AlertMessages.Profile.CV.FailedCVTooLarge;
                    break;
                case CVErrorCode.CVTooSmall:
                    message = AlertMessages.Profile.CV.FailedCVTooSmall;
                    break;
                case CVErrorCode.UnsupportedFiletype:
                    message = AlertMessages.Profile.CV.FailedUnsupportedFiletype;
                    break;
            }
            _client.HandleCVUploadFailed(this, message);
        }

        /// <summary>
        /// Checks run in order and the first failure wins: an empty file with a bad extension
        /// reports CVTooSmall. The size test is strict, so a file of exactly MAX_CV_FILE_SIZE bytes
        /// passes.
        /// </summary>
        private CVErrorCode ValidateFile(UploadCVRequest fileRequest)
        {
            if (fileRequest.CvBytes == null)
            {
                return CVErrorCode.UnknownError;
            }
            if (fileRequest.CvBytes.Length > Constants.MAX_CV_FILE_SIZE)
            {
                return CVErrorCode.CVTooLarge;
            }
            if (fileRequest.CvBytes.Length < 1)
            {
                return CVErrorCode.CVTooSmall;
            }
            if (!ValidationUtils.IsValidCVFile(fileRequest.CvName))
            {
                return CVErrorCode.UnsupportedFiletype;
            }
            return CVErrorCode.None;
        }

        public async Task UploadFile(UploadCVRequest fileRequest)
        {
            // Progress<T> raises ProgressChanged on the context captured when it was created; each
            // report goes on to the client.
            var progress = new Progress<UploadProgressItem>();
            progress.ProgressChanged += HandleProgressChanged;

            UploadCVResponse response = await ApiService.Profile.UploadCVFileAsync(fileRequest, progress);
           
            // Success needs only a non-null response with Error None; the returned Profile is not
            // read here.
            if (response != null && response.Error == CVErrorCode.None)
            {
                _client.HandleCVUploadComplete();
            }
            else
            {
                //upload failed - could receive null if the user gets logged out as code fails
                var message = AlertMessages.Profile.CV.FailedUnknownError;
                // A null response keeps FailedUnknownError.
                if (response != null)
                {
                    //check for jobseeker side error / parsing error - getting the error message from the deserialised object
                    if (response.Profile == null || response.Error != CVErrorCode.None)
                    {
                        // Reaching here means Error is not None, so the switch always runs; codes
                        // without a case keep FailedUnknownError.
                        switch (response.Error)
                        {
                            case CVErrorCode.CVTooLarge:
                                message = AlertMessages.Profile.CV.FailedCVTooLarge;
                                break;
                            case CVErrorCode.CVTooSmall:
                                message = AlertMessages.Profile.CV.FailedCVTooSmall;
                                break;
                            case CVErrorCode.UnsupportedFiletype:
                                message = AlertMessages.Profile.CV.FailedUnsupportedFiletype;
                                break;
                                
                        }
                    }
                }
                _client.HandleCVUploadFailed(this, message);
            }
        }

        /// <summary>
        /// Returns true only for a non-null response with Error None; failures are also reported to
        /// the client. There is no sign-in check and Profile is not changed.
        /// </summary>
        public async Task<bool> UploadPhoto(byte[] imageBytes)
        {
            var response = await ApiService.Profile.UploadPhotoAsync(new UploadPhotoRequest { ImageBytes = imageBytes });

            if (response == null || response.Error != UploadPhotoErrorCode.None)
            {
                var message = AlertMessages.Profile.Photo.FailedUnknownError;
                // When response is non-null here its Error is already not None, so only the switch
                // decides the message.
                if (response != null && response.Error != UploadPhotoErrorCode.None)
                {
                    switch (response.Error)
                    {
                        case UploadPhotoErrorCode.ImageTooLarge:
                            message = AlertMessages.Profile.Photo.FailedImageTooLarge;
                            break;
                        case UploadPhotoErrorCode.UnsupportedFiletype:
                            message = AlertMessages.Profile.Photo.FailedUnsupportedFiletype;
                            break;
                        default:
                            message = AlertMessages.Profile.Photo.FailedUnknownError;
                            break;
                    }
                }
                _client.HandlePhotoUploadFailed(this, message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forwards each progress report unchanged.
        /// </summary>
        private void HandleProgressChanged(object s, UploadProgressItem progress)
        {
            _client.HandleCVUploadProgress(progress);
        }
    }
}
