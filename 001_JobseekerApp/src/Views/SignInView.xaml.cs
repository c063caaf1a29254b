/*
 * Drives a combined sign-in and register form. The constructor styles the two tabs from the view
 * model's RegisterViewVisible flag and records a screen-load analytics event. It also chains the
 * entries' Completed events so the return key moves focus from email to password, then in register
 * mode to first name and last name. The last field of the active mode calls FinishedFillForm,
 * which clears the keyboard margin and runs the submit button's command. On Android the navigation
 * bar is hidden, keyboard-shown events pad the scroll area, and each step scrolls further down the
 * form.
 */
using System;
using JobseekerApp.Resources;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using static JobseekerApp.Model.Enums.GA;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Test;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Views
{
    public partial class SignInView : BaseContentPage<SignInViewModel>
    {
        public SignInView(IViewModel vm) : base(vm)
        {
            // OnInitializeComponent is handed the generated InitializeComponent; the named XAML
            // elements used below must exist before gestures and handlers are attached, so this
            // call comes first.
            OnInitializeComponent(InitializeComponent);
            TermsLabel.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(OnTermsTapped) });
            OptInAlertLabel.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(OnPrivacyTapped) });

            // Sets only the initial tab styling. Register mode gives the password key Next because
            // the name fields follow it, while sign-in mode uses Done since password is the final
            // field there.
            if (ViewModel.RegisterViewVisible) //(Is already visible if already on Register tab)
            {
                //Setup UI for Register tab:
                SignInTabHighlight.BackgroundColor = Colour.Transparent;
                RegisterTabButton.TextColor = Colour.LinkBlue;
                RegisterTabHighlight.BackgroundColor = Colour.LinkBlue;
                PasswordEntry.ReturnKeyType = ReturnKeyType.Next;
                AnalyticsHelper.TrackScreenLoad(EventLabel.RegisterTab.ToString());
            }
            else
            {
                //Setup UI for SignIn tab:
                SignInTabHighlight.BackgroundColor = Colour.LinkBlue;
                SignInTabButton.TextColor = Colour.LinkBlue;
                RegisterTabHighlight.BackgroundColor = Colour.Transparent;
                PasswordEntry.ReturnKeyType = ReturnKeyType.Done;
                AnalyticsHelper.TrackScreenLoad(EventLabel.SignInTab.ToString());
            }

            // Android only: the navigation bar is hidden and the app-wide keyboard event is
            // subscribed so the form can be lifted above the keyboard.
            if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);

                App.OnKeyboardShown += App_OnKeyboardShown;
            }

            EmailEntry.Completed += OnEmailEntryCompleted;
            PasswordEntry.Completed += OnPasswordEntryCompleted;
            FirstNameEntry.Completed += OnFirstNameEntryCompleted;
            LastNameEntry.Completed += OnLastNameEntryCompleted;
        }

        private void App_OnKeyboardShown(object sender, EventArgs e)
        {
            // The keyboard height arrives as the event sender, boxed as an int. For example, 300
            // becomes a 300-unit bottom margin, so the lower fields can still be scrolled into
            // view.
            var keyboardHeight = (int)sender;
            ScrollView.Margin = new Thickness(0, 0, 0, keyboardHeight);
        }

        public override void InitAutomationID()
        {
            // Automation IDs are taken from enum member names so UI tests can find these controls
            // by stable strings.
            EmailEntry.AutomationId = SignInRegisterView.EmailAddressTxt.ToString();
            PasswordEntry.AutomationId = SignInRegisterView.PasswordTxt.ToString();
            FirstNameEntry.AutomationId = SignInRegisterView.FirstNameRegTxt.ToString();
            LastNameEntry.AutomationId = SignInRegisterView.LastNameRegTxt.ToString();
            SignInRegBtn.AutomationId = SignInRegisterView.SignInRegBtn.ToString();
        }

        void OnPrivacyTapped(object obj)
        {
            Device.OpenUri(new Uri("https://www.jobsite.example/privacy"));
        }

        void OnTermsTapped()
        {
            Device.OpenUri(new Uri("https://www.jobsite.example/terms"));
        }

        //Allow user to open the "I already have an account" View:
        void OnShowSignInViewClicked(object sender, EventArgs e)
        {
            //Setup UI for SignIn tab:
            SignInTabHighlight.BackgroundColor = Colour.LinkBlue;
            RegisterTabHighlight.BackgroundColor = Colour.Transparent;
            SignInTabButton.TextColor = Colour.LinkBlue;
            SignInTabButton.FontFamily = "OpenSans-Semibold.ttf";
            RegisterTabButton.TextColor = Colour.PrimaryGrey;
            RegisterTabButton.FontFamily = "OpenSans-Regular.ttf";
            // Done, because in sign-in mode password is the last field and its Completed handler
            // submits.
            PasswordEntry.ReturnKeyType = ReturnKeyType.Done;
            AnalyticsHelper.TrackScreenLoad(EventLabel.SignInTab.ToString());
        }

        //Allow user to open the "I don't have an account" View:
        void OnShowRegisterViewClicked(object sender, EventArgs e)
        {
            //Setup UI for Register tab:
            SignInTabHighlight.BackgroundColor = Colour.Transparent;
            RegisterTabHighlight.BackgroundColor = Colour.LinkBlue;
            SignInTabButton.TextColor = Colour.PrimaryGrey;
            SignInTabButton.FontFamily = "OpenSans-Regular.ttf";
            RegisterTabButton.FontFamily = "OpenSans-Semibold.ttf";
            RegisterTabButton.TextColor = Colour.LinkBlue;
            // Next, so the password return key leads on to the first-name field.
            PasswordEntry.ReturnKeyType = ReturnKeyType.Next;
            AnalyticsHelper.TrackScreenLoad(EventLabel.RegisterTab.ToString());
        }

        void OnEntryFocused(object sender, FocusEventArgs e)
        {
            //Set all labels to inactive styles:
            EmailLabel.TextColor = Colour.PrimaryGrey;
            PasswordLabel.TextColor = Colour.PrimaryGrey;
            FirstNameLabel.TextColor = Colour.PrimaryGrey;
            LastNameLabel.TextColor = Colour.PrimaryGrey;

            if (e.VisualElement == EmailEntry)
            {
                EmailLabel.TextColor = Colour.SecondaryBluePress;
            }

            if (e.VisualElement == PasswordEntry)
            {
                PasswordLabel.TextColor = Colour.SecondaryBluePress;
            }

            if (e.VisualElement == FirstNameEntry)
            {
                FirstNameLabel.TextColor = Colour.SecondaryBluePress;
            }

            if (e.VisualElement == LastNameEntry)
            {
                LastNameLabel.TextColor = Colour.SecondaryBluePress;
            }
        }

        void OnEmailEntryCompleted(object sender, EventArgs e)
        {
            PasswordEntry.Focus();

            if (Device.OS == TargetPlatform.Android)
            {
                // On Android the view scrolls to the field below the one just focused, so the next
                // fields come into view above the keyboard.
                ScrollView.ScrollToAsync(FirstNameEntry, ScrollToPosition.End, true);
            }
        }

        void OnPasswordEntryCompleted(object sender, EventArgs e)
        {
            // The tab click handlers here don't set RegisterViewVisible, so this branch follows
            // whatever the view model holds: register mode continues to first name, and sign-in
            // mode submits.
            if (ViewModel.RegisterViewVisible)
            {
                FirstNameEntry.Focus();

                if (Device.OS == TargetPlatform.Android)
                {
                    ScrollView.ScrollToAsync(LastNameEntry, ScrollToPosition.End, true);
                }
            }
            else
            {
                FinishedFillForm();
            }
        }

        void OnFirstNameEntryCompleted(object sender, EventArgs e)
        {
            LastNameEntry.Focus();

            if (Device.OS == TargetPlatform.Android)
            {
                // The submit button is brought into view because last name is the final field
                // before it.
                ScrollView.ScrollToAsync(SignInRegBtn, ScrollToPosition.MakeVisible, true);
            }
        }

        void OnLastNameEntryCompleted(object sender, EventArgs e)
        {
            FinishedFillForm();
        }

        void FinishedFillForm()
        {
            // Clears the keyboard margin set in App_OnKeyboardShown so the full form is laid out
            // again before submitting.
            ScrollView.Margin = new Thickness(0, 0, 0, 0); //reset Scroll margin

            //Trigger the Submit button:
            SignInRegBtn.Command.Execute(null);
        }
    }
}
