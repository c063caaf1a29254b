// Stands in for ModernHttpClient: NativeMessageHandler (the platform HTTP stack, here .NET's own) and
// ProgressStreamContent, which sends a stream in chunks and reports the bytes sent after each one.
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace ModernHttpClient
{
    public delegate void ProgressDelegate(long bytes, long totalBytes, long totalBytesExpected);

    public class NativeMessageHandler : HttpClientHandler
    {
    }

    public class ProgressStreamContent : HttpContent
    {
        const int ChunkSize = 4096;
        readonly Stream _content;
        readonly CancellationToken _token;
        readonly ProgressDelegate _progress;

        public ProgressStreamContent(Stream stream, CancellationToken token, ProgressDelegate progress)
        {
            _content = stream;
            _token = token;
            _progress = progress;
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            var buffer = new byte[ChunkSize];
            long expected = _content.Length;
            long sent = 0;
            int read;
            while ((read = await _content.ReadAsync(buffer, 0, buffer.Length, _token)) > 0)
            {
                await stream.WriteAsync(buffer, 0, read, _token);
                sent += read;
                _progress?.Invoke(read, sent, expected);
            }
        }

        protected override bool TryComputeLength(out long length)
        {
            length = _content.Length;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _content.Dispose();
            base.Dispose(disposing);
        }
    }
}
