/*
 * Builds the contents of the dialogs the app shows to the user: each member returns a new
 * DisplayAlertMessage whose title, description and button labels are looked up through
 * Localize.GetString by resource key. Members are grouped into nested static classes by screen or
 * feature: connectivity, job details, job stack, settings, sign-in and registration, criteria,
 * profile sections, feedback and applying. Every member is an expression-bodied property, an
 * expression-bodied method or a method that constructs its result, so lookups and formatting run
 * on each read rather than once. No state is kept between reads. Members that take arguments
 * insert them into resource text with string.Format, so those resources must contain matching
 * placeholders. Showing the message and acting on the chosen button are left to callers.
 */
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.Criteria;
using static JobseekerApp.Model.Enums.Profile;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.Utils;
using JobseekerApp.Extensions;

namespace JobseekerApp.Data
{
    /// <summary>
    /// Only a container: it declares no instance members, so callers reach the alerts through the
    /// nested static classes, for example AlertMessages.Auth.NoEmail.
    /// </summary>
    public class AlertMessages
    {
        #region Individual display alerts

        #region Generic
        /// <summary>
        /// Connection alerts that several screens share.
        /// </summary>
        public static class Generic
        {
            /// <summary>
            /// Passes no button labels, so the buttons are whatever the DisplayAlertMessage
            /// constructor defaults to. The LostConnection variants below pass "ok" explicitly.
            /// </summary>
            public static DisplayAlertMessage NoInternetConnection => new DisplayAlertMessage(
                title: Localize.GetString("sorry"),
                description: Localize.GetString("noInternetConnection")
            );

            /// <summary>
            /// The four LostConnection variants share one title key and differ only in the message
            /// key, which names the action that was interrupted: search, feedback, CV upload or
            /// none.
            /// </summary>
            public static DisplayAlertMessage LostConnectionOnSearch => new DisplayAlertMessage(
                title: Localize.GetString("alert_Lost_Connection_Title"),
                description: Localize.GetString("alert_Lost_Connection_Search_Message"),
                acceptButtonText: Localize.GetString("ok")
            );

            public static DisplayAlertMessage LostConnectionOnFeedback => new DisplayAlertMessage(
                title: Localize.GetString("alert_Lost_Connection_Title"),
                description: Localize.GetString("alert_Lost_Connection_Feedback_Message"),
                acceptButtonText: Localize.GetString("ok")
            );

            public static DisplayAlertMessage LostConnectionOnCVUpload => new DisplayAlertMessage(
                title: Localize.GetString("alert_Lost_Connection_Title"),
                description: Localize.GetString("alert_Lost_Connection_UploadCV_Message"),
                acceptButtonText: Localize.GetString("ok")
            );

            /// <summary>
            /// The general form, without a named action, for callers that have no more specific
            /// variant.
            /// </summary>
            public static DisplayAlertMessage LostConnection => new DisplayAlertMessage(
                title: Localize.GetString("alert_Lost_Connection_Title"),
                description: Localize.GetString("alert_Lost_Connection_Message"),
                acceptButtonText: Localize.GetString("ok")
            );

            /// <summary>
            /// Uses its own title and message keys, separate from the lost-connection keys, though
            /// it has the same single "ok" button.
            /// </summary>
            public static DisplayAlertMessage YouAreOffline => new DisplayAlertMessage(
                title: Localize.GetString("youre_offline_title"),
                description: Localize.GetString("youre_offline_message"),
                acceptButtonText: Localize.GetString("ok")
            );
        }
        #endregion

        #region Job Details

        /// <summary>
        /// Holds one alert for a job whose details cannot be shown.
        /// </summary>
        public static class JobDetails
        {
            /// <summary>
            /// Reuses the generic "sorry" title that NoInternetConnection also uses. Only the
            /// description key tells the two apart.
            /// </summary>
            public static DisplayAlertMessage JobNotAvailable => new DisplayAlertMessage(
                title: Localize.GetString("sorry"),
                description: Localize.GetString("jobdetailsNoJobDescription")
            );
        }
        #endregion

