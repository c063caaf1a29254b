// ReSharper disable InconsistentNaming
namespace JobseekerApp.Resources
{
    /// <summary>
    /// Image resource names kept as string constants, so renaming an asset means changing one value
    /// here rather than every literal. Each value is a bare lowercase name with no file extension,
    /// unlike the font file names in TextFont.
    /// </summary>
    public static class Images
    {
        public const string BackIcon = "back_icon";
        public const string SplashScreen = "splash_screen";
        public const string HomeScreenBackground = "homescreen_background";
        public const string TabletHomeScreenBackground = "tablethomescreen_background";
        public const string ProTabletHomeScreenBackground = "protablethomescreen_background";
        public const string BrarerelLogo = "brarerel_logo";
        public const string BrarerelLogoWhite = "brarerel_logo_white";
        public const string FeedbackIcon = "feedback_btn";
        public const string EditSearchButton = "edit_search_btn";
        public const string NoProfilePhoto = "no_profile_photo";
        public const string NoCV = "no_cv";
        public const string CVThumbnailPlaceholder = "cv_thumbnail_placeholder";
        public const string Plus = "plus";
        public const string PlusWhite = "plus_white";
        /// <summary>
        /// The name and the value differ here: the asset is delete_x, so search for the value, not
        /// the constant name, to find the image.
        /// </summary>
        public const string X = "delete_x";
        public const string Edit = "edit";
        public const string CheckboxTicked = "checkbox_ticked";
        public const string CheckboxEmpty = "checkbox_empty";
        /// <summary>
        /// Both tutorial images use asset names unlike their constant names: swipe_tut and
        /// import_tutorial.
        /// </summary>
        public const string JobstackTutorial = "swipe_tut";
        public const string UploadCVFromDeviceTutorial = "import_tutorial";
        public const string Slider = "slider";
        public const string ChevDown = "chev_down";
        public const string ChevRight = "chev_right";
        public const string BinDelete = "bin_delete";
        public const string DiscardButton = "discard_button";
        public const string ShortlistButton = "shortlist_button";
        public const string Thumbs = "thumbs";
        public const string ThumbsUp = "thumbsup";
        public const string ThumbsDown = "thumbsdown";
        public const string LocationIcon = "location_icon";
        public const string SalaryIcon = "salary_icon";
        public const string ShortlistSelected = "shortlist_selected";
        public const string ShortlistUnselected = "shortlist_unselected";
        public const string DiscardSelected = "discard_selected";
        /// <summary>
        /// The White variants map to discard_bin and heart_icon, which do not follow the
        /// selected/unselected naming used above.
        /// </summary>
        public const string DiscardSelectedWhite = "discard_bin";
        public const string ShortlistSelectedWhite = "heart_icon";
        public const string DiscardUnselected = "discard_unselected";
        /// <summary>
        /// ShareJob and its disabled variant form a pair; the disabled asset adds a _disabled
        /// suffix.
        /// </summary>
        public const string ShareJob = "share_icon";
        public const string ShareJobDisabled = "share_icon_disabled";
        /// <summary>
        /// These stack background indicators use yes/no in the asset names, while the constants say
        /// Shortlist and Discard.
        /// </summary>
        public const string ShortlistBgImage = "jobstack_yes_indicator";
        public const string DiscardBgImage = "jobstack_no_indicator";
        /// <summary>
        /// Navigation icons; the job feed icon is feed_icon, not a _nav name like the others.
        /// </summary>
        public const string JobFeedNav = "feed_icon";
        public const string JobStackNav = "jobstack_nav";
        public const string MyJobsNav = "my_jobs_nav";
        public const string ProfileNav = "profile_nav";
        public const string SettingsNav = "settings_nav";
        public const string StackViewIcon = "stack_view_icon";
        public const string ListViewIcon = "list_view_icon";
    }
}
