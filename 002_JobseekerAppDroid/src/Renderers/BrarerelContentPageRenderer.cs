using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Graphics.Drawables;
using static JobseekerApp.Model.Enums.Utils;

[assembly: ExportRenderer (typeof(JobseekerApp.Views.BrarerelContentPage), 
	typeof(JobseekerApp.Droid.Renderers.BrarerelContentPageRenderer))]

namespace JobseekerApp.Droid.Renderers
{
	/// <summary>
	/// Registered for BrarerelContentPage so that page is drawn by the default Android page renderer.
	/// </summary>
	public class BrarerelContentPageRenderer : PageRenderer
	{
	}
}
