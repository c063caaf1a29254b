/*
 * Error codes for generic posts; None is 0, so an unset value reads as None.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum ApiPostErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        PostDataRequired = 3,
    }
}
