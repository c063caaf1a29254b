/*
 * Shows a transparent toast popup that, once it appears, waits for the view model's Duration and
 * then closes current toasts on the main thread if it is still shown.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JobseekerApp.Controls;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums;
using JobseekerApp.Resources;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;

namespace JobseekerApp.Views.Popups
{
    public partial class ToastPopupView : BasePopupPage<ToastPopupViewModel>
    {
        public ToastPopupView(IViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);
            BackgroundColor = Colour.Transparent;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The Task.Delay continuation runs off the UI thread, so the close is marshalled back
            // with Device.BeginInvokeOnMainThread; this delay is never cancelled.
            Task.Delay(ViewModel.Duration)
                .ContinueWith(t => Device.BeginInvokeOnMainThread(async () =>
                                                                  {
                                                                      // Checked after the delay, so nothing closes if
                                                                      // IsShown is already false then.
                                                                      if (IsShown)
                                                                      {
                                                                          await AlertsHelper.CloseCurrenToasts();
                                                                      }
                                                                  }));
        }
    }
}
