/*
 * Backs a screen where the user picks job-type search criteria as five on/off flags: permanent,
 * contract, temporary, full-time and part-time. The constructor seeds each flag from the shared
 * Client.ApiCriteria.Criteria object. Tap commands then flip the flags locally, and nothing is
 * written back until ValidateAndGo runs CheckData, which copies all five values into the criteria
 * and awaits UpdateJobTypes. OnAppearing and OnDisappearing attach and detach an
 * AuthenticationFailed handler, so its alerts appear only while the screen is showing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Helpers;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Criteria
{
    public class JobTypeViewModel : BaseCriteriaViewModel
    {
        public JobTypeViewModel()
        {
            Title = Localize.GetString("searchProcess_JobTypeTitle");
            // A null stored value leaves the backing field at its default of false and skips the
            // setter, so no change notification is raised for it.
            if (Client.ApiCriteria.Criteria.Permanent.HasValue)
                IsPermanent = Client.ApiCriteria.Criteria.Permanent.Value;
            if (Client.ApiCriteria.Criteria.Contract.HasValue)
                IsContract = Client.ApiCriteria.Criteria.Contract.Value;
            if (Client.ApiCriteria.Criteria.Temp.HasValue)
                IsTemporary = Client.ApiCriteria.Criteria.Temp.Value;
            if (Client.ApiCriteria.Criteria.FullTime.HasValue)
                IsFullTime = Client.ApiCriteria.Criteria.FullTime.Value;
            if(Client.ApiCriteria.Criteria.PartTime.HasValue)
                IsPartTime = Client.ApiCriteria.Criteria.PartTime.Value;
        }

        bool isPermanent;

        public bool IsPermanent
        {
            get
            {
                return isPermanent;
            }
            set
            {
                // The equality guard suppresses redundant notifications, for example when the
                // constructor assigns false to a field that is already false.
                if (isPermanent == value)
                    return;

                isPermanent = value;
                // Raises a change for the command property name as well as the flag, so bindings
                // to OnPermanentTapped re-read the getter and receive a fresh Command instance.
                OnPropertyChanged ("OnPermanentTapped");
                OnPropertyChanged ("IsPermanent");
            }
        }

        bool isContract;

        public bool IsContract
        {
            get
            {
                return isContract;
            }
            set
            {
                if (isContract == value)
                    return;

                isContract = value;
                OnPropertyChanged ("OnContractTapped");
                OnPropertyChanged ("IsContract");
            }
        }

        bool isTemporary;

        public bool IsTemporary
        {
            get
            {
                return isTemporary;
            }
            set
            {
                if (isTemporary == value)
                    return;

                isTemporary = value;
                OnPropertyChanged ("OnTemporaryTapped");
                OnPropertyChanged ("IsTemporary");
            }
        }

        bool isFullTime;
        public bool IsFullTime
        {
            get
            {
                return isFullTime;
            }
            set
            {
                if (isFullTime == value)
                    return;

                isFullTime = value;
                OnPropertyChanged ("OnFullTimeTapped");
                OnPropertyChanged ("IsFullTime");
            }
        }

        bool ispartTime;
        public bool IsPartTime
        {
            get
            {
                return ispartTime;
            }
            set
            {
                if (ispartTime == value)
                    return;

                ispartTime = value;
                OnPropertyChanged("OnPartTimeTapped");
                OnPropertyChanged("IsPartTime");
            }
        }

        public override void OnAppearing ()
        {
            base.OnAppearing ();
            // Each appearance must be matched by a disappearance; appearing twice in a row would
            // attach the handler twice and show each alert twice.
            Client.AuthenticationFailed += RegisterAuthenticationFailed;
        }

        public override void OnDisappearing ()
        {
            base.OnDisappearing ();
            Client.AuthenticationFailed -= RegisterAuthenticationFailed;
        }

        /// <summary>
        /// Shows the message supplied by the client as an alert. Any exception is reported to
        /// AsyncErrorHandler and then rethrown to whatever raised the event.
        /// </summary>
        async Task RegisterAuthenticationFailed (object sender, Model.DisplayAlertMessage message)
        {
            try
            {
                await AlertsHelper.ShowAlert (message);
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException (ex);
                throw;
            }
        }

        /// <summary>
        /// Writes all five flags into the shared criteria, including the false ones, so after this
        /// runs none of the stored values is null. Exceptions are reported here and not propagated.
        /// </summary>
        async Task CheckData()
        {
            try
            {
                await AlertsHelper.ShowLoading ();

                // These assignments come before the update so the criteria object already holds
                // the current selections when UpdateJobTypes is awaited.
                Client.ApiCriteria.Criteria.Permanent = IsPermanent;
                Client.ApiCriteria.Criteria.Contract = IsContract;
                Client.ApiCriteria.Criteria.Temp = IsTemporary;
                Client.ApiCriteria.Criteria.FullTime = IsFullTime;
                Client.ApiCriteria.Criteria.PartTime = IsPartTime;

                await Client.ApiCriteria.UpdateJobTypes (false);

                await AlertsHelper.CloseLoading ();
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException (ex);
            }
        }

        public override ICommand ValidateAndGo
        {
            get
            {
                // The getter builds a new Command on each read. The outer catch is a second layer,
                // because CheckData already catches its own exceptions.
                return new Command (async () =>
                {
                    try
                    {
                        await CheckData();
                    }
                    catch (Exception ex)
                    {
                        AsyncErrorHandler.HandleException (ex);
                    }
                });
            }
        }

        public override bool ParentIsFilters
        {
            get
            {
                return false;
            }
        }

        public ICommand OnPermanentTapped
        {
            get
            {
                // Toggles the flag through its setter. For example, a tap while IsPermanent is
                // false sets it to true and raises both OnPermanentTapped and IsPermanent.
                return new Command (() =>
                {
                    IsPermanent = !IsPermanent;
                });
            }
        }

        public ICommand OnContractTapped
        {
            get
            {
                return new Command (() =>
                {
                    IsContract = !IsContract;
                });
            }
        }

        public ICommand OnTemporaryTapped
        {
            get
            {
                return new Command (() =>
                {
                    IsTemporary = !IsTemporary;
                });
            }
        }

        public ICommand OnFullTimeTapped
        {
            get
            {
                return new Command (() =>
                {
                    IsFullTime = !IsFullTime;
                });
            }
        }

        public ICommand OnPartTimeTapped
        {
            get
            {
                // Follows the same toggle pattern as the other tap commands. Here the backing
                // field is named ispartTime, so edits to this property must use that spelling.
                return new Command(() =>
                {
                    IsPartTime = !IsPartTime;
                });
            }
        }

        public override ICommand GoBackToFiltersCommand
        {
            get
            {
                return new Command (() =>
                {
                });
            }
        }
    }
}
