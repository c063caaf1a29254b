/*
 * Photo upload errors; unlike CVErrorCode, there is no too-small code and no cancelled code.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum UploadPhotoErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        ImageRequired = 3,
        ImageTooLarge = 4,
        UnsupportedFiletype = 5,
    }
}
