/*
 * Reads a stream from its current position to the end in 16 KB chunks and returns all bytes read
 * as one array.
 */
using System.IO;

namespace JobseekerApp.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ConvertToByteArray(this Stream input)
        {
            var buffer = new byte[16384];
            using (MemoryStream ms = new MemoryStream())
            {
                int read;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }
    }
}
