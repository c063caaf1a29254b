/*
 * Shows a profile text editor page bound to the view model and adjusts its chrome and focus
 * behaviour per platform. On iOS it adds back and save toolbar buttons and scrolls to the top when
 * the editor gains or loses focus. On Android it hides the navigation bar.
 */
using JobseekerApp.ViewModels.Profile;
using Xamarin.Forms;
using JobseekerApp.Controls;
using static JobseekerApp.Model.Enums.Test;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Views.Profile
{
    public partial class EditTextView : BaseContentPage<EditTextViewModel>
    {
        public EditTextView(IViewModel vm) : base(vm)
        {
            // Comes first because the code below uses the named XAML elements EditorText and
            // ScrollViewView.
            OnInitializeComponent(InitializeComponent);

            if (Device.OS == TargetPlatform.iOS)
            {
                // Commands are passed by name through nameof, so renaming them keeps these
                // bindings in step.
                AddLeftButtonToolbar("back", nameof(ViewModel.OnCancelCommand));

                AddRightButtonToolbar("save", nameof(ViewModel.OnSaveCommand));
            }

            if (Device.OS == TargetPlatform.Android)
            {
                NavigationPage.SetHasNavigationBar(this, false);
            }

            if (Device.OS == TargetPlatform.iOS)
            {
                // The scroll task is not awaited.
                EditorText.Unfocused += (sender, e) =>
                {
                    ScrollViewView.ScrollToAsync(ScrollViewView, ScrollToPosition.Start, true);
                };
                EditorText.Focused += (sender, e) =>
                {
                    ScrollViewView.ScrollToAsync(ScrollViewView, ScrollToPosition.Start, true);
                };
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A null or empty value opens the editor focused; existing text leaves it unfocused.
            if (string.IsNullOrEmpty(this.ViewModel.TextToEdit))
            {
                EditorText.Focus();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            EditorText.Unfocus();
        }

        protected override bool OnBackButtonPressed()
        {
            this.ViewModel.OnBackButtonPressed();

            // Returning true marks the press as handled, so Xamarin.Forms does not pop the page
            // itself.
            return true;
        }

        public override void InitAutomationID()
        {
            EditorText.AutomationId = JobseekerApp.Model.Enums.Test.EditTextView.EditProfileTxt.ToString();
        }

    }
}
