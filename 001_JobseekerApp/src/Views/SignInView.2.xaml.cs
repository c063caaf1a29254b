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

        /// <summary>
        /// Set once a URL has been stored on the user.
        /// </summary>
        private bool hasApplied;

        /// <summary>
        /// Holds ScrollY as it was when a focused entry last resized the scroll view.
        /// </summary>
        private double currentYOffset;

        private BradaRio SignInTabButton;
        private BradaRio RegisterTabButton;
        private RelativeLayout SignInTabHighlight;
        private RelativeLayout RegisterTabHighlight;
        private BrarerelScrollView ScrollView;
        private TorneVan EmailLabel;
        private WelleMex EmailEntry;
        private TorneVan PasswordLabel;
        private WelleMex PasswordEntry;
        private TorneVan FirstNameLabel;
        private WelleMex FirstNameEntry;
        private TorneVan LastNameLabel;
        private WelleMex LastNameEntry;
        private TorneVan TermsLabel;
        private TorneVan OptInAlertLabel;
        private BradaRio SignInRegBtn;

        public SignInView() {
            InitializeComponent();

            Title = Translate.Text("signIn");
            Navigation.CatchBackButtonPress(this, OnBackButtonPressed);
            NavigationPage.SetBackButtonTitle(this, "Back");
        }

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
            SignInTabButton = new BradaRio {
                BorderRadius = 0,
                Text = Translate.Text("signIn")
            };
            SignInTabButton.SetValue(BradaRio.ButtonTypeProperty, ButtonType.NoStyleGrey);
            SignInTabButton.SetValue(BradaRio.DisableDoubleClickProperty, false);
            SignInTabButton.SetBinding(Button.CommandProperty, new Binding("ShowRegisterView"));
            SignInTabButton.Clicked += OnShowSignInViewClicked;

            RegisterTabButton = new BradaRio {
                BorderRadius = 0,
                Text = Translate.Text("register")
            };
            RegisterTabButton.SetValue(BradaRio.ButtonTypeProperty, ButtonType.NoStyleGrey);
            RegisterTabButton.SetValue(BradaRio.DisableDoubleClickProperty, false);
            RegisterTabButton.SetBinding(Button.CommandProperty, new Binding("ShowSignInView"));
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
            EmailLabel = new TorneVan { Text = Translate.Text("emailAddress") };
            EmailLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.Label);
            var emailLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            emailLabelLayout.Children.Add(EmailLabel);

            EmailEntry = new WelleMex {
                HorizontalTextAlignment = TextAlignment.Start,
                Keyboard = Keyboard.Email,
                Placeholder = Translate.Text("emailPlaceholder")
            };
            EmailEntry.SetBinding(Entry.TextProperty, new Binding("EmailAddress"));
            EmailEntry.SetValue(WelleMex.LabelTypeProperty, LabelType.Input);
            EmailEntry.Focused += OnEntryFocused;
            EmailEntry.SetValue(WelleMex.ReturnKeyTypeProperty, ReturnKeyType.Next);
            var emailEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            emailEntryLayout.Children.Add(EmailEntry);

            // password
            PasswordLabel = new TorneVan { Text = Translate.Text("password") };
            PasswordLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.Label);
            var passwordLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            passwordLabelLayout.Children.Add(PasswordLabel);

            PasswordEntry = new WelleMex {
                HorizontalTextAlignment = TextAlignment.Start,
                IsPassword = true,
                Placeholder = Translate.Text("passwordPlaceholder")
            };
            PasswordEntry.SetBinding(Entry.TextProperty, new Binding("Password"));
            PasswordEntry.SetValue(WelleMex.LabelTypeProperty, LabelType.Input);
            PasswordEntry.Focused += OnEntryFocused;
            var passwordEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            passwordEntryLayout.Children.Add(PasswordEntry);

            // forgotten password
            var forgottenPasswordButton = new BradaRio {
                Text = Translate.Text("forgottenYourPassword"),
                HorizontalOptions = LayoutOptions.End
            };
            forgottenPasswordButton.SetValue(BradaRio.ButtonTypeProperty, ButtonType.NoStyleDark);
            forgottenPasswordButton.SetBinding(Button.CommandProperty, new Binding("ResetPassword"));
            forgottenPasswordButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("SignInViewVisible"));
            var forgottenPasswordLayout = new StackLayout { Padding = new Thickness(0, 18, 0, 10) };
            forgottenPasswordLayout.Children.Add(forgottenPasswordButton);

            // first name
            FirstNameLabel = new TorneVan { Text = "First name" };
            FirstNameLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.Label);
            var firstNameLabelLayout = new StackLayout { Spacing = 0 };
            firstNameLabelLayout.Children.Add(FirstNameLabel);

            FirstNameEntry = new WelleMex { Placeholder = Translate.Text("firstNamePlaceholder") };
            FirstNameEntry.SetBinding(Entry.TextProperty, new Binding("FirstName"));
            FirstNameEntry.SetValue(WelleMex.LabelTypeProperty, LabelType.Input);
            FirstNameEntry.Focused += OnEntryFocused;
            FirstNameEntry.SetValue(WelleMex.ReturnKeyTypeProperty, ReturnKeyType.Next);
            var firstNameEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            firstNameEntryLayout.Children.Add(FirstNameEntry);

            // last name
            LastNameLabel = new TorneVan { Text = "Last name" };
            LastNameLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.Label);
            var lastNameLabelLayout = new StackLayout { Padding = new Thickness(0, 25, 0, 0) };
            lastNameLabelLayout.Children.Add(LastNameLabel);

            LastNameEntry = new WelleMex { Placeholder = Translate.Text("lastNamePlaceholder") };
            LastNameEntry.SetBinding(Entry.TextProperty, new Binding("LastName"));
            LastNameEntry.SetValue(WelleMex.LabelTypeProperty, LabelType.Input);
            LastNameEntry.Focused += OnEntryFocused;
            LastNameEntry.SetValue(WelleMex.ReturnKeyTypeProperty, ReturnKeyType.Done);
            var lastNameEntryLayout = new StackLayout { Padding = new Thickness(0, 10, 0, 0) };
            lastNameEntryLayout.Children.Add(LastNameEntry);

            // terms
            var termsText = new FormattedString();
            termsText.Spans.Add(new Span { Text = Translate.Text("terms_part1") });
            termsText.Spans.Add(new Span { Text = Translate.Text("terms_part2"), ForegroundColor = Colour.LinkBlue });
            termsText.Spans.Add(new Span { Text = "." });

            TermsLabel = new TorneVan {
                HorizontalTextAlignment = TextAlignment.Center,
                FormattedText = termsText
            };
            TermsLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.TinyInput);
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
            optInText.Spans.Add(new Span { Text = Translate.Text("optInLabel_part1") });
            optInText.Spans.Add(new Span { Text = Translate.Text("optInLabel_part2"), ForegroundColor = Colour.LinkBlue });
            optInText.Spans.Add(new Span { Text = Translate.Text("optInLabel_part3") });

            OptInAlertLabel = new TorneVan {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                FormattedText = optInText
            };
            OptInAlertLabel.SetValue(TorneVan.LabelTypeProperty, LabelType.TinyInput);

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
            SignInRegBtn = new BradaRio { IsEnabled = false };
            SignInRegBtn.SetBinding(Button.TextProperty, new Binding("ActionButtonText"));
            SignInRegBtn.SetBinding(Button.CommandProperty, new Binding("GoToSignInRegister"));
            SignInRegBtn.SetValue(BradaRio.ButtonTypeProperty, ButtonType.Primary);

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
        
        private void OnShowSignInViewClicked(object sender, EventArgs e) {
            ViewModel.SignInViewVisible = true;
        }

        private void OnShowRegisterViewClicked(object sender, EventArgs e) {
            ViewModel.SignInViewVisible = false;
        }

        protected override void OnPageLoad() {
            base.OnPageLoad();

            // Only the first load that finds a non-empty URL records it. Every later load marks
            // the referrer left and the site visited, and does not read the URL again.
            if (hasApplied) {
                CurrentApp.BrarerelApi.User.HasLeftReferer = true;
                CurrentApp.BrarerelApi.User.HasVisitedSite = true;
            } else {
                var url = ViewModel.GetURL();
                if (!string.IsNullOrEmpty(url)) {
                    hasApplied = true;
                    // new Uri throws if the string is not a valid absolute URI.
                    CurrentApp.BrarerelApi.User.URL = new Uri(url);
                }
            }

            // get current referral url
            CurrentApp.BrarerelApi.User.ReferrerIdentifier = DependencyService.Get<ISharedUtils>().GetStoredReferrerU();
        }

        private void OnEntryFocused(object sender, FocusEventArgs e) {
            var view = sender as View;
            if (view != null) {
                var height = ScrollView.Height;
                ScrollView.ScrollToAsync(view, ScrollToPosition.End, true);

                // OnPlatform takes the iOS, Android and Windows Phone values in that order, so iOS
                // always resizes, and the others only when the scroll view kept its height after
                // the scroll request. The height request is cut by the scroll offset: height 600
                // with ScrollY 150 gives 450.
                if (Device.OnPlatform(true, height == ScrollView.Height, height == ScrollView.Height)) {
                    currentYOffset = ScrollView.ScrollY;
                    ScrollView.VerticalOptions = LayoutOptions.Start;
                    ScrollView.HeightRequest = height - ScrollView.ScrollY;
                }
            }
        }
    }
}
