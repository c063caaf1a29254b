/*
 * Holds a boolean Status and an Error code, both settable by callers or by deserialisation.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
    public class JobFeedbackResponse
    {
        public JobFeedbackResponse() { }

        public bool Status { get; set; }

        public JobFeedbackErrorCode Error { get; set; }
    }
}
