// Stands in for Android.Media.ExifInterface and Orientation: reads the orientation tag from the Exif (APP1)
// segment of a JPEG file of this machine; any other tag or file gives the default.
using System.IO;

namespace Android.Media
{
    public enum Orientation
    {
        Undefined = 0,
        Normal = 1,
        FlipHorizontal = 2,
        Rotate180 = 3,
        FlipVertical = 4,
        Transpose = 5,
        Rotate90 = 6,
        Transverse = 7,
        Rotate270 = 8
    }

    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";

        readonly int? _orientation;

        public ExifInterface(string filename)
        {
            // A file that can't be read throws the .NET exception from File.ReadAllBytes here,
            // where Android's ExifInterface throws Java.IO.IOException.
            _orientation = ReadOrientation(File.ReadAllBytes(filename));
        }

        public int GetAttributeInt(string tag, int defaultValue)
        {
            return tag == TagOrientation && _orientation.HasValue ? _orientation.Value : defaultValue;
        }

        static int? ReadOrientation(byte[] d)
        {
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
                return null;
            var i = 2;
            while (i + 4 < d.Length && d[i] == 0xFF && d[i + 1] != 0xDA)
            {
                var length = d[i + 2] << 8 | d[i + 3];
                // APP1 "Exif\0\0" holds a TIFF header, whose first directory has the orientation (tag 0x0112).
                if (d[i + 1] == 0xE1 && i + 10 + 8 <= d.Length && d[i + 4] == 'E' && d[i + 5] == 'x' && d[i + 6] == 'i' && d[i + 7] == 'f')
                {
                    var tiff = i + 10;
                    var little = d[tiff] == 'I';
                    int Read(int offset, int count)
                    {
                        var value = 0;
                        for (var k = 0; k < count; k++)
                            value |= d[tiff + offset + k] << (8 * (little ? k : count - 1 - k));
                        return value;
                    }
                    var ifd = Read(4, 4);
                    var entries = Read(ifd, 2);
                    for (var e = 0; e < entries && tiff + ifd + 2 + e * 12 + 12 <= d.Length; e++)
                    {
                        var entry = ifd + 2 + e * 12;
                        if (Read(entry, 2) == 0x0112)
                            return Read(entry + 8, 2);
                    }
                    return null;
                }
                i += 2 + length;
            }
            return null;
        }
    }
}
