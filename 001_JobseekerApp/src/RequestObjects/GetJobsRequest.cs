/*
 * Base job-list request holding deep-link and recommended job id arrays, either of which may be
 * null.
 */
namespace JobseekerApp.RequestObjects
{
    public class GetJobsRequest
    {
        public int[] DeepLinkJobIds { set; get; }

        public int[] RecommendedJobIds { set; get; }
    }
}
