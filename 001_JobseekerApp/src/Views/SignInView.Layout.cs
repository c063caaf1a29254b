/*
 * Builds the sign-in and register page in code: a nav bar, a divider, a two-tab bar and a
 * scrolling form. Email and password fields serve both tabs. The name, terms and job-alert opt-in
 * rows show only while the view model's RegisterViewVisible is true. The forgotten-password button
 * shows only while SignInViewVisible is true.
 */
using JobseekerApp.Controls;
using JobseekerApp.Resources;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using System;
using Xamarin.Forms;
using ButtonType = JobseekerApp.Model.Enums.Utils.ButtonType;
using LabelType = JobseekerApp.Model.Enums.Utils.LabelType;
using ReturnKeyType = JobseekerApp.Model.Enums.Utils.ReturnKeyType;

namespace JobseekerApp.Views {
    public partial class SignInView : BaseContentPage<SignInViewModel> {

        private BrarerelButton SignInTabButton;
        private BrarerelButton RegisterTabButton;
        /// <summary>
        /// Each highlight fills half of a 4-unit strip along the bottom of the tab bar. On a
        /// 360-wide bar, each is 180 wide and the register highlight starts at x=180.
        /// </summary>
        private RelativeLayout SignInTabHighlight;
        private RelativeLayout RegisterTabHighlight;
        private BrarerelScrollView ScrollView;
        private BrarerelLabel EmailLabel;
        private BrarerelEntry EmailEntry;
        private BrarerelLabel PasswordLabel;
        private BrarerelEntry PasswordEntry;
        private BrarerelLabel FirstNameLabel;
        private BrarerelEntry FirstNameEntry;
        private BrarerelLabel LastNameLabel;
        private BrarerelEntry LastNameEntry;
        private BrarerelLabel TermsLabel;
        private BrarerelLabel OptInAlertLabel;
        private BrarerelButton SignInRegBtn;

