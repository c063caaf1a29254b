/*
 * Plain data holder for a CV file's name, path and raw bytes alongside a CVErrorCode value.
 */
using JobseekerApp.ResponseObjects.ErrorCodes;

namespace JobseekerApp.Model
{
    public class CloudChooserResult
    {
        public CloudChooserResult()
        {
        }

        public string Name { get; set; }
        public string Path { get; set; }
        public byte[] CvBytes { get; set; }
        public CVErrorCode Error { get; set; }
    }
}