        #region Job Stack View

        public static class JobStackView
        {
            /// <summary>
            /// A two-way prompt: the accept label comes from the "Yes" key and the cancel label
            /// from the "Later" key. Callers read the result against that order.
            /// </summary>
            public static DisplayAlertMessage StoreRateMessage => new DisplayAlertMessage(
                title: Localize.GetString("storeRateMessageTitle"),
                description: Localize.GetString("storeRateMessageDescription"),
                acceptButtonText: Localize.GetString("storeRateMessageYes"),
                cancelButtonText: Localize.GetString("storeRateMessageLater"));
        }
        #endregion

        #region Settings View

        public static class SettingsView
        {
            /// <summary>
            /// The title key is shared with Auth.ForgottenPasswordNoEmail and
            /// Profile.ChangeNameOrEmail. Changing that resource text changes all three dialogs.
            /// </summary>
            public static DisplayAlertMessage ChangeEmailOrPassword => new DisplayAlertMessage(
                title: Localize.GetString("alert_VisitTalvaLiaTitle"),
                description: Localize.GetString("alert_ChangeEmailOrPasswordDescription"),
                acceptButtonText: Localize.GetString("ok"),
                cancelButtonText: Localize.GetString("cancel")
            );

            /// <summary>
            /// The "signOut" key supplies both the title and the accept label, so the confirming
            /// button reads the same as the heading.
            /// </summary>
            public static DisplayAlertMessage Logout => new DisplayAlertMessage(
                title: Localize.GetString("signOut"),
                description: Localize.GetString("settings_SignOutAlertMessage"),
                acceptButtonText: Localize.GetString("signOut"),
                cancelButtonText: Localize.GetString("cancel")
            );
        }
        #endregion

        #region Auth - Login / Create Account / Forgot Password

        /// <summary>
        /// Alerts for sign-in, account creation and password recovery. Most carry only a title and
        /// a description.
        /// </summary>
        public static class Auth
        {
            /// <summary>
            /// Shares its "sign-in failed" title with Failed. Only the description says whether the
            /// password was wrong or the cause is unknown.
            /// </summary>
            public static DisplayAlertMessage IncorrectPassword => new DisplayAlertMessage(
                title: Localize.GetString("alert_SignInFailed"),
                description: Localize.GetString("alert_IncorrectPassword_Message")
            );

            /// <summary>
            /// The literal 10 fills placeholder {0} and the email fills {1}, so the resource must
            /// use those two indexes in that order. A null email is rendered as an empty string by
            /// string.Format rather than throwing. A resource that refers to an index above {1}
            /// makes string.Format throw a FormatException.
            /// </summary>
            public static DisplayAlertMessage AccountLocked(string email) => new DisplayAlertMessage(
                title: Localize.GetString("alert_AccountLocked_Title"),
                description: string.Format(Localize.GetString("alert_AccountLocked_Message"), 10, email)
            );

            /// <summary>
            /// The email fills placeholder {0} of the message. The title takes no arguments.
            /// </summary>
            public static DisplayAlertMessage ForgottenPasswordWithEmailConfirmation(string email) => new DisplayAlertMessage(
                title: Localize.GetString("alert_ForgottenPassword_Title"),
                description: string.Format(Localize.GetString("alert_ForgottenPassword_Message"), email)
            );

            /// <summary>
            /// Shares its "try again later" description key with RegistrationFailed. Only the title
            /// key tells sign-in apart from registration.
            /// </summary>
            public static DisplayAlertMessage Failed => new DisplayAlertMessage(
                title: Localize.GetString("alert_SignInFailed"),
                description: Localize.GetString("alert_PleaseTryAgainLater")
            );

