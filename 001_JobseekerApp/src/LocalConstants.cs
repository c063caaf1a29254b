/*
 * Groups compile-time constants by area: the base address of the auth API and fields used for
 * sign-in.
 */
namespace JobseekerApp
{
    public static class LocalConstants
    {
        public class Auth
        {
            #region Auth API

            public const string API_BASE_ADDRESS = "https://dev.jobsite.example";

            #endregion
        }

        public static class SignIn
        {
            public const string TEST_EMAIL = "";
            public const string TEST_PASSWORD = "";
            public const string FIRST_NAME = "";
            public const string LAST_NAME = "";
        }
    }
}
