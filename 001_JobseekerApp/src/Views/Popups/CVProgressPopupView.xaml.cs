/*
 * Passes the given view model to its base popup page, hands the compiled XAML loader to the base
 * for initialization, and turns off closing when the background is clicked.
 */
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CVProgressPopupView : BasePopupPage<CVProgressPopupViewModel>
    {
        public CVProgressPopupView(IViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
            CloseWhenBackgroundIsClicked = false;
        }
    }
}