            /// <summary>
            /// A two-button prompt: the accept label reuses the key that Settings and Profile use
            /// as a title, and cancel uses "cancel".
            /// </summary>
            public static DisplayAlertMessage ForgottenPasswordNoEmail => new DisplayAlertMessage(
                title: Localize.GetString("alert_ForgottenPasswordNoEmailTitle"),
                description: Localize.GetString("alert_ForgottenPasswordNoEmailMessage"),
                acceptButtonText: Localize.GetString("alert_VisitTalvaLiaTitle"),
                cancelButtonText: Localize.GetString("cancel")
            );

            /// <summary>
            /// Counterpart of Failed for account creation: same description key, different title
            /// key.
            /// </summary>
            public static DisplayAlertMessage RegistrationFailed => new DisplayAlertMessage(
                title: Localize.GetString("alert_RegistrationFailed"),
                description: Localize.GetString("alert_PleaseTryAgainLater")
            );

            /// <summary>
            /// Like the other Auth members without buttons, this leaves both labels to the
            /// constructor defaults.
            /// </summary>
            public static DisplayAlertMessage EmailAlreadyExists => new DisplayAlertMessage(
                title: Localize.GetString("alert_EmailExists_Title"),
                description: Localize.GetString("alert_EmailExists_Message")
            );

            public static DisplayAlertMessage NoEmail => new DisplayAlertMessage(
                title: Localize.GetString("alert_NoEmail_Title"),
                description: Localize.GetString("alert_NoEmail_Message")
            );

            public static DisplayAlertMessage NoPassword => new DisplayAlertMessage(
                title: Localize.GetString("alert_NoPassword_Title"),
                description: Localize.GetString("alert_NoPassword_Message")
            );

            /// <summary>
            /// The email and password length alerts come in TooShort/TooLong pairs, each with its
            /// own title and message keys. The limits they refer to are not part of this code.
            /// </summary>
            public static DisplayAlertMessage EmailTooShort => new DisplayAlertMessage(
                title: Localize.GetString("alert_EmailTooShort_Title"),
                description: Localize.GetString("alert_EmailTooShort_Message")
            );

            public static DisplayAlertMessage EmailTooLong => new DisplayAlertMessage(
                title: Localize.GetString("alert_EmailTooLong_Title"),
                description: Localize.GetString("alert_EmailTooLong_Message")
            );

            public static DisplayAlertMessage InvalidEmail => new DisplayAlertMessage(
                title: Localize.GetString("alert_InvalidEmail_Title"),
                description: Localize.GetString("alert_InvalidEmail_Message")
            );

            /// <summary>
            /// The password pair mirrors the email pair: separate keys for each direction of the
            /// length check.
            /// </summary>
            public static DisplayAlertMessage PasswordTooShort => new DisplayAlertMessage(
                title: Localize.GetString("alert_PasswordTooShort_Title"),
                description: Localize.GetString("alert_PasswordTooShort_Message")
            );

            public static DisplayAlertMessage PasswordTooLong => new DisplayAlertMessage(
                title: Localize.GetString("alert_PasswordTooLong_Title"),
                description: Localize.GetString("alert_PasswordTooLong_Message")
            );

            /// <summary>
            /// The name alerts cover a missing value and a value that is too long, for first and
            /// last names separately. There is no too-short variant.
            /// </summary>
            public static DisplayAlertMessage NoFirstName => new DisplayAlertMessage(
                title: Localize.GetString("alert_NoFirstName_Title"),
                description: Localize.GetString("alert_NoFirstName_Message")
            );

            public static DisplayAlertMessage NoLastName => new DisplayAlertMessage(
                title: Localize.GetString("alert_NoLastName_Title"),
                description: Localize.GetString("alert_NoLastName_Message")
            );

            public static DisplayAlertMessage FirstNameTooLong => new DisplayAlertMessage(
                title: Localize.GetString("alert_FirstNameTooLong_Title"),
                description: Localize.GetString("alert_FirstNameTooLong_Message")
            );

            public static DisplayAlertMessage LastNameTooLong => new DisplayAlertMessage(
                title: Localize.GetString("alert_LastNameTooLong_Title"),
                description: Localize.GetString("alert_LastNameTooLong_Message")
            );

