/*
 * Shows a loading popup that ignores background taps and closes itself through AlertsHelper once
 * ApiServiceData.LoadingTimeOut has passed after it appears.
 */
namespace JobseekerApp.Views.Popups
{
    using JobseekerApp.Data;
    using JobseekerApp.Helpers;
    using LoaderPopupTest = JobseekerApp.Model.Enums.Test.Popups;
    using JobseekerApp.Resources;
    using JobseekerApp.ViewModels.Popups;
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public partial class LoadingPopupView : BasePopupPage<LoadingPopupViewModel>
    {
        public LoadingPopupView() : base(new LoadingPopupViewModel())
        {
            OnInitializeComponent(InitializeComponent);
            CloseWhenBackgroundIsClicked = false;
        }

        public override void InitAutomationID()
        {
            LoaderPop.AutomationId = LoaderPopupTest.LoaderPop.ToString();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //автоматически закрываемся через таймаут в случае, если сервер завис
            // и нам ничего не возвращает из-за чего навечно зависает в этом попапе
            Task.Delay(ApiServiceData.LoadingTimeOut).ContinueWith((task) =>
            {
                // The delay continuation may run off the UI thread, so the close is sent to the
                // main thread.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The timer is never cancelled, so this check skips the close when the popup
                    // has already been dismissed before the timeout.
                    if (IsShown)
                        await AlertsHelper.CloseLoading();
                });
            });
        }
    }
}
