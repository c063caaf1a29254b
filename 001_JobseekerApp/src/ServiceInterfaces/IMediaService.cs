/*
 * Contract for getting one photo, either from the camera or from the library.
 */
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IMediaService
    {
        Task<MediaFile> LoadCamera(StoreCameraMediaOptions options);
        Task<MediaFile> LoadPhotoLibrary(PickMediaOptions options);
    }
}
