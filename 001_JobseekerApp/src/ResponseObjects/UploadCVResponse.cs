/*
 * Holds the result of a CV upload as a success flag, a CVErrorCode and the returned Profile.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;
using JobseekerApp.Dtos;

namespace JobseekerApp.ResponseObjects
{
    public class UploadCVResponse
    {
        public UploadCVResponse() { }

        public bool Result { get; set; }
        public CVErrorCode Error { get; set; }
        public Profile Profile { get; set; }
    }
}
