/*
 * Holds the result of a photo upload as a success flag plus an UploadPhotoErrorCode.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
    public class UploadPhotoResponse
    {
        public UploadPhotoResponse() { }

        public bool Result { get; set; }
        public UploadPhotoErrorCode Error { get; set; }
    }
}
