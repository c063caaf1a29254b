/*
 * Handles the dashboard screen appearing and acts on any deep link left in local storage.
 * OnAppearing records a startup timing once, logs whether notifications are on, then schedules
 * ProcessDeeplink after a short delay. ProcessDeeplink reads and removes the stored link, then
 * picks a handler from its URI. App-scheme links open a job or switch tabs. File links upload a
 * CV. Emailed links on a set mail host are resolved by their redirect target. Every link is then
 * logged to analytics by source, and a job page opens if a job id is still pending.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Auth;
using JobseekerApp.Dtos;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.ServiceInterfaces;
using static JobseekerApp.Model.Enums.Utils;
using Newtonsoft.Json;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using static JobseekerApp.Model.Enums.GA;
using System.Net.Http;

namespace JobseekerApp.ViewModels
{
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// Set true by the constructor and cleared on the first OnAppearing, so the dashboard speed
        /// tracker is stopped only once per instance.
        /// </summary>
        bool _firstLoad;

        public DashboardViewModel()
        {
            _firstLoad = true;
        }
        
        public override void OnAppearing()
        {
            base.OnAppearing();
            
            if (_firstLoad) {
                AnalyticsHelper.StopTrackSpeed(SpeedTracker.Dashboard, true);
                _firstLoad = false;
            }

            // Runs on every appearance, not only the first, so the notification state is logged
            // each time the dashboard is shown.
            AnalyticsHelper.TrackEvent(DependencyService.Get<IETPushService>().AreNotificationsEnabled ? EventAction.user_notification_enabled : EventAction.user_notification_disabled, EventCategory.key_event, GetType());

            // The continuation runs ProcessDeeplink off the UI thread after 100 ms, which is why
            // job navigation later marshals back with BeginInvokeOnMainThread.
            Task.Delay(100).ContinueWith(task => {
                ProcessDeeplink();
            });
        }

        private async void ProcessDeeplink()
        {
            // Load and remove Deep link data from local storage
            var deepLinkString = DependencyService.Get<ILocalStorage>().GetAndRemove(LocalStorage.DeepLinkInUse.ToString());

            // GetAndRemove clears the stored link as it reads it, so a link is processed once;
            // with nothing stored, no analytics event is sent.
            if (deepLinkString == null) return;

            DeepLink deepLink = JsonConvert.DeserializeObject<DeepLink>(deepLinkString);

			Uri deepLinkUrl = deepLink.Deeplink;
            string jobId = null;
            
            try
            {
                // Only the app's own scheme enters this switch; a host matching no listed endpoint
                // falls to the default and shows the jobs feed.
                if (deepLinkUrl.Scheme == DeepLinks.Schemes.reedapp.ToString())
                    switch (Model.Enums.ParseEnum<DeepLinks.EndPoints>(deepLinkUrl.Host))
                    {
                        case DeepLinks.EndPoints.job:
                            jobId = deepLinkUrl.ParseQueryKeyValue("id");

                            // A job link with no id returns at once, skipping the source analytics
                            // at the end of the method.
                            if (string.IsNullOrEmpty(jobId)) return;

                            if (App.Client.IsConnected)
                            {

                                // Check if it is coming from an email
                                var urlSource = deepLinkUrl.ParseQueryKeyValue("source");
                                if (!string.IsNullOrEmpty(urlSource))
                                    if (urlSource == DeepLinks.UrlSource.jbalert.ToString()) deepLink.Source = DeepLinks.Source.Email;


                                await GoToJobDetail(jobId);
                            }
                            else
                            {
                                await AlertsHelper.ShowAlert(AlertMessages.Generic.NoInternetConnection);
                            }
                            // Cleared after the job page has been opened here, so the shared
                            // job-id check at the end of the method does not open it a second
                            // time.
                            jobId = null;
                            break;
                        case DeepLinks.EndPoints.cvupload:
                            DashboardChangeTab(TabIndex.Profile);
                            var profilePage = App.ActivePage as ProfilePage;
                            // Spins until the tab switch has made a ProfilePage the active page,
                            // because the CV command below is run on that page's view model.
                            while (profilePage == null)
                                profilePage = App.ActivePage as ProfilePage;
                            if (Client.IsSignedIn)
                            {
                                profilePage.ViewModel.OnChangeCVCommand.Execute(null);
                            }
                            else
                            {
                                await AlertsHelper.ShowAlert(AlertMessages.Auth.PleaseSignInFirst);
                            }
                            break;
                        case DeepLinks.EndPoints.profile:
                            DashboardChangeTab(TabIndex.Profile);
                            break;
                        case DeepLinks.EndPoints.shortlist:
                            DashboardChangeTab(TabIndex.MyJobs, SubTabIndex.Shortlist);
                            break;
                        case DeepLinks.EndPoints.settings:
                            DashboardChangeTab(TabIndex.Settings);
                            break;
                        default:
                            DashboardChangeTab(TabIndex.JobsFeed);
                            break;
                    }
            }
            catch (Exception ex) {
                AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = "Deeplink URL: " + deepLinkUrl +" - " + ex.Message });
            }

            // File links point to a local document to upload as a CV; this check runs even after
            // the app-scheme branch, but a URI has only one scheme.
            if (deepLinkUrl.Scheme == DeepLinks.Schemes.file.ToString())
            {
                if (App.Client.IsConnected)
                {
                    // The tab is only switched when navigation is at the root and neither the
                    // profile nor the apply page is already showing.
                    if (Navigation.NavigationStack.Count == 1 && (App.ActivePage).GetType() != typeof(ProfilePage) && (App.ActivePage).GetType() != typeof(ApplyPage)) {
                        DashboardChangeTab(TabIndex.Profile);
                        var profilePage = App.ActivePage as ProfilePage;
                        while (profilePage == null)
                            profilePage = App.ActivePage as ProfilePage;
                    }

                    // Starts as an error result so that, if loading the file throws, the finally
                    // block still hands AddCloudCV a result carrying UnknownError.
                    CloudChooserResult result = new CloudChooserResult { Error = ResponseObjects.ErrorCodes.CVErrorCode.UnknownError };
                    try
                    {
                        var bytes = DependencyService.Get<IDataStorage>().LoadTemporaryFile(deepLinkUrl.LocalPath);
                        var filename = System.IO.Path.GetFileName(deepLinkUrl.ToString());
                        result = new CloudChooserResult
                        {
                            Name = filename,
                            CvBytes = bytes
                        };
                    }
                    catch (Exception ex) {
                        AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = "Upload CV - Type: " + GetType().ToString() + " - " + ex.Message });
                    }
                    finally
                    {
                        // Runs whether or not the file loaded, so the upload call and its
                        // analytics event always follow an attempt.
                        Client.ApiProfile.AddCloudCV(result);

                        AnalyticsHelper.TrackEvent(EventAction.cv_upload_external, EventCategory.click_event, typeof(ProfileViewModel));
                    }
                }
                else
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Generic.NoInternetConnection);
                }
            }

            // Links on this mail host are redirect links; the real destination is read from the
            // redirect response rather than followed.
            if ((deepLinkUrl.Scheme == "http" || deepLinkUrl.Scheme == "https") && deepLinkUrl.Host == "click.mail.jobboard.example")
            {
                if (App.Client.IsConnected)
                {
                    try
                    {
                        // With automatic redirects off, GetAsync returns the redirect response
                        // itself, so its Location header holds the target URL.
                        var handler = new HttpClientHandler { AllowAutoRedirect = false };
                        var client = new HttpClient(handler);
                        var requestMessage = await client.GetAsync(deepLinkUrl.OriginalString);
                        var newRedirectedUrl = requestMessage.Headers.Location;
                        var medium = newRedirectedUrl.ParseQueryKeyValue("utm_medium");
                        var source = newRedirectedUrl.ParseQueryKeyValue("utm_source");
                        var path = newRedirectedUrl.AbsolutePath;

                        // Email links are only turned into a job id when the path holds "jobs" and
                        // the source is a job alert or newsletter. Other email targets do nothing,
                        // and non-email targets open outside the app.
                        if (medium == "email")
                        {
                            if (path.Contains("jobs"))
                            {
                                if (source == DeepLinks.UrlSource.jbalert.ToString() || source == DeepLinks.UrlSource.nwsltr.ToString())
                                {
                                    // The last path segment is taken as the id: for a path
                                    // "/jobs/some-title/12345" the segments end in "12345"; a path
                                    // ending in "/" gives "12345/", which fails the int check
                                    // below and is opened as a URL.
                                    jobId = newRedirectedUrl.Segments[newRedirectedUrl.Segments.Length - 1];
                                    deepLink.Source = DeepLinks.Source.Email;

                                    // for osr urls jobId result gives us the string "job.aspx", so we can check this using an int parse and do the url opening instead
                                    int i;
                                    if (!int.TryParse(jobId, out i))
                                    {
                                        UrlSchemeHelper.OpenUrl(newRedirectedUrl.OriginalString);
                                        jobId = null;
                                    }
                                }
                            }
                        }
                        else
                        {
                            UrlSchemeHelper.OpenUrl(newRedirectedUrl.OriginalString);
                        }
                    }
                    catch (Exception ex)
                    {
                        AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = "Deeplink URL: " + deepLinkUrl + " - " + ex.Message});
                    }
                }
                else
                {
                    await AlertsHelper.ShowAlert(AlertMessages.Generic.NoInternetConnection);
                }


            }


            // Source is Email if set by the job-link or redirect branch above; otherwise it keeps
            // the value stored with the link.
            switch (deepLink.Source)
			{
				case DeepLinks.Source.Email:
					AnalyticsHelper.TrackEvent(EventAction.job_alert_email, EventCategory.visit_event, deepLink.Deeplink.OriginalString);
					break;
				case DeepLinks.Source.ExactTarget:
					AnalyticsHelper.TrackEvent(EventAction.open_push_notification, EventCategory.visit_event, deepLink.Deeplink.OriginalString);
					break;
				default:
					AnalyticsHelper.TrackEvent(EventAction.open_deeplink, EventCategory.visit_event, deepLink.Deeplink.OriginalString);
					break;
			}
            // Only the redirect branch leaves a numeric job id here; the app-scheme job case has
            // already navigated and cleared it.
            if (jobId == null) return;
			try
			{
				await GoToJobDetail(jobId);
			}
			catch (Exception ex)
			{
				AnalyticsHelper.LogError(new ErrorDetails { Exception = ex, Message = "Deeplink URL: " + deepLinkUrl + " - " + ex.Message });
			}
        }

        /// <summary>
        /// Fetches the job by id and pushes its detail page, or shows a not-available alert when
        /// the API returns null. Errors are reported and rethrown to the caller's catch.
        /// </summary>
        private async Task GoToJobDetail(string jobId)
        {
            try
            {
                int id = 0;
                // A non-numeric id leaves id at 0, so "abc" requests job 0 rather than failing
                // here.
                int.TryParse(jobId, out id);

                // Get job info and go to its detail page
                var job = await Client.ApiJobs.GetJob(id);
                if (job != null)
                {
                    // Page navigation is pushed on the main thread because this method is reached
                    // from the delayed background continuation.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Navigation.PushAsync(new JobDetailsView(new JobDetailsViewModel(job, true)));
                    });
                }
                else
                {
                    await AlertsHelper.ShowAlert(AlertMessages.JobDetails.JobNotAvailable);
                }
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // Rethrown after reporting so ProcessDeeplink's surrounding catch also logs it
                // with the deep-link URL.
                throw;
            }
        }
    }
}
