/*
 * Xamarin.Forms content view whose visual layout is defined in its companion XAML markup.
 */
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Criteria
{
	public partial class CheckboxCellView : ContentView
	{
		public CheckboxCellView ()
		{
			// Builds the XAML-defined children; named elements stay null until this call runs.
			InitializeComponent ();
		}
	}
}
