/*
 * Pairs a Profile returned by a request with a ProfileErrorCode for any failure.
 */
using JobseekerApp.Dtos;
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.ResponseObjects
{
    public class ProfileResponse
    {
        public ProfileResponse() { }

        public Profile Profile { get; set; }
        public ProfileErrorCode Error { get; set; }
    }
}
