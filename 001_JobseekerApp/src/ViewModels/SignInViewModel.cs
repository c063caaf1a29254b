/*
 * Backs a combined sign-in and registration screen. The Action property picks which form is shown
 * and which client call GoToSignInRegister makes. Entries are held in change-notifying properties
 * and checked in a fixed order by ValidateDetails. They are then passed to Client.SignIn or
 * Client.CheckRegistration between a loading indicator being shown and closed. While the page is
 * visible, handlers are attached to Client events: a failed authentication shows an alert, and the
 * criteriaNeeded flag given at construction decides whether the job titles page is pushed or this
 * page pops when initialisation completes.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System.Windows.Input;
using Xamarin.Forms;
using JobseekerApp.Helpers;
using JobseekerApp.Extensions;
using JobseekerApp.Views;
using JobseekerApp.Utils;
using JobseekerApp.Data;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums.Auth;
using JobseekerApp.Views.Criteria;
using JobseekerApp.ViewModels.Criteria;

namespace JobseekerApp.ViewModels
{
    public class SignInViewModel : BaseViewModel
	{
        string _emailAddress;
        string _password;
        string _firstName;
        string _lastName;
        bool _optInToJobAlerts;
        /// <summary>
        /// Selects between the sign-in and registration forms; it is changed through the Action
        /// property so the dependent visibility and button-text bindings refresh.
        /// </summary>
        Model.Enums.Auth.Action _action;
        /// <summary>
        /// Fixed at construction. It decides which Client event OnAppearing subscribes to and is
        /// forwarded to CheckRegistration when registering.
        /// </summary>
        private bool _criteriaNeeded;

        FileImageSource _checkBoxSelected;
        FileImageSource _checkBoxEmpty;

        public SignInViewModel(Model.Enums.Auth.Action action, bool criteriaNeeded = false)
        {
            Title = string.Empty;
            // Assigned through the property rather than the field so that the dependent properties
            // raise their change notifications.
            Action = action;
            _criteriaNeeded = criteriaNeeded;

            // The job-alert checkbox starts checked; the user flips it with the
            // ToggleOptInJobAlert command.
            OptInToJobAlerts = true;

            CustomNavRightButtonVisible = false;
            CustomNavBrarerelLogoIsVisible = true;
            CustomNavBackButtonCommand = GoBack;
        }

        #region Public Properties

        public string EmailAddress
        {
            get { return _emailAddress; }
            set
            {
                // Returns early when the text is unchanged, so bindings get no redundant
                // notification.
                if (string.Equals(_emailAddress, value))
                    return;

                _emailAddress = value;
                OnPropertyChanged(nameof(EmailAddress));
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                if (string.Equals(_password, value))
                    return;

                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }

        public string FirstName
        {
            get { return _firstName; }
            set
            {
                if (string.Equals(_firstName, value))
                    return;

                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        public string LastName
        {
            get { return _lastName; }
            set
            {
                if (string.Equals(_lastName, value))
                    return;

                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        public bool OptInToJobAlerts
        {
            get { return _optInToJobAlerts; }
            set
            {
                if (_optInToJobAlerts == value)
                    return;

                _optInToJobAlerts = value;
                // Also raises a change for the ToggleOptInJobAlert command property, so bindings
                // re-read it and get a fresh Command instance.
                OnPropertyChanged(nameof(ToggleOptInJobAlert));
                OnPropertyChanged(nameof(OptInToJobAlerts));
            }
        }

        public Model.Enums.Auth.Action Action
        {
            get { return _action; }
            set
            {
                if (_action == value)
                    return;

                _action = value;

                // RegisterViewVisible, SignInViewVisible and ActionButtonText have no setters and
                // are all computed from Action, so they are notified here.
                OnPropertyChanged(nameof(RegisterViewVisible));
                OnPropertyChanged(nameof(SignInViewVisible));
                OnPropertyChanged(nameof(ActionButtonText));

                OnPropertyChanged(nameof(Action));
            }
        }

        /// <summary>
        /// For any Action value other than SignIn or Register, both of these are false.
        /// </summary>
        public bool RegisterViewVisible => Action == Model.Enums.Auth.Action.Register;
        public bool SignInViewVisible => Action == Model.Enums.Auth.Action.SignIn;

        public string TermsLabelText => Resources.Resx.AppResources.termsLabel;

        public string ActionButtonText => Action.ToFriendlyString();

		public FileImageSource CheckBoxSelected
		{
			get
			{
				return _checkBoxSelected;
			}
			set
			{
				// object.Equals also copes with a null current value, so a notification is raised
				// only on a real change.
				if (object.Equals(_checkBoxSelected, value)) return;

				_checkBoxSelected = value; OnPropertyChanged(nameof(CheckBoxSelected));
			}
		}

		public FileImageSource CheckBoxEmpty
		{
			get
			{
				return _checkBoxEmpty;
			}
			set
			{
				if (object.Equals(_checkBoxEmpty, value)) return;

				_checkBoxEmpty = value; OnPropertyChanged(nameof(CheckBoxEmpty));
			}
		}

		#endregion

		#region Handlers

		public override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribed here and removed in OnDisappearing, so these handlers only run while the
            // page is on screen.
            Client.AuthenticationFailed += HandleAuthenticationFailed;
            // When criteria are needed, the criteria flow follows authentication. Otherwise the
            // page pops once initialisation completes. Only one of the two events is subscribed.
            if (_criteriaNeeded)
            {
                Client.CriteriaNeeded += HandleCriteriaNeeded;
            }

            if (!_criteriaNeeded)
            {
                Client.InitialisationComplete += HandleInitialisationComplete;
            }
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            Client.AuthenticationFailed -= HandleAuthenticationFailed;
            // All three are removed whatever the flag. Removing a handler that was never added
            // leaves a C# event unchanged.
            Client.CriteriaNeeded -= HandleCriteriaNeeded;
            Client.InitialisationComplete -= HandleInitialisationComplete;            
        }

        /// <summary>
        /// GoToSignInRegister also uses this to show local validation failures, so server errors
        /// and local errors go through the same alert path.
        /// </summary>
        async Task HandleAuthenticationFailed(object sender, DisplayAlertMessage message)
        {
            await AlertsHelper.ShowAlert(message);
        }

        void HandleInitialisationComplete()
        {
            // Only subscribed when criteria are not needed; it takes the sign-in page off the
            // navigation stack.
            Navigation.PopAsync();
        }

        #endregion

        #region Command Properties

        public ICommand GoToSignInRegister
        {
            get
            {
                return new Command(async () => 
                {
                    // When offline this command returns at once and shows nothing itself.
                    if (!ConnectivityStatusManager.Instance.IsConnected())
                        return;
                    
                    // ValidateDetails returns null when every check passes, and the pattern binds
                    // only a non-null message.
                    if (ValidateDetails() is DisplayAlertMessage validationMessage)
                    {
                        await HandleAuthenticationFailed(this, validationMessage);
                        return;
                    }

                    if (Action == Model.Enums.Auth.Action.SignIn)
                    {
                        await AlertsHelper.ShowLoading();

                        await Client.SignIn(EmailAddress, Password);

                        // Jobs are fetched only when the client reports that sign-in succeeded.
                        if (Client.IsSignedIn)
                        {
                            await Client.ApiJobs.GetJobs();
                        }

                        await AlertsHelper.CloseLoading();
                    }
                    else
                    {
                        await AlertsHelper.ShowLoading();

                        // Passes the opt-in choice and the criteria flag along with the entered
                        // details.
                        await Client.CheckRegistration(
                            EmailAddress,
                            Password,
                            FirstName,
                            LastName,
                            OptInToJobAlerts,
                            _criteriaNeeded);

                        await AlertsHelper.CloseLoading();
                    }
                });
            }
        }

        /// <summary>
        /// Returns the first rule that fails as an alert message, or null when all pass. Emptiness
        /// checks come first, so the Length reads below never see null. For example, "a@b" (3
        /// characters) fails EmailTooShort before the format check runs.
        /// </summary>
        DisplayAlertMessage ValidateDetails()
        {
            if (string.IsNullOrEmpty(EmailAddress))
            {
                return Data.AlertMessages.Auth.NoEmail;
            }

            if (string.IsNullOrWhiteSpace(Password))
            {
                return Data.AlertMessages.Auth.NoPassword;
            }

            // Email length must be between 4 and 64 characters inclusive.
            if (EmailAddress.Length < 4)
            {
                return Data.AlertMessages.Auth.EmailTooShort;
            }

            if (EmailAddress.Length > 64)
            {
                return Data.AlertMessages.Auth.EmailTooLong;
            }

            if (!ValidationUtils.IsValidEmail(EmailAddress))
            {
                return Data.AlertMessages.Auth.InvalidEmail;
            }

            // Password length must be between 6 and 32 characters inclusive: 5 characters fails
            // here, and 32 passes.
            if (Password.Length < 6)
            {
                return Data.AlertMessages.Auth.PasswordTooShort;
            }

            if (Password.Length > 32)
            {
                return Data.AlertMessages.Auth.PasswordTooLong;
            }

            // Name fields are checked only on the registration form; sign-in ignores them.
            if (RegisterViewVisible)
            {
                if (string.IsNullOrEmpty(FirstName))
                {
                    return Data.AlertMessages.Auth.NoFirstName;
                }

                if (string.IsNullOrEmpty(LastName))
                {
                    return Data.AlertMessages.Auth.NoLastName;
                }

                // A length of 50 characters is allowed and 51 is rejected. The empty tests above
                // guarantee FirstName and LastName are not null here.
                if (FirstName.Length > 50)
                {
                    return Data.AlertMessages.Auth.FirstNameTooLong;
                }

                if (LastName.Length > 50)
                {
                    return Data.AlertMessages.Auth.LastNameTooLong;
                }
            }

            return null;
        }

        /// <summary>
        /// Setting Action swaps the visible form through the notifications raised in the Action
        /// setter.
        /// </summary>
        public ICommand ShowSignInView {
            get
            {
                return new Command(() =>
                {
                    Action = Model.Enums.Auth.Action.SignIn;
                });
            }
        }

        public ICommand ShowRegisterView
        {
            get
            {
                return new Command(() =>
                {
                    Action = Model.Enums.Auth.Action.Register;
                });
            }
        }

        public ICommand ResetPassword
        {
            get
            {
                return new Command(async () =>
                {
                    if (!ConnectivityStatusManager.Instance.IsConnected())
                        return;

                    // With an email entered, the client is asked to start a reset. Only a true
                    // result shows the confirmation that can open the recovery page in the
                    // browser.
                    if (!string.IsNullOrEmpty(EmailAddress))
                    {
                        await AlertsHelper.ShowLoading();
                        var result = await Client.ForgottenPassword(EmailAddress);
                        await AlertsHelper.CloseLoading();

                        if (result)
                        {
                            var openBrowser = await AlertsHelper.ShowAlert(Data.AlertMessages.Auth.ForgottenPasswordWithEmailConfirmation(EmailAddress));
                            if (openBrowser)
                            {
                                Device.OpenUri(new Uri("https://www.jobsite.example/account/recover"));
                            }
                        }
                    }
                    else
                    {
                        // With no email entered, no client call is made; the alert's answer alone
                        // decides whether the recovery page opens.
                        var openCompanyPage = await AlertsHelper.ShowAlert(Data.AlertMessages.Auth.ForgottenPasswordNoEmail);
                        if (openCompanyPage)
                        {
                            Device.OpenUri(new Uri("https://www.jobsite.example/account/recover"));
                        }
                    }
                });
            }
        }

        public ICommand ToggleOptInJobAlert
        {
            get
            {
                return new Command(() =>
                {
					// Goes through the setter, so the OptInToJobAlerts and ToggleOptInJobAlert
					// notifications fire.
					OptInToJobAlerts = !OptInToJobAlerts;
                });
            }
        }

        /// <summary>
        /// Page navigation is dispatched to the main thread. This view model instance is handed to
        /// JobTitlesViewModel for the criteria flow.
        /// </summary>
        void HandleCriteriaNeeded()
        {
            Device.BeginInvokeOnMainThread(
				async () =>
            {
                await Navigation.PushAsync(new JobTitlesView(new JobTitlesViewModel(this)));
            });
        }
		#endregion
	}
}
