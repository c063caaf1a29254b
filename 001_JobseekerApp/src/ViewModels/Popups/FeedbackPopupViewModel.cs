/*
 * Gathers free-text feedback in a popup and sends it to the server together with the current
 * search criteria. The constructor sets the popup text and fixes the feedback type. The Accepted
 * command builds an AppFeedback from the input, the criteria from Client.ApiCriteria and the user
 * id from Client.ApiProfile, then hands it to SendFeedback. When the server reports failure, the
 * same feedback is relabelled as a server error and forwarded to Slack instead.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.RequestObjects;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using Xamarin.Forms;
using JobseekerApp.Views;
using Rg.Plugins.Popup.Services;
using Plugin.Connectivity;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ApiClients;
using System.Net.Http;
using Newtonsoft.Json;

namespace JobseekerApp.ViewModels.Popups
{
    public class FeedbackPopupViewModel : BaseViewModel
    {
        string _messageTitle;
        public string MessageTitle
        {
            get { return _messageTitle; }
            set
            {
                if (string.Equals(_messageTitle, value, StringComparison.Ordinal))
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
                if (string.Equals(_messageDescription, value, StringComparison.Ordinal))
                    return;

                _messageDescription = value;
                OnPropertyChanged();
            }
        }

        string _cancel;
        public string Cancel
        {
            get { return _cancel; }
            set
            {
                if (string.Equals(_cancel, value, StringComparison.Ordinal))
                    return;

                _cancel = value;
                OnPropertyChanged();
            }
        }

        string _accept;
        public string Accept
        {
            get { return _accept; }
            set
            {
                if (string.Equals(_accept, value, StringComparison.Ordinal))
                    return;

                _accept = value;
                OnPropertyChanged();
            }
        }

        string _inputText;
        public string InputText
        {
            get { return _inputText; }
            set
            {
                if (string.Equals(_inputText, value, StringComparison.Ordinal))
                    return;

                _inputText = value;
                // Raising a change for Accepted makes the view read the command again after each
                // edit, and each read returns a new Command.
                OnPropertyChanged("Accepted");
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Fixed at construction and copied into every AppFeedback that Accepted builds.
        /// </summary>
        UserFeedbackType _userFeedbackType;

        public FeedbackPopupViewModel(DisplayAlertMessage message, UserFeedbackType userFeedbackType)
        {
            MessageTitle = message.Title;
            MessageDescription = message.Message;
            Cancel = message.Cancel;
            Accept = message.Accept;
            _userFeedbackType = userFeedbackType;
        }

        public ICommand Accepted
        {
            get
            {
                return new Command(() =>
                {
                    // Null or empty input does nothing and leaves the popup open.
                    if (!string.IsNullOrEmpty(InputText))
                    {
                        // The criteria go in twice: once as JSON serialized from the criteria
                        // dictionary, and once as a query string built with the profile's user id.
                        var appFeedback = new AppFeedback()
                        {
                            UserFeedbackType = _userFeedbackType,
                            SearchCriteria = Newtonsoft.Json.JsonConvert.SerializeObject(Client.ApiCriteria.Criteria.ToCriteriaDictionary()),
                            UserFeedback = InputText.Trim(),
							QueryString = Client.ApiCriteria.Criteria.ToQueryString(Client.ApiProfile.Profile.UserId)
                        };

                        // The returned task is not awaited, so the command returns at once while
                        // SendFeedback catches its own errors.
                        SendFeedback(appFeedback);
                    }
                });
            }
        }

        async Task SendFeedback(AppFeedback appFeedback)
        {
            try
            {
                await AlertsHelper.CloseCurrent();

                var result = await Client.SendUserFeedback(appFeedback);
                // Example: input "  Slow search " is sent as "Slow search"; if the server returns
                // false, it becomes type ServerError with the text "Automatic error message: Slow
                // search" before going to Slack.
                if (result)
                    await AlertsHelper.ShowToast(ToastType.MessageSent, AlertsHelper.DefaultToastDuration);
                else
                {
                    // failed to send job feedback to server - error points to server issue, so send to slack
                    appFeedback.UserFeedbackType = UserFeedbackType.ServerError;
                    appFeedback.UserFeedback = "Automatic error message: " + appFeedback.UserFeedback;
                    await ApiClient.SendMessageToSlack(appFeedback.ToString(), Constants.SLACKFEEDBACKURL);
                }
            }
            catch (System.Exception ex)
            {
                // Errors from closing the popup, the server call or the Slack post all end up
                // here.
                AsyncErrorHandler.HandleException(ex);
            }
        }
    }
}