        private void InitializeComponent() {
            SetBinding(Page.TitleProperty, new Binding("Title"));
            SetBinding(VisualElement.NavigationProperty, new Binding("Navigation"));

            var navBar = new CustomNavBar();

            var divider = new BoxView {
                BackgroundColor = Colour.LightestGrey,
                HeightRequest = 1.5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            // tab buttons
            SignInTabButton = new BrarerelButton {
                BorderRadius = 0,
                Text = Localize.GetString("signIn")
            };
            SignInTabButton.SetValue(BrarerelButton.ButtonTypeProperty, ButtonType.NoStyleGrey);
            SignInTabButton.SetValue(BrarerelButton.DisableDoubleClickProperty, false);
            SignInTabButton.SetBinding(Button.CommandProperty, new Binding("ShowSignInView"));
            SignInTabButton.Clicked += OnShowSignInViewClicked;

            RegisterTabButton = new BrarerelButton {
                BorderRadius = 0,
                Text = Localize.GetString("register")
            };
            RegisterTabButton.SetValue(BrarerelButton.ButtonTypeProperty, ButtonType.NoStyleGrey);
            RegisterTabButton.SetValue(BrarerelButton.DisableDoubleClickProperty, false);
            RegisterTabButton.SetBinding(Button.CommandProperty, new Binding("ShowRegisterView"));
            RegisterTabButton.Clicked += OnShowRegisterViewClicked;

            var tabButtons = new RelativeLayout { Padding = new Thickness(0) };
            tabButtons.Children.Add(SignInTabButton,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            tabButtons.Children.Add(RegisterTabButton,
                xConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            // tab highlights
            SignInTabHighlight = new RelativeLayout();
            RegisterTabHighlight = new RelativeLayout();

            var tabHighlights = new RelativeLayout { Padding = new Thickness(0) };
            tabHighlights.Children.Add(SignInTabHighlight,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            tabHighlights.Children.Add(RegisterTabHighlight,
                xConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.5),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            var tabLayout = new RelativeLayout();
            tabLayout.Children.Add(tabButtons,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            tabLayout.Children.Add(tabHighlights,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height - 4),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.Constant(4));

            var tabBar = new StackLayout {
                HeightRequest = 50,
                BackgroundColor = Colour.White
            };
            tabBar.Children.Add(tabLayout);

            // email
            EmailLabel = new BrarerelLabel { Text = Localize.GetString("emailAddress") };
            EmailLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.Label);
            var emailLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            emailLabelLayout.Children.Add(EmailLabel);

            EmailEntry = new BrarerelEntry {
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Email,
                Placeholder = Localize.GetString("emailPlaceholder")
            };
            EmailEntry.SetBinding(Entry.TextProperty, new Binding("EmailAddress"));
            EmailEntry.SetValue(BrarerelEntry.LabelTypeProperty, LabelType.Input);
            EmailEntry.Focused += OnEntryFocused;
            EmailEntry.SetValue(BrarerelEntry.ReturnKeyTypeProperty, ReturnKeyType.Next);
            var emailEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            emailEntryLayout.Children.Add(EmailEntry);

            // password
            PasswordLabel = new BrarerelLabel { Text = Localize.GetString("password") };
            PasswordLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.Label);
            var passwordLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            passwordLabelLayout.Children.Add(PasswordLabel);

            PasswordEntry = new BrarerelEntry {
                HorizontalTextAlignment = TextAlignment.Start,
                IsPassword = true,
                Placeholder = Localize.GetString("passwordPlaceholder")
            };
            PasswordEntry.SetBinding(Entry.TextProperty, new Binding("Password"));
            PasswordEntry.SetValue(BrarerelEntry.LabelTypeProperty, LabelType.Input);
            PasswordEntry.Focused += OnEntryFocused;
            var passwordEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            passwordEntryLayout.Children.Add(PasswordEntry);

            // forgotten password
            var forgottenPasswordButton = new BrarerelButton {
                Text = Localize.GetString("forgottenYourPassword"),
                HorizontalOptions = LayoutOptions.End
            };
            forgottenPasswordButton.SetValue(BrarerelButton.ButtonTypeProperty, ButtonType.NoStyleDark);
            forgottenPasswordButton.SetBinding(Button.CommandProperty, new Binding("ResetPassword"));
            forgottenPasswordButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SignInViewVisible"));
            var forgottenPasswordLayout = new StackLayout { Padding = new Thickness(0, 18, 0, 10) };
            forgottenPasswordLayout.Children.Add(forgottenPasswordButton);

            // first name
            FirstNameLabel = new BrarerelLabel { Text = "First name" };
            FirstNameLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.Label);
            var firstNameLabelLayout = new StackLayout { Spacing = 0 };
            firstNameLabelLayout.Children.Add(FirstNameLabel);

            FirstNameEntry = new BrarerelEntry { Placeholder = Localize.GetString("firstNamePlaceholder") };
            FirstNameEntry.SetBinding(Entry.TextProperty, new Binding("FirstName"));
            FirstNameEntry.SetValue(BrarerelEntry.LabelTypeProperty, LabelType.Input);
            FirstNameEntry.Focused += OnEntryFocused;
            FirstNameEntry.SetValue(BrarerelEntry.ReturnKeyTypeProperty, ReturnKeyType.Next);
            var firstNameEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            firstNameEntryLayout.Children.Add(FirstNameEntry);

            // last name
            LastNameLabel = new BrarerelLabel { Text = "Last name" };
            LastNameLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.Label);
            var lastNameLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            lastNameLabelLayout.Children.Add(LastNameLabel);

            LastNameEntry = new BrarerelEntry { Placeholder = Localize.GetString("lastNamePlaceholder") };
            LastNameEntry.SetBinding(Entry.TextProperty, new Binding("LastName"));
            LastNameEntry.SetValue(BrarerelEntry.LabelTypeProperty, LabelType.Input);
            LastNameEntry.Focused += OnEntryFocused;
            LastNameEntry.SetValue(BrarerelEntry.ReturnKeyTypeProperty, ReturnKeyType.Done);
            var lastNameEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            lastNameEntryLayout.Children.Add(LastNameEntry);

            // terms
            var termsText = new FormattedString();
            termsText.Spans.Add(new Span { Text = Localize.GetString("terms_part1") });
            termsText.Spans.Add(new Span { Text = Localize.GetString("terms_part2"), ForegroundColor = Colour.LinkBlue });
            termsText.Spans.Add(new Span { Text = "." });

            TermsLabel = new BrarerelLabel {
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = termsText
            };
            TermsLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.TinyInput);
            var termsLayout = new StackLayout { Padding = new Thickness(0, 18, 0, 0) };
            termsLayout.Children.Add(TermsLabel);

