// Stands in for Android.Support.V4.Content.ContextCompat (the support library's Context helpers), and for
// Android.Resource, the ids of the platform's own resources.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id);
    }
}

namespace Android
{
    public sealed class Resource
    {
        public sealed class Color
        {
            public const int Transparent = 17170445;
        }
    }
}
