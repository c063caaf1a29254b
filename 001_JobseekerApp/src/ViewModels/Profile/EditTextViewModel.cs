/*
 * View model for editing either the cover letter or the personal statement, chosen by the section
 * passed in. It loads the current profile text, keeps it as the original, and enables the save
 * button only while the edited text differs from it. Cancel, back and save all route through
 * CheckData, which trims the text and asks whether to save when leaving with changes. It then
 * checks connectivity and length, saves through the profile API under a loading indicator, and
 * navigates back.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Profile;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using Xamarin.Forms;

namespace JobseekerApp.ViewModels.Profile
{
    public class EditTextViewModel : BaseViewModel
    {
        readonly Section _section;
        bool _isCoverLetter => _section == Section.CoverLetter;

        public EditTextViewModel(Section section)
        {
            _section = section;

            Title = Localize.GetString("profile");
            CustomNavBackButtonCommand = OnCancelCommand;
            CustomNavRightButtonCommand = OnSaveCommand;
            CustomNavRightButtonText = Localize.GetString("save");

            if (_isCoverLetter)
            {
                TextToEdit = Client.ApiProfile.Profile?.CoverLetter ?? string.Empty;
                HelpText = Localize.GetString("coverLetterHelpText");
            }
            else
            {
                TextToEdit = Client.ApiProfile.Profile?.PersonalStatement ?? string.Empty;
                HelpText = Localize.GetString("personalStatementHelpText");
            }

            // Snapshot taken after loading so the save button starts disabled; _isModified
            // compares against it.
            _textToEditOriginal = TextToEdit;
            CustomNavRightButtonEnabled = _isModified;
        }

        bool _isModified => TextToEdit != _textToEditOriginal;

        public string TitleLabel => _isCoverLetter ? Localize.GetString("coverLetter") : Localize.GetString("personalStatement");

        string _helpText;
        public string HelpText
        {
            get { return _helpText; }
            set
            {
                if (string.Equals(_helpText, value, StringComparison.Ordinal))
                    return;

                _helpText = value;
                OnPropertyChanged(nameof(HelpText));
            }
        }

        public bool ShowHelpText => string.IsNullOrEmpty(TextToEdit);

        string _textToEdit;
        public string TextToEdit
        {
            get { return _textToEdit; }
            set
            {
                if (string.Equals(_textToEdit, value, StringComparison.Ordinal))
                    return;

                _textToEdit = value;
                // Every derived property depends on the text, so each is re-raised here;
                // OnTextToEditChanged refreshes the save button state.
                OnPropertyChanged(nameof(_isModified));
                OnPropertyChanged(nameof(ShowHelpText));
                OnPropertyChanged(nameof(CharacterCount));
                OnPropertyChanged(nameof(CharacterCountExceeded));
                OnPropertyChanged(nameof(CharacterCountColor));
                OnTextToEditChanged();
                OnPropertyChanged(nameof(TextToEdit));
            }
        }

        string _textToEditOriginalValue;
        string _textToEditOriginal
        {
            get { return _textToEditOriginalValue; }
            set
            {
                if (string.Equals(_textToEditOriginalValue, value, StringComparison.Ordinal))
                    return;

                _textToEditOriginalValue = value;
                OnPropertyChanged(nameof(_isModified));
                OnPropertyChanged(nameof(_textToEditOriginal));
            }
        }

        public Color CharacterCountColor => CharacterCountExceeded ? Resources.Colour.ErrorRed : Resources.Colour.PrimaryGrey;

        /// <summary>
        /// Counts down from 2000 and goes negative once passed; e.g. 1990 characters shows "10" and
        /// 2010 shows "-10".
        /// </summary>
        public string CharacterCount => $"{2000 - (TextToEdit ?? string.Empty).Length}";

        /// <summary>
        /// The limit here comes from Constants.PROFILE_SUMMARY_MAX_LENGTH, and it also picks the
        /// red counter colour.
        /// </summary>
        public bool CharacterCountExceeded => (TextToEdit ?? string.Empty).Length > Constants.PROFILE_SUMMARY_MAX_LENGTH;

        public void OnTextToEditChanged()
        {
            CustomNavRightButtonEnabled = _isModified;
        }

        public override void OnBackButtonPressed()
        {
            // The returned task is not awaited, so failures surface only through CheckData's own
            // catch.
            CheckData(false);
        }

        async Task CheckData(bool saveData)
        {
            try
            {
                // Saving with no changes does nothing and stays on the page.
                if (!_isModified && saveData)
                    return;

                var showDialog = false;
                // Trimming happens before the modified check, so an edit that only adds leading or
                // trailing whitespace counts as unchanged and leaves without a prompt.
                TextToEdit = TextToEdit.Trim();

                if (_isModified)
                {
                    if (!saveData)
                        saveData = await AlertsHelper.ShowAlert(AlertMessages.Profile.SaveChanges);

                    if (saveData)
                    {
                        // When offline, nothing is saved and showDialog keeps the page open.
                        if (!ConnectivityStatusManager.Instance.IsConnected())
                            showDialog = true;
                        else if (CharacterCountExceeded)
                        {
                            await AlertsHelper.ShowAlert(AlertMessages.Profile.LenghtCharacters(_section));
                            // After the length alert the page stays open for further editing.
                            return;
                        }
                        else
                        {
                            await AlertsHelper.ShowLoading();

                            // The finally closes the loading indicator even when the save throws;
                            // the exception then reaches the outer catch, skipping the toast and
                            // navigation.
                            try
                            {
                                if (_isCoverLetter)
                                    await Client.ApiProfile.SaveCoverLetter(TextToEdit);
                                else
                                    await Client.ApiProfile.SavePersonalStatement(TextToEdit);
                            }
                            finally
                            {
                                await AlertsHelper.CloseLoading();
                            }
                            await AlertsHelper.ShowToast(ToastType.Saved, AlertsHelper.DefaultToastDuration);
                        }
                    }
                }

                if (!showDialog)
                    GoBack.Execute(null);
            }
            catch (Exception e)
            {
                AsyncErrorHandler.HandleException(e);
                // Handled here and not rethrown, since the command delegates run as async void.
            }
        }

        public ICommand OnCancelCommand
        {
            get
            {
                // Each read builds a new Command; both commands go through CheckData and differ
                // only in whether saving is requested up front.
                return new Command(async () =>
                {
                    await this.CheckData(false);
                });
            }
        }

        public ICommand OnSaveCommand
        {
            get
            {
                return new Command(async () =>
                {
                    await this.CheckData(true);
                });
            }
        }
    }
}
