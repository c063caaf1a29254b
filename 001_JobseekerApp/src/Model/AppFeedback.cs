/*
 * Collects app feedback for submission. Device and user details are read live from
 * App.Client.UserInformation, while search criteria, feedback text, query string and feedback type
 * are set by the caller. ToString renders all of them as labelled lines joined by "\r\n", and
 * SourceId derives the app platform from Device.OS and the device model.
 */
using System;
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Model
{
    public class AppFeedback
    {
        #region Private variable     

        /// <summary>
        /// This is an expression-bodied property, not a stored field, so every read goes back to
        /// App.Client and reflects the current user. If UserInformation is null, each property that
        /// uses it throws.
        /// </summary>
        private UserInformation _userInformation => App.Client.UserInformation;

        #endregion

        public AppFeedback()
        {
        }
        #region Public properties     
        /// <summary>
        /// Feedback source. AndroidApp/IosApp/IpadApp
        /// </summary>
        public JobActionSource SourceId => GetSourceId();    

        /// <summary>
        /// Signed in user id
        /// </summary>
        public int? UserId => _userInformation.UserId;

        /// <summary>
        /// Home device type. I.e. Samsung galaxy s4
        /// </summary>
        public string DeviceName => _userInformation.DeviceName;  

        /// <summary>
        /// Device model. i.e android: 4.4.3, release: 4.4
        /// </summary>
        public string DeviceModel => _userInformation.DeviceModel;

        public string OSVersion => _userInformation.OSVersion;

        public string AppVersion => _userInformation.AppVersion;

        public string SearchCriteria { get; set; }

        public string UserFeedback { get; set; }

        public string QueryString { get; set; }

        public string Platform => _userInformation.MobilePlatform;

        public string Idiom => _userInformation.Idiom;

        public string  Name => _userInformation.Name;

        public string Username => _userInformation.Username;

        public UserFeedbackType UserFeedbackType { get; set; }
        #endregion

        /// <summary>
        /// User feedback details
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string details = $"Device name: {DeviceName}\r\n";
            details += $"Device model: {DeviceModel}\r\n";
            details += $"OS Version: {OSVersion}\r\n";
            details += $"App Version: {AppVersion}\r\n";
            details += $"Platform: {Platform}\r\n";
            details += $"Idiom: {Idiom}\r\n";
            details += $"User Id: {UserId}\r\n";
            details += $"Name: {Name}\r\n";
            details += $"Username: {Username}\r\n";
            // Enum.GetName returns null for an undefined value, which prints as empty. The doubled
            // "\r\n" below leaves a blank line before QueryString and User feedback but not before
            // SearchCriteria.
            details +=$"UserFeedbackType: {Enum.GetName(typeof(UserFeedbackType), UserFeedbackType)}";
            details += $"\r\nSearchCriteria: {SearchCriteria}\r\n";
            details += $"\r\nQueryString: {QueryString}\r\n";
            details += $"\r\nUser feedback: {UserFeedback}\r\n";

            return details;
        }

        private JobActionSource GetSourceId()
        {
            switch (Device.OS)
            {
                case TargetPlatform.Android:
                    return JobActionSource.AndroidApp;
                default:
                    // Every non-Android platform is treated as iOS. The "iPad" check is
                    // case-sensitive, so a DeviceModel such as "iPad Air" gives IPadApp.
                    return DeviceModel.Contains("iPad") ? JobActionSource.IPadApp : JobActionSource.IosApp;
            }
        }
    }
}
