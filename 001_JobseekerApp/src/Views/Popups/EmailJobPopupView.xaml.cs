using System.Runtime.CompilerServices;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.Views.Popups
{
    public partial class EmailJobPopupView : BasePopupPage<ViewModels.Popups.EmailJobPopupViewModel>
    {
        public EmailJobPopupView(IViewModel vm) : base(vm)
        {
            OnInitializeComponent(InitializeComponent);

            this.EmailFromEntry.Completed += EmailFromEntry_Completed;
            this.EmailToEntry.Completed += EmailToEntry_Completed;

            // Add tapped event once, as the popup can appear more than once
            var gestureRecogniser = new TapGestureRecognizer();
            // The XAML shows SendBtn only on iOS, where the send button is hidden, so this tap is
            // the only way to send there; Android uses the button's Clicked instead.
            gestureRecogniser.Tapped += OnSendClicked;
            this.SendBtn.GestureRecognizers.Add(gestureRecogniser);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Focus on the from email address if it is empty, otherwise on the to email address
            if (string.IsNullOrEmpty(this.EmailFromEntry.Text))
            {
                this.EmailFromEntry.Focus();
            }
            else
            {
                this.EmailToEntry.Focus();
            }
        }

        /// <summary>
        /// Checks run in a fixed order: from before to, and empty before invalid. Only the first
        /// failing field gets an alert and focus.
        /// </summary>
        async void OnSendClicked(object sender, System.EventArgs e)
        {
            // Unfocus any entry's that are alive
            this.EmailFromEntry.Unfocus();
            this.EmailToEntry.Unfocus();

            // Nothing entered yet, so focus on the from email address
            if (string.IsNullOrEmpty(this.EmailFromEntry.Text) && string.IsNullOrEmpty(this.EmailToEntry.Text))
            {
                // When both fields are empty, no alert is shown; the user is just taken to the
                // first field.
                this.EmailFromEntry.Focus();
                return;
            }

            // Check if the from entry exists
            if (string.IsNullOrEmpty(this.EmailFromEntry.Text))
            {
                // Show message
                await AlertsHelper.ShowAlert(AlertMessages.Auth.NoEmail);
                // Focus on from
                this.EmailFromEntry.Focus();
                return;
            }
            // Check if the to entry exists
            if (string.IsNullOrEmpty(this.EmailToEntry.Text))
            {
                // Show message
                await AlertsHelper.ShowAlert(AlertMessages.Auth.NoEmail);
                // Focus on to
                this.EmailToEntry.Focus();
                return;
            }
            // Check if from email is valid
            if(!ValidationUtils.IsValidEmail(this.EmailFromEntry.Text))
            {
                // Show message
                await AlertsHelper.ShowAlert(AlertMessages.Auth.InvalidEmail);
                // Focus on from
                this.EmailFromEntry.Focus();
                return;
            }

            // Check if to email is valid
            if (!ValidationUtils.IsValidEmail(this.EmailToEntry.Text))
            {
                // Show message
                await AlertsHelper.ShowAlert(AlertMessages.Auth.InvalidEmail);
                // Focus on to
                this.EmailToEntry.Focus();
                return;
            }

            // Send email
            this.ViewModel.SendEmail.Execute(null);
        }

        // Move on to the to email address
        void EmailFromEntry_Completed(object sender, System.EventArgs e)
        {
            // This matches ReturnKeyType="Next" on the from entry.
            this.EmailToEntry.Focus();
        }

        // Send the email
        void EmailToEntry_Completed(object sender, System.EventArgs e)
        {
            // OnSendClicked never reads its sender, so null is accepted here. This lets the Send
            // return key behave like the send button.
            OnSendClicked(null, System.EventArgs.Empty);
        }
    }
}
