// The profile tab: personal details, statement and cover letter, work history, education, photo and CV,
// each saved through the app's own pages to the API stand-in, and each job's rejections.
using System;
using System.IO;
using System.Linq;
using JobboardApi;
using JobseekerApp.Controls;
using JobseekerApp.Data;
using JobseekerApp.Extensions;
using JobseekerApp.Model;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Popups;
using JobseekerApp.Views.Profile;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using static JobseekerApp.Model.Enums.Profile;
using static JobseekerApp.Model.Enums.Utils;

namespace JobseekerApp.Tests
{
    /// <summary>
    /// Drives the profile tab through the app's own views on a simulated phone and checks what
    /// lands in the user's record in Session.Store. Each test signs in, opens the tab with
    /// OpenProfile, then taps, types, picks and moves focus, with every UI touch marshalled through
    /// session.Phone.Run. Saves waits for the store's LastEdited stamp to move and for the app's
    /// cached profile to carry that same stamp. Rejects records how many lines were shown before
    /// its steps, so only alerts raised by those steps can match. DeviceFile points an environment
    /// variable at a temporary file for as long as a using block lives.
    /// </summary>
    public class ProfileTests
    {
        /// <summary>A 1x1 PNG.</summary>
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        [Fact]
        public void PersonalDetailsAreSaved()
        {
            // The session is disposed when the test ends; user is the store's record that the
            // assertions read.
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            // Each change is wrapped in Saves so the next one starts only after the previous round
            // trip has finished; otherwise a later change could be compared against a stamp that
            // an earlier save had not yet written.
            Saves(session, user, () =>
            {
                session.Tap(view, "PhoneNumberProfileBtn");
                session.Type(view, "PhoneNumberEntry", "07700 900123");
                Done(session, view, "PhoneNumberEntry");
            });
            Saves(session, user, () =>
            {
                // The postcode entry is reached through a tap gesture on NoPostcodeLabel, not a
                // button, so TapGesture fires its recognizers directly.
                TapGesture(session, view, "NoPostcodeLabel");
                session.Type(view, "PostcodeEntry", "SW1A 1AA");
                Done(session, view, "PostcodeEntry");
            });
            Saves(session, user, () =>
            {
                session.Tap(view, "NationalityAddProfileBtn");
                Pick(session, view, "NationalityPicker", "Afghan");
            });
            // The eligibility question is checked only after the nationality pick has saved, and
            // its visibility is read on the UI thread.
            Assert.True(session.Phone.Run(() => Session.Find<StackLayout>(view, "EligibilityLayout").IsVisible));
            Saves(session, user, () => Pick(session, view, "EligibilityPicker", "Yes"));

            // The steps never set Country, yet the check expects United Kingdom;
            // EligibleToWorkInUk is cast to bool? because the token can be null.
            lock (Session.Store)
                Assert.Equal(("07700 900123", "SW1A 1AA", "United Kingdom", 2, true), ((string)user.Profile["PhoneNumber"], (string)user.Profile["Postcode"],
                    (string)user.Profile["Country"], (int)user.Profile["NationalityId"], (bool?)user.Profile["EligibleToWorkInUk"]));
        }

        [Fact]
        public void BadPhonePostcodeOrTownIsNotSaved()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            // The count taken here makes WaitForLine ignore any alert shown before this step.
            var shown = session.Phone.Shown.Count;
            // A rejected phone number or postcode is cleared, and the emptied field saved.
            Saves(session, user, () =>
            {
                session.Tap(view, "PhoneNumberProfileBtn");
                session.Type(view, "PhoneNumberEntry", "0770");
                Done(session, view, "PhoneNumberEntry");
            });
            session.WaitForLine("alert: Invalid phone number", shown);

            shown = session.Phone.Shown.Count;
            Saves(session, user, () =>
            {
                TapGesture(session, view, "NoPostcodeLabel");
                session.Type(view, "PostcodeEntry", "12345");
                Done(session, view, "PostcodeEntry");
            });
            session.WaitForLine("alert: Invalid postcode", shown);

