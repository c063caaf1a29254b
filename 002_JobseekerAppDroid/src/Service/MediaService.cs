using System.Threading.Tasks;
using JobseekerApp.ServiceInterfaces;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace JobseekerApp.Droid.Service
{
    /// <summary>
    /// Takes or picks a photo through Plugin.Media; null when the user cancels.
    /// </summary>
    public class MediaService : IMediaService
    {
        public Task<MediaFile> LoadCamera(StoreCameraMediaOptions options)
        {
            return CrossMedia.Current.TakePhotoAsync(options);
        }

        public Task<MediaFile> LoadPhotoLibrary(PickMediaOptions options)
        {
            return CrossMedia.Current.PickPhotoAsync(options);
        }
    }
}
