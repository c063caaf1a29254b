/*
 * Code-behind for a profile panel that shows personal details, qualifications and work history,
 * and lets the user fill in a missing postcode, town, phone number or nationality. It has no view
 * model field of its own; it reads one from its parent's binding context, either a
 * ProfileViewModel or an ApplyViewModel, so most handlers do nothing until the view has a parent
 * bound to one. SetViewModel fills the pickers and subscribes to model events that rebuild the
 * qualification and experience cells or scroll the view. Completing or leaving an entry validates
 * it, shows an alert and clears rejected text, swaps between the "add" prompt and the entry, and
 * saves through the view model. ScrollToInvalidField marks missing fields red and scrolls to one
 * of them.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JobseekerApp.Data;
using JobseekerApp.Dtos;
using JobseekerApp.Extensions;
using JobseekerApp.Resources;
using JobseekerApp.Resources.Resx;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using JobseekerApp.Views.Popups;
using JobseekerApp.Views.ViewCells;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using TestProfileView = JobseekerApp.Model.Enums.Test.ProfileView;

namespace JobseekerApp.Views
{
    public partial class ProfileView : ContentView
    {
        /// <summary>
        /// Evaluated on every access from the parent's current binding context; the "as" cast
        /// yields null when the parent binds to another type, so at most one of these two is
        /// non-null at a time.
        /// </summary>
        private ProfileViewModel _profileViewModel => Parent.BindingContext as ProfileViewModel;
        private ApplyViewModel _applyViewModel => Parent.BindingContext as ApplyViewModel;

        public ProfileView()
        {
            InitializeComponent();

            // On iPad the top layout gets 45 units of padding on the left and right.
            if (App.IsIPad)
            {
                TopLayout.Padding = new Thickness(45, 0, 45, 0);
            }

            var tapGestureRecognizer = new TapGestureRecognizer();
            // Tapping the profile image runs the change-photo command; the tap is ignored when the
            // parent is not bound to a ProfileViewModel.
            tapGestureRecognizer.Tapped += (s, e) =>
            {
                if (_profileViewModel == null)
                    return;

                _profileViewModel.OnChangePhotoCommand.Execute(null);
            };

            ProfileImage.GestureRecognizers.Add(tapGestureRecognizer);

            // Only Android subscribes to the app-wide keyboard event, so the keyboard margin below
            // is only ever applied there.
            if (Device.OS == TargetPlatform.Android)
            {
                App.OnKeyboardShown += App_OnKeyboardShown;
            }

            PostcodeEntry.Completed += PostcodeEntry_Completed;
            TownEntry.Completed += TownEntry_Completed;
            PhoneNumberEntry.Completed += PhoneNumberEntry_Completed;
        }

        private void App_OnKeyboardShown(object sender, EventArgs e)
        {
            // The event passes the keyboard height boxed in sender rather than a raising object; a
            // height of 300 gives the scroll view a bottom margin of 300, so its content ends
            // above the keyboard.
            var keyboardHeight = (int)sender;
            ProfileScrollView.Margin = new Thickness(0, 0, 0, keyboardHeight);
        }

        /// <summary>
        /// Rebuilds both lists from the view model's current collections each time it is called.
        /// </summary>
        public void OnAppearing()
        {
            BuildQualificationsView();
            BuildExperienceView();
        }

        /// <summary>
        /// Picker items are appended, not replaced, and each call adds another subscription to
        /// every model event, so a second call would double the picker entries and the handlers.
        /// </summary>
        public void SetViewModel(ProfileViewModel model)
        {
            SetCountryPicker(model.SelectedCountryIndex);
            SetNationalityPicker(model.SelectedNationalityIndex);

            // Neither scroll task is awaited; ScrollToTop scrolls the view to its own start
            // without animation.
            model.ScrollToEligibilityElement += (sender, e) => { ScrollToField(AskEligibilityLayout); };
            model.ScrollToTop += (sender, e) => { ProfileScrollView.ScrollToAsync(ProfileScrollView, ScrollToPosition.Start, false); };

            model.ShowQualificationsEvent += Model_ShowQualificationsEvent;
            model.ShowExperienceEvent += Model_ShowExperienceEvent;
        }

        private void SetCountryPicker(int selectedCountryIndex)
        {
            // Items are added in the order of DataConstants.Countries, so SelectedCountryIndex is
            // a position in that sequence.
            var countries = DataConstants.Countries.Select(x => x.Value);
            foreach (var newCountry in countries)
                CountryPicker.Items.Add(newCountry);

            CountryPicker.SelectedIndex = selectedCountryIndex;
        }

        private void SetNationalityPicker(int selectedNationalityIndex)
        {
            // Same pairing as the country picker: SelectedNationalityIndex is a position in
            // DataConstants.Nationalities.
            var nationalities = DataConstants.Nationalities.Select(x => x.Value);
            foreach (var newNationality in nationalities)
                NationalityPicker.Items.Add(newNationality);

            NationalityPicker.SelectedIndex = selectedNationalityIndex;
        }

        private void Model_ShowQualificationsEvent(object sender, EventArgs e)
        {
            BuildQualificationsView();
        }

        private void Model_ShowExperienceEvent(object sender, EventArgs e)
        {
            BuildExperienceView();
        }

        private void BuildQualificationsView()
        {
            // A null or empty collection returns before the clear, so cells built by an earlier
            // call stay on screen.
            if (_profileViewModel?.Qualifications == null || !_profileViewModel.Qualifications.Any())
                return;

            // Clearing first keeps repeated rebuilds from adding the same cells twice.
            QualificationsWrapLayout.Children.Clear();

            foreach (EducationModel model in _profileViewModel.Qualifications)
            {
                var qualificationCell = new QualificationViewCell();
                // Each cell binds to one EducationModel and renders it through its own bindings.
                qualificationCell.BindingContext = model;

                QualificationsWrapLayout.Children.Add(qualificationCell);
            }

            // Asks the view to lay out again now that its children have changed.
            ForceLayout();
        }

        private void BuildExperienceView()
        {
            // Same early return as for qualifications: an empty work history leaves earlier cells
            // in place.
            if (_profileViewModel?.WorkHistory == null || !_profileViewModel.WorkHistory.Any())
                return;

            ExperienceWrapLayout.Children.Clear();

            foreach (Experience experienceModel in _profileViewModel.WorkHistory)
            {
                var experienceViewCell = new ExperienceViewCell();
                experienceViewCell.BindingContext = experienceModel;

                ExperienceWrapLayout.Children.Add(experienceViewCell);
            }

            ForceLayout();
        }

        /// <summary>
        /// Each failing check turns its label red and overwrites element, so the last failing check
        /// decides where to scroll: cover letter, then eligibility, nationality, phone, town,
        /// postcode; with no failure the container is shown. For example, an empty phone number and
        /// nationality index 0 make both labels red and scroll to the nationality prompt. Red
        /// labels are only reset here for eligibility, and the returned task completes before the
        /// scroll does.
        /// </summary>
        public Task ScrollToInvalidField()
        {
            var element = SignedInRofileContainerLayout;

            // Without a ProfileViewModel both postcode and town are required; with one, only the
            // field selected by ShowPostcode is checked.
            if (_profileViewModel == null)
            {
                if (string.IsNullOrEmpty(PostcodeEntry.Text))
                {
                    NoPostcodeLabel.TextColor = Colour.ErrorRed;
                    element = NoPostcodeLayout;
                }
                if (string.IsNullOrEmpty(TownEntry.Text))
                {
                    NoTownLabel.TextColor = Colour.ErrorRed;
                    element = NoTownLayout;
                }
            }
            else if (_profileViewModel != null)
            {
                if (_profileViewModel.ShowPostcode && string.IsNullOrEmpty(PostcodeEntry.Text))
                {
                    NoPostcodeLabel.TextColor = Colour.ErrorRed;
                    element = NoPostcodeLayout;
                }
                if (_profileViewModel.ShowPostcode == false && string.IsNullOrEmpty(TownEntry.Text))
                {
                    NoTownLabel.TextColor = Colour.ErrorRed;
                    element = NoTownLayout;
                }
            }

            if (string.IsNullOrEmpty(PhoneNumberEntry.Text))
            {
                NoPhoneNumberLabel.TextColor = Colour.ErrorRed;
                element = NoPhoneNumberLayout;
            }

            // Index 0 counts as no nationality chosen.
            if (NationalityPicker.SelectedIndex == 0)
            {
                NoNationalityLabel.TextColor = Colour.ErrorRed;
                element = NoNationalityLayout;
            }

            // Eligibility is only required while its layout is visible; otherwise its label goes
            // back to grey.
            if (EligibilityLayout.IsVisible && EligibilityPicker.SelectedIndex == 0)
            {
                EligibilityLabel.TextColor = Colour.ErrorRed;
                element = AskEligibilityLayout;
            }
            else
                EligibilityLabel.TextColor = Colour.PrimaryGrey;

            // The cover letter is checked only when the active page is an ApplyPage and the parent
            // binds to an ApplyViewModel.
            if (App.ActivePage.GetType() == typeof(ApplyPage) && _applyViewModel != null && !_applyViewModel.IsCoverLetterValid)
            {
                NoCoverLetterLabel.TextColor = Colour.ErrorRed;
                element = NoCoverLetterLayout;
            }

            ScrollToField(element);
            return Task.FromResult(0);
        }

        /// <summary>
        /// Scrolls just far enough to bring the element into view, without animation.
        /// </summary>
        private Task ScrollToField(Element element)
        {
            return ProfileScrollView.ScrollToAsync(element, ScrollToPosition.MakeVisible, false);
        }

        /// <summary>
        /// Each "add" handler hides its prompt, shows the matching entry or picker and focuses it
        /// so the user can type straight away.
        /// </summary>
        private void OnAddPhoneNumberClicked(object sender, EventArgs e)
        {
            NoPhoneNumberLayout.IsVisible = false;
            PhoneNumberLayout.IsVisible = true;
            PhoneNumberEntry.Focus();
        }

        private void OnAddNationalityClicked(object sender, EventArgs e)
        {
            NoNationalityLayout.IsVisible = false;
            NationalityLayout.IsVisible = true;
            NationalityPicker.Focus();
        }

        private void OnAddTownClicked(object sender, EventArgs e)
        {
            NoTownLayout.IsVisible = false;
            TownLayout.IsVisible = true;
            TownEntry.Focus();
        }

        private void OnAddPostcodeClicked(object sender, EventArgs e)
        {
            NoPostcodeLayout.IsVisible = false;
            PostcodeLayout.IsVisible = true;
            PostcodeEntry.Focus();
        }

        /// <summary>
        /// The sender is ignored and PhoneNumberEntry is always read; empty text passes, and other
        /// text is trimmed before it is matched against the phone pattern.
        /// </summary>
        private async void ValidatePhoneNumber(object sender, FocusEventArgs e)
        {
            var entry = PhoneNumberEntry;

            if (!string.IsNullOrEmpty(entry.Text) && !RegexData.PhoneNumber.IsMatch(entry.Text.Trim()))
            {
                // Any open ProfilePopup on the active page is closed without animation before the
                // alert is shown.
                var profilePopup = App.ActivePage.FindChildren<ProfilePopup>().FirstOrDefault();
                if (profilePopup != null)
                {
                    await App.ActivePage.Navigation.PopPopupAsync(false);
                }
                await App.ActivePage.DisplayAlert
				(
                    AppResources.ProfileView_PhoneNumberValidation_Title, 
                    AppResources.ProfileView_PhoneNumberValidation_Message, 
                    AppResources.ProfileView_Ok
				);
                // A rejected number is cleared after the alert.
                entry.Text = string.Empty;
            }
        }

        /// <summary>
        /// A non-null result from IsPostcodeValid is treated as a rejection: the alert is shown and
        /// the entry cleared. IsBusy is set for the duration of the check. ValidatePostcodeOrTown
        /// runs afterwards in every case, even with empty text or no view model, and is not
        /// awaited.
        /// </summary>
        private async Task ValidatePostcode(object sender, FocusEventArgs e)
        {
            var entry = PostcodeEntry;

            if (!string.IsNullOrEmpty(entry.Text) && _profileViewModel != null)
            {
                _profileViewModel.IsBusy = true;
                var isInVaildPostcode = await _profileViewModel.IsPostcodeValid(entry.Text);
                if (isInVaildPostcode != null)
                {
                    var profilePopup = App.ActivePage.FindChildren<ProfilePopup>().FirstOrDefault();
                    if (profilePopup != null)
                    {
                        await App.ActivePage.Navigation.PopPopupAsync(false);
                    }
                    await App.ActivePage.DisplayAlert
					(
                        AppResources.ProfileView_PostcodeValidation_Title, 
                        AppResources.ProfileView_PostcodeValidation_Message, 
                        AppResources.ProfileView_Ok
					);
                    entry.Text = string.Empty;
                }

                _profileViewModel.IsBusy = false;
            }
            ValidatePostcodeOrTown();
        }

        /// <summary>
        /// Mirrors ValidatePostcode for the town: a non-null result from IsTownValid clears the
        /// entry after an alert, and the prompt-and-save step follows either way.
        /// </summary>
        private async Task ValidateTown(object sender, FocusEventArgs e)
        {
            var entry = TownEntry;

            if (!string.IsNullOrEmpty(entry.Text) && _profileViewModel != null)
            {
                _profileViewModel.IsBusy = true;
                var isInVaildTown = await _profileViewModel.IsTownValid(entry.Text);
                if (isInVaildTown != null)
                {
                    var profilePopup = App.ActivePage.FindChildren<ProfilePopup>().FirstOrDefault();
                    if (profilePopup != null)
                    {
                        await App.ActivePage.Navigation.PopPopupAsync(false);
                    }
                    await App.ActivePage.DisplayAlert(AppResources.ProfileView_TownValidation_Title, AppResources.ProfileView_TownValidation_Message, AppResources.ProfileView_Ok);
                    entry.Text = string.Empty;
                }

                _profileViewModel.IsBusy = false;
            }
            ValidatePostcodeOrTown();
        }

        /// <summary>
        /// An emptied postcode or town goes back to its "add" prompt, then the personal details
        /// are saved.
        /// </summary>
        private async void ValidatePostcodeOrTown()
        {
            // Each emptied field swaps back to its prompt on its own, so the postcode and town can
            // both revert in one call.
            if (string.IsNullOrEmpty(PostcodeEntry.Text))
            {
                NoPostcodeLayout.IsVisible = true;
                PostcodeLayout.IsVisible = false;
            }
            if (string.IsNullOrEmpty(TownEntry.Text))
            {
                NoTownLayout.IsVisible = true;
                TownLayout.IsVisible = false;
            }
            if (_profileViewModel != null)
                await _profileViewModel.OnSavePersonalDetails();
        }

        /// <summary>
        /// Leaving the phone number saves it; an emptied entry goes back to its "add" prompt.
        /// </summary>
        private async void PhoneNumberEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrEmpty(PhoneNumberEntry.Text))
            {
                NoPhoneNumberLayout.IsVisible = true;
                PhoneNumberLayout.IsVisible = false;
            }
            if (_profileViewModel != null)
                await _profileViewModel.OnSavePersonalDetails();
        }

        /// <summary>
        /// Whichever entry was completed, only the field chosen by ShowPostcode is validated; the
        /// null FocusEventArgs is never read by either validator.
        /// </summary>
        private async Task OnPostcodeOrTownEntryCompleted()
        {
            if (_profileViewModel == null)
                return;

            if (_profileViewModel.ShowPostcode)
                await ValidatePostcode(PostcodeEntry, null);
            else
                await ValidateTown(TownEntry, null);
        }

        private async void PostcodeEntry_Completed(object sender, EventArgs e)
        {
            await OnPostcodeOrTownEntryCompleted();
        }

        private async void TownEntry_Completed(object sender, EventArgs e)
        {
            await OnPostcodeOrTownEntryCompleted();
        }

        /// <summary>
        /// ValidatePhoneNumber is async void, so it runs only up to its first await and returns;
        /// the save below then runs 250 ms later whether or not the alert has been closed, and a
        /// rejected number is cleared only after the alert closes.
        /// </summary>
        private async void PhoneNumberEntry_Completed(object sender, EventArgs e)
        {
            ValidatePhoneNumber(PhoneNumberEntry, null);
            // A FocusEventArgs with isFocused false stands in for the entry losing focus, so the
            // usual unfocus path does the prompt swap and the save.
            var unfocus = new FocusEventArgs(PhoneNumberEntry, false);
            await Task.Delay(250);
            PhoneNumberEntry_Unfocused(PhoneNumberEntry, unfocus);
        }

        /// <summary>
        /// Gives controls UI-test identifiers from the TestProfileView enum names; some controls
        /// take a related member's name, such as the work-history image, which shares
        /// WorkHistoryViewAllLnk with its link.
        /// </summary>
        public void InitAutomationID()
        {
            ChangeCvProfileBtn.AutomationId = TestProfileView.ChangeCvProfileBtn.ToString();
            CoverLetterAddProfileBtn.AutomationId = TestProfileView.CoverLetterAddProfileBtn.ToString();
            CoverLetterEditProfileBtn.AutomationId = TestProfileView.CoverLetterEditProfileBtn.ToString();
            CoverLetterTxt.AutomationId = TestProfileView.CoverLetterTxt.ToString();
            PersonalStmtAddProfileBtn.AutomationId = TestProfileView.PersonalStmtAddProfileBtn.ToString();
            PersonalStmtEditProfileBtn.AutomationId = TestProfileView.PersonalStmtEditProfileBtn.ToString();
            WorkHistoryAddProfileBtn.AutomationId = TestProfileView.WorkHistoryAddProfileBtn.ToString();
            WorkHistoryViewAllLnk.AutomationId = TestProfileView.WorkHistoryViewAllLnk.ToString();
            WorkHistoryViewAllimg.AutomationId = TestProfileView.WorkHistoryViewAllLnk.ToString();
            ExperienceWrapLayout.AutomationId = TestProfileView.WorkHistoryLst.ToString();
            QualificationsAddProfileBtn.AutomationId = TestProfileView.QualificationsAddProfileBtn.ToString();
            QualificationsWrapLayout.AutomationId = TestProfileView.QualificationsEditProfileBtn.ToString();
            QualificationsViewAllLnk.AutomationId = TestProfileView.QualificationsViewAllLnk.ToString();
            CountryPicker.AutomationId = TestProfileView.CountryProfileList.ToString();
            TownProfileTxt.AutomationId = TestProfileView.TownProfileTxt.ToString();
            PostcodeProfileTxt.AutomationId = TestProfileView.PostcodeProfileTxt.ToString();
            NoPostcodeLabel.AutomationId = TestProfileView.PostcodeProfilebtn.ToString();
            PhoneNumberProfileBtn.AutomationId = TestProfileView.PhoneNumberProfileBtn.ToString();
            PhoneNumberEntry.AutomationId = TestProfileView.PhoneNumberProfileTxt.ToString();
            NationalityPicker.AutomationId = TestProfileView.NationalityProfileTxt.ToString();
            NationalityAddProfileBtn.AutomationId = TestProfileView.NationalityAddProfileBtn.ToString();
        }
    }
}
