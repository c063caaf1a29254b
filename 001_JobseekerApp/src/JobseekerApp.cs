/*
 * Gathers the app's fixed settings in one static class: service addresses, keys, tracking
 * identifiers, input limits and prompt thresholds. It also holds a small response type with a
 * single flag. A few members depend on the running platform through Device.OS. Of those, the
 * properties are evaluated again on every access, while the static readonly fields are computed
 * once.
 */
using Xamarin.Forms;
namespace JobseekerApp
{
    public static class Constants
    {
        public const string API_BASE_ADDRESS = "https://www.jobboard.example";
        public const string ANONYMOUS_USER_TOKEN = "<ANONYMOUS_USER_TOKEN>";
        public const string XAMARIN_API_KEY = "<XAMARIN_API_KEY>";
        public const string IOS_XAMARIN_API_KEY = "<IOS_XAMARIN_API_KEY>";
        /// <summary>
        /// Android and iOS each get their own feedback webhook, and any other platform falls
        /// through to the Android one.
        /// </summary>
        public static string SLACKFEEDBACKURL { get { switch (Device.OS) { case TargetPlatform.Android: return "https://hooks.slack.com/services/<ANDROID_FEEDBACK_WEBHOOK>"; case TargetPlatform.iOS: return "https://hooks.slack.com/services/<IOS_FEEDBACK_WEBHOOK>"; default: return "https://hooks.slack.com/services/<ANDROID_FEEDBACK_WEBHOOK>"; } } }
        public const string SLACKWEBEXCEPTIONSURL = "https://hooks.slack.com/services/<WEB_EXCEPTIONS_WEBHOOK>";
        public const string ANDROID_GA_TRACKING_ID = "<ANDROID_GA_TRACKING_ID>";
        public const string ANDROID_GA_TRACKING_ID_COMBINED = "<ANDROID_GA_TRACKING_ID_COMBINED>";
        public const string IOS_GA_TRACKING_ID = "<IOS_GA_TRACKING_ID>";
        public const string IOS_GA_TRACKING_ID_COMBINED = "<IOS_GA_TRACKING_ID_COMBINED>";
        public const string TWITTERINTENTSTARTSWITH = "com.twitter";
        /// <summary>
        /// Built on every read, so the message always ends with whichever store link REVIEW_URL
        /// picks for the current platform.
        /// </summary>
        public static string TWITTERMESSAGE { get { return "I've just downloaded the @jobboardapp app #lovemondays " + REVIEW_URL; } }
        /// <summary>
        /// Only Android gets the Play Store link; iOS and every other platform get the App Store
        /// link.
        /// </summary>
        public static string REVIEW_URL => Device.OS == TargetPlatform.Android ? ANDROID_REVIEW_URL : IOS_REVIEW_URL;
        /// <summary>
        /// Unlike the properties above, this field and the next are evaluated once, at type
        /// initialization. The text they capture from TWITTERMESSAGE is then fixed for the life of
        /// the process.
        /// </summary>
        public static readonly string TWITTERDEEPLINK = "twitter://post?message=" + TWITTERMESSAGE;
        public static readonly string TWITTERURL = "http://twitter.com/intent/tweet?text=" + TWITTERMESSAGE;
        public const string JOB_TITLES_SUGGESTIONS = "JobseekerApp.Data.jobtitlesuggestions";
        public const int SECTORS_LIMIT = 10;
        public static readonly decimal MINIMUM_ANNUAL_SALARY = 1000m;
        public static readonly decimal MINIMUM_HOURLY_SALARY = 2.5m;
        public const int SALARY_LENGTH_LIMIT = 8;
        public const int RADIUS_LOCATION = 10;
        /// <summary>
        /// RADIUS_LOCATION, at 10, lies inside this range of 0 to 50.
        /// </summary>
        public const double RADIUS_MIN = 0;
        public const double RADIUS_MAX = 50;
        public const int EXCEPTION_SHOWN_MINUTES = 1;
        public const int SUGGESTIONS_COUNT = 3;
        public const int PROFILE_SUMMARY_MAX_LENGTH = 2000;
        public const int DISCARD_COUNT_PROMPT = 5;
        public const int APPLICATION_MADE_COUNT_PROMPT_LOW = 1;
        public const int SHORTLIST_COUNT_PROMPT_FEEDBACK = 4;
        public const int SHORTLIST_COUNT_PROMPT_MYJOBS = 5;
        public const int APP_OPEN_COUNT_PROMPT = 10;
        public const uint LISTVIEW_ANIMATION_DURATION = 200;
        /// <summary>
        /// 1048576 is 1024 × 1024, so together with MIN_CV_FILE_SIZE these bounds span 1 through
        /// 1048576.
        /// </summary>
        public const int MAX_CV_FILE_SIZE = 1048576;
        public const int MIN_CV_FILE_SIZE = 1;
        public const int FAILED_LOGON_LIMIT = 10;
        /// <summary>
        /// Square, so the height and width arguments of ResizeImage cannot be swapped.
        /// </summary>
        public const int ProfilePhotoHeightDefault = 300;
        /// <summary>
        /// Must stay equal to ProfilePhotoHeightDefault for the square shape described above to
        /// hold.
        /// </summary>
        public const int ProfilePhotoWidthDefault = 300;
        /// <summary>
        /// MessagingCenter message that every open JobDetailsView subscribes to.
        /// </summary>
        public const string JobDetailsViewDisposal = "JobDetailsViewDisposal";
        public const string DROPBOX_CLIENT_ID = "<DROPBOX_CLIENT_ID>";
        public const string DROPBOX_REDIRECT_URL = "https://www.jobboard.example/";
        public const string DEFAULT_IMAGE_URL = "https://www.jobboard.example/resources/cms/images/logos/recruiter_icon_blue.png";
        public const string WEBSITE_FORGOTTENPASSWORD_URL = "https://www.jobboard.example/account/recover";
        public const string WEBSITE_USERDETAILS_URL = "https://www.jobboard.example/account/signin";
        public const string WEBSITE_ACCOUNT_SETTINGS = "https://www.jobboard.example/account/edit/settings";
        public const string WEBSITE_TERMS_URL = "https://www.jobboard.example/terms";
        public const string WEBSITE_PRIVACY_URL = "https://www.jobboard.example/privacy";
        public const string ANDROID_REVIEW_URL = "https://play.google.com/store/apps/details?id=com.example.jobboard";
        public const string IOS_REVIEW_URL = "https://itunes.apple.com/gb/app/jobboard-jobs/id0000000000?ls=1&mt=8";
        public const string EMAILSERVERHOST = "click.e.jobboard.example";
        public const string ExactTargetAppId = "<EXACTTARGET_APP_ID>";
        public const string ExactTargetAccessToken = "<EXACTTARGET_ACCESS_TOKEN>";
        public const string GcmSenserId = "<GCM_SENDER_ID>";
    }
}
namespace JobseekerApp.ResponseObjects
{
    /// <summary>
    /// Holds only the IsValid flag and no other data.
    /// </summary>
    public class RegistrationValidationResponse
    {
        public bool IsValid { get; set; }
        /// <summary>
        /// The empty constructor assigns nothing, so a new instance reports IsValid as false until
        /// a caller sets it.
        /// </summary>
        public RegistrationValidationResponse()
        {
        }
    }
}
