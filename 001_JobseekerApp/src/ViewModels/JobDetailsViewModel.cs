/*
 * Backs the details page for a single job. It exposes the job's fields for binding and works out
 * the state of the apply, shortlist, discard and share buttons from the job's list, expiry,
 * UK-work eligibility and connectivity. Setting the job raises change notifications for every
 * derived property, and OnDataChanged then recomputes button types, images and apply text on the
 * main thread. GetJob reloads the job by id from the API. OnAppearing and OnDisappearing add and
 * remove handlers for cache refreshes, which reload the job, and for connectivity changes, which
 * switch the buttons between online and offline states.
 */
using JobseekerApp.ApiClients;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Jobs;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using JobseekerApp.Views;
using Plugin.Connectivity;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Permission = Plugin.Permissions.Abstractions.Permission;

namespace JobseekerApp.ViewModels
{
    public class JobDetailsViewModel : BaseViewModel
    {
        private Job _jobValue;
        /// <summary>
        /// Replacing the job raises notifications for every property derived from it, including the
        /// private computed flags, so bindings refresh together; an equal value is ignored, so no
        /// notifications fire.
        /// </summary>
        Job _job
        {
            get { return _jobValue; }
            set
            {
                if (object.Equals(_jobValue, value)) return;
                _jobValue = value;
                OnPropertyChanged(nameof(Logo));
                OnPropertyChanged(nameof(JobTitle));
                OnPropertyChanged(nameof(CompanyName));
                OnPropertyChanged(nameof(DisplayLocation));
                OnPropertyChanged(nameof(DisplaySalary));
                OnPropertyChanged(nameof(Type));
                OnPropertyChanged(nameof(PostedOnBy));
                OnPropertyChanged(nameof(Description));
                OnPropertyChanged(nameof(SkillsList));
                OnPropertyChanged(nameof(HasSkills));
                OnPropertyChanged(nameof(_isShortlisted));
                OnPropertyChanged(nameof(_enableShortlistAction));
                OnPropertyChanged(nameof(Shortlist));
                OnPropertyChanged(nameof(_isDiscarded));
                OnPropertyChanged(nameof(_enableDiscardAction));
                OnPropertyChanged(nameof(_isApplied));
                OnPropertyChanged(nameof(EnabledActionButtons));
                OnPropertyChanged(nameof(Discard));
                OnPropertyChanged();
            }
        }
        private bool _showLoading;
        /// <summary>
        /// Starts as true, so a signed-out user or a job not limited to UK-eligible applicants
        /// keeps apply enabled; OnDataChanged changes it only when both of those conditions hold.
        /// </summary>
        private bool _isEligibleToWorkInUkValue = true;
        public Uri Logo { get { return _job?.LogoUri; } }
        public string JobTitle { get { return _job?.JobTitle; } }
        public string CompanyName { get { return _job?.CompanyName; } }
        public string DisplayLocation { get { return _job?.DisplayLocation; } }
        public string DisplaySalary { get { return _job?.DisplaySalary; } }
        public string Type { get { return _job?.FriendlyJobType; } }
        public string PostedOnBy { get { return _job?.FriendlyPostedOnBy; } }
        public string Description { get { return _job?.Description; } }
        public List<Skill> SkillsList { get { return _job?.SkillsList; } }
        /// <summary>
        /// With a null job or null Skills the comparison is null &gt; 0, which is false, so the
        /// skills section reads as empty.
        /// </summary>
        public bool HasSkills { get { return _job?.Skills?.Length > 0; } }
        /// <summary>
        /// A job in the Applied list disables both shortlist and discard, and EnabledActionButtons
        /// hides the action row for it.
        /// </summary>
        private bool _enableShortlistAction => !_isShortlisted && !_isApplied;
        private bool _enableDiscardAction => !_isDiscarded && !_isApplied;
        private bool _isShortlisted => _job?.JobSource == JobSource.Shortlist;
        private bool _isDiscarded => _job?.JobSource == JobSource.Discardlist;
        private bool _isApplied => _job?.JobSource == JobSource.Applied;
        public bool EnabledActionButtons => !_isApplied;
        private string _discardedImage;
        public string DiscardedImage
        {
            get { return _discardedImage; }
            set
            {
                if (string.Equals(_discardedImage, value, StringComparison.Ordinal)) return;
                _discardedImage = value;
                OnPropertyChanged();
            }
        }
        private string _shortlistedImage;
        public string ShortlistedImage
        {
            get { return _shortlistedImage; }
            set
            {
                if (string.Equals(_shortlistedImage, value, StringComparison.Ordinal)) return;
                _shortlistedImage = value;
                OnPropertyChanged();
            }
        }
        private ButtonType _shortlistedButtonType;
        public ButtonType ShortlistedButtonType
        {
            get { return _shortlistedButtonType; }
            set
            {
                if (_shortlistedButtonType == value) return;
                _shortlistedButtonType = value;
                OnPropertyChanged();
            }
        }
        private ButtonType _discardedButtonType;
        public ButtonType DiscardedButtonType
        {
            get { return _discardedButtonType; }
            set
            {
                if (_discardedButtonType == value) return;
                _discardedButtonType = value;
                OnPropertyChanged();
            }
        }
        private ButtonType _shareButtonType;
        public ButtonType ShareButtonType
        {
            get { return _shareButtonType; }
            set
            {
                if (_shareButtonType == value) return;
                _shareButtonType = value;
                OnPropertyChanged();
            }
        }
        private ButtonType _applyButtonType;
        public ButtonType ApplyButtonType
        {
            get { return _applyButtonType; }
            set
            {
                if (_applyButtonType == value) return;
                _applyButtonType = value;
                OnPropertyChanged();
            }
        }
        private string _applyButtonText;
        public string ApplyButtonText
        {
            get { return _applyButtonText; }
            set
            {
                if (string.Equals(_applyButtonText, value, StringComparison.Ordinal)) return;
                _applyButtonText = value;
                OnPropertyChanged();
            }
        }
        private bool _enableApplyActionValue;
        /// <summary>
        /// Changes also notify Shortlist, so the command binding is re-read whenever apply
        /// eligibility changes.
        /// </summary>
        private bool _isEligibleToWorkInUk
        {
            get { return _isEligibleToWorkInUkValue; }
            set
            {
                if (_isEligibleToWorkInUkValue == value) return;
                _isEligibleToWorkInUkValue = value;
                OnPropertyChanged(nameof(Shortlist));
                OnPropertyChanged();
            }
        }
        private bool _enableApplyAction
        {
            get { return _enableApplyActionValue; }
            set
            {
                if (_enableApplyActionValue == value) return;
                _enableApplyActionValue = value;
                OnPropertyChanged(nameof(Shortlist));
                OnPropertyChanged();
            }
        }
        private ImageSource _shareJobImage;
        public ImageSource ShareJobImage
        {
            get { return _shareJobImage; }
            set
            {
                if (object.Equals(_shareJobImage, value)) return;
                _shareJobImage = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The connection toggle runs at once, while OnDataChanged posts its work to the main
        /// thread, so apply state can first be computed with the default eligibility and then
        /// computed again.
        /// </summary>
        public JobDetailsViewModel(Job job, bool showLoading = false)
        {
            Title = string.Empty;
            _showLoading = showLoading;
            _job = job;
            OnDataChanged();
            // Show when connected and Hide when not; ToggleConnectionStatusMessage maps Hide to
            // the offline button state.
            ToggleConnectionStatusMessage((Client.IsConnected) ? Model.Enums.Utils.ConnectionStatusView.Show : Model.Enums.Utils.ConnectionStatusView.Hide);
        }

        private void OnConnectivityChanged(object sender, ConnectionStatusView e)
        {
            ToggleConnectionStatusMessage(e);
        }

        /// <summary>
        /// Needs a non-null _job on entry, because its JobId is read before the request. Assigning
        /// the result raises all job notifications. A null result sends the page back before the
        /// alert is shown, and any other result recomputes the buttons.
        /// </summary>
        public async void GetJob()
        {
            if (_showLoading)
                await AlertsHelper.ShowLoading();

            _job = await Client.ApiJobs.GetJob(_job.JobId);

            if (_showLoading)
                await AlertsHelper.CloseLoading();

            if (_job == null)
            {
                GoBack.Execute(null);
                await AlertsHelper.ShowAlert(AlertMessages.JobDetails.JobNotAvailable);
            }
            else
                OnDataChanged();
        }

        /// <summary>
        /// Records the refresh event, then reloads only while a job is loaded; the loading
        /// indicator is controlled by the flag given to the constructor.
        /// </summary>
        private void OnJobCacheUpdated(bool showLoading)
        {
            AnalyticsHelper.TrackEventInsights(InsightsEvent.JobsUpdated, GetType());

            if (_job == null) return;

            GetJob();
        }

        public override void OnAppearing()
        {
            // Subscribing on appear and unsubscribing on disappear keeps cache refreshes from
            // reloading a page that is not on screen, and keeps the connectivity manager from
            // holding this view model after the page has gone.
            Client.JobCacheUpdated += OnJobCacheUpdated;
            ConnectivityStatusManager.Instance.ConnectivityChanged += OnConnectivityChanged;
            ToggleConnectionStatusMessage((Client.IsConnected) ? Model.Enums.Utils.ConnectionStatusView.Show : Model.Enums.Utils.ConnectionStatusView.Hide);
            base.OnAppearing();
        }

        public override void OnDisappearing()
        {
            _jobDetailsClickEnabled = true;
            Client.JobCacheUpdated -= OnJobCacheUpdated;
            ConnectivityStatusManager.Instance.ConnectivityChanged -= OnConnectivityChanged;
            base.OnDisappearing();
        }

        private void OnDataChanged()
        {
            // The button state is computed on the UI thread, so the property-changed
            // notifications it raises come from that thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                // A missing profile value counts as eligible, so only an explicit false blocks
                // applying: null gives true, true gives true, false gives false.
                if (Client.IsSignedIn && _job.EligibleUkOnly)
                    _isEligibleToWorkInUk = !Client.ApiProfile.Profile.EligibleToWorkInUk.HasValue || (Client.ApiProfile.Profile.EligibleToWorkInUk.HasValue && Client.ApiProfile.Profile.EligibleToWorkInUk.Value);
                // A disabled action shows its selected state; for a shortlisted job, shortlist
                // becomes Shortlisted with "shortlist_selected" while discard stays Secondary with
                // "discard_unselected".
                DiscardedButtonType = _enableDiscardAction ? ButtonType.Secondary : ButtonType.Discarded;
                ShortlistedButtonType = _enableShortlistAction ? ButtonType.Secondary : ButtonType.Shortlisted;
                DiscardedImage = _enableDiscardAction ? "discard_unselected" : "discard_selected";
                ShortlistedImage = _enableShortlistAction ? "shortlist_unselected" : "shortlist_selected";
                // Connectivity is read once here; later changes arrive through
                // ToggleConnectionStatusMessage from the connectivity subscription.
                if (Client.IsConnected)
                    OnlineEnabledButtons();
                else
                    OfflineDisabledButtons();
            });
        }

