/*
 * Profile errors: the common four codes plus InvalidLocation as 4.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum ProfileErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        PostDataRequired = 3,
        InvalidLocation = 4
    }
}
