/*
 * Shows a feedback popup that focuses its text field when it appears, stays open when the
 * background is tapped, and forwards send and cancel to the view model's Accepted and ClosePopup
 * commands. On iOS only, it scrolls back to the top whenever the text field gains or loses focus,
 * and adds tap recognizers that route send and cancel taps to the same handlers.
 */
using System;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.ViewModels.Popups;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JobseekerApp.Views.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPopupView : BasePopupPage<FeedbackPopupViewModel>
    {
        public FeedbackPopupView(IViewModel vm) : base(vm)
        {
            // The XAML initializer is handed to the base page as a delegate instead of being
            // called directly.
            OnInitializeComponent(new Action(InitializeComponent));

            CloseWhenBackgroundIsClicked = false;

            if (Device.OS == TargetPlatform.iOS)
            {
                TextField.Unfocused += (object sender, FocusEventArgs e) =>
                {
                    // Scrolls animated to the scroll view's start; the returned task is not
                    // awaited.
                    ScrollViewView.ScrollToAsync(ScrollViewView, ScrollToPosition.Start, true);
                };

                TextField.Focused += (object sender, FocusEventArgs e) =>
                {
                    ScrollViewView.ScrollToAsync(ScrollViewView, ScrollToPosition.Start, true);
                };

                TapGestureRecognizer sendTapGestureRecognizer = new TapGestureRecognizer();
                sendTapGestureRecognizer.Tapped += (s, e) =>
                {
                    OnSendClicked(s, e);
                };
                SendBtn.GestureRecognizers.Add(sendTapGestureRecognizer);

                TapGestureRecognizer cancelTapGestureRecognizer = new TapGestureRecognizer();
                cancelTapGestureRecognizer.Tapped += (s, e) =>
                {
                    OnCancelClicked(s, e);
                };
                CancelBtn.GestureRecognizers.Add(cancelTapGestureRecognizer);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Focusing on each appearance lets input start without a tap.
            TextField.Focus();
        }

        async void OnSendClicked(object sender, EventArgs e)
        {
            ViewModel.Accepted.Execute(null);
        }

        async void OnCancelClicked(object sender, EventArgs e)
        {
            ViewModel.ClosePopup.Execute(null);
        }
    }
}
