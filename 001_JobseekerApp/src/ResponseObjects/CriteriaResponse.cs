/*
 * Carries a Criteria payload together with a ProfileErrorCode, so a caller receives either
 * criteria or an error.
 */
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
    /// <summary>
    /// Criteria response.
    /// </summary>
    public class CriteriaResponse
    {
        public CriteriaResponse()
        {
        }

        public Criteria Criteria { get; set; }

        public ProfileErrorCode Error { get; set; }
    }
}
