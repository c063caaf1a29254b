/*
 * Styles a BrarerelPicker on first attach by replacing the native background with a layered
 * drawable resource, hiding its outline stroke, and sizing the text from the element's LabelType.
 */
using Android.Support.V4.Content;
using JobseekerApp.Controls;
using JobseekerApp.Droid.Renderers;
using JobseekerApp.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TextType = JobseekerApp.Resources.TextType;

[assembly: ExportRenderer(typeof(BrarerelPicker), typeof(BrarerelPickerRenderer))]
namespace JobseekerApp.Droid.Renderers
{
	public class BrarerelPickerRenderer : PickerRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{
			base.OnElementChanged(e);

			if (e.OldElement == null)
			{
				var control = Control;
				// The cast requires the output drawable resource to be a layer list.
				var drawabless = (global::Android.Graphics.Drawables.LayerDrawable)ContextCompat.GetDrawable(Context, Resource.Drawable.output);
				Control.Background = drawabless;

				// The layer with id shape_id must be a GradientDrawable for SetStroke to work.
				var gradientDrawablee = (global::Android.Graphics.Drawables.GradientDrawable)drawabless.FindDrawableByLayerId(Resource.Id.shape_id);
				// A 5-pixel stroke painted transparent keeps the stroke width but makes the
				// outline invisible.
				gradientDrawablee.SetStroke(5, Colour.Transparent.ToAndroid());

				var element = e.NewElement as BrarerelPicker;
				// Null when the element is a plain Picker, which then keeps the default text size.
				if (element != null)
				{
					Model.Enums.Utils.LabelType labeltype = element.LabelType;
					TextType type = new TextType(labeltype);
					control.TextSize = (float)type.FontSize;
				}
			}
		}
	}
}