            // job alert opt-in
            var checkboxEmpty = new Image {
                Source = Images.CheckboxEmpty,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            checkboxEmpty.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("OptInToJobAlerts", converter: (IValueConverter)Application.Current.Resources["BoolInvert"]));
            var checkboxEmptyTap = new TapGestureRecognizer();
            checkboxEmptyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleOptInJobAlert"));
            checkboxEmpty.GestureRecognizers.Add(checkboxEmptyTap);

            var checkboxTicked = new Image {
                Source = Images.CheckboxTicked,
                HeightRequest = 30,
                Aspect = Aspect.AspectFit
            };
            checkboxTicked.SetBinding(VisualElement.IsVisibleProperty, new Binding("OptInToJobAlerts"));
            var checkboxTickedTap = new TapGestureRecognizer();
            checkboxTickedTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleOptInJobAlert"));
            checkboxTicked.GestureRecognizers.Add(checkboxTickedTap);

            var optInText = new FormattedString();
            optInText.Spans.Add(new Span { Text = Localize.GetString("optInLabel_part1") });
            optInText.Spans.Add(new Span { Text = Localize.GetString("optInLabel_part2"), ForegroundColor = Colour.LinkBlue });
            optInText.Spans.Add(new Span { Text = Localize.GetString("optInLabel_part3") });

            OptInAlertLabel = new BrarerelLabel {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FormattedText = optInText
            };
            OptInAlertLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.TinyInput);

            var optInLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 18, 0, 20)
            };
            optInLayout.Children.Add(checkboxEmpty);
            optInLayout.Children.Add(checkboxTicked);
            optInLayout.Children.Add(OptInAlertLabel);

            // register only section
            var registerLayout = new StackLayout { Spacing = 0 };
            registerLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("RegisterViewVisible"));
            registerLayout.Children.Add(firstNameLabelLayout);
            registerLayout.Children.Add(firstNameEntryLayout);
            registerLayout.Children.Add(lastNameLabelLayout);
            registerLayout.Children.Add(lastNameEntryLayout);
            registerLayout.Children.Add(termsLayout);
            registerLayout.Children.Add(optInLayout);

            // action button
            SignInRegBtn = new BrarerelButton { IsEnabled = false };
            SignInRegBtn.SetBinding(Button.TextProperty, new Binding("ActionButtonText"));
            SignInRegBtn.SetBinding(Button.CommandProperty, new Binding("GoToSignInRegister"));
            SignInRegBtn.SetValue(BrarerelButton.ButtonTypeProperty, ButtonType.Primary);

            var formFields = new StackLayout { Spacing = 0 };
            formFields.Children.Add(emailLabelLayout);
            formFields.Children.Add(emailEntryLayout);
            formFields.Children.Add(passwordLabelLayout);
            formFields.Children.Add(passwordEntryLayout);
            formFields.Children.Add(forgottenPasswordLayout);
            formFields.Children.Add(registerLayout);
            formFields.Children.Add(SignInRegBtn);

            var formLayout = new StackLayout {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 0, 15, 20)
            };
            formLayout.Children.Add(formFields);

            ScrollView = new BrarerelScrollView {
                Orientation = ScrollOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = formLayout
            };

            var rootLayout = new StackLayout {
                Spacing = 0,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            rootLayout.Children.Add(navBar);
            rootLayout.Children.Add(divider);
            rootLayout.Children.Add(tabBar);
            rootLayout.Children.Add(ScrollView);

            Content = rootLayout;
        }
    }
}
