// Stands in for Android.Content.Res.Resources, AssetManager and Android.Util.DisplayMetrics. The display is a
// 1080x1920 phone at density 3. The app's res/ folder is not part of this tree, so drawables are not inflated
// from XML: each drawable resource is a LayerDrawable whose layers, looked up by id, are GradientDrawables
// (which is what the app's layer-list drawables hold).
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3 };

        public Drawable GetDrawable(int id) => new LayerDrawable(id);
    }

    public class AssetManager : Java.Lang.Object
    {
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}
