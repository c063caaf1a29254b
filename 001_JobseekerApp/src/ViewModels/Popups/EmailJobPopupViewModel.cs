/*
 * Collects sender and recipient addresses for emailing a job and sends them when SendEmail runs.
 * The title defaults to a localized string, and an optional description is shown only when it is
 * non-empty. JobId and JobTitle identify the job and become the request's id and subject. Sending
 * closes the popup and shows a loading indicator around the Client.EmailJob call. On success it
 * then logs an analytics event and shows a message-sent toast.
 */
using System.Runtime.CompilerServices;
using System.Windows.Input;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.RequestObjects;
using JobseekerApp.Helpers;
using Xamarin.Forms;
using JobseekerApp.Views;
using JobseekerApp.Utils;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.ViewModels.Popups
{
    public class EmailJobPopupViewModel : BaseViewModel
    {
        string _messageTitle = Localize.GetString("alert_EmailThisJob");
        public string MessageTitle
        {
            get { return _messageTitle; }
            set
            {
                if (string.Equals(_messageTitle, value, System.StringComparison.Ordinal))
                    return;

                _messageTitle = value;
                OnPropertyChanged();
            }
        }

        string _messageDescription;
        public string MessageDescription
        {
            get { return _messageDescription; }
            set
            {
                if (string.Equals(_messageDescription, value, System.StringComparison.Ordinal))
                    return;

                _messageDescription = value;
                // ShowMessageDescription is computed from this value, so its change must be raised
                // here for the view to show or hide the description.
                OnPropertyChanged("ShowMessageDescription");
                OnPropertyChanged();
            }
        }

        public bool ShowMessageDescription
        {
            get { return !string.IsNullOrEmpty(MessageDescription); }
        }

        string _emailFrom;
        public string EmailFrom
        {
            get { return _emailFrom; }
            set
            {
                if (string.Equals(_emailFrom, value, System.StringComparison.Ordinal))
                    return;

                _emailFrom = value;
                OnPropertyChanged();
            }
        }

        string _emailTo;
        public string EmailTo
        {
            get { return _emailTo; }
            set
            {
                if (string.Equals(_emailTo, value, System.StringComparison.Ordinal))
                    return;

                _emailTo = value;
                OnPropertyChanged();
            }
        }

        string _jobTitle;
        public string JobTitle
        {
            get { return _jobTitle; }
            set
            {
                if (string.Equals(_jobTitle, value, System.StringComparison.Ordinal))
                    return;

                _jobTitle = value;
                OnPropertyChanged();
            }
        }

        int _jobId;
        public int JobId
        {
            get { return _jobId; }
            set
            {
                if (_jobId == value)
                    return;

                _jobId = value;
                OnPropertyChanged();
            }
        }

        public ICommand SendEmail
        {
            get
            {
                return new Command(async () =>
                {
                    // Missing addresses make the command return silently with the popup still
                    // open; no format check is done here.
                    if (string.IsNullOrEmpty(EmailFrom) || string.IsNullOrEmpty(EmailTo))
                    {
                        return;
                    }

                    // The popup is closed before the loading indicator appears, so the two are not
                    // shown at once.
                    await AlertsHelper.CloseCurrent();

                    EmailJobRequest request = new EmailJobRequest
                    {
                        EmailFrom = EmailFrom,
                        EmailTo = EmailTo,
                        JobId = JobId,
                        Subject = JobTitle
                    };

                    await AlertsHelper.ShowLoading();

                    var success = await Client.EmailJob(request);

                    // Loading is closed whatever the result, but a failed send only skips the
                    // tracking and the toast, with no message to the user.
                    await AlertsHelper.CloseLoading();

                    //Acknowledgement
                    if (success)
                    {
                        // The event records the type of the active page and the id of the job that
                        // was sent.
                        AnalyticsHelper.TrackEvent(EventAction.send_email, EventCategory.click_event, App.ActivePage.GetType(), JobId);
                        await AlertsHelper.ShowToast(ToastType.MessageSent, AlertsHelper.DefaultToastDuration);
                    }
                });
            }
        }
    }
}
