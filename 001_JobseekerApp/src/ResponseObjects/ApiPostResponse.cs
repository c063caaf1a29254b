/*
 * Declares two data holders for API replies: one pairs a success flag with a post error code, the
 * other carries only a sign-out error code.
 */
using System;
using JobseekerApp.ResponseObjects.ErrorCodes;
using Newtonsoft.Json;

namespace JobseekerApp.ResponseObjects
{
    public class ApiPostResponse
    {
        public ApiPostResponse()
        {
        }
        public Boolean Status { get; set; }
        public ApiPostErrorCode Error { get; set; }
    }

    public class UnregisterDeviceTokenResponse
    {
        public UnregisterDeviceTokenResponse()
        {
        }

        public SignOutErrorCode Errors { get; set; }
    }

}