            // Ireland is picked and saved before the town is typed, so the town is checked while
            // that country is selected.
            Saves(session, user, () => Pick(session, view, "CountryPicker", "Ireland"));
            shown = session.Phone.Shown.Count;
            // The town step is not wrapped in Saves; the test instead waits below for the entry to
            // be cleared before reading the store.
            TapGesture(session, view, "NoTownLabel");
            session.Type(view, "TownEntry", "Dublin 4");
            Done(session, view, "TownEntry");
            session.WaitForLine("alert: Invalid town", shown);

            // Waiting for the cleared field keeps the final store read from running before the app
            // has reacted to the rejected town.
            session.WaitUntil(() => Session.Find<Entry>(view, "TownEntry").Text == "", "the town cleared");
            lock (Session.Store)
                Assert.True(string.IsNullOrEmpty((string)user.Profile["PhoneNumber"]) && string.IsNullOrEmpty((string)user.Profile["Postcode"]) && string.IsNullOrEmpty((string)user.Profile["Town"]) && (string)user.Profile["Country"] == "Ireland");
        }

        [Fact]
        public void PersonalStatementAndCoverLetterAreSaved()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            // Both texts go through the same EditTextView: each pass opens it from its own button,
            // saves it and waits to be back on the ProfilePage before the next pass starts.
            foreach (var (button, text) in new[] { ("PersonalStmtAddProfileBtn", "I build phone apps."), ("CoverLetterAddProfileBtn", "Dear recruiter,") })
            {
                session.Tap(view, button);
                var page = session.WaitFor<EditTextView>();
                // The text is set on the view model directly rather than typed, on the UI thread.
                session.Phone.Run(() => page.ViewModel.TextToEdit = text);
                TapSave(session, page);
                session.WaitFor<ProfilePage>();
            }

