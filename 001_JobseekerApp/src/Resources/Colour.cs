/*
 * Holds the app's fixed palette as static Color values built from 0–255 channel numbers. Two
 * helpers turn a Color back into integer RGB channels or a #RRGGBB hex string; both ignore alpha.
 */
using Xamarin.Forms;

namespace JobseekerApp.Resources
{
    public static class Colour
    {
        /// Helper method to return a RGB colour set
        /// Use: getColourInRGB(Colour.White)
        public static int[] getColourInRGB(Color color)
        {
            // Color channels are doubles from 0 to 1. Scaling by 255 and casting truncates, so 0.5
            // gives 127, not 128.
            int r = (int)(color.R * 255);
            int g = (int)(color.G * 255);
            int b = (int)(color.B * 255);
            int[] colourInRGB = {r, g, b};
            return colourInRGB;
        }

        public static string getColourInHex(Color color)
        {
            int r = (int)(color.R * 255);
            int g = (int)(color.G * 255);
            int b = (int)(color.B * 255);

            // X2 pads each channel to two upper-case hex digits; for example, PrimaryOrange (242,
            // 112, 7) becomes #F27007.
            return string.Format("#{0:X2}{1:X2}{2:X2}", r, g, b);
        }

        /// <summary>
        /// FromRgb takes 0–255 values per channel and gives a fully opaque colour. Being readonly,
        /// each field is fixed when the class is first initialised.
        /// </summary>
        public static readonly Color White = Color.FromRgb(255, 255, 255);
        public static readonly Color Black = Color.FromRgb(0, 0, 0);
        public static readonly Color Transparent = Color.Transparent;

        public static readonly Color BaseBlue = Color.FromRgb(33, 46, 57);
        public static readonly Color BrarerelBlue = Color.FromRgb(0, 90, 159);
        public static readonly Color LinkBlue = Color.FromRgb(0, 121, 214);
        public static readonly Color SecondaryBlue = Color.FromRgb(73, 144, 199);
        public static readonly Color SecondaryBluePress = Color.FromRgb(33, 115, 178);
        public static readonly Color AccentPink = Color.FromRgb(226, 91, 137);
        public static readonly Color PrimaryOrange = Color.FromRgb(242, 112, 7);
        public static readonly Color PrimaryOrangePress = Color.FromRgb(216, 88, 8);

        public static readonly Color PrimaryGrey = Color.FromRgb(51, 51, 51);
        public static readonly Color MediumGrey = Color.FromRgb(85, 85, 85);
        public static readonly Color SecondaryGrey = Color.FromRgb(119, 119, 119);

        public static readonly Color LightestGrey = Color.FromRgb(245, 247, 250);
        public static readonly Color DisabledGrey = Color.FromRgb(234, 234, 234);
        public static readonly Color ShadowGrey = Color.FromRgb(217, 221, 225);

        public static readonly Color ErrorRed = Color.FromRgb(210, 58, 52);
        public static readonly Color SuccessGreen = Color.FromRgb(97, 147, 125);
    }
}
