/*
 * Shows four email opt-in switches backed by flags on the cached API profile, and saves each
 * change as soon as it is toggled. RefreshData copies the profile flags into the bound properties,
 * both at construction and whenever the client raises ProfileCacheUpdated. Every toggle command
 * keeps the same order: show loading, flip the local flag, copy it into the profile, then save. On
 * failure the callback undoes both changes; on success an analytics event for the new value is
 * tracked and the loading alert is closed.
 */
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.GA;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Settings
{
    public class ContactsViewModel : BaseViewModel
    {
        /// <summary>
        /// Local copies of the profile's opt-in flags. Each toggle writes its field and the
        /// matching profile flag to the same value.
        /// </summary>
        private bool _emailMeJobs;
        private bool _emailMeAboutJobs;
        private bool _emailMeOther;
        private bool _emailMeThirdParty;

        public ContactsViewModel()
        {
            Title = "Email Notifications";
            CustomNavRightButtonVisible = false;
            CustomNavBrarerelLogoIsVisible = false;
            CustomNavBackButtonCommand = GoBack;

            // Subscribing here means a profile cache update raised by the client also updates
            // these switches while this view model is attached.
            Client.ProfileCacheUpdated += ClientOnProfileCacheUpdated;

            RefreshData();
        }

        /// <summary>
        /// Reads through Client.ApiProfile.Profile, so the profile must be loaded before this view
        /// model is built. The setters skip unchanged values, so a refresh notifies only the flags
        /// that differ.
        /// </summary>
        private void RefreshData()
        {
            EmailMeJobs = Client.ApiProfile.Profile.OptIntoJobAlerts;
            EmailMeAboutJobs = Client.ApiProfile.Profile.OptIntoBrarerelContact;
            EmailMeOther = Client.ApiProfile.Profile.OptIntoBrarerelMarketing;
            EmailMeThirdParty = Client.ApiProfile.Profile.OptIntoThirdPartyMarketing;
        }

        /// <summary>
        /// showLoading is ignored, and every cache update refreshes the switches the same way.
        /// </summary>
        private void ClientOnProfileCacheUpdated(bool showLoading)
        {
            RefreshData();
        }

        /// <summary>
        /// Saves the contact preferences. If the save throws, undo puts the switch and the profile
        /// back, the loading alert is closed and false is returned.
        /// </summary>
        private async Task<bool> SaveContactPreference(Action undo)
        {
            try
            {
                await Client.ApiProfile.SaveContactPreference();
                return true;
            }
            catch (Exception)
            {
                // undo runs before the loading alert closes, so the switch and the profile are
                // already back when the alert goes away.
                undo();
                await AlertsHelper.CloseLoading();
                return false;
            }
        }

        public bool EmailMeJobs
        {
            get { return _emailMeJobs; }
            set
            {
                // The equality check keeps a refresh or an undo from raising PropertyChanged when
                // the value is already the same.
                if (_emailMeJobs == value)
                    return;
                _emailMeJobs = value;
                OnPropertyChanged("EmailMeJobs");
            }
        }

        public ICommand ToggleEmailMeJobs
        {
            get
            {
                return new Command(async () =>
                {
                    await AlertsHelper.ShowLoading();

                    // Example: the switch shows false, then it and the profile flag become true.
                    // If the save throws, undo negates again, and both return to false.
                    EmailMeJobs = !EmailMeJobs;
                    // The profile object is updated in place. If the save fails, the local flag
                    // and the cached profile are put back.
                    Client.ApiProfile.Profile.OptIntoJobAlerts = EmailMeJobs;
                    // If the save throws, the event is not tracked and the loading alert is closed.
                    if (!await SaveContactPreference(() =>
                    {
                        EmailMeJobs = !EmailMeJobs;
                        Client.ApiProfile.Profile.OptIntoJobAlerts = EmailMeJobs;
                    }))
                        return;

                    // The action is picked from the profile flag after a successful save, so it
                    // matches the value just saved.
                    var action = Client.ApiProfile.Profile.OptIntoJobAlerts ? EventAction.job_alerts_enabled : EventAction.job_alerts_disabled;
                    AnalyticsHelper.TrackEvent(action, EventCategory.key_event, GetType());

                    // On success the loading alert closes here, after tracking. On failure
                    // SaveContactPreference has already closed it and the command has returned.
                    await AlertsHelper.CloseLoading();
                });
            }
        }

        public bool EmailMeAboutJobs
        {
            get { return _emailMeAboutJobs; }
            set
            {
                if (_emailMeAboutJobs == value)
                    return;
                _emailMeAboutJobs = value;
                OnPropertyChanged("EmailMeAboutJobs");
            }
        }

        public ICommand ToggleEmailMeAboutJobs
        {
            get
            {
                // Same flow as ToggleEmailMeJobs, for the OptIntoBrarerelContact flag.
                return new Command(async () =>
                {
                    await AlertsHelper.ShowLoading();

                    EmailMeAboutJobs = !EmailMeAboutJobs;
                    Client.ApiProfile.Profile.OptIntoBrarerelContact = EmailMeAboutJobs;
                    if (!await SaveContactPreference(() =>
                    {
                        EmailMeAboutJobs = !EmailMeAboutJobs;
                        Client.ApiProfile.Profile.OptIntoBrarerelContact = EmailMeAboutJobs;
                    }))
                        return;

                    // As in ToggleEmailMeJobs, the event reflects the saved value of this flag.
                    var action = Client.ApiProfile.Profile.OptIntoBrarerelContact ? EventAction.brarerel_contact_enabled : EventAction.brarerel_contact_disabled;
                    AnalyticsHelper.TrackEvent(action, EventCategory.key_event, GetType());

                    await AlertsHelper.CloseLoading();
                });
            }
        }

        public bool EmailMeOther
        {
            get { return _emailMeOther; }
            set
            {
                if (_emailMeOther == value)
                    return;
                _emailMeOther = value;
                OnPropertyChanged("EmailMeOther");
            }
        }

        public ICommand ToggleEmailMeOther
        {
            get
            {
                // Same flow as ToggleEmailMeJobs, for the OptIntoBrarerelMarketing flag.
                return new Command(async () =>
                {
                    await AlertsHelper.ShowLoading();

                    EmailMeOther = !EmailMeOther;
                    Client.ApiProfile.Profile.OptIntoBrarerelMarketing = EmailMeOther;
                    if (!await SaveContactPreference(() =>
                    {
                        EmailMeOther = !EmailMeOther;
                        Client.ApiProfile.Profile.OptIntoBrarerelMarketing = EmailMeOther;
                    }))
                        return;

                    var action = Client.ApiProfile.Profile.OptIntoBrarerelMarketing ? EventAction.brarerel_marketing_enabled : EventAction.brarerel_marketing_disabled;
                    AnalyticsHelper.TrackEvent(action, EventCategory.key_event, GetType());

                    await AlertsHelper.CloseLoading();
                });
            }
        }

        public bool EmailMeThirdParty
        {
            get { return _emailMeThirdParty; }
            set
            {
                if (_emailMeThirdParty == value)
                    return;
                _emailMeThirdParty = value;
                OnPropertyChanged("EmailMeThirdParty");
            }
        }

        public ICommand ToggleEmailMeThirdParty
        {
            get
            {
                // Same flow as ToggleEmailMeJobs, for the OptIntoThirdPartyMarketing flag.
                return new Command(async () =>
                {
                    await AlertsHelper.ShowLoading();

                    EmailMeThirdParty = !EmailMeThirdParty;
                    Client.ApiProfile.Profile.OptIntoThirdPartyMarketing = EmailMeThirdParty;
                    if (!await SaveContactPreference(() =>
                    {
                        EmailMeThirdParty = !EmailMeThirdParty;
                        Client.ApiProfile.Profile.OptIntoThirdPartyMarketing = EmailMeThirdParty;
                    }))
                        return;

                    // Tracked only when the save succeeds, from the flag value now in the profile.
                    var action = Client.ApiProfile.Profile.OptIntoThirdPartyMarketing ? EventAction.third_party_marketing_enabled : EventAction.third_party_marketing_disabled;
                    AnalyticsHelper.TrackEvent(action, EventCategory.key_event, GetType());

                    await AlertsHelper.CloseLoading();
                });
            }
        }
    }
}
