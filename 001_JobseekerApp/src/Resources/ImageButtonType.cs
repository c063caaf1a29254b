/*
 * Turns a button-style enum value into a set of Xamarin.Forms appearance settings: font, colours,
 * text, spacing, alignment and image placement. The constructor first assigns shared defaults,
 * then a switch overrides only what each style needs, and finally sets FontAttributes from the
 * chosen font family. Some spacing differs between iOS and Android through Device.OnPlatform.
 */
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Resources
{
    public class ImageButtonType
    {
        /// <summary>
        /// These are plain public fields, so assigning them after construction raises no change
        /// notification.
        /// </summary>
        public string FontFamily;                    // OpenSans-Semibold.ttf // OpenSans-Regular.ttf
        public FontAttributes FontAttributes;       // Regular = None, Semibold = Bold
        public double FontSize;                      // 17
        public Color TextColor;                      // Colour.LinkBlue
        public Color BackgroundColor;                // Colour.Transparent
        public string Text;
        public Thickness Padding;
        public Thickness Margin;
        public LayoutOptions HorizontalOptions;
        public ImageOrientation Orientation;
        public LayoutOptions VericalOptions;

        /// <summary>
        /// The parameter type is fully qualified because inside this class the bare name
        /// ImageButtonType means the class itself, not the enum.
        /// </summary>
        public ImageButtonType(Model.Enums.Utils.ImageButtonType buttonType)
        {
            // Any enum value without a case below keeps exactly these defaults, with zero Padding
            // and Margin.
            FontFamily = "OpenSans-Regular.ttf";
            FontSize = 17;
            TextColor = Colour.LinkBlue;
            Text = string.Empty;
            BackgroundColor = Colour.Transparent;

            switch (buttonType)
            {
                case Model.Enums.Utils.ImageButtonType.Add:
                    TextColor = Colour.White;
                    FontSize = 15;
                    Padding = new Thickness(5);
                    Margin = new Thickness(45, 15, 45, 15);
                    HorizontalOptions = LayoutOptions.CenterAndExpand;
                    VericalOptions = LayoutOptions.Center;
                    Orientation = ImageOrientation.ImageToLeft;
                    BackgroundColor = Colour.SecondaryBlue;
                    break;
                case Model.Enums.Utils.ImageButtonType.Edit:
                    Text = "edit";
                    Padding = new Thickness(0);
                    // The negative top and right margins (-10, -25) let the button reach 10 units
                    // above and 25 units past the right of the space its parent gives it.
                    Margin = new Thickness(0, -10, -25, 0);
                    HorizontalOptions = LayoutOptions.EndAndExpand;
                    Orientation = ImageOrientation.ImageOnTop;
                    break;
                case Model.Enums.Utils.ImageButtonType.WithText:
                    FontAttributes = FontAttributes.Bold;
                    HorizontalOptions = LayoutOptions.End;
                    Padding = new Thickness(5);
                    // The first action runs on iOS and the second on Android, so iOS gets zero
                    // margin while Android is shifted up 10 and right 15. Other platforms keep the
                    // default zero margin.
                    Device.OnPlatform(() => Margin = new Thickness(0), () => Margin = new Thickness(0, -10, -15, 0));
                    Orientation = ImageOrientation.ImageToRight;
                    VericalOptions = LayoutOptions.Center;
                    break;
                case Model.Enums.Utils.ImageButtonType.Tag:
                    HorizontalOptions = LayoutOptions.StartAndExpand;
                    Orientation = ImageOrientation.ImageToRight;
                    TextColor = Colour.MediumGrey;
                    VericalOptions = LayoutOptions.Center;
                    BackgroundColor = Colour.DisabledGrey;
                    break;
                case Model.Enums.Utils.ImageButtonType.Delete:
                    // The localized text is read once here, so an instance keeps the string for
                    // whatever language is current at construction.
                    Text = Utils.Localize.GetString("delete");
                    TextColor = Colour.ErrorRed;
                    Device.OnPlatform(null, () => Padding = new Thickness(0), null, null);
                    // Only the iOS slot is given, so the 20-unit right margin applies on iOS
                    // alone. Elsewhere Margin stays zero.
                    Device.OnPlatform(() => Margin = new Thickness(0, 0, 20, 0), null, null, null);
                    FontSize = 13;
                    HorizontalOptions = LayoutOptions.EndAndExpand;
                    VericalOptions = LayoutOptions.Center;
                    Orientation = ImageOrientation.ImageToLeft;
                    BackgroundColor = Colour.Transparent;
                    break;
                case Model.Enums.Utils.ImageButtonType.ICurrently:
                    FontFamily = "OpenSans-Regular.ttf";
                    FontSize = 14;
                    TextColor = Colour.SecondaryGrey;
                    HorizontalOptions = LayoutOptions.EndAndExpand;
                    VericalOptions = LayoutOptions.Center;
                    Orientation = ImageOrientation.ImageToRight;
                    Padding = new Thickness(0, 0, 10, 0);
                    break;
                case Model.Enums.Utils.ImageButtonType.RemoveThis:
                    FontFamily = "OpenSans-Regular.ttf";
                    FontSize = 13;
                    TextColor = Colour.LinkBlue;
                    HorizontalOptions = LayoutOptions.End;
                    VericalOptions = LayoutOptions.Center;
                    Orientation = ImageOrientation.ImageToRight;
                    Padding = new Thickness(0, 0, 5, 0);
                    Margin = new Thickness(0, 0, -15, 0);
                    break;
                case Model.Enums.Utils.ImageButtonType.WithoutText:
                    HorizontalOptions = LayoutOptions.EndAndExpand;
                    Orientation = ImageOrientation.ImageToRight;
                    // iOS keeps zero margin, while Android gets -15 on the right, so the button
                    // reaches 15 units past its right edge.
                    Device.OnPlatform(() => Margin = new Thickness(0, 0, 0, 0), () => Margin = new Thickness(0, 0, -15, 0));
                    break;
            }

            // This runs after the switch so the font family decides FontAttributes last, replacing
            // any value a case assigned. A family other than these two would leave FontAttributes
            // as the switch set it.
            if (FontFamily == "OpenSans-Regular.ttf")
            {
                FontAttributes = FontAttributes.None;
            }
            if (FontFamily == "OpenSans-Semibold.ttf")
            {
                FontAttributes = FontAttributes.Bold;
            }
        }
    }
}
