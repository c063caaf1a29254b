/*
 * Empty view model behind the loading popup, holding no state or commands.
 */
namespace JobseekerApp.ViewModels.Popups
{
    public class LoadingPopupViewModel : BaseViewModel
    {
        public LoadingPopupViewModel()
        {
        }
    }
}
