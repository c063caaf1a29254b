/*
 * Camera and storage share one helper that checks the current status first and shows the system
 * prompt only when the status is not Granted. The multi-permission call skips the check and
 * requests every permission at once.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JobseekerApp.ServiceInterfaces;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace JobseekerApp.Droid.Service
{
    /// <summary>
    /// Asks for Android runtime permissions through Plugin.Permissions; a permission already granted is not
    /// asked for again.
    /// </summary>
    public class PermissionService : IPermissionService
    {
        public Task<PermissionStatus> UpgradeCheckAndRequestCameraPermissionAsync()
        {
            return CheckAndRequestPermissionAsync(Permission.Camera);
        }

        public Task<PermissionStatus> UpgradeCheckAndRequestStoragePermissionAsync()
        {
            return CheckAndRequestPermissionAsync(Permission.Storage);
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermission(Permission[] permissions)
        {
            return CrossPermissions.Current.RequestPermissionsAsync(permissions);
        }

        private async Task<PermissionStatus> CheckAndRequestPermissionAsync(Permission permission)
        {
            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if(status == PermissionStatus.Granted)
                return status;

            // This may show the system prompt and completes only after the user answers it.
            var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);
            // If the result map lacks the permission, the status from the check is returned
            // instead, so Denied stays Denied.
            return results.ContainsKey(permission) ? results[permission] : status;
        }
    }
}
