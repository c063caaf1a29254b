/*
 * Turns a button style value into font and colour fields for a button's normal and pressed states.
 * The constructor starts from the regular font file at size 15. It then picks colours from the
 * shared Colour palette, one switch case per style, and finally sets FontAttributes from the font
 * file name. One device check, Android at or below 4.4.4, swaps the Ghost style's transparent
 * background for solid blue.
 */
namespace JobseekerApp.Resources
{
    using Enums = Model.Enums.Utils;
    using Xamarin.Forms;
    using Plugin.DeviceInfo;
    using Plugin.DeviceInfo.Abstractions;

    /// <summary>
    /// Public mutable fields, each filled by the constructor; callers can still overwrite any of
    /// them afterwards.
    /// </summary>
    public class ButtonType
    {
        public string FontFamily;

        /// <summary>
        /// Assigned after the switch from FontFamily, so the font file name decides the final
        /// weight.
        /// </summary>
        public FontAttributes FontAttributes;

        /// <summary>
        /// Stays at 15 unless a case changes it: NewBorderOnly uses 10 and TertiaryNoBorder uses
        /// 14.
        /// </summary>
        public double FontSize;

        public Color TextColor;

        /// <summary>
        /// Several styles, such as Applied, Disabled and Shortlisted, give pressed and normal
        /// colours the same value, so the two states look alike.
        /// </summary>
        public Color PressedTextColor;

        public Color BackgroundColour;

        public Color PressedBackgroundColour;

        public Color BorderColor;

        public Color PressedBorderColour;