            /// <summary>
            /// Takes its title from the generic "alert" key and its description from a key named
            /// for sign-out messages, not from an alert_* key like the rest of this class.
            /// </summary>
            public static DisplayAlertMessage PleaseSignInFirst => new DisplayAlertMessage(
                title: Localize.GetString("alert"),
                description: Localize.GetString("signOutMessagesDescription")
            );
        }
        #endregion

        #region Criteria

        /// <summary>
        /// Alerts for job search criteria. The two salary alerts format a constant through
        /// StringFormatting.FormatSalary at each read.
        /// </summary>
        public static class Criteria
        {
            /// <summary>
            /// Has one button, labelled from a key of its own rather than the shared "ok".
            /// </summary>
            public static DisplayAlertMessage NoJobsSelected => new DisplayAlertMessage(
                title: Localize.GetString("alert_NoJobsSelected_Title"),
                description: Localize.GetString("alert_NoJobsSelected_Message"),
                acceptButtonText: Localize.GetString("alert_NoJobsSelected_AcceptButtonText")
            );

            /// <summary>
            /// Shows the same annual floor that the salary check enforces.
            /// </summary>
            public static DisplayAlertMessage BelowMinimumAnnualSalary => new DisplayAlertMessage(
                title: Localize.GetString("alert_BelowMinimumSalary_Title"),
                description: string.Format(
                    Localize.GetString("alert_BelowMinimumSalary_Message"),
                    StringFormatting.FormatSalary(Constants.MINIMUM_ANNUAL_SALARY, SalaryType.PerAnnum)),
                acceptButtonText: Localize.GetString("ok"));

            /// <summary>
            /// The hourly floor uses the same message key as the annual one, so that key's
            /// text has to read correctly for both a per-annum and a per-hour figure.
            /// </summary>
            public static DisplayAlertMessage BelowMinimumHourlySalary => new DisplayAlertMessage(
                title: Localize.GetString("alert_BelowMinimumSalary_Title"),
                description: string.Format(
                    Localize.GetString("alert_BelowMinimumSalary_Message"),
                    StringFormatting.FormatSalary(Constants.MINIMUM_HOURLY_SALARY, SalaryType.PerHour)),
                acceptButtonText: Localize.GetString("ok"));
        }
        #endregion

        #region Profile

        /// <summary>
        /// Alerts for editing the profile, with nested classes for experience, education, CV and
        /// photo.
        /// </summary>
        public static class Profile
        {
            /// <summary>
            /// Pairs the shared visit-site title key with its own description key and offers "ok"
            /// and "cancel".
            /// </summary>
            public static DisplayAlertMessage ChangeNameOrEmail => new DisplayAlertMessage(
                title: Localize.GetString("alert_VisitTalvaLiaTitle"),
                description: Localize.GetString("alert_ChangeNameOrEmailDescription"),
                acceptButtonText: Localize.GetString("ok"),
                cancelButtonText: Localize.GetString("cancel")
            );

            /// <summary>
            /// The section's friendly name fills {0} in both title and message, and the character
            /// limit that the length checks use fills {1} in the message.
            /// </summary>
            public static DisplayAlertMessage LenghtCharacters(Section section) => new DisplayAlertMessage(
             title: string.Format(Localize.GetString("alert_Profile_SectionTooLong_Title"), section.ToFriendlyString()),
                description: string.Format(Localize.GetString("alert_Profile_SectionTooLong_Message"), section.ToFriendlyString(), Constants.PROFILE_SUMMARY_MAX_LENGTH),
                acceptButtonText: Localize.GetString("ok")
            );

            /// <summary>
            /// A yes/no prompt. The accept button is "yes", so callers that treat accept as
            /// confirmation will save.
            /// </summary>
            public static DisplayAlertMessage SaveChanges => new DisplayAlertMessage(
                title: Localize.GetString("alert_SaveChanges_Title"),
                description: Localize.GetString("alert_SaveChanges_Message"),
                acceptButtonText: Localize.GetString("yes"),
                cancelButtonText: Localize.GetString("no")
            );

