// Stands in for Android.Graphics.Bitmap, BitmapFactory and Matrix, in the plainest way that needs no image
// codec: BitmapFactory reads a PNG, JPEG or GIF file's size from its header and keeps the encoded bytes; a
// decoded Bitmap has the size that the sample size gives (a power of two, as Android rounds it); a Matrix keeps
// its rotation, and CreateBitmap turns the size by it. The pixels are never decoded: Compress writes the
// encoded bytes the bitmap came from.
using System;
using System.IO;

namespace Android.Graphics
{
    public class Rect : Java.Lang.Object
    {
    }

    public class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }

        public bool PreRotate(float degrees)
        {
            Rotation = (Rotation + degrees) % 360;
            return true;
        }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        readonly byte[] _encoded;

        internal Bitmap(byte[] encoded, int width, int height)
        {
            _encoded = encoded;
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public enum CompressFormat
        {
            Jpeg,
            Png,
            Webp
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            var quarterTurn = m != null && Math.Abs(m.Rotation) % 180 == 90;
            return new Bitmap(source._encoded, quarterTurn ? height : width, quarterTurn ? width : height);
        }

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            stream.Write(_encoded, 0, _encoded.Length);
            return true;
        }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; }
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts) => DecodeByteArray(File.ReadAllBytes(pathName), opts);

        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return DecodeByteArray(bytes.ToArray(), opts);
            }
        }

        /// <summary>
        /// Null when the bytes are no image it knows, or when only the bounds were asked for.
        /// </summary>
        static Bitmap DecodeByteArray(byte[] data, Options opts)
        {
            int width, height;
            if (!ReadSize(data, out width, out height))
            {
                if (opts != null)
                    opts.OutWidth = opts.OutHeight = -1;
                return null;
            }
            var sampleSize = 1;
            while (opts != null && sampleSize * 2 <= opts.InSampleSize)
                sampleSize *= 2;
            width = (width + sampleSize - 1) / sampleSize;
            height = (height + sampleSize - 1) / sampleSize;
            if (opts != null)
            {
                opts.OutWidth = width;
                opts.OutHeight = height;
                if (opts.InJustDecodeBounds)
                    return null;
            }
            return new Bitmap(data, width, height);
        }

        static bool ReadSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            // PNG: the IHDR chunk follows the 8-byte signature.
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = BigEndian(d, 16, 4);
                height = BigEndian(d, 20, 4);
                return true;
            }
            // GIF: the logical screen size, little-endian.
            if (d.Length >= 10 && d[0] == 'G' && d[1] == 'I' && d[2] == 'F')
            {
                width = d[6] | d[7] << 8;
                height = d[8] | d[9] << 8;
                return true;
            }
            // JPEG: the size is in the first start-of-frame segment.
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                var i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    var marker = d[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = BigEndian(d, i + 5, 2);
                        width = BigEndian(d, i + 7, 2);
                        return true;
                    }
                    i += 2 + BigEndian(d, i + 2, 2);
                }
            }
            return false;
        }

        internal static int BigEndian(byte[] d, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
                value = value << 8 | d[offset + i];
            return value;
        }
    }
}
