/*
 * Runs once, when a BrarerelLabel is first attached, and styles its native view by choosing a
 * typeface from the font attributes, optionally flattening HTML text, then drawing a border
 * background.
 */
using System;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using JobseekerApp.Controls;
using JobseekerApp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(BrarerelLabel), typeof(BrarerelLabelRenderer))]
namespace JobseekerApp.Droid.Renderers
{
	/// <summary>
	/// Android label renderer for BrarerelLabel: applies the OpenSans fonts, optional HTML-to-text
	/// conversion and a rounded, coloured border background.
	/// </summary>
	public class BrarerelLabelRenderer : LabelRenderer
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);

			// Skips setup when the renderer is being reused for an old element or detached, so the
			// fonts, text and background are set only on first attach.
			if (e.OldElement != null || e.NewElement == null) return;

			var element = (BrarerelLabel)e.NewElement;

			// All three OpenSans faces are loaded from the app assets here, even though only one
			// is applied below.
			Typeface boldTypeface = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, "OpenSans-Semibold.ttf");
			Typeface typeface = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, "OpenSans-Regular.ttf");
			Typeface italicTypeface = Android.Graphics.Typeface.CreateFromAsset(Forms.Context.Assets, "OpenSans-Italic.ttf");

			if (element.FontAttributes == FontAttributes.Bold)
				Control?.SetTypeface(boldTypeface, TypefaceStyle.Bold);

			else if (element.FontAttributes == FontAttributes.Italic)
				Control?.SetTypeface(italicTypeface, TypefaceStyle.Italic);

			else
				Control?.SetTypeface(typeface, TypefaceStyle.Normal);

			// Html.FromHtml parses the markup; ToString keeps only the plain characters and Trim
			// removes surrounding whitespace, and the result replaces the element's Text.
			if (element.ConvertHtml && element.Text != null)
				element.Text = Android.Text.Html.FromHtml(element.Text).ToString().Trim();

			// The GradientDrawable carries the fill, a stroke of BorderWidth in OutlineColor and
			// rounded corners of BorderRadius.
			GradientDrawable gd = new GradientDrawable();
			gd.SetColor(element.BackgroundColor.ToAndroid());
			gd.SetStroke(element.BorderWidth, element.OutlineColor.ToAndroid());
			gd.SetCornerRadius(element.BorderRadius);
			// Set on the renderer view rather than on Control, so the border surrounds the whole
			// renderer.
			Background = gd;
		}
	}
}
