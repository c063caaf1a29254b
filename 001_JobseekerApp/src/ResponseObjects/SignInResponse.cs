/*
 * Bundles a sign-in result: token, profile, search criteria, token error codes and a flag for
 * empty criteria.
 */
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
    public class SignInResponse
    {
        public SignInResponse() { }

        public string Token { get; set; }
        public Profile Profile { get; set; }
		public Criteria Criteria { get; set; }
        /// <summary>
        /// An array, so several error codes can come back at once.
        /// </summary>
        public TokenErrorCode[] Errors { get; set; }
		public bool CriteriaEmpty { get; set; }
    }
}
