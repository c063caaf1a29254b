/*
 * Holds the outcome of a post request as a status flag plus a PostErrorCode.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
	public class PostResponse
	{
		public PostResponse() { }

		public bool Status { get; set; }
		public PostErrorCode Error { get; set; }
	}
}