        /// <summary>
        /// An enum value with no case of its own, including an out-of-range integer cast to the
        /// enum, falls to the default case. That gives a transparent background and border, with
        /// white text that turns ShadowGrey when pressed.
        /// </summary>
        public ButtonType(Enums.ButtonType buttonType)
        {
            FontFamily = "OpenSans-Regular.ttf";
            FontSize = 15;

            // System.Version compares component by component, so 4.4.4 and 4.1.2 pass while 5.0
            // fails. A version read as 4.4 has an undefined build part (-1) that compares lower,
            // so it passes too. Non-Android platforms give false whatever their version.
            var isAndroidV4 = 
                CrossDeviceInfo.Current.Platform == Platform.Android &&
                CrossDeviceInfo.Current.VersionNumber <= new System.Version(4, 4, 4);

            switch (buttonType)
            {
                case Enums.ButtonType.Primary:
                    TextColor = Colour.White;
                    PressedTextColor = Colour.White;
                    BackgroundColour = Colour.PrimaryOrange;
                    PressedBackgroundColour = Colour.PrimaryOrangePress;
                    BorderColor = Colour.PrimaryOrange;
                    PressedBorderColour = Colour.PrimaryOrangePress;
                    break;

                case Enums.ButtonType.PrimaryBorderOnly:
                    TextColor = Colour.PrimaryOrange;
                    PressedTextColor = Colour.PrimaryOrangePress;
                    BackgroundColour = Colour.White;
                    PressedBackgroundColour = Colour.White;
                    BorderColor = Colour.PrimaryOrange;
                    PressedBorderColour = Colour.PrimaryOrangePress;
                    break;

                case Enums.ButtonType.Secondary:
                    TextColor = Colour.White;
                    PressedTextColor = Colour.White;
                    BackgroundColour = Colour.SecondaryBlue;
                    PressedBackgroundColour = Colour.SecondaryBluePress;
                    BorderColor = Colour.SecondaryBlue;
                    PressedBorderColour = Colour.SecondaryBluePress;
                    break;

                case Enums.ButtonType.Tertiary:
                    TextColor = Colour.SecondaryBlue;
                    PressedTextColor = Colour.SecondaryBluePress;
                    BackgroundColour = Colour.LightestGrey;
                    PressedBackgroundColour = Colour.LightestGrey;
                    BorderColor = Colour.SecondaryBlue;
                    PressedBorderColour = Colour.SecondaryBluePress;
                    break;

                case Enums.ButtonType.Ghost:
                    TextColor = Colour.White;
                    PressedTextColor = Colour.ShadowGrey;
                    // On devices that match the version check, Ghost gets a solid SecondaryBlue
                    // background and SecondaryBluePress when pressed, not Transparent. Text and
                    // border stay white either way.
                    BackgroundColour = isAndroidV4 ? Colour.SecondaryBlue : Colour.Transparent;
                    PressedBackgroundColour = isAndroidV4 ? Colour.SecondaryBluePress : Colour.Transparent;
                    BorderColor = Colour.White;
                    PressedBorderColour = Colour.ShadowGrey;
                    break;

                case Enums.ButtonType.Disabled:
                    TextColor = Colour.SecondaryGrey;
                    PressedTextColor = Colour.SecondaryGrey;
                    BackgroundColour = Colour.DisabledGrey;
                    PressedBackgroundColour = Colour.DisabledGrey;
                    BorderColor = Colour.DisabledGrey;
                    PressedBorderColour = Colour.DisabledGrey;
                    break;

                case Enums.ButtonType.Shortlisted:
                    TextColor = Colour.SuccessGreen;
                    PressedTextColor = Colour.SuccessGreen;
                    BackgroundColour = Colour.LightestGrey;
                    PressedBackgroundColour = Colour.LightestGrey;
                    BorderColor = Colour.SuccessGreen;
                    PressedBorderColour = Colour.SuccessGreen;
                    break;

                case Enums.ButtonType.NewBorderOnly:
                    // Replaces the base size of 15 for this style only; nothing else in the
                    // constructor reads FontSize.
                    FontSize = 10;
                    TextColor = Colour.SuccessGreen;
                    PressedTextColor = Colour.SuccessGreen;
                    BackgroundColour = Colour.White;
                    PressedBackgroundColour = Colour.White;
                    BorderColor = Colour.SuccessGreen;
                    PressedBorderColour = Colour.SuccessGreen;
                    break;

                case Enums.ButtonType.Discarded:
                    TextColor = Colour.ErrorRed;
                    PressedTextColor = Colour.ErrorRed;
                    BackgroundColour = Colour.LightestGrey;
                    PressedBackgroundColour = Colour.LightestGrey;
                    BorderColor = Colour.ErrorRed;
                    PressedBorderColour = Colour.ErrorRed;
                    break;

                case Enums.ButtonType.Applied:
                    TextColor = Colour.White;
                    PressedTextColor = Colour.White;
                    BackgroundColour = Colour.ErrorRed;
                    PressedBackgroundColour = Colour.ErrorRed;
                    BorderColor = Colour.ErrorRed;
                    PressedBorderColour = Colour.ErrorRed;
                    break;

                case Enums.ButtonType.TertiaryNoBorder:
                    TextColor = Colour.SecondaryBlue;
                    PressedTextColor = Colour.SecondaryBluePress;
                    BackgroundColour = Colour.Transparent;
                    PressedBackgroundColour = Colour.ShadowGrey;
                    BorderColor = Colour.Transparent;
                    PressedBorderColour = Colour.Transparent;
                    FontSize = 14;
                    break;

                case Enums.ButtonType.NoStyleDark:
                    BackgroundColour = Colour.Transparent;
                    PressedBackgroundColour = Colour.Transparent;
                    TextColor = Colour.LinkBlue;
                    PressedTextColor = Colour.ShadowGrey;
                    BorderColor = Colour.Transparent;
                    PressedBorderColour = Colour.Transparent;
                    break;

                case Enums.ButtonType.NoStyleGrey:
                    // The FontFamily checks after the switch set FontAttributes again, so this
                    // value does not decide the result by itself.
                    FontAttributes = FontAttributes.None;
                    BackgroundColour = Colour.Transparent;
                    PressedBackgroundColour = Colour.Transparent;
                    TextColor = Colour.PrimaryGrey;
                    PressedTextColor = Colour.LinkBlue;
                    BorderColor = Colour.Transparent;
                    PressedBorderColour = Colour.Transparent;
                    break;
                // Grey on grey with identical pressed colours; the border uses the darker
                // SecondaryGrey.
                case Enums.ButtonType.Offline:
                    BackgroundColour = Colour.DisabledGrey;
                    PressedBackgroundColour = Colour.DisabledGrey;
                    TextColor = Colour.PrimaryGrey;
                    PressedTextColor = Colour.PrimaryGrey;
                    BorderColor = Colour.SecondaryGrey;
                    PressedBorderColour = Colour.SecondaryGrey;
                    break;

                default:
                    BackgroundColour = Colour.Transparent;
                    PressedBackgroundColour = Colour.Transparent;
                    TextColor = Colour.White;
                    PressedTextColor = Colour.ShadowGrey;
                    BorderColor = Colour.Transparent;
                    PressedBorderColour = Colour.Transparent;
                    break;
            }

            // Runs after the switch, so the font file name sets the weight. The regular file,
            // which the constructor assigns at the top, maps to None and replaces whatever a case
            // set.
            if (FontFamily == "OpenSans-Regular.ttf")
            {
                FontAttributes = FontAttributes.None;
            }

            // The semibold file maps to Bold, so any code path that switches FontFamily to that
            // file gets bold text without setting FontAttributes itself.
            if (FontFamily == "OpenSans-Semibold.ttf")
            {
                FontAttributes = FontAttributes.Bold;
            }
        }
    }
}
