// Stands in for the Android.Widget views the renderers use: TextView and EditText (text, size and typeface),
// SeekBar (its progress drawable, thumb and thumb offset), ListView (selector and cache colour hint) and the
// FrameLayout and LinearLayout containers. They keep what they are given; nothing is drawn.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public float TextSize { get; set; } = 14;

        public Typeface Typeface { get; private set; }

        public void SetTypeface(Typeface tf, TypefaceStyle style)
        {
            Typeface = tf;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class SeekBar : View
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public Drawable ProgressDrawable { get; set; } = new Drawable();

        public Drawable Thumb { get; private set; }

        public int ThumbOffset { get; set; }

        public void SetThumb(Drawable thumb)
        {
            Thumb = thumb;
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
        }

        public int SelectorResourceId { get; private set; }

        public Color CacheColorHint { get; set; }

        public void SetSelector(int resID)
        {
            SelectorResourceId = resID;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
        }
    }
}
