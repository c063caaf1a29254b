/*
 * Builds a 30-unit-high black label, filling the width and aligned to the end of its layout, that
 * shows an offline notice. The constructor applies colours and layout, and SetFormattedText builds
 * the text as a bold red bullet followed by the localized offline message in white.
 */
using System;
using JobseekerApp.Resources;
using static JobseekerApp.Model.Enums.Utils;
using Xamarin.Forms;
using JobseekerApp.Utils;

namespace JobseekerApp.Controls
{
    public class OfflineBanner : BrarerelLabel
    {
        public OfflineBanner()
        {
            FormattedText = SetFormattedText();
            BackgroundColor = Colour.Black;
            TextColor = Colour.White;
            HorizontalOptions = LayoutOptions.Fill;
            VerticalOptions = LayoutOptions.End;
            HorizontalTextAlignment = TextAlignment.Center;
            VerticalTextAlignment = TextAlignment.Center;
            HeightRequest = 30;
        }

        private FormattedString SetFormattedText()
        {
            var textType = new JobseekerApp.Resources.TextType(LabelType.Label);
            var fString = new FormattedString();
            // Both spans take FontSize from the same Label TextType, so the bullet and the message
            // render at one size.
            var span = new Span() { Text = "• ", FontAttributes = FontAttributes.Bold, FontSize = textType.FontSize, ForegroundColor = Colour.ErrorRed };
            fString.Spans.Add(span);
            var span2 = new Span() { Text = Localize.GetString("banner_Offline_Mode"), ForegroundColor = Colour.White, FontSize = textType.FontSize };
            fString.Spans.Add(span2);
            return fString;
        }
    }
}
