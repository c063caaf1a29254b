/*
 * Builds a set of text style values from a LabelType and exposes them as public fields for callers
 * to read. The constructor first sets the values shared by every style: transparent background and
 * outline, zero border radius and width, and the two underline colours. A switch then sets the
 * font file, size and text colour for the given label type, and one case also clears the underline
 * colours. Last, FontAttributes is derived from whichever font file the switch chose, so
 * FontFamily and FontAttributes always agree.
 */
using Xamarin.Forms;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Resources
{
    public class TextType
    {
        /// <summary>
        /// Always ends up as one of the three font file constants below; the end of the constructor
        /// compares it against them to choose FontAttributes.
        /// </summary>
        public string FontFamily;
        public FontAttributes FontAttributes;
        public double FontSize;
        public Color TextColor;
        public Color BackgroundColor;
        public int BorderRadius;
        public int BorderWidth;
        public Color FocusedUnderlineColor;
        public Color UnfocusedUnderlineColor;
        public Color OutlineColor;

        /// <summary>
        /// The font comparisons at the end of the constructor are by string value against these
        /// constants. A new font constant also needs a branch there, or FontAttributes stays at its
        /// default of None.
        /// </summary>
        const string regular = "OpenSans-Regular.ttf";
        /// <summary>
        /// The bold style uses the semibold font file, and choosing it also sets
        /// FontAttributes.Bold.
        /// </summary>
        const string bold = "OpenSans-Semibold.ttf";
        const string italic = "OpenSans-Italic.ttf";

        public TextType(LabelType labelType)
        {
            // These defaults are set before the switch so every label type gets them. Only
            // TransparentUnderlineP replaces any of them, and it changes only the underline
            // colours.
            BackgroundColor = Colour.Transparent;
            BorderRadius = 0;
            BorderWidth = 0;
            FocusedUnderlineColor = Colour.BrarerelBlue;
            UnfocusedUnderlineColor = Colour.SecondaryGrey;
            OutlineColor = Colour.Transparent;

            // Each case sets FontFamily, FontSize and TextColor. For example, H1 gives the
            // semibold file, size 17 and PrimaryGrey, and then FontAttributes.Bold.
            switch (labelType)
            {
                case LabelType.H1:
                    FontFamily = bold;
                    FontSize = 17;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.H1Blue:
                    FontFamily = bold;
                    FontSize = 17;
                    TextColor = Colour.LinkBlue;
                    break;
                case LabelType.PinkH1:
                    FontFamily = bold;
                    FontSize = 17;
                    TextColor = Colour.AccentPink;
                    break;
                case LabelType.P:
                    FontFamily = regular;
                    FontSize = 15;
                    TextColor = Colour.MediumGrey;
                    break;
                // Same font, size and colour as P, but the entry shows no underline whether
                // focused or not.
                case LabelType.TransparentUnderlineP:
                    FontFamily = regular;
                    FontSize = 15;
                    TextColor = Colour.MediumGrey;
                    FocusedUnderlineColor = Colour.Transparent;
                    UnfocusedUnderlineColor = Colour.Transparent;
                    break;
                case LabelType.Input:
                    FontFamily = regular;
                    FontSize = 15;
                    TextColor = Colour.SecondaryGrey;
                    break;
                case LabelType.TinyInput:
                    FontFamily = regular;
                    FontSize = 12;
                    TextColor = Colour.SecondaryGrey;
                    break;
                case LabelType.TappableInput:
                    FontFamily = bold;
                    FontSize = 15;
                    TextColor = Colour.LinkBlue;
                    break;
                case LabelType.Label:
                    FontFamily = bold;
                    FontSize = 14;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.HelpTextItalics:
                    FontFamily = italic;
                    FontSize = 14;
                    TextColor = Colour.MediumGrey;
                    break;
                case LabelType.SmallLabelLink:
                    FontFamily = regular;
                    FontSize = 12;
                    TextColor = Colour.LinkBlue;
                    break;
                case LabelType.LargeGrey:
                    FontFamily = regular;
                    FontSize = 15;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.SmallGrey:
                    FontFamily = regular;
                    FontSize = 13;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.TinyGrey:
                    FontFamily = regular;
                    FontSize = 12;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.MicroGrey:
                    FontFamily = regular;
                    FontSize = 10;
                    TextColor = Colour.PrimaryGrey;
                    break;
                case LabelType.TinyGreen:
                    FontFamily = bold;
                    FontSize = 13;
                    TextColor = Colour.SuccessGreen;
                    break;
                case LabelType.Success:
                    FontFamily = bold;
                    FontSize = 15;
                    TextColor = Colour.SuccessGreen;
                    break;
                case LabelType.Error:
                    FontFamily = bold;
                    FontSize = 15;
                    TextColor = Colour.ErrorRed;
                    break;
                case LabelType.Button:
                    FontFamily = regular;
                    FontSize = 10;
                    TextColor = Colour.Black;
                    break;
                case LabelType.PrimaryCTALarge:
                    FontFamily = regular;
                    FontSize = 16;
                    TextColor = Colour.PrimaryOrange;
                    break;
				case LabelType.Skills:
					FontFamily = regular;
					FontSize = 15;
					TextColor = Colour.Black;
					break;
                case LabelType.Secondary:
                    FontFamily = regular;
                    FontSize = 15;
					TextColor = Colour.SecondaryBlue;
                    break;
                // A label type without a case gets regular 15-point text in Color.Lime.
                default:
                    FontFamily = regular;
                    TextColor = Color.Lime;
                    FontSize = 15;
                    break;
            }

            // These are three separate checks rather than an else chain. This works because
            // FontFamily always holds exactly one of the constants after the switch.
            if (FontFamily == regular)
            {
                FontAttributes = FontAttributes.None;
            }
            if (FontFamily == bold)
            {
                FontAttributes = FontAttributes.Bold;
            }
            if (FontFamily == italic)
            {
                FontAttributes = FontAttributes.Italic;
            }
        }
    }
}
