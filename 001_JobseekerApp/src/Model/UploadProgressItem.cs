/*
 * Snapshot of an upload's progress, exposing a fraction and a rounded percentage string derived
 * from TotalBytes against TotalBytesExpected; BytesSent enters neither calculation.
 */
using System;

namespace JobseekerApp.Model
{
    public class UploadProgressItem
    {
        public UploadProgressItem()
        {
        }

        public long BytesSent { get; set; }
        public long TotalBytes { get; set; }
        public long TotalBytesExpected { get; set; }

        public double Progress
        {
            get
            {
                // Returns 0 when either count is zero, avoiding division by zero; e.g. 512 of 2048
                // gives 0.25.
                if (!(TotalBytes == 0 || TotalBytesExpected == 0))
                {
                    return (double)TotalBytes / (double)TotalBytesExpected;
                }
                return 0;
            }
        }

        public string PercentComplete
        {
            get
            {
                // Rounds to a whole percent, so 0.25 becomes "25%".
                return $"{Math.Round(Progress * 100, 0)}%";
            }
        }

        public string Status { get; set; }

        /// <summary>
        /// Set only on the final report, after the server has answered.
        /// </summary>
        public string Result { get; set; }
    }
}
