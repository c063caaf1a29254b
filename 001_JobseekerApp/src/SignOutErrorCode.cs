/*
 * Sign-out errors that share the common four codes, with None as 0.
 */
namespace JobseekerApp {
    public enum SignOutErrorCode {
        None = 0,
        UnknownError = 1,
        InvalidToken = 2,
        PostDataRequired = 3
    }
}
