using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms;

namespace JobseekerApp.Helpers
{
    /// <summary>
    /// Permission statuses first seen on this device, kept through the platform ISettings service
    /// like NewSettings, so they outlive the run. An unsaved value reads as an empty string.
    /// </summary>
    public static class AppPrefs
    {
        const string CameraPermissionKey = "CameraPermission";
        const string StorageReadPermissionKey = "StorageReadPermission";

        static ISettings AppSettings => DependencyService.Get<ISettings>();

        public static string CameraPermission
        {
            get { return AppSettings.GetValueOrDefault(CameraPermissionKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(CameraPermissionKey, value); }
        }

        public static string StorageReadPermission
        {
            get { return AppSettings.GetValueOrDefault(StorageReadPermissionKey, string.Empty); }
            set { AppSettings.AddOrUpdateValue(StorageReadPermissionKey, value); }
        }
    }
}
