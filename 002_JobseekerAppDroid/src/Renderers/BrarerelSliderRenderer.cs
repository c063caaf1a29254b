/*
 * Restyles the native SeekBar of a BrarerelSlider with a blue track tint, a drawable-resource
 * thumb and matching horizontal spacing.
 */
using Android.Support.V4.Content;
using JobseekerApp.Controls;
using JobseekerApp.Droid.Renderers;
using JobseekerApp.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BrarerelSlider), typeof(BrarerelSliderRenderer))]

namespace JobseekerApp.Droid.Renderers
{
    public class BrarerelSliderRenderer : SliderRenderer
    {
		protected override void OnElementChanged(ElementChangedEventArgs<Slider> e)
        {
            // No OldElement check here, so the styling reruns on every element change.
            base.OnElementChanged(e);
			
			// SrcIn tints the progress track fully in BrarerelBlue while keeping its shape.
			Control.ProgressDrawable.SetColorFilter(new Android.Graphics.PorterDuffColorFilter(Colour.BrarerelBlue.ToAndroid(), Android.Graphics.PorterDuff.Mode.SrcIn));

            var thumb = ContextCompat.GetDrawable(Context, Resource.Drawable.profile_img_border);
            Control.SetThumb(thumb);
            // The thumb offset and the 20-pixel left and right padding below share one value so
            // the thumb has room at both ends of the track.
            Control.ThumbOffset = 20;

            Control.SetPadding(20, 0, 20, 0);
        }
    }
}
