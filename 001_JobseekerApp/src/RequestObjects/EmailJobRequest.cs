/*
 * Carries the sender and recipient addresses, the job id and the subject for emailing a job.
 */
namespace JobseekerApp.RequestObjects
{
    public class EmailJobRequest
    {
        public string EmailFrom { get; set; }

        public string EmailTo { get; set; }

        public int JobId { get; set; }

        public string Subject { get; set; }
    }
}
