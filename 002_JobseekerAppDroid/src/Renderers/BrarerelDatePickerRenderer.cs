/*
 * Styles BrarerelDatePicker controls on Android with a layered background whose underline changes
 * colour on focus. When the renderer gets its first element, the native control's background
 * becomes a layer-list drawable, and its underline layer gets a 5 px stroke. The colours and text
 * size come from a TextType built from the picker's LabelType. Focused and Unfocused handlers on
 * the element swap the stroke between the focused and unfocused colours.
 */
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Widget;
using JobseekerApp.Controls;
using JobseekerApp.Droid;
using JobseekerApp.Droid.Renderers;
using JobseekerApp.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Xamarin.Forms.Color;
using DatePicker = JobseekerApp.Controls.BrarerelDatePicker;
using TextType = JobseekerApp.Resources.TextType;

[assembly: ExportRenderer(typeof(DatePicker), typeof(BrarerelDatePickerRenderer))]

namespace JobseekerApp.Droid.Renderers
{
    public class BrarerelDatePickerRenderer : DatePickerRenderer
    {
        public BrarerelDatePickerRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.DatePicker> e)
        {
            base.OnElementChanged(e);

            // Setup runs only when there was no previous element, so the focus handlers are
            // attached once per first element.
            if (e.OldElement == null)
            {
                var control = Control;
                var shape = (LayerDrawable)ContextCompat.GetDrawable(Context, Resource.Drawable.brarerel_date_picker_layer_list);
                control.Background = shape;
                // The layer with id underlineBackground must be a GradientDrawable, or this cast
                // throws.
                var underlineBackground = (GradientDrawable)shape.FindDrawableByLayerId(Resource.Id.underlineBackground);
                // Default grey 5 px underline, kept when the element is not a BrarerelDatePicker.
                underlineBackground.SetStroke(5, Colour.SecondaryGrey.ToAndroid());

                // The as-cast keeps the grey and blue defaults for any element that is not a
                // BrarerelDatePicker.
                var dp = e.NewElement as DatePicker;

                Color unfocusedUnderlineColour = Colour.SecondaryGrey;
                Color focusedUnderlineColour = Colour.BrarerelBlue;

                if (dp != null)
                {
                    var labelType = dp.LabelType;
                    var textType = new TextType(labelType);

                    unfocusedUnderlineColour = textType.UnfocusedUnderlineColor;
                    focusedUnderlineColour = textType.FocusedUnderlineColor;
                    underlineBackground.SetStroke(5, unfocusedUnderlineColour.ToAndroid());

                    // FontSize is a double, so it is narrowed to float for the Android TextSize
                    // property.
                    control.TextSize = (float)textType.FontSize;
                }

                // The lambdas capture the drawable and both colours, so later focus changes reuse
                // the values chosen above.
                e.NewElement.Focused += (object sender, FocusEventArgs evnt) =>
                {
                    underlineBackground.SetStroke(5, focusedUnderlineColour.ToAndroid());
                };

                e.NewElement.Unfocused += (object sender, FocusEventArgs evnt) =>
                {
                    underlineBackground.SetStroke(5, unfocusedUnderlineColour.ToAndroid());
                };
            }
        }
    }
}
