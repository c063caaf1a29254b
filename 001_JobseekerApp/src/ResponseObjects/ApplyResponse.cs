/*
 * Holds the result of a job application, which is a screening flag plus an error code. It turns
 * the code into a localized title and message for display. For ApplyErrorCode.None both methods
 * return null, so callers can treat null as no error. Codes without their own case get generic
 * text.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.Utils;

namespace JobseekerApp.ResponseObjects
{
	public class ApplyResponse
	{
        public ApplyResponse() { }

        public bool FailedScreening { get; set; }
        public ApplyErrorCode Error { get; set; }

        /// <summary>
        /// JobNotfound and JobExpired both map to the same "jobExpired" title. Any code not listed
        /// gets the generic "application not sent" title.
        /// </summary>
        public string GetErrorTitle()
        {
            switch (Error)
            {
                case ApplyErrorCode.JobNotfound: return Localize.GetString("jobExpired");
                case ApplyErrorCode.JobExpired: return Localize.GetString("jobExpired");
                case ApplyErrorCode.AlreadyApplied: return Localize.GetString("jobAlreadyAppliedFor");
                case ApplyErrorCode.UnansweredScreeningQuestions: return Localize.GetString("jobUnansweredScreening");
                case ApplyErrorCode.NotEligibileToApply: return Localize.GetString("jobNotEligibleToApply");
                case ApplyErrorCode.None: return null;
                default: return Localize.GetString("jobApplicationNotSent");
            }
        }

		/// <summary>
		/// AlreadyApplied reuses the title's string with a full stop added. The default case
		/// appends the enum value, shown as its name or its number if undefined, to the generic
		/// retry text.
		/// </summary>
		public string GetErrorMessage()
		{
            switch (Error)
            {
                case ApplyErrorCode.JobNotfound: return Localize.GetString("jobNoLongerAvailable");
                case ApplyErrorCode.JobExpired: return Localize.GetString("jobNoLongerAvailable");
                case ApplyErrorCode.AlreadyApplied: return Localize.GetString("jobAlreadyAppliedFor") + ".";
                case ApplyErrorCode.UnansweredScreeningQuestions: return Localize.GetString("jobAnswerScreening");
                case ApplyErrorCode.NotEligibileToApply: return Localize.GetString("jobRequiresEligibility");
                case ApplyErrorCode.None: return null;
                default: return Localize.GetString("alert_SomethingWrong_TryAgain") + Error;
            }
		}
	}
}
