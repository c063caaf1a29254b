/*
 * The same four names and values as PostErrorCode, with 0 meaning None.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum JobFeedbackErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        PostDataRequired = 3,
    }
}
