using ModernHttpClient;
using Plugin.DeviceInfo;
using Xamarin.Forms;
using Version.Plugin;
using JobseekerApp.Dtos;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using System;
using JobseekerApp.ApiClients;

namespace JobseekerApp.Model
{
    public class UserInformation
    {
        public UserInformation() { }

        /// <summary>
        /// Each property reads its source on every get, so values follow the current profile and
        /// device; profile values are null when there is no client or profile.
        /// </summary>
        public string Name => App.Client?.ApiProfile.Profile?.Name;
        public string Username => App.Client?.ApiProfile.Profile?.Email;
        /// <summary>
        /// A UserId of zero or less is reported as null, so the backend never gets a placeholder
        /// ID.
        /// </summary>
        public int? UserId => (App.Client?.ApiProfile.Profile?.UserId > 0) ? App.Client?.ApiProfile.Profile?.UserId : null;
        public string APIToken => App.Client?.Token;
        public string AppVersion => CrossVersion.Current.Version;
        /// <summary>
        /// Throws if no IETPushService is registered, as Get then returns null.
        /// </summary>
        public string DeviceId => DependencyService.Get<IETPushService>().ETDeviceId;
        /// <summary>
        /// DeviceName carries the device Id, not a display name.
        /// </summary>
        public string DeviceName => CrossDeviceInfo.Current.Id;
        public string DeviceModel => CrossDeviceInfo.Current.Model;
        public string OSVersion => CrossDeviceInfo.Current.Version;
        public string MobilePlatform => Device.OS.ToString();
        public string Idiom => Device.Idiom.ToString();
        public string Timezone => DependencyService.Get<ILocalize>().Timezone;
        public string Language => DependencyService.Get<ILocalize>().GetCurrentCultureInfo().Name;
    }

    /// <summary>
    /// A settable snapshot with fewer fields than UserInformation; it has no Idiom, DeviceModel or
    /// Language and adds DeviceType.
    /// </summary>
    public class V2UserInformation
    {
        public V2UserInformation() { }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; set; }
        /// <summary>
        /// Gets or sets the user identifier.
        /// </summary>
        /// <value>The user identifier.</value>
        public int? UserId { get; set; }
        /// <summary>
        /// Gets or sets the API token.
        /// </summary>
        /// <value>The API token.</value>
        public string APIToken { get; set; }
        /// <summary>
        /// Gets or sets the application version.
        /// </summary>
        /// <value>The application version.</value>
        public string AppVersion { get; set; }
        /// <summary>
        /// Gets or sets the device identifier.
        /// </summary>
        /// <value>The device identifier.</value>
        public string DeviceId { get; set; }
        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }
        /// <summary>
        /// Gets or sets the os version.
        /// </summary>
        /// <value>The os version.</value>
        public string OSVersion { get; set; }
        /// <summary>
        /// Gets or sets the mobile platform.
        /// </summary>
        /// <value>The mobile platform.</value>
        public string MobilePlatform { get; set; }
        /// <summary>
        /// Gets or sets the timezone.
        /// </summary>
        /// <value>The timezone.</value>
        public string Timezone { get; set; }
        /// <summary>
        /// Gets or sets the type of the device.
        /// </summary>
        /// <value>The type of the device.</value>
        public string DeviceType { get; set; }
    }
}
