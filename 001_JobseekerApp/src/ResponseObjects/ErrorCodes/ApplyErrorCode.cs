/*
 * Reasons an application can fail, numbered 1 to 11; None (0) is the enum's default, so a zero or
 * unset value means no error.
 */
namespace JobseekerApp.ResponseObjects.ErrorCodes
{
    public enum ApplyErrorCode
    {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        JobNotfound = 3,
        AlreadyApplied = 4,
        InvalidParameter = 5,
        ExceededCoverLetterLength = 6,
        UnansweredScreeningQuestions = 7,
        JobExpired = 8,
        ProfileIncomplete = 9,
        CVGenerationFailed = 10,
        NotEligibileToApply = 11,
    }
}
