/*
 * Turns exceptions raised by async work into user-facing reactions and error reports.
 * HandleException sorts each exception: a Refit ApiException with a non-HTML body may trigger the
 * feedback popup, the deprecation popup or a cache clear, and has its JSON error fields formatted
 * into a Slack message; an HTML body is wrapped in a new exception and logged; a
 * TaskCanceledException only shows the feedback popup. Except on the deprecation, 401 and
 * cancellation paths, the method ends by logging the original exception to analytics and breaking
 * into an attached debugger. The feedback popup is throttled by a timestamp in local storage,
 * which ShowFeedbackAlert writes and HandleShowFeedbackAlert reads.
 */
using JobseekerApp.ApiClients;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.Utils;
using static JobseekerApp.Service.ApiService;
using JobseekerApp.ServiceInterfaces;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JobseekerApp.Utils
{

    public static class AsyncErrorHandler
    {
        /// <summary>
        /// This flag means that we have already been notified that something went wrong, so we know not to throw another.
        /// </summary>
        public static bool AnErrorOccurred;

        /// <summary>
        /// Handles exceptions that happen asynchronously
        /// </summary>
        public static async void HandleException(Exception ex)
        {
            // The cast yields null for any exception that isn't a Refit ApiException, which sends
            // it past the first two branches.
            var refitException = ex as ApiException;

            if (refitException != null && !refitException.Content.StartsWith("<html>"))
            {
                // If it's a server 500 error, anywhere in the app show the "unhandled exception popup"
                if (refitException.StatusCode == System.Net.HttpStatusCode.InternalServerError)
                {
                    // There is no return after the popup, so a 500 still goes on to have its body
                    // read, sent to Slack and logged.
                    await HandleShowFeedbackAlert();
                }

                // If it's a "your app version is deprecated and requires a mandatory update" error
                if (refitException.StatusCode == (System.Net.HttpStatusCode)700)
                {
                    await AlertsHelper.ShowDeprecationPopup();
                    return;
                }

                // If it's a 401 the session is invalid and the user has a new onw in another device
                if (refitException.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // Nothing in this class resets the flag, so only the first 401 clears the
                    // cache, and every later 401 returns at once without being logged.
                    if (AnErrorOccurred)
                    {
                        return;
                    }
                    AnErrorOccurred = true;
                    await Auth.ClearCache();
                    return;
                }

                Dictionary<string, string> exceptionContent = null;
                try
                {
                    // If the body isn't a flat JSON object of string values, this throws; the
                    // failure is logged, exceptionContent stays null, no Slack message is sent,
                    // and the final report still runs.
                    exceptionContent = refitException.GetContentAs<Dictionary<string, string>>();
                }
                catch (Exception e)
                {
                    var exception = e;

                    var err = new ErrorDetails()
                    {
                        Exception = exception,
                        Message = exception.Message
                    };

                    await AnalyticsHelper.LogError(err);
                }

                // Send the error details to Slack
                if (exceptionContent != null)
                {
                    // Missing keys become empty strings so every Slack line is still written; for
                    // example, a body with only "Message" gives blank Exception Message, Message
                    // Details, Exception Type and API Stacktrace lines.
                    var message = exceptionContent.ContainsKey("Message") ? exceptionContent["Message"] : string.Empty;
                    var exceptionMessage = exceptionContent.ContainsKey("ExceptionMessage") ? exceptionContent["ExceptionMessage"] : string.Empty;
                    var messageDetails = exceptionContent.ContainsKey("MessageDetails") ? exceptionContent["MessageDetails"] : string.Empty;
                    var exceptionType = exceptionContent.ContainsKey("ExceptionType") ? exceptionContent["ExceptionType"] : string.Empty;
                    var exceptionStackTrace = exceptionContent.ContainsKey("StackTrace") ? exceptionContent["StackTrace"] : string.Empty;

                    var slackBody = string.Empty;
                    slackBody += "\r\n\r\n";
                    slackBody = slackBody + "Error URL: :page_with_curl: " + refitException.Uri.OriginalString + "\r\n";
                    slackBody = slackBody + "Error Message: :page_with_curl: " + message + "\r\n";
                    slackBody = slackBody + "Exception Message: :page_with_curl: " + exceptionMessage + "\r\n";
                    slackBody = slackBody + "Message Details: :page_with_curl: " + messageDetails + "\r\n";
                    slackBody = slackBody + "Exception Type: :page_with_curl: " + exceptionType + "\r\n";
                    slackBody = slackBody + "API Stacktrace: :page_with_curl: " + exceptionStackTrace + "\r\n";
                    slackBody = slackBody + "APP Stacktrace: :page_with_curl: " + refitException.StackTrace + "\r\n\r\n";
                    // The call isn't awaited, and any exception thrown inside it isn't caught
                    // here.
                    SendErrorMessageToSlack(slackBody);
                }

            }
            else if (refitException != null && refitException.Content.StartsWith("<html>"))
            {
                // Report the error
                var exception = new Exception("The ApiException contains HTML content. " + refitException.Content);
                var err = new ErrorDetails()
                {
                    Exception = exception,
                    Message = exception.Message
                };
                // Control still reaches the final report after this, so the original ApiException
                // is logged as well as the HTML wrapper.
                await AnalyticsHelper.LogError(err);
            }
            else if (ex.GetType() == typeof(TaskCanceledException))
            {
                // Cancelled tasks get the same throttled popup as server errors but return early,
                // so they are never logged.
                await HandleShowFeedbackAlert();
                return;
            }

            // Report the error
            var errorDetails = new ErrorDetails()
            {
                Exception = ex,
                Message = ex.Message
            };
            await AnalyticsHelper.LogError(errorDetails);

            // The break only pauses execution when a debugger is attached.
            if (Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        private async static void SendErrorMessageToSlack(string withMessage)
        {
            // The message passed in starts with two blank lines, which separates this header from
            // the error fields.
            var slackBody = ":mega: Server ERROR! (PRODUCTION)";
            slackBody += withMessage;
            await ApiClient.SendMessageToSlack(slackBody, "https://hooks.slack.com/services/YOUR_WEBHOOK_PATH");
        }


        /// <summary>
        /// The current UTC time is stored before the popup is shown, so HandleShowFeedbackAlert can
        /// suppress repeats.
        /// </summary>
        private static Task ShowFeedbackAlert()
        {
            // Set the property and show the popup
            var storage = DependencyService.Get<ILocalStorage>();
            storage.PutObject(LocalStorage.ExceptionMessageShownDate.ToString(), DateTime.UtcNow);

            return AlertsHelper.ShowFeedbackPopup(UserFeedbackType.ServerError);
        }


        public static async Task HandleShowFeedbackAlert()
        {
            var storage = DependencyService.Get<ILocalStorage>();
            var exceptionMessageShownDateString = storage.Get(LocalStorage.ExceptionMessageShownDate.ToString());

            // No stored timestamp means the popup hasn't been recorded as shown yet, so it is
            // shown at once.
            if (exceptionMessageShownDateString == null)
            {
                await ShowFeedbackAlert();
                return;
            }

            // The stored value is parsed as JSON into a DateTime.
            var exceptionMessageShownDate = JsonConvert.DeserializeObject<DateTime>(exceptionMessageShownDateString);
            // The popup is shown again only after more than one minute: if it was shown at
            // 10:00:00 UTC, an error at 10:00:40 stays silent, and one at 10:01:05 shows it and
            // stores the new time.
            var exceptionMessageShownDateMarginIsAlreadyReached = exceptionMessageShownDate.AddMinutes(1);
            if (exceptionMessageShownDateMarginIsAlreadyReached < DateTime.UtcNow)
            {
                await ShowFeedbackAlert();
            }
        }

    }
}
