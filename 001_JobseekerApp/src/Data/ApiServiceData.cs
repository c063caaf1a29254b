/*
 * Holds app-wide timing and endpoint settings, plus a check on how old an entry in Akavache's
 * local-machine cache is; the three 60-minute durations are the ages meant to be passed to
 * IsCacheValidForKey.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;
using JobseekerApp.Utils;
using System.Reactive.Linq;

namespace JobseekerApp.Data
{
    public class ApiServiceData
    {
        public static TimeSpan ProfileScheduleDuration = new TimeSpan(0, 60, 0);
        public static TimeSpan CriteriaScheduleDuration = new TimeSpan(0, 60, 0 );
        public static TimeSpan JobScheduleDuration = new TimeSpan(0, 60, 0);


        public static TimeSpan ServerTimeout = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Set once when the type initializes, to 35 seconds with the default ServerTimeout; later
        /// changes to ServerTimeout don't update it.
        /// </summary>
        public static TimeSpan LoadingTimeOut = TimeSpan.FromSeconds(ServerTimeout.TotalSeconds + 5);

        public static int ServerRetryAttempts = 5;

        /// <summary>
        /// Read on every access, so setting the environment variable overrides the default.
        /// </summary>
        public static string ApiBaseAddress => Environment.GetEnvironmentVariable("JOBSEEKER_API_URL") ?? "https://www.jobsite.example";

        /// <summary>
        /// The host:port that the connectivity check connects to.
        /// </summary>
        public static string ConnectivityProbe => Environment.GetEnvironmentVariable("JOBSEEKER_PROBE") ?? "google.com:80";

        public static async Task<bool> IsCacheValidForKey(string key, TimeSpan timeSpan)
        {
            try
            {
                var res = await Akavache.BlobCache.LocalMachine.GetCreatedAt(key);
                // With no creation time recorded, returns true, the same result as an entry older
                // than timeSpan.
                if (res == null)
                    return true;
                var currentServerTime = DateTimeOffset.UtcNow;
                // Creation time is moved back 30 seconds, so an entry created 59m40s ago counts as
                // 60m10s and exceeds 60 minutes.
                var timeDifference = currentServerTime - res.Value.AddSeconds(-30);
                return timeDifference > timeSpan;
            }
            catch (Exception ex)
            {
                AsyncErrorHandler.HandleException(ex);
                // Rethrown after reporting, so callers still see the failure.
                throw;
            }
        }
        
    }
}
