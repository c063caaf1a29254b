/*
 * Packs CV bytes and a name for sending, adding a Base64 copy of the bytes.
 */
using System;
namespace JobseekerApp.RequestObjects
{
    public class UploadCVRequest
    {
        public UploadCVRequest(byte[] cvData, string cvName)
        {
            // Null data leaves every property null, the name included.
            if (cvData == null)
                return;
            
            CvBytes = cvData;
            CvString = Convert.ToBase64String(cvData);
            CvName = cvName;
        }

        public string CvString { get; set; }
        public byte[] CvBytes { get; set; }
        public string CvName { get; set; }
    }
}