            /// <summary>
            /// A general date prompt for the profile, separate from the start and end date alerts
            /// in Experience.
            /// </summary>
            public static DisplayAlertMessage AskCheckDates => new DisplayAlertMessage(
                title: Localize.GetString("alert_Profile_CheckDate_Title"),
                description: Localize.GetString("alert_Profile_CheckDate_Message")
            );

            #region Experience
            /// <summary>
            /// Alerts that check the fields of a work experience entry and confirm its deletion.
            /// </summary>
            public static class Experience
            {
                /// <summary>
                /// Each Ask* member here has its own title and message keys and no button labels.
                /// </summary>
                public static DisplayAlertMessage AskJobTitle => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_AskJobTitle_Title"),
                    description: Localize.GetString("alert_Experience_AskJobTitle_Message")
                );

                public static DisplayAlertMessage AskCompany => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_AskCompany_Title"),
                    description: Localize.GetString("alert_Experience_AskCompany_Message")
                );

                public static DisplayAlertMessage AskStartDate => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_AskStartDate_Title"),
                    description: Localize.GetString("alert_Experience_AskStartDate_Message")
                );

                /// <summary>
                /// Unlike the other Ask* members, this one is a yes/no question, so callers must
                /// read the accept/cancel result. Education.AskEndDate has no buttons set.
                /// </summary>
                public static DisplayAlertMessage AskEndDate => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_AskEndDate_Title"),
                    description: Localize.GetString("alert_Experience_AskEndDate_Message"),
                    acceptButtonText: Localize.GetString("yes"),
                    cancelButtonText: Localize.GetString("no")
                );

                /// <summary>
                /// AskEndDateToday and AskStartDateToday share one title key. Only the message key
                /// says which date failed the check.
                /// </summary>
                public static DisplayAlertMessage AskEndDateToday => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_DateCheck_Title"),
                    description: Localize.GetString("alert_Experience_EndDateCheck_Message")
                );

                public static DisplayAlertMessage AskStartDateToday => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Experience_DateCheck_Title"),
                    description: Localize.GetString("alert_Experience_StartDateCheck_Message")
                );

                /// <summary>
                /// Uses "delete" as the accept label, so accepting removes the entry.
                /// ConfirmDeleteEducation follows the same pattern with its own description key.
                /// </summary>
                public static DisplayAlertMessage ConfirmDeleteExperience => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Profile_AreYouSure"),
                    description: Localize.GetString("alert_Experience_DeleteCheck"),
                    acceptButtonText: Localize.GetString("delete"),
                    cancelButtonText: Localize.GetString("cancel")
                );
            }
            #endregion

            #region Education
            /// <summary>
            /// Alerts that check the fields of a qualification entry and confirm its deletion.
            /// </summary>
            public static class Education
            {
                public static DisplayAlertMessage AskQualificationType => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Qualification_AskType_Title"),
                    description: Localize.GetString("alert_Qualification_AskType_Message")
                );

                public static DisplayAlertMessage AskInstitutionName => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Qualification_AskSchool_Title"),
                    description: Localize.GetString("alert_Qualification_AskSchool_Message")
                );

                /// <summary>
                /// Plain notice with no buttons set, in contrast to the yes/no
                /// Experience.AskEndDate.
                /// </summary>
                public static DisplayAlertMessage AskEndDate => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Qualification_AskEndDate_Title"),
                    description: Localize.GetString("alert_Qualification_AskEndDate_Message")
                );

                /// <summary>
                /// The subject fills placeholder {0} of the message. The title is fixed.
                /// </summary>
                public static DisplayAlertMessage AskSubjectName(string subject) => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Qualification_AskSubject_Title"),
                    description: string.Format(Localize.GetString("alert_Qualification_AskSubject_Message"), subject)
                );

                public static DisplayAlertMessage ConfirmDeleteEducation => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Profile_AreYouSure"),
                    description: Localize.GetString("alert_Qualification_DeleteCheck"),
                    acceptButtonText: Localize.GetString("delete"),
                    cancelButtonText: Localize.GetString("cancel")
                );
            }
            #endregion

            #region CV
            /// <summary>
            /// Alerts for picking, uploading and loading a CV file.
            /// </summary>
            public static class CV
            {
                /// <summary>
                /// The file name fills placeholder {0} of the confirmation text. Accept ("ok")
                /// confirms the upload and cancel drops it.
                /// </summary>
                public static DisplayAlertMessage AskConfirmation(string filename) => new DisplayAlertMessage(
                    title: Localize.GetString("alert_CV_Upload"),
                    description: string.Format(Localize.GetString("alert_CV_AskConfirmation"), filename),
                    acceptButtonText: Localize.GetString("ok"),
                    cancelButtonText: Localize.GetString("cancel")
                );

                /// <summary>
                /// Success and SuccessAskOptIn share the "success" title. The second adds a yes/no
                /// opt-in question, so callers choose it when they want that answer.
                /// </summary>
                public static DisplayAlertMessage Success => new DisplayAlertMessage(
                    title: Localize.GetString("success"),
                    description: Localize.GetString("alert_CV_SuccessfulCVUpload")
                );

                public static DisplayAlertMessage SuccessAskOptIn => new DisplayAlertMessage(
                    title: Localize.GetString("success"),
                    description: Localize.GetString("alert_CV_AskOptIn"),
                    acceptButtonText: Localize.GetString("yes"),
                    cancelButtonText: Localize.GetString("no"));

                /// <summary>
                /// The accept label is the "upload now" key and the cancel label is the "complete
                /// my profile" key. Declining the upload is therefore shown as a path to finish the
                /// profile, not as a plain cancel.
                /// </summary>
                public static DisplayAlertMessage UploadPrompt => new DisplayAlertMessage(
                    title: Localize.GetString("alert_UploadCVPromptTitle"),
                    description: Localize.GetString("alert_UploadCVPromptDescription"),
                    acceptButtonText: Localize.GetString("alert_UploadCVPromptUploadNow"),
                    cancelButtonText: Localize.GetString("alert_UploadCVPromptCompleteMyProfile")
                );

                /// <summary>
                /// Takes its title from the "something went wrong, try again" key, which
                /// Photo.FailedUploadPhoto also uses as a title and Apply.ApplicationNotSent uses
                /// as a description.
                /// </summary>
                public static DisplayAlertMessage FailedLoadCV => new DisplayAlertMessage(
                    title: Localize.GetString("alert_SomethingWrong_TryAgain"),
                    description: Localize.GetString("alert_CV_FailedLoadCV"),
                    acceptButtonText: Localize.GetString("ok")
                );

                /// <summary>
                /// The upload failure alerts split by cause: unknown error, too large, too small
                /// and unsupported type. Unknown error and unsupported type share title keys with
                /// the matching Photo alerts.
                /// </summary>
                public static DisplayAlertMessage FailedUnknownError => new DisplayAlertMessage(
                    title: Localize.GetString("alert_UploadFailed"),
                    description: Localize.GetString("alert_CV_FailedUnknownError_Message")
                );

                public static DisplayAlertMessage FailedCVTooLarge => new DisplayAlertMessage(
                    title: Localize.GetString("alert_CV_FailedTooLarge_Title"),
                    description: Localize.GetString("alert_CV_FailedTooLarge_Message")
                );

                public static DisplayAlertMessage FailedCVTooSmall => new DisplayAlertMessage(
                    title: Localize.GetString("alert_CV_FailedTooSmall_Title"),
                    description: Localize.GetString("alert_CV_FailedTooSmall_Message")
                );

                public static DisplayAlertMessage FailedUnsupportedFiletype => new DisplayAlertMessage(
                    title: Localize.GetString("alert_UnsupportedFileType"),
                    description: Localize.GetString("alert_CV_FailedUnsupportedFile_Message")
                );
            }
            #endregion

            #region Photo
            /// <summary>
            /// Alerts for taking or choosing a profile photo and uploading it.
            /// </summary>
            public static class Photo
            {
                public static DisplayAlertMessage NoCamera => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Photo_NoCamera_Title"),
                    description: Localize.GetString("alert_Photo_NoCamera_Message"),
                    acceptButtonText: Localize.GetString("ok")
                );

                /// <summary>
                /// Despite the member name, it reads the "no permission" title and message keys.
                /// </summary>
                public static DisplayAlertMessage PhotosNotSupported => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Photo_NoPermission_Title"),
                    description: Localize.GetString("alert_Photo_NoPermission_Message"),
                    acceptButtonText: Localize.GetString("ok")
                );

                public static DisplayAlertMessage FailedUploadPhoto => new DisplayAlertMessage(
                    title: Localize.GetString("alert_SomethingWrong_TryAgain"),
                    description: Localize.GetString("alert_Photo_FailedUpload"),
                    acceptButtonText: Localize.GetString("ok")
                );

                public static DisplayAlertMessage FailedUnknownError => new DisplayAlertMessage(
                    title: Localize.GetString("alert_UploadFailed"),
                    description: Localize.GetString("alert_Photo_FailedUnknownError")
                );

                /// <summary>
                /// Has a size alert only for too large. There is no too-small counterpart as there
                /// is for CVs.
                /// </summary>
                public static DisplayAlertMessage FailedImageTooLarge => new DisplayAlertMessage(
                    title: Localize.GetString("alert_Photo_ImageTooLarge_Title"),
                    description: Localize.GetString("alert_Photo_ImageTooLarge_Description")
                );

                /// <summary>
                /// Shares the unsupported type title with CV.FailedUnsupportedFiletype, but its
                /// description is the generic "please try again" key rather than a photo-specific
                /// message.
                /// </summary>
                public static DisplayAlertMessage FailedUnsupportedFiletype => new DisplayAlertMessage(
                    title: Localize.GetString("alert_UnsupportedFileType"),
                    description: Localize.GetString("alert_PleaseTryAgain")
                );

            }
            #endregion
        }
        #endregion

        #region Feedback

        /// <summary>
        /// Builds the prompt that asks the user for feedback, with text chosen by the kind of
        /// feedback.
        /// </summary>
        public static class Feedback
        {
            /// <summary>
            /// Picks the title and message keys from the feedback type, then wraps them with fixed
            /// "send" and "cancel" buttons. For ServerError it returns the server-error texts with
            /// the same two buttons.
            /// </summary>
            public static DisplayAlertMessage FeedbackMessage(UserFeedbackType userFeedbackType)
            {
                // Both locals are assigned on every branch of the switch below, including default,
                // so the compiler accepts their use in the constructor call.
                string description, title;
                // Issue and ServerError get their own texts. Every other value, including a number
                // cast to UserFeedbackType that names no member, takes the Willingly texts.
                switch (userFeedbackType)
                {
                    case UserFeedbackType.Issue:
                        title = Localize.GetString("alert_IssueFeedbackPromptTitle");
                        description = Localize.GetString("alert_IssueFeedbackPromptMessage");
                        break;
                    case UserFeedbackType.ServerError:
                        title = Localize.GetString("alert_ServerErrorFeedbackPromptTitle");
                        description = Localize.GetString("alert_ServerErrorFeedbackPromptMessage");
                        break;
                    // Willingly shares the default branch, so adding a new enum member without its
                    // own case shows the Willingly prompt.
                    case UserFeedbackType.Willingly:
                    default:
                        title = Localize.GetString("alert_WillinglyFeedbackPromptTitle");
                        description = Localize.GetString("alert_WillinglyFeedbackPromptMessage");
                        break;
                }

                // The buttons are the same whatever the type: accept is "send", cancel is
                // "cancel".
                return new DisplayAlertMessage(
                    title: title,
                    description: description,
                    acceptButtonText: Localize.GetString("send"),
                    cancelButtonText: Localize.GetString("cancel")
                );
            }
        }
        #endregion

        #region Apply

        /// <summary>
        /// Alerts for sending a job application and for the checks around it.
        /// </summary>
        public static class Apply
        {
            /// <summary>
            /// Offers a retry: the accept label is the "try again" key and the cancel label is the
            /// "cancel application" key.
            /// </summary>
            public static DisplayAlertMessage ApplicationNotSent => new DisplayAlertMessage(
                title: Localize.GetString("alert_Application_NotSent"),
                description: Localize.GetString("alert_SomethingWrong_TryAgain"),
                acceptButtonText: Localize.GetString("alert_TryAgain"),
                cancelButtonText: Localize.GetString("alert_Application_Cancel")
            );

            /// <summary>
            /// Only the buttons are localized here. The title and message are shown exactly as the
            /// caller passes them, so callers must pass text that is already localized.
            /// </summary>
            public static DisplayAlertMessage ApplicationError(string errorTitle, string errorMessage) =>
                new DisplayAlertMessage(
                    title: errorTitle,
                    description: errorMessage,
                    acceptButtonText: Localize.GetString("ok"),
                    cancelButtonText: Localize.GetString("cancel")
                );

            /// <summary>
            /// Reuses the "application sent" title, with a description key of its own for the
            /// screening result.
            /// </summary>
            public static DisplayAlertMessage FailedScreening => new DisplayAlertMessage(
                title: Localize.GetString("alert_Application_Sent"),
                description: Localize.GetString("alert_Application_FailedScreening"),
                acceptButtonText: Localize.GetString("ok")
            );

            /// <summary>
            /// The job title fills placeholder {0} and the company name fills {1}, so the resource
            /// must keep that order.
            /// </summary>
            public static DisplayAlertMessage ApplicationSuccessful(string jobTitle, string companyName) => new DisplayAlertMessage(
                title: Localize.GetString("alert_Application_Sent"),
                description: string.Format(Localize.GetString("alert_Application_Successful_Message"), jobTitle, companyName),
                acceptButtonText: Localize.GetString("ok")
            );

            /// <summary>
            /// Appends a literal "?" to the localized "cancel application" text to form the title.
            /// Accept is "complete", so accepting keeps the application going, and cancel is "do
            /// not apply".
            /// </summary>
            public static DisplayAlertMessage CancelApplication => new DisplayAlertMessage(
                title: $"{Localize.GetString("alert_Application_Cancel")}?",
                description: Localize.GetString("alert_Application_AskContinue"),
                acceptButtonText: Localize.GetString("alert_Application_Complete"),
                cancelButtonText: Localize.GetString("alert_Application_DoNotApply")
            );

            /// <summary>
            /// The accept button is "apply now" and the cancel button is "review profile", so the
            /// cancel result is the one that sends the user to review the profile.
            /// </summary>
            public static DisplayAlertMessage ReviewProfile => new DisplayAlertMessage(
                title: Localize.GetString("alert_Application_ReviewProfile_Title"),
                description: Localize.GetString("alert_Application_ReviewProfile_Message"),
                acceptButtonText: Localize.GetString("alert_Application_ApplyNow_Button"),
                cancelButtonText: Localize.GetString("alert_Application_ReviewProfile_Button")
            );

            /// <summary>
            /// A one-button notice. Unlike ReviewProfile, it offers no choice to apply.
            /// </summary>
            public static DisplayAlertMessage ProfileIncomplete => new DisplayAlertMessage(
                title: Localize.GetString("alert_Application_ProfileIncomplete_Title"),
                description: Localize.GetString("alert_Application_ProfileIncomplete_Description"),
                acceptButtonText: Localize.GetString("ok")
            );
        }
        #endregion

        #endregion
    }
}
