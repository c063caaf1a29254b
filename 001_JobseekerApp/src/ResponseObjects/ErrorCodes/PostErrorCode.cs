/*
 * Post error codes; the default value 0 is None, so there is no error unless a code is set.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum PostErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        PostDataRequired = 3,
    }
}
