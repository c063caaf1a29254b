/*
 * Request body holding the raw bytes of an image for a photo upload.
 */
namespace JobseekerApp.RequestObjects
{
    public class UploadPhotoRequest
    {
        public byte[] ImageBytes { get; set; }
    }
}
