/*
 * Asks the platform permission service for camera and storage access and reduces the outcome to
 * one status for the caller. Both methods share a single static in-progress flag, so a second call
 * made while a request is running returns Unknown straight away. Both methods request camera and
 * storage together, and each reads back only its own permission. That permission is reported
 * Denied if its entry is Denied or missing, and Granted for any other status.
 */
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

using System.Collections.Generic;
using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms;
using JobseekerApp.Resources;
using static JobseekerApp.Model.Enums;

namespace JobseekerApp.Utils
{
    public static class AndroidPermissionManager
    {
        /// <summary>
        /// Set at the start of a request and cleared on both normal return paths. It is shared
        /// across both methods and all callers.
        /// </summary>
        private static bool _isAskingPermissions;

        public static async Task<PermissionStatus> AskAndroidPermissionCamera()
        {
            var camera = PermissionStatus.Denied;
            if (_isAskingPermissions)
            {
                return PermissionStatus.Unknown;
            }
            _isAskingPermissions = true;
            var permissionService = DependencyService.Get<IPermissionService>();
            // These two upgrade checks are started without being awaited, so they run alongside
            // the RequestPermission call. They are awaited only after it completes, and their
            // results are discarded.
            var cameraStatus = permissionService.UpgradeCheckAndRequestCameraPermissionAsync();
            var storageStatus = permissionService.UpgradeCheckAndRequestStoragePermissionAsync();
            Dictionary<Plugin.Permissions.Abstractions.Permission, PermissionStatus> permissionResults = await permissionService.RequestPermission(new[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage });
            await cameraStatus;
            await storageStatus;

            // If the service returns no Camera entry, the method returns the initial Denied value.
            if (permissionResults.ContainsKey(Plugin.Permissions.Abstractions.Permission.Camera))
            {
                if (permissionResults[Plugin.Permissions.Abstractions.Permission.Camera] == PermissionStatus.Denied)
                {
                    _isAskingPermissions = false;
                    return PermissionStatus.Denied;
                }
                else
                {
                    // Any status other than Denied counts as Granted here, including Unknown or
                    // Restricted.
                    camera = PermissionStatus.Granted;
                }
            }
            _isAskingPermissions = false;
            return camera;
        }

        /// <summary>
        /// Sends the same combined camera-and-storage request as the camera method, but bases its
        /// result on the Storage entry.
        /// </summary>
        public static async Task<PermissionStatus> AskAndroidPermissionStorage()
        {
            var storage = PermissionStatus.Denied;
            if (_isAskingPermissions)
            {
                return PermissionStatus.Unknown;
            }
            _isAskingPermissions = true;
            var permissionService = DependencyService.Get<IPermissionService>();
            var cameraStatus = permissionService.UpgradeCheckAndRequestCameraPermissionAsync();
            var storageStatus = permissionService.UpgradeCheckAndRequestStoragePermissionAsync();
            Dictionary<Plugin.Permissions.Abstractions.Permission, PermissionStatus> permissionResults = await permissionService.RequestPermission(new[] { Plugin.Permissions.Abstractions.Permission.Camera, Plugin.Permissions.Abstractions.Permission.Storage });
            await cameraStatus;
            await storageStatus;
            // A missing Storage entry leaves the initial Denied value, and any non-Denied status
            // becomes Granted.
            if (permissionResults.ContainsKey(Plugin.Permissions.Abstractions.Permission.Storage))
            {
                if (permissionResults[Plugin.Permissions.Abstractions.Permission.Storage] == PermissionStatus.Denied)
                {
                    _isAskingPermissions = false;
                    return PermissionStatus.Denied;
                }
                else
                {
                    storage = PermissionStatus.Granted;
                }
            }
            _isAskingPermissions = false;
            return storage;
        }
    }

    
}
