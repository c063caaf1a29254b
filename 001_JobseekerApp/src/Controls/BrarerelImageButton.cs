/*
 * Forwards three bindable properties into a Forms Button: Source is copied into ImageSource,
 * Orientation becomes a ContentLayout, and ImageButtonType applies a whole style. Applying a style
 * also writes Orientation, so setting Orientation after ImageButtonType overrides the style's
 * placement.
 */
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Controls
{
    /// <summary>
    /// A Button with an image: Source is the image, Orientation places it beside, above or below
    /// the text, and ImageButtonType styles it from the table in Resources/ImageButtonType.cs.
    /// </summary>
    public class BrarerelImageButton : Button
    {
        /// <summary>
        /// Source only forwards to Button.ImageSource; setting ImageSource directly does not update
        /// Source.
        /// </summary>
        public static readonly BindableProperty SourceProperty = BindableProperty.Create("Source",
            typeof(ImageSource), typeof(BrarerelImageButton), null,
            propertyChanged: (bindable, oldValue, newValue) => ((BrarerelImageButton)bindable).ImageSource = (ImageSource)newValue);

        public static readonly BindableProperty OrientationProperty = BindableProperty.Create("Orientation",
            typeof(ImageOrientation), typeof(BrarerelImageButton), ImageOrientation.ImageToLeft,
            propertyChanged: (bindable, oldValue, newValue) => ((BrarerelImageButton)bindable).SetContentLayout((ImageOrientation)newValue));

        /// <summary>
        /// A new type reapplies every style field and overwrites any font, colour, padding, margin
        /// or orientation set earlier.
        /// </summary>
        public static readonly BindableProperty ImageButtonTypeProperty = BindableProperty.Create("ImageButtonType",
            typeof(ImageButtonType), typeof(BrarerelImageButton), ImageButtonType.NoStyle,
            propertyChanged: (bindable, oldValue, newValue) => ((BrarerelImageButton)bindable).SetStyle((ImageButtonType)newValue));

        public BrarerelImageButton()
        {
            // A changed callback does not run for a property's default, so the default NoStyle
            // look is applied by hand here.
            SetStyle(ImageButtonType);
        }

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public ImageOrientation Orientation
        {
            get { return (ImageOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public ImageButtonType ImageButtonType
        {
            get { return (ImageButtonType)GetValue(ImageButtonTypeProperty); }
            set { SetValue(ImageButtonTypeProperty, value); }
        }

        void SetStyle(ImageButtonType buttonType)
        {
            // The full namespace picks the resource class, not the enum or property also named
            // ImageButtonType.
            var style = new JobseekerApp.Resources.ImageButtonType(buttonType);
            FontFamily = style.FontFamily;
            FontAttributes = style.FontAttributes;
            FontSize = style.FontSize;
            TextColor = style.TextColor;
            BackgroundColor = style.BackgroundColor;
            // A style without a caption keeps the text the caller gave.
            if (!string.IsNullOrEmpty(style.Text))
                Text = style.Text;
            Padding = style.Padding;
            Margin = style.Margin;
            HorizontalOptions = style.HorizontalOptions;
            VerticalOptions = style.VericalOptions;
            Orientation = style.Orientation;
            // Called directly because Orientation's callback does not run when the style's value
            // equals the current one, such as the default ImageToLeft.
            SetContentLayout(Orientation);
        }

        void SetContentLayout(ImageOrientation orientation)
        {
            // Placements keep a 5-unit gap between image and text; ImageCentered puts the image on
            // the left with no gap.
            switch (orientation)
            {
                case ImageOrientation.ImageOnTop:
                    ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Top, 5);
                    break;
                case ImageOrientation.ImageToRight:
                    ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Right, 5);
                    break;
                case ImageOrientation.ImageOnBottom:
                    ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Bottom, 5);
                    break;
                case ImageOrientation.ImageCentered:
                    ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 0);
                    break;
                default:
                    ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 5);
                    break;
            }
        }
    }
}