            // One toast is expected per save, so two saves give exactly two toast pages.
            Assert.Equal(2, session.Phone.Shown.Count(line => line == "page: ToastPopupView"));
            // The ProfileView's parent page carries the ProfileViewModel, so the displayed values
            // are checked alongside the stored ones.
            var model = (ProfileViewModel)view.Parent.BindingContext;
            Assert.Equal(("I build phone apps.", "Dear recruiter,"), session.Phone.Run(() => (model.PersonalStatement, model.CoverLetter)));
            lock (Session.Store)
                Assert.Equal(("I build phone apps.", "Dear recruiter,"), ((string)user.Profile["PersonalStatement"], (string)user.Profile["CoverLetter"]));
        }

        [Fact]
        public void OverlongOrUnconfirmedTextIsNotSaved()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            session.Tap(view, "PersonalStmtAddProfileBtn");
            var page = session.WaitFor<EditTextView>();

            // One character over PROFILE_SUMMARY_MAX_LENGTH is the smallest text that should trip
            // the length check.
            session.Phone.Run(() => page.ViewModel.TextToEdit = new string('a', Constants.PROFILE_SUMMARY_MAX_LENGTH + 1));
            Rejects(session, () => TapSave(session, page), () => AlertMessages.Profile.LenghtCharacters(Section.PersonalStatement));
            // A rejected save leaves the editor open instead of navigating back.
            Assert.Same(page, session.Phone.CurrentPage);

            // Alert answers are consumed in order; the Cancel text of SaveChanges answers the
            // prompt that going back raises, so the edit is dropped.
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.SaveChanges.Cancel));
            Rejects(session, () => session.Phone.Back(), () => AlertMessages.Profile.SaveChanges);
            session.WaitFor<ProfilePage>();
            // The statement was never saved, so the token stays JSON null rather than an empty
            // string.
            lock (Session.Store)
                Assert.Equal(JTokenType.Null, user.Profile["PersonalStatement"].Type);
        }

        [Fact]
        public void WorkHistoryIsAddedEditedAndDeleted()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            session.Tap(view, "WorkHistoryAddProfileBtn");
            var page = session.WaitFor<ExperienceView>();
            session.Type(page, "JobTitleWorkHistTxt", "Developer");
            session.Type(page, "CompNameWorkHistTxt", "Acme");
            // Both dates are set on the view model in one tuple assignment on the UI thread; no
            // date picker is driven.
            session.Phone.Run(() => (page.ViewModel.StartDate, page.ViewModel.EndDate) = (new DateTime(2020, 1, 1), new DateTime(2022, 6, 1)));
            Saves(session, user, () => TapSave(session, page));
            session.WaitFor<ProfilePage>();
            // The Id given on creation is kept so the edit below can be shown to update the same
            // entry rather than add one.
            int id;
            lock (Session.Store)
                id = (int)user.Profile["WorkExperience"].Single()["Id"];
            // A personal detail saved on the page replaces the profile that the entry's cell was built from.
            Saves(session, user, () =>
            {
                session.Tap(view, "PhoneNumberProfileBtn");
                session.Type(view, "PhoneNumberEntry", "07700 900123");
                Leave(session, view, "PhoneNumberEntry");
            });

            // The cell is opened again after the phone number save, so the edit starts from the
            // refreshed profile.
            page = OpenCell<ExperienceView>(session, view, "ExperienceWrapLayout");
            session.Type(page, "CompNameWorkHistTxt", "Acme Ltd");
            Saves(session, user, () => TapSave(session, page));
            session.WaitFor<ProfilePage>();
            lock (Session.Store)
                Assert.Equal(("Developer", "Acme Ltd", id), ((string)user.Profile["WorkExperience"].Single()["JobTitle"],
                    (string)user.Profile["WorkExperience"].Single()["Company"], (int)user.Profile["WorkExperience"].Single()["Id"]));

            page = OpenCell<ExperienceView>(session, view, "ExperienceWrapLayout");
            // The queued Accept answers the delete confirmation that TapDelete raises.
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.Experience.ConfirmDeleteExperience.Accept));
            Saves(session, user, () => TapDelete(session, page));
            session.WaitFor<ProfilePage>();
            lock (Session.Store)
                Assert.Empty(user.Profile["WorkExperience"]);
        }

        [Fact]
        public void InvalidWorkHistoryIsNotSaved()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            session.Tap(view, "WorkHistoryAddProfileBtn");
            var page = session.WaitFor<ExperienceView>();
            var model = page.ViewModel;
            var today = DateTime.Today;

            // change runs on the UI thread because it sets view model properties directly.
            void Rejected(Action change, Func<DisplayAlertMessage> alert) => Rejects(session, () =>
            {
                session.Phone.Run(change);
                TapSave(session, page);
            }, alert);
            // The changes pile up on one model, so order matters: each call fixes the previous
            // failure and leaves exactly one new fault; here Company is set while JobTitle is
            // still empty.
            Rejected(() => model.Company = "Acme", () => AlertMessages.Profile.Experience.AskJobTitle);
            // A company of a single space is still treated as missing.
            Rejected(() => (model.JobTitle, model.Company) = ("Developer", " "), () => AlertMessages.Profile.Experience.AskCompany);
            Rejected(() => model.Company = "Acme", () => AlertMessages.Profile.Experience.AskStartDate);
            Rejected(() => model.StartDate = new DateTime(2020, 1, 1), () => AlertMessages.Profile.Experience.AskEndDate);
            // Start and end both fall after today, so the start-date-not-in-the-future check is
            // the one that trips.
            Rejected(() => (model.StartDate, model.EndDate) = (today.AddDays(1), today.AddDays(2)), () => AlertMessages.Profile.Experience.AskStartDateToday);
            // The start moves back to 2020, but the end is still tomorrow, so the end date check
            // trips next.
            Rejected(() => model.StartDate = new DateTime(2020, 1, 1), () => AlertMessages.Profile.Experience.AskEndDateToday);
            // An end in 2019 before a start in 2020 fails the shared date order check.
            Rejected(() => model.EndDate = new DateTime(2019, 1, 1), () => AlertMessages.Profile.AskCheckDates);
            // With valid dates, responsibilities of 2001 characters leave only the length check to
            // fail.
            Rejected(() => (model.EndDate, model.Responsibilities) = (new DateTime(2021, 1, 1), new string('a', 2001)),
                () => AlertMessages.Profile.LenghtCharacters(Section.ExperienceResponsibilities));

            // Every rejection keeps the editor open and nothing reaches the store.
            Assert.Same(page, session.Phone.CurrentPage);
            lock (Session.Store)
                Assert.Empty(user.Profile["WorkExperience"]);
        }

        [Fact]
        public void EducationIsAddedEditedAndDeleted()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            session.Tap(view, "QualificationsAddProfileBtn");
            var page = session.WaitFor<EducationView>();
            // The picker is matched by the friendly text of GCSE, the same text the picker shows.
            Pick(session, page, "QualificationTypePkr", QualificationType.GCSE.ToFriendlyString());
            session.Type(page, "InstitutionNameTxt", "Hill School");
            session.Phone.Run(() => page.ViewModel.EndDate = new DateTime(2010, 6, 1));
            // The add-subject button adds a second subject row, so two BrarerelEntry fields exist
            // when the names are set.
            session.Phone.Run(() => TapButton(page, Localize.GetString("addAnotherSubject")));
            session.Phone.Run(() =>
            {
                // The subject entries are read from the SubjectsView layout in their on-screen
                // order.
                var names = Session.Find<StackLayout>(page, "SubjectsView").FindChildren<BrarerelEntry>().ToList();
                (names[0].Text, names[1].Text) = ("Maths", "Art");
            });
            Saves(session, user, () => TapSave(session, page));
            session.WaitFor<ProfilePage>();
            // Each subject is stored as its own Education entry; the names are sorted because the
            // test does not rely on their stored order.
            lock (Session.Store)
                Assert.Equal(new[] { "Art", "Maths" }, user.Profile["Education"].Select(e => (string)e["SubjectName"]).OrderBy(n => n));

            page = OpenCell<EducationView>(session, view, "QualificationsWrapLayout");
            session.Phone.Run(() =>
            {
                // The row whose single entry reads Art is found, and its remove button is tapped.
                var art = Session.Find<StackLayout>(page, "SubjectsView").Children.Single(row => row.FindChildren<BrarerelEntry>().Single().Text == "Art");
                TapButton(art, Localize.GetString("removeThisSubject"));
            });
            Saves(session, user, () => TapSave(session, page));
            session.WaitFor<ProfilePage>();
            lock (Session.Store)
                Assert.Equal(("Maths", "Hill School"), ((string)user.Profile["Education"].Single()["SubjectName"], (string)user.Profile["Education"].Single()["InstitutionName"]));

            page = OpenCell<EducationView>(session, view, "QualificationsWrapLayout");
            // The queued Accept answers the delete confirmation.
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.Education.ConfirmDeleteEducation.Accept));
            Saves(session, user, () => TapDelete(session, page));
            session.WaitFor<ProfilePage>();
            lock (Session.Store)
                Assert.Empty(user.Profile["Education"]);
        }

        [Fact]
        public void InvalidEducationIsNotSaved()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            session.Tap(view, "QualificationsAddProfileBtn");
            var page = session.WaitFor<EducationView>();
            var model = page.ViewModel;

            // Unlike the work history case, change is not wrapped in Run, because Type and Pick
            // marshal to the UI thread themselves and the date changes wrap their own Run.
            void Rejected(Action change, Func<DisplayAlertMessage> alert) => Rejects(session, () =>
            {
                change();
                TapSave(session, page);
            }, alert);
            // With only the institution filled in, the missing qualification type is reported
            // first.
            Rejected(() => session.Type(page, "InstitutionNameTxt", "Hill School"), () => AlertMessages.Profile.Education.AskQualificationType);
            Rejected(() =>
            {
                Pick(session, page, "QualificationTypePkr", QualificationType.GCSE.ToFriendlyString());
                // A single space as the institution name counts as missing.
                session.Type(page, "InstitutionNameTxt", " ");
            }, () => AlertMessages.Profile.Education.AskInstitutionName);
            Rejected(() => session.Type(page, "InstitutionNameTxt", "Hill School"), () => AlertMessages.Profile.Education.AskEndDate);
            // A start in 2011 after an end in June 2010 fails the date order check.
            Rejected(() => session.Phone.Run(() => (model.StartDate, model.EndDate) = (new DateTime(2011, 1, 1), new DateTime(2010, 6, 1))),
                () => AlertMessages.Profile.AskCheckDates);
            // A start in 2008 fixes the dates, leaving the one empty subject; the expected message
            // is built from that subject's own label.
            Rejected(() => session.Phone.Run(() => model.StartDate = new DateTime(2008, 9, 1)),
                () => AlertMessages.Profile.Education.AskSubjectName(model.Subjects.Single().SubjectNameLabel));

            Assert.Same(page, session.Phone.CurrentPage);
            lock (Session.Store)
                Assert.Empty(user.Profile["Education"]);
        }

        [Fact]
        public void PhotoIsUploadedAndComesBackWithTheProfile()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            using var photo = new DeviceFile("JOBSEEKER_MEDIA_FILE", "photo.png", Png);

            // The queued text picks the upload item from the action sheet that tapping the image
            // opens.
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => Localize.GetString("uploadFile")));
            TapGesture(session, view, "ProfileImage");

            session.WaitForLine("actionsheet: ");
            // The store holds the image as Base64 of the file's bytes.
            WaitForProfile(session, user, p => (string)p["ProfileImage"] == Convert.ToBase64String(Png), "the photo uploaded");
            // The upload leaves the cached profile as it was; the profile's timer (first tick 5 s after sign in) brings
            // the picture back from the stand-in.
            var model = (ProfileViewModel)view.Parent.BindingContext;
            // Both the cached profile's image and the page's changePhoto text must update before
            // the test ends.
            session.WaitUntil(() => App.Client.ApiProfile.Profile.ProfileImage == Convert.ToBase64String(Png) && model.ChangePhotoText == Localize.GetString("changePhoto"),
                "the profile with the photo");
        }

        [Fact]
        public void TooLargePhotoIsRejected()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            // Five MiB of zeros are appended to the PNG, which is enough to trip the too-large
            // check.
            using var photo = new DeviceFile("JOBSEEKER_MEDIA_FILE", "photo.png", Png.Concat(new byte[5 * 1048576]).ToArray());

            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => Localize.GetString("uploadFile")));
            Rejects(session, () => TapGesture(session, view, "ProfileImage"), () => AlertMessages.Profile.Photo.FailedImageTooLarge);
            // The rejected photo never reaches the store, so ProfileImage stays null.
            lock (Session.Store)
                Assert.Equal(JTokenType.Null, user.Profile["ProfileImage"].Type);
        }

        [Fact]
        public void CvIsUploadedAndTheUserOptsIntoCvSearch()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);
            using var cv = new DeviceFile("JOBSEEKER_DOCUMENT_FILE", "cv.docx", new byte[2048]);

            // Two answers are queued in the order the alerts appear: accept the upload of cv.docx,
            // then accept the opt-in offered after success.
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.CV.AskConfirmation("cv.docx").Accept));
            session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.CV.SuccessAskOptIn.Accept));
            session.Tap(view, "ChangeCvProfileBtn");

            // The test waits for the opt-in alert itself, then for the opt-in to be saved.
            session.WaitForLine(session.Phone.Run(() => AlertLine(AlertMessages.Profile.CV.SuccessAskOptIn)));
            WaitForProfile(session, user, p => (bool)p["OptIntoCvSearch"], "the opt-in saved");
            Assert.Contains("page: CVProgressPopupView", session.Phone.Shown);
            lock (Session.Store)
                Assert.Equal("cv.docx", (string)user.Profile["CvName"]);
            var model = (ProfileViewModel)view.Parent.BindingContext;
            // The page shows the CV once the view model reports it along with its name.
            session.WaitUntil(() => model.HasCV && model.CVName == "cv.docx", "the CV shown");
        }

        [Fact]
        public void CvOfWrongTypeOrSizeIsRejected()
        {
            using var session = Session.SignedIn(out var user);
            var view = OpenProfile(session);

            // A file of another type is turned away by the picker, before the upload is confirmed.
            foreach (var (name, size, confirmed, alert) in new (string, int, bool, Func<DisplayAlertMessage>)[]
            {
                ("cv.exe", 2048, false, () => AlertMessages.Profile.CV.FailedUnsupportedFiletype),
                ("empty.pdf", 0, true, () => AlertMessages.Profile.CV.FailedCVTooSmall),
                ("large.pdf", Constants.MAX_CV_FILE_SIZE + 1, true, () => AlertMessages.Profile.CV.FailedCVTooLarge)
            })
            {
                // The file is disposed at the end of each pass, so the environment variable is
                // restored before the next file is set up.
                using var cv = new DeviceFile("JOBSEEKER_DOCUMENT_FILE", name, new byte[size]);
                if (confirmed)
                    session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.Profile.CV.AskConfirmation(name).Accept));
                // The Tap helper is used because the button turns itself off briefly after each
                // tap, and the passes tap it in quick succession.
                Rejects(session, () => Tap(session, view, "ChangeCvProfileBtn"), alert);
            }

            // Each pick asks once.
            var confirmation = session.Phone.Run(() => "alert: " + AlertMessages.Profile.CV.AskConfirmation("").Title + " |");
            // Only empty.pdf and large.pdf reach the confirmation, so exactly two prompts are
            // counted; the prefix is built from the title alone, so it matches any file name.
            Assert.Equal(2, session.Phone.Shown.Count(line => line.StartsWith(confirmation)));
            // No upload is recorded for this user and CvName stays null.
            lock (Session.Store)
                Assert.True(Session.Store.Uploads.Count(u => u.UserId == user.UserId) == 0 && user.Profile["CvName"].Type == JTokenType.Null);
        }

        /// <summary>The Profile tab, as the dashboard's tab selection opens it, with the CV prompt answered "complete my profile".</summary>
        static ProfileView OpenProfile(Session session)
        {
            // The tab change is called on the current page's view model, on the UI thread.
            session.Phone.Run(() => ((BaseViewModel)session.Phone.CurrentPage.BindingContext).DashboardChangeTab(TabIndex.Profile));
            var prompt = session.WaitFor<BrarerelAlertPopupView>();
            // The popup's cancel button is what dismisses the CV prompt.
            session.Tap(prompt, "CancelButton");
            var page = session.WaitFor<ProfilePage>();
            // The profile content is the ProfileView named ViewProfile inside the page.
            return Session.Find<ProfileView>(page, "ViewProfile");
        }

        /// <summary>Taps the first entry (an ExperienceViewCell or QualificationViewCell) of a list on the profile.</summary>
        static T OpenCell<T>(Session session, ProfileView view, string list) where T : Page
        {
            session.Phone.Run(() =>
            {
                // Each cell is wrapped in a ContentView, and the tap gestures live on its content,
                // so every TapGestureRecognizer there is fired.
                var row = (View)((ContentView)Session.Find<Layout<View>>(view, list).Children.First()).Content;
                foreach (var tap in row.GestureRecognizers.OfType<TapGestureRecognizer>())
                    tap.SendTapped(row);
            });
            return session.WaitFor<T>();
        }

        /// <summary>Taps the button that shows the text (on the UI thread).</summary>
        static void TapButton(Element element, string text) => ((IButtonController)element.FindChildren<Button>().Single(b => b.Text == text)).SendClicked();

        /// <summary>
        /// Save is the right-hand button of the page's single CustomNavBar, and it goes through Tap
        /// so it waits until the button is enabled.
        /// </summary>
        static void TapSave(Session session, Page page) => Tap(session, page.FindChildren<CustomNavBar>().Single(), "CustomNavRightButton");

        /// <summary>Taps a button once it is enabled: the app's buttons (BrarerelButton) turn themselves off for 500 ms after a tap.</summary>
        static void Tap(Session session, Element page, string name)
        {
            // Without this wait, a tap within 500 ms of the last one would land on a disabled
            // button and be lost.
            session.WaitUntil(() => Session.Find<Button>(page, name).IsEnabled, name + " enabled");
            session.Tap(page, name);
        }

        /// <summary>
        /// The delete control is the page's single BrarerelImageButton of type Delete; it is
        /// clicked on the UI thread with no wait for enabled.
        /// </summary>
        static void TapDelete(Session session, Page page) =>
            session.Phone.Run(() => ((IButtonController)page.FindChildren<BrarerelImageButton>().Single(b => b.ImageButtonType == ImageButtonType.Delete)).SendClicked());

        /// <summary>The user taps a view that has a tap gesture.</summary>
        static void TapGesture(Session session, Element page, string name) => session.Phone.Run(() =>
        {
            // The tap is delivered by firing every TapGestureRecognizer attached to the view.
            var view = Session.Find<View>(page, name);
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        });

        /// <summary>The user picks an item of a picker, then leaves it.</summary>
        static void Pick(Session session, Element page, string name, string item)
        {
            session.Phone.Run(() =>
            {
                var picker = Session.Find<Picker>(page, name);
                // An item not in the list gives index -1, which leaves nothing selected.
                picker.SelectedIndex = picker.Items.IndexOf(item);
            });
            // Leaving the picker raises the focus-lost event that the app handles.
            Leave(session, page, name);
        }

        /// <summary>The keyboard's return key on an entry, as the platform reports it.</summary>
        static void Done(Session session, Element page, string name) =>
            session.Phone.Run(() => ((IEntryController)Session.Find<Entry>(page, name)).SendCompleted());

        /// <summary>Focus goes to the field and then away from it, as the platform reports it.</summary>
        static void Leave(Session session, Element page, string name) => session.Phone.Run(() =>
        {
            var field = Session.Find<VisualElement>(page, name);
            // IsFocused is read-only, so it is set through its property key; going true then false
            // raises Focused and then Unfocused.
            field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            field.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        });

        /// <summary>
        /// Runs the user's steps and waits until the stand-in has saved a change and the app's profile (and the page
        /// loaded from it) is the stand-in's answer.
        /// </summary>
        static void Saves(Session session, User user, Action steps)
        {
            // The stamp is taken before the steps, so any later save moves it.
            var before = LastEdited(user);
            steps();
            // Both conditions are needed: the store's stamp must change, and the app must then
            // have reloaded a profile with that same stamp. For example, a stamp that goes from
            // null to T passes only once the cached LastEdited is also T.
            session.WaitUntil(() => LastEdited(user) != before && App.Client.ApiProfile.Profile?.LastEdited == LastEdited(user), "the profile saved");
        }

        static DateTime? LastEdited(User user)
        {
            // A null LastEdited token casts to a null DateTime?, so a profile that was never saved
            // compares as null.
            lock (Session.Store)
                return (DateTime?)user.Profile["LastEdited"];
        }

        /// <summary>Runs the user's steps and waits for the alert that the app builds from its own messages.</summary>
        static void Rejects(Session session, Action steps, Func<DisplayAlertMessage> alert)
        {
            // Taking the count first keeps an identical alert shown earlier from satisfying the
            // wait.
            var shown = session.Phone.Shown.Count;
            steps();
            // The expected line is built on the UI thread from the same message the app displays.
            session.WaitForLine(session.Phone.Run(() => AlertLine(alert())), shown);
        }

        /// <summary>
        /// Title and message end with " [", which matches the start of the alert's line whatever
        /// its buttons are.
        /// </summary>
        static string AlertLine(DisplayAlertMessage message) => $"alert: {message.Title} | {message.Message} [";

        static void WaitForProfile(Session session, User user, Func<JObject, bool> condition, string what) =>
            session.WaitUntil(() =>
            {
                // The condition reads the user's profile under the store lock.
                lock (Session.Store)
                    return condition(user.Profile);
            }, what);

        /// <summary>A file of this machine that the device's camera/gallery or document picker hands back while it lives.</summary>
        sealed class DeviceFile : IDisposable
        {
            readonly string _setting;
            /// <summary>
            /// Holds the variable's previous value, which may be null; restoring null removes the
            /// variable again.
            /// </summary>
            readonly string _before;
            /// <summary>
            /// Each DeviceFile writes into its own new temporary folder, so files from different
            /// passes never share a path.
            /// </summary>
            readonly string _folder = Directory.CreateTempSubdirectory("jobseeker-file-").FullName;

            public DeviceFile(string setting, string name, byte[] bytes)
            {
                _setting = setting;
                _before = Environment.GetEnvironmentVariable(setting);
                var path = Path.Combine(_folder, name);
                File.WriteAllBytes(path, bytes);
                // The variable named by setting holds the full path of the written file until
                // Dispose.
                Environment.SetEnvironmentVariable(setting, path);
            }

            public void Dispose()
            {
                // The variable is restored before the folder is deleted, so it never points at a
                // file that is gone.
                Environment.SetEnvironmentVariable(_setting, _before);
                // The delete is recursive, removing the written file along with its folder.
                Directory.Delete(_folder, true);
            }
        }
    }
}
