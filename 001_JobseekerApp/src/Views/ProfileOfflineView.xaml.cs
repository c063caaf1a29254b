/*
 * Code-behind for a content view whose constructor only builds the XAML-declared layout.
 */
using static JobseekerApp.Model.Enums;
using JobseekerApp.Utils;

using Xamarin.Forms;

namespace JobseekerApp.Views
{
    public partial class ProfileOfflineView : ContentView
    {
        public ProfileOfflineView()
        {
            this.InitializeComponent();
        }
    }
}
