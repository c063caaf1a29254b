/*
 * Tells a PanContainer when a touch on its native view ends, while still passing every touch event
 * to the base handler.
 */
using System;
using Android.Views;
using JobseekerApp.Controls;
using JobseekerApp.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly:ExportRenderer(typeof(PanContainer), typeof(PanContainerRenderer))]
namespace JobseekerApp.Droid.Renderers
{
    public class PanContainerRenderer : ViewRenderer
    {
		public override bool OnTouchEvent(MotionEvent e)
		{
			if(e.Action == MotionEventActions.Up)
			{
				// Looks up the view named PanContainer in the element's name scope, and the cast
				// expects that view to be a PanContainer.
				var contentView = ((PanContainer)Element).FindByName<ContentView>("PanContainer");
				if (contentView != null)
				{
					var panContainer = (PanContainer)contentView;
					panContainer.RaiseReleaseTouch();
				}
			}

			return base.OnTouchEvent(e);
		}
    }
}
