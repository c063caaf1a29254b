/*
 * Builds the job details page in code: InitializeComponent assembles a white header, a grey
 * scrolling section with the description, skill tags and action buttons, an apply button, and
 * overlays for a close button and an offline banner, binding each control to a view model property
 * by path. The constructor builds the layout first, then subscribes to a page-removal message,
 * then applies Android adjustments that change controls the layout created. Small static helpers
 * make bound labels and action buttons and look up translated text.
 */
using JobseekerApp.Controls;
using JobseekerApp.Resources;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FFImageLoading.Forms;
using ImageOrientation = JobseekerApp.Model.Enums.Utils.ImageOrientation;
using LabelType = JobseekerApp.Model.Enums.Utils.LabelType;

namespace JobseekerApp.Views
{
    /// <summary>
    /// A view for the Job Details page of the mobile app
    /// </summary>
    public partial class JobDetailsView : BaseContentPage<JobDetailsViewModel>
    {
        #region Controls

        /// <summary>
        /// The layout holding the scrollable job details and the apply button
        /// </summary>
        private StackLayout TopLayout;

        /// <summary>
        /// The employer logo
        /// </summary>
        private CachedImage Logo;

        /// <summary>
        /// The job title label
        /// </summary>
        private BrarerelLabel JobTitleLbl;

        /// <summary>
        /// The layout holding the 'skill tags'
        /// </summary>
        private WrapLayout SkillsWrapLayout;

        /// <summary>
        /// The button used to discard the job
        /// </summary>
        private BrarerelButton DiscardlistJobDetailsBtn;

        /// <summary>
        /// The button used to shortlist the job
        /// </summary>
        private BrarerelButton ShortlistJobDetailsBtn;

        /// <summary>
        /// The button used to share the job
        /// </summary>
        private BrarerelButton ShareJobDetailsBtn;

        /// <summary>
        /// The button used to apply for the job
        /// </summary>
        private BrarerelButton applyBtn;

        /// <summary>
        /// A hidden spacer placed before the close button
        /// </summary>
        private BoxView iPadViewPadding;

        /// <summary>
        /// The button used to close the page
        /// </summary>
        private BrarerelImageButton CloseJobDetailsBtn;

        /// <summary>
        /// The label shown when there is no connection
        /// </summary>
        private OfflineBanner offlineBanner;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="JobDetailsView"/> class.
        /// </summary>
        public JobDetailsView(IViewModel vm) : base(vm)
        {
            InitializeComponent();

            // The subscription is keyed on the current Application as sender, so the handler runs
            // each time that message is sent with it as sender, once per page instance subscribed.
            MessagingCenter.Subscribe<Application>((Application)Xamarin.Forms.Application.Current, Constants.JobDetailsViewDisposal, (sender) =>
            {
                // The title is taken from the view model's Title before removal. With no
                // BindingContext it becomes an empty string, so no cast or null access happens.
                Title = this.BindingContext == null ? string.Empty : ((JobDetailsViewModel)this.BindingContext).Title;

                // TopLayout is created with LightestGrey, so this check passes unless its colour
                // is changed later. The stack must be non-empty before a removal is attempted. The
                // removal is posted to the main thread whichever thread sent the message.
                if (this.TopLayout.BackgroundColor == Colour.LightestGrey && Navigation.NavigationStack.Count > 0)
                    Device.BeginInvokeOnMainThread(() => Navigation.RemovePage(this));
            });

            // These two calls must stay after InitializeComponent, because AndroidResponsiveWindow
            // sets properties on TopLayout and iPadViewPadding, which are null until the layout is
            // built.
            AndroidBackToNativeAppHelper();
            AndroidResponsiveWindow();
        }

        /// <summary>
        /// Android shows no navigation bar here: the close button takes the user back.
        /// </summary>
        private void AndroidBackToNativeAppHelper()
        {
            if (Device.OS == TargetPlatform.Android)
                NavigationPage.SetHasNavigationBar(this, false);
        }

        /// <summary>
        /// On an Android tablet the content is inset as on the iPad, and the spacer before the
        /// close button shows.
        /// </summary>
        private void AndroidResponsiveWindow()
        {
            if (Device.OS == TargetPlatform.Android && Device.Idiom == TargetIdiom.Tablet)
            {
                // Insets the content by 45 units on the left and right only, leaving top and
                // bottom at 0.
                TopLayout.Padding = new Thickness(45, 0, 45, 0);
                // The 60-wide spacer sits before the close button in closeLayout, which is placed
                // at 83% of the page width. Showing it moves the button right: on a page 1000 wide
                // the layout starts at 830 and the button at 890.
                iPadViewPadding.IsVisible = true;
            }
        }

