/*
 * CV upload errors; Cancelled (7) sits beside the size and file-type failures, and 0 means None.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum CVErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        CVRequired = 3,
        CVTooLarge = 4,
        CVTooSmall = 5,
        UnsupportedFiletype = 6,
        Cancelled = 7
    }
}
