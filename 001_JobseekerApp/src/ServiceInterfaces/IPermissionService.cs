/*
 * Runtime permission contract: camera and storage each get a check-then-request call that returns
 * one status, and RequestPermission maps each requested permission to its status.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IPermissionService
    {
        Task<PermissionStatus> UpgradeCheckAndRequestCameraPermissionAsync();
        Task<PermissionStatus> UpgradeCheckAndRequestStoragePermissionAsync();
        Task<Dictionary<Permission, PermissionStatus>> RequestPermission(Permission[] permissions);
    }
}