        /// <summary>
        /// Only apply and share depend on the connection; the shortlist and discard buttons keep
        /// their state.
        /// </summary>
        private void OfflineDisabledButtons()
        {
            _enableApplyAction = false;
            ApplyButtonType = ButtonType.Offline;
            ShareButtonType = ButtonType.Offline;
            ShareJobImage = ImageSource.FromFile("share_icon_disabled");
        }
        /// <summary>
        /// Any value other than Hide is treated as online.
        /// </summary>
        public void ToggleConnectionStatusMessage(ConnectionStatusView toggleStatus)
        {
            if (toggleStatus == ConnectionStatusView.Hide)
                OfflineDisabledButtons();
            else
                OnlineEnabledButtons();
        }
        private void OnlineEnabledButtons()
        {
            try
            {
                {
                    // Apply is enabled only when the job has not been applied for, has not expired
                    // and the user is eligible; a null job throws here and is logged below instead
                    // of escaping.
                    _enableApplyAction = !_isApplied && !_job.IsExpired && _isEligibleToWorkInUk;
                    ApplyButtonType = _enableApplyAction ? ButtonType.Primary : ButtonType.Disabled;
                    ShareButtonType = ButtonType.Tertiary;
                    // The later assignments override the earlier ones, so applied wins over
                    // expired, expired over ineligible, and ineligible over the external or
                    // apply-now text; an expired job already applied for shows the applied text
                    // followed by FriendlyAppliedOn.
                    ApplyButtonText = _job.IsExternalJob ? Localize.GetString("applyExternalButton") : Localize.GetString("applyNowButton");
                    if (!_isEligibleToWorkInUk) ApplyButtonText = Localize.GetString("youAreNotElegibleToApply");
                    if (_job.IsExpired) ApplyButtonText = Localize.GetString("thisJobHasEnded");
                    if (_isApplied) ApplyButtonText = $"{Localize.GetString("youAppliedForThisJob")} {_job.FriendlyAppliedOn}";
                    ShareJobImage = ImageSource.FromFile("share_icon");
                }
            }
            catch (Exception exception)
            {
                // Whether the job was null is logged so that failures caused by a missing job can
                // be told apart from others.
                var customDetails = new Dictionary<string, string> { { "ClassType", GetType().ToString() }, { "Method", nameof(OnlineEnabledButtons) }, { "JobIsNull", (_job == null).ToString() }, { "Job", _job?.ToString() } };
                AnalyticsHelper.LogError(new ErrorDetails { Exception = exception, Message = exception.Message }, customDetails);
            }
        }
        /// <summary>
        /// The property builds a new Command on each read. Discarding an already discarded job does
        /// nothing; otherwise the job is sent to the discard list and the page closes.
        /// </summary>
        public ICommand Discard => new Command(() =>
        {
            if (_job.JobSource == JobSource.Discardlist) return;
            AnalyticsHelper.TrackEvent(EventAction.discard_job_button, EventCategory.key_event, GetType());
            Client.ApiJobs.Discard(_job);
            GoBack.Execute(null);
        });
        public ICommand Shortlist => new Command(() =>
        {
            if (_job.JobSource == JobSource.Shortlist) return;
            // The badge is raised only when the Shortlisted tab is not the one selected.
            if (App.SelectedTab != MyJobsTab.Shortlisted)
            {
                App.ShortlistedCount++;
                App.ChangeBadgeNumber(App.ShortlistedCount);
            }
            AnalyticsHelper.TrackEvent(EventAction.shortlist_job_button, EventCategory.key_event, GetType());
            // Buttons are recomputed before the job is passed to the shortlist call.
            OnDataChanged();
            Client.ApiJobs.Shortlist(_job);
        });
        public ICommand Share => new Command(async () =>
        {
            // Share does nothing while offline; the popup's email field is prefilled with the
            // profile email only for a signed-in user, otherwise it is empty.
            if (!ConnectivityStatusManager.Instance.IsConnected()) return;

            var emailUserValue = string.Empty;
            if (Client.IsSignedIn)
                emailUserValue = Client.ApiProfile.Profile.Email;

            await AlertsHelper.ShowEmailJobPopup(_job.JobId, _job.JobTitle, emailUserValue);
        });
        public ICommand Apply => new Command(async () =>
        {
            if (!ConnectivityStatusManager.Instance.IsConnected()) return;

            // The command repeats the button's rules, so a tap while offline or while apply is
            // disabled has no effect.
            if (!_enableApplyAction) return;

            AnalyticsHelper.TrackEvent(EventAction.apply, EventCategory.click_event, GetType());

            // Jobs with screening questions go to the question page first; other jobs show the
            // loading indicator and open the apply page straight away, and the indicator is not
            // closed here.
            if (_job.ScreeningQuestions != null && _job.ScreeningQuestions.Any())
                await Navigation.PushAsync(new ScreeningQuestionView(new ScreeningQuestionViewModel(_job)));
            else
            {
                await AlertsHelper.ShowLoading();
                await Navigation.PushAsync(new ApplyPage(new ApplyViewModel(_job)));
            }
        });
        /// <summary>
        /// Records the back action before leaving the page.
        /// </summary>
        public ICommand GoBackViewCommand => new Command(() =>
        {
            AnalyticsHelper.TrackEvent(EventAction.back_to_stack, EventCategory.click_event, GetType());
            GoBack.Execute(null);
        });
    }
}
