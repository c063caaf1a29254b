// Stands in for Android.Graphics.Color (an ARGB colour), Typeface (a font named by its asset path), and the
// colour filters (PorterDuff modes) that drawables keep.
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xff) << 24) | ((r & 0xff) << 16) | ((g & 0xff) << 8) | (b & 0xff);
        }

        public byte A => (byte)(_argb >> 24);
        public byte R => (byte)(_argb >> 16);
        public byte G => (byte)(_argb >> 8);
        public byte B => (byte)_argb;

        /// <summary>
        /// Reads "#RRGGBB" or "#AARRGGBB".
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            // Android also accepts colour names such as "red"; here only hex digits are read, so a
            // name throws Convert's FormatException.
            var argb = System.Convert.ToUInt32(colorString.TrimStart('#'), 16);
            return new Color(colorString.Length == 7 ? unchecked((int)(argb | 0xff000000)) : unchecked((int)argb));
        }

        public static Color Transparent => new Color(0);

        public override string ToString() => "#" + ((uint)_argb).ToString("x8");
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string assetPath)
        {
            AssetPath = assetPath;
        }

        public string AssetPath { get; }

        public static Typeface CreateFromAsset(AssetManager mgr, string path) => new Typeface(path);
    }

    public class ColorFilter : Java.Lang.Object
    {
    }

    public class PorterDuff : Java.Lang.Object
    {
        public enum Mode
        {
            Clear = 0,
            Src = 1,
            SrcIn = 5
        }
    }

    public class PorterDuffColorFilter : ColorFilter
    {
        public PorterDuffColorFilter(Color color, PorterDuff.Mode mode)
        {
            Color = color;
            Mode = mode;
        }

        public Color Color { get; }

        public PorterDuff.Mode Mode { get; }
    }
}
