/*
 * Plain data holder for a recruiter profile: id, image bytes, contact name and email.
 */
namespace JobseekerApp.Dtos
{
    public class RecruiterProfile
    {
        public RecruiterProfile()
        {
        }

        public int ProfileId { get; set; }
        public byte[] EncodedImage { get; set; }
        public string ContactName { get; set; }
        public string Email { get; set; }
    }
}