        /// <summary>
        /// Builds the layout of the page and its bindings
        /// </summary>
        private void InitializeComponent()
        {
            this.SetBinding(TitleProperty, "Title");
            this.SetBinding(NavigationProperty, "Navigation");

            // Job header
            Logo = new CachedImage
            {
                WidthRequest = 100,
                HeightRequest = 50,
                Aspect = Aspect.AspectFit
            };
            Logo.SetBinding(CachedImage.SourceProperty, "Logo");

            var logoLayout = new RelativeLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            logoLayout.Children.Add(Logo, yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.1));

            JobTitleLbl = CreateBoundLabel(LabelType.PinkH1, "JobTitle");

            var headerLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(20)
            };
            headerLayout.Children.Add(logoLayout);
            headerLayout.Children.Add(JobTitleLbl);
            headerLayout.Children.Add(CreateBoundLabel(LabelType.P, "DisplayLocation"));
            headerLayout.Children.Add(CreateBoundLabel(LabelType.P, "DisplaySalary"));
            headerLayout.Children.Add(CreateBoundLabel(LabelType.SmallGrey, "Type"));
            headerLayout.Children.Add(CreateBoundLabel(LabelType.SmallGrey, "PostedOnBy"));
            headerLayout.Children.Add(CreateBoundLabel(LabelType.SmallGrey, "CompanyName"));

            var divider = new StackLayout
            {
                HeightRequest = 1,
                BackgroundColor = Colour.ShadowGrey,
                Padding = new Thickness(0),
                Spacing = 0
            };

