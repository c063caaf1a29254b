/*
 * Sign-in and registration errors with no None member: 0 is UnknownError, so an unset or default
 * value reads as an unknown error, not as success.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum TokenErrorCode
    {
        UnknownError = 0,
        RequiredEmail = 1,
        InvalidEmail = 2,
        UsernameUnavailable = 3,
        InvalidEmailLength = 4,
        InvalidPasswordLength = 5,
        RequiredPassword = 6,
        RequiredForename = 7,
        InvalidForenameLength = 8,
        RequiredSurname = 9,
        InvalidSurnameLength = 10,
        AccountLocked = 11,
        InvalidCredentials = 12,
        CriteriaRequired = 13
    }
}
