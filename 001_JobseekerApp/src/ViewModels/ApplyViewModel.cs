/*
 * Runs the job application screen. When the page appears for a signed-in user with a CV, it
 * validates the profile and offers to submit. The submit command records analytics, re-reads the
 * profile and validates required fields. External jobs then get a choice between opening the site
 * and emailing the job, while other jobs go straight to SubmitApplication. SubmitApplication posts
 * an ApplyRequest, shows the result, removes the job details page from the navigation stack and
 * leaves the screen. The _profileReviewed flag keeps the review prompt to once per visit, and
 * GoBackToView resets it.
 */
using JobseekerApp.ApiClients;
using JobseekerApp.Converters;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using JobseekerApp.RequestObjects;
using JobseekerApp.ResponseObjects;
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using JobseekerApp.Views.Popups;
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace JobseekerApp.ViewModels
{
    public class ApplyViewModel : ProfileViewModel
    {
        /// <summary>
        /// Defaults to the normal submit label; the constructor swaps it for the external-apply
        /// label when the job is external.
        /// </summary>
        private string submitApplicationButtonText = Localize.GetString("submitApplicationButton");

        private Job _job;
        private ApplyRequest _application;
        private Dtos.Profile _profile;
        /// <summary>
        /// Set after the review prompt has been shown once, so OnAppearing does not ask again when
        /// the page reappears; GoBackToView clears it.
        /// </summary>
        private bool _profileReviewed;

        private bool submitApplicationButtonEnabled = true;

        public string SubmitApplicationButtonText
        {
            get
            {
                return submitApplicationButtonText;
            }

            set
            {
                // Ordinal comparison skips PropertyChanged when the text is unchanged, avoiding
                // needless binding refreshes.
                if (string.Equals(submitApplicationButtonText, value, StringComparison.Ordinal))
                {
                    return;
                }

                submitApplicationButtonText = value;
                OnPropertyChanged("SubmitApplicationButtonText");
            }
        }

        public bool SubmitApplicationButtonEnabled
        {
            get
            {
                return submitApplicationButtonEnabled;
            }

            set
            {
                if (submitApplicationButtonEnabled == value) return;
                
                submitApplicationButtonEnabled = value;
                OnPropertyChanged("SubmitApplicationButtonEnabled");
            }
        }

        public bool IsCoverLetterValid
        {
            get
            {
                // This is false only when a job and profile are both present, the job requires a
                // cover letter, and the profile has none. The same rule is the last check in
                // IsApplicationDataValid.
                return _job == null || _profile == null || _job.CoverLetterPreference != CoverLetterPreferenceType.Required || !string.IsNullOrEmpty(_profile.CoverLetter);
            }
        }

        public ApplyViewModel(Job job)
        {
            Title = Client.IsSignedIn ? Localize.GetString("reviewProfile") : string.Empty;
            _job = job;
            // A snapshot taken at construction; the submit command re-reads it before validating,
            // so later profile edits are seen.
            _profile = Client.ApiProfile.Profile;
            if (_job.IsExternalJob)
            {
                SubmitApplicationButtonText = Localize.GetString("applyExternalButton");
            }
            CustomNavRightButtonVisible = false;
            CustomNavBrarerelLogoIsVisible = false;
            // The custom back button goes through the cancel-confirmation alert instead of leaving
            // directly.
            CustomNavBackButtonCommand = CheckGoBack;
        }

        public override async void OnAppearing()
        {
            base.OnAppearing();
            // Closes any loading overlay still shown from the page that opened this one.
            await AlertsHelper.CloseLoading();
            // The review prompt runs only for a signed-in user whose profile has a CV name and who
            // has not yet been prompted on this visit.
            if (Client.IsSignedIn && !string.IsNullOrEmpty(_profile.CvName) && !_profileReviewed)
            {
                if (IsApplicationDataValid())
                {
                    var response = await AlertsHelper.ShowAlert(AlertMessages.Apply.ReviewProfile);
                    // The flag is set whatever the user answers, so declining does not bring the
                    // prompt back until the screen is left.
                    _profileReviewed = true;
                    if (response)
                    {
                        OnSubmitApplicationCommand.Execute(null);
                    }
                }
                else
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Apply.ProfileIncomplete);
                }
            }
        }

        public ICommand OnSubmitApplicationCommand
        {
            get
            {
                // A new Command is built on each get. When offline, the body does nothing and
                // shows no message.
                return new Command(async action =>
                {
                    if (ConnectivityStatusManager.Instance.IsConnected())
                    {
                        EventAction eventLabel;
                        // Shortlist and discard-list jobs get their own labels. Any other source
                        // is labelled by whether the list view or the stack view is selected in
                        // settings.
                        switch (_job.JobSource)
                        {
                            case JobSource.Shortlist:
                                eventLabel = EventAction.send_application_shortlist;
                                break;
                            case JobSource.Discardlist:
                                eventLabel = EventAction.send_application_discard;
                                break;
                            default:
                                eventLabel = App.Client.NewSettings.ListViewSelected ? EventAction.send_application_list : EventAction.send_application_stack;
                                break;
                        }
                        AnalyticsHelper.TrackEvent(eventLabel, EventCategory.click_event, GetType(), _job.JobId);

                        SubmitApplicationButtonEnabled = false;
                        // Re-read so that edits made while reviewing the profile are the ones
                        // validated and sent.
                        _profile = Client.ApiProfile.Profile;

                        if (IsApplicationDataValid())
                        {
                            //External Job: redirect
                            if (_job.IsExternalJob && !string.IsNullOrEmpty(_job.ExternalUrl))
                            {
                                // The action sheet is shown from the root page of the navigation
                                // stack.
                                var page = Navigation.NavigationStack[0];

                                string response = await page.DisplayActionSheet(string.Empty, Localize.GetString("cancel"), null, Localize.GetString("alert_ContinueToWebsite"), Localize.GetString("alert_EmailThisJob"));
                                // The choice is matched by comparing the returned button text with
                                // the localized labels. Cancel or dismissing the sheet matches
                                // neither, so nothing else happens.
                                if (response == Localize.GetString("alert_EmailThisJob"))
                                {
                                    //Email Job
                                    await AlertsHelper.ShowEmailJobPopup(_job.JobId, _job.JobTitle, _profile.Email);
                                }
                                else if (response == Localize.GetString("alert_ContinueToWebsite"))
                                {
                                    UrlSchemeHelper.OpenUrl(_job.ExternalUrl);

                                    // After the external site is opened, an application is still
                                    // sent through SubmitApplication.
                                    SubmitApplication();
                                }
                            }
                            else
                            {
                                // Internal Job: apply from the app
                                SubmitApplication();
                            }
                        }
                        else
                        {
                            await AlertsHelper.ShowAlert(AlertMessages.Apply.ProfileIncomplete);
                        }

                        SubmitApplicationButtonEnabled = true;
                    }
                });
            }
        }

        /// <summary>
        /// Async void, so callers cannot await it or see its exceptions; failures are handled only
        /// by the catch below. When offline it returns without any feedback.
        /// </summary>
        public async void SubmitApplication()
        {
            try
            {
                if (ConnectivityStatusManager.Instance.IsConnected())
                {
                    await AlertsHelper.ShowLoading();
                    SubmitApplicationButtonEnabled = false;
                    // The cover letter comes from the profile re-read by the submit command, and
                    // the screening answers are collected from the job.
                    _application = new ApplyRequest
                    {
                        Job = _job,
                        CoverLetter = _profile.CoverLetter,
                        ScreeningAnswers = _job.GetScreeningQuestionAnswers().ToArray()
                    };

                    var response = await Client.ApiJobs.Apply(_application);

                    // Build the response into something presentable...
                    // And throw it at the user!
                    if (response == null)
                    {
                        await AlertsHelper.ShowAlert(AlertMessages.Apply.ApplicationNotSent);
                    }
                    else if (response.Error == ApplyErrorCode.None)
                    {
                        if (response.FailedScreening)
                        {
                            await AlertsHelper.ShowAlert(AlertMessages.Apply.FailedScreening);
                        }
                        else
                        {
                            await AlertsHelper.ShowAlert(AlertMessages.Apply.ApplicationSuccessful(_job.JobTitle, _job.CompanyName));
                            Client.NewSettings.ApplicationMadeCount++;

                            // Stack jobs viewed in list mode are labelled "ListView"; every other
                            // job uses its JobSource name, so a shortlist job gives "Shortlist".
                            var applyLabel = _job.JobSource == JobSource.JobStack && App.Client.NewSettings.ListViewSelected
                                ? EventLabel.ListView.ToString()
                                : _job.JobSource.ToString();
                            AnalyticsHelper.TrackEvent(EventAction.jobseeker_application, EventCategory.key_event, applyLabel, _job.JobId);
                            AnalyticsHelper.TrackAppsFlyerEvent("brarerel_application", new Dictionary<string, object>{{"username", _profile.Email}});
                        }
                    }
                    else
                    {
                        await AlertsHelper.ShowAlert(AlertMessages.Apply.ApplicationError(response.GetErrorTitle(), response.GetErrorMessage()));
                    }
                    Page jobDetailPage = null;

                    // When several JobDetailsView pages are stacked, the loop keeps the last one,
                    // and only that page is removed before navigating back.
                    foreach (Page p in Navigation.NavigationStack)
                    {
                        if (p.GetType() == typeof(JobDetailsView))
                        {
                            jobDetailPage = p;
                        }
                    }
                    if (jobDetailPage != null)
                    {
                        Navigation.RemovePage(jobDetailPage);
                    }
                    await AlertsHelper.CloseLoading();
                    SubmitApplicationButtonEnabled = true;
                    GoBackToView();
                }
            }
            catch (Exception applicationException)
            {
                // An IndexOutOfRangeException is logged only as information about repeated
                // submissions and returns at once, leaving the loading overlay, button state and
                // alerts untouched.
                if (applicationException is IndexOutOfRangeException)
                {
                    AnalyticsHelper.LogError(new ErrorDetails() { Exception = applicationException, Message = "Multiple Submit applications initiated", MessageType = LogMessageType.Information });
                    return;
                }
                // Any other failure is logged as an error, the overlay is closed, the button is
                // re-enabled, and the not-sent alert is shown.
                AnalyticsHelper.LogError(new ErrorDetails() { Exception = applicationException, Message = "Application error", MessageType = LogMessageType.Error });
                await AlertsHelper.CloseLoading();
                SubmitApplicationButtonEnabled = true;
                await AlertsHelper.ShowAlert(AlertMessages.Apply.ApplicationNotSent);
            }
        }

        public ICommand CheckGoBack
        {
            get
            {
                return new Command(async () =>
                {
                    bool response = await AlertsHelper.ShowAlert(AlertMessages.Apply.CancelApplication);
                    // A false answer from the cancel-application alert leaves the screen; a true
                    // answer keeps the user here.
                    if (!response)
                    {
                        await Task.Delay(5);
                        GoBackToView();
                    }
                });
            }
        }
        
        private void GoBackToView()
        {
            _profileReviewed = false;
            // Detaches ClientProfileCacheUpdated from Client.ProfileCacheUpdated so the handler no
            // longer runs once this screen is left.
            Client.ProfileCacheUpdated -= ClientProfileCacheUpdated;
            GoBack.Execute(null);
        }

        /// <summary>
        /// Checks run in order and the first missing field returns false. A phone number is
        /// required, and the country picks postcode or town. A positive nationality id is required,
        /// along with an answered work-eligibility flag, where false still counts as answered. A
        /// cover letter is required when the job demands one.
        /// </summary>
        private bool IsApplicationDataValid()
        {
            //Number
            if (string.IsNullOrEmpty(_profile.PhoneNumber))
            {
                return false;
            }

            //Postcode/town
            if (_profile.Country == DataConstants.Countries[70] && string.IsNullOrEmpty(_profile.Postcode))
            {
                return false;
            }

            if (_profile.Country != DataConstants.Countries[70] && string.IsNullOrEmpty(_profile.Town))
            {
                return false;
            }

            //National right to work
            if (_profile.NationalityId <= 0)
            {
                return false;
            }

            //Eligble in uk
            if (!_profile.EligibleToWorkInUk.HasValue)
            {
                return false;
            }

            //cover letter
            if (_job.CoverLetterPreference == CoverLetterPreferenceType.Required && string.IsNullOrEmpty(_profile.CoverLetter))
            {
                return false;
            }
            return true;
        }
    }
}