            // Job description and skills
            var descriptionHeader = new BrarerelLabel { Margin = new Thickness(0, 0, 1, 15) };
            descriptionHeader.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.PinkH1);
            descriptionHeader.SetValue(Label.TextProperty, Translate("jobDescription"));

            var descriptionLabel = new BrarerelLabel();
            descriptionLabel.SetValue(BrarerelLabel.ConvertHtmlProperty, true);
            descriptionLabel.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.P);
            descriptionLabel.SetBinding(Label.TextProperty, "Description");

            var skillsHeader = new BrarerelLabel { Margin = new Thickness(0, 15, 0, 15) };
            skillsHeader.SetBinding(VisualElement.IsVisibleProperty, "HasSkills");
            skillsHeader.SetValue(BrarerelLabel.LabelTypeProperty, LabelType.PinkH1);
            skillsHeader.SetValue(Label.TextProperty, Translate("requiredSkills"));

            SkillsWrapLayout = new WrapLayout();
            SkillsWrapLayout.SetValue(WrapLayout.SpacingProperty, 10d);
            SkillsWrapLayout.SetBinding(BindableLayout.ItemsSourceProperty, "SkillsList");
            BindableLayout.SetItemTemplate(SkillsWrapLayout, new DataTemplate(typeof(ViewCells.SkillCell)));

            var skillsSpacer = new StackLayout
            {
                HeightRequest = 10,
                Padding = new Thickness(0),
                Spacing = 0
            };

            // Action buttons
            DiscardlistJobDetailsBtn = CreateActionButton("DiscardedButtonType", "Discard", "DiscardedImage", "discard");
            ShortlistJobDetailsBtn = CreateActionButton("ShortlistedButtonType", "Shortlist", "ShortlistedImage", "shortlist");

            var actionButtonsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            actionButtonsLayout.SetBinding(VisualElement.IsVisibleProperty, "EnabledActionButtons");
            actionButtonsLayout.Orientation = StackOrientation.Horizontal;
            actionButtonsLayout.Spacing = 15;
            actionButtonsLayout.Children.Add(DiscardlistJobDetailsBtn);
            actionButtonsLayout.Children.Add(ShortlistJobDetailsBtn);

            var buttonsGap = new StackLayout
            {
                HeightRequest = 20,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Spacing = 15
            };

            ShareJobDetailsBtn = CreateActionButton("ShareButtonType", "Share", "ShareJobImage", "shareThisJob");

            var buttonsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                Spacing = 0
            };
            buttonsLayout.Children.Add(actionButtonsLayout);
            buttonsLayout.Children.Add(buttonsGap);
            buttonsLayout.Children.Add(ShareJobDetailsBtn);

            var descriptionLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Colour.LightestGrey,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(20)
            };
            descriptionLayout.Children.Add(descriptionHeader);
            descriptionLayout.Children.Add(descriptionLabel);
            descriptionLayout.Children.Add(skillsHeader);
            descriptionLayout.Children.Add(SkillsWrapLayout);
            descriptionLayout.Children.Add(skillsSpacer);
            descriptionLayout.Children.Add(buttonsLayout);

            var scrollContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            scrollContent.Children.Add(headerLayout);
            scrollContent.Children.Add(divider);
            scrollContent.Children.Add(descriptionLayout);

            var scrollView = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = ScrollOrientation.Vertical,
                Content = scrollContent
            };

            // Apply button
            applyBtn = new BrarerelButton
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                BorderRadius = 0
            };
            applyBtn.SetBinding(BrarerelButton.ButtonTypeProperty, "ApplyButtonType");
            applyBtn.SetBinding(Button.CommandProperty, "Apply");
            applyBtn.SetBinding(Button.TextProperty, "ApplyButtonText");

            var contentLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            contentLayout.Children.Add(scrollView);
            contentLayout.Children.Add(applyBtn);

            TopLayout = new StackLayout
            {
                BackgroundColor = Colour.LightestGrey,
                Spacing = 0
            };
            TopLayout.Children.Add(contentLayout);

            // Close button
            iPadViewPadding = new BoxView
            {
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = Color.Transparent,
                IsVisible = false
            };

            CloseJobDetailsBtn = new BrarerelImageButton
            {
                WidthRequest = 50,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Colour.White,
                BorderColor = Colour.ShadowGrey,
                BorderWidth = 1
            };
            CloseJobDetailsBtn.SetBinding(Button.CommandProperty, "GoBackViewCommand");
            CloseJobDetailsBtn.SetValue(BrarerelImageButton.OrientationProperty, ImageOrientation.ImageCentered);
            CloseJobDetailsBtn.Source = Images.X;
            CloseJobDetailsBtn.BorderRadius = Device.OnPlatform(25, 40, 40);

            var closeLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            closeLayout.Children.Add(iPadViewPadding);
            closeLayout.Children.Add(CloseJobDetailsBtn);

            // Connection label
            offlineBanner = new OfflineBanner
            {
                HeightRequest = 35,
                AnchorX = 0,
                IsVisible = false
            };

            var rootLayout = new RelativeLayout();
            rootLayout.Children.Add(TopLayout,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));
            rootLayout.Children.Add(closeLayout,
                xConstraint: Constraint.RelativeToParent(parent => parent.Width * 0.83),
                yConstraint: Constraint.RelativeToParent(parent => parent.Height * 0.02));
            rootLayout.Children.Add(offlineBanner,
                yConstraint: Constraint.RelativeToParent(parent => parent.Height - 35),
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width));

            Content = rootLayout;
        }

        /// <summary>
        /// Creates a label of the given type with its text bound to the given path
        /// </summary>
        private static BrarerelLabel CreateBoundLabel(LabelType labelType, string path)
        {
            var label = new BrarerelLabel();
            label.SetValue(BrarerelLabel.LabelTypeProperty, labelType);
            // The path is resolved against the label's BindingContext, which it takes from the
            // page once added, so the same path works for any of the view model's properties.
            label.SetBinding(Label.TextProperty, path);
            return label;
        }

        /// <summary>
        /// Creates one of the job action buttons
        /// </summary>
        private static BrarerelButton CreateActionButton(string buttonTypePath, string commandPath, string imagePath, string textKey)
        {
            var button = new BrarerelButton { HorizontalOptions = LayoutOptions.FillAndExpand };
            button.SetBinding(BrarerelButton.ButtonTypeProperty, buttonTypePath);
            button.SetBinding(Button.CommandProperty, commandPath);
            button.SetBinding(Button.ImageProperty, imagePath);
            // The text is set once as a fixed translated value rather than bound, so unlike the
            // type, command and image it does not follow the view model.
            button.SetValue(Button.TextProperty, Translate(textKey));
            return button;
        }

        /// <summary>
        /// Returns the translated text for the given resource key
        /// </summary>
        private static object Translate(string key)
        {
            // Calls the translation markup extension directly, outside XAML, passing no service
            // provider, and returns whatever object it provides.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
