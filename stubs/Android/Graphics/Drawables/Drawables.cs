// Stands in for Android.Graphics.Drawables: Drawable (with its colour filter), ColorDrawable, GradientDrawable
// (which keeps its fill, stroke and corner radius) and LayerDrawable. A LayerDrawable here is a drawable
// resource of the app (see Resources.GetDrawable): its layers are GradientDrawables, made on their id's first
// lookup and kept.
using System.Collections.Generic;

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public ColorFilter ColorFilter { get; private set; }

        public void SetColorFilter(ColorFilter colorFilter)
        {
            ColorFilter = colorFilter;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        public Color Color { get; private set; }

        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetColor(Color argb)
        {
            Color = argb;
        }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }

    public class LayerDrawable : Drawable
    {
        readonly Dictionary<int, Drawable> _layers = new Dictionary<int, Drawable>();

        internal LayerDrawable(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }

        public Drawable FindDrawableByLayerId(int id)
        {
            lock (_layers)
            {
                if (!_layers.TryGetValue(id, out var layer))
                    _layers[id] = layer = new GradientDrawable();
                return layer;
            }
        }
    }
}
