// The settings tab and what hangs off it: CV search, job alerts, contact preferences, app feedback, deep links into the
// app, and going offline and back.
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android.Views;
using BottomNavigationBar;
using JobboardApi;
using JobseekerApp.Views;
using JobseekerApp.Views.Popups;
using JobseekerApp.Views.Settings;
using JobseekerDevice;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace JobseekerApp.Tests
{
    /// <summary>
    /// Tests share Session.Store with the server side and take its lock for every read or write;
    /// the helpers open the settings tab, restart from a link, fail the next request to a path and
    /// read profile fields.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>The dashboard's fourth tab, by a tap on the bottom bar.</summary>
        static SettingsView OpenSettings(Session session)
        {
            // Finds the bottom bar among the Android child views of the detail page's renderer and
            // clicks one of its item views.
            session.Phone.Run(() =>
            {
                var bar = (ViewGroup)Platform.GetRenderer(App.MainView.DetailView).ViewGroup;
                var bottomBar = Enumerable.Range(0, bar.ChildCount).Select(bar.GetChildAt).OfType<BottomBar>().Single();
                // Index 3 is the fourth item, the settings tab.
                bottomBar.ItemContainer.GetChildAt(3).PerformClick();
            });
            return session.WaitFor<SettingsView>();
        }

        /// <summary>
        /// The session's install closed, then started again from a link (the intent that starts MainActivity).
        /// </summary>
        static Phone StartFromLink(Session session, string link) => session.Restart(link).Phone;

        /// <summary>
        /// Builds the message inside Phone.Run and returns only its text, for matching against
        /// printed lines.
        /// </summary>
        static string Message(Phone phone, Func<Model.DisplayAlertMessage> message) => phone.Run(() => message().Message);

        /// <summary>
        /// Polls every 50 ms until some printed line contains the text; past Session.Timeout it
        /// throws with every printed line, to show what appeared instead.
        /// </summary>
        static void WaitForLine(Phone phone, string text)
        {
            var deadline = DateTime.UtcNow + Session.Timeout;
            while (!phone.Shown.Any(line => line.Contains(text)))
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException("'" + text + "' was not shown; the device printed:" + Environment.NewLine + string.Join(Environment.NewLine, phone.Shown));
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Arms the store to answer the next request to the path with the status; both fields are
        /// set under one lock so a request sees them together.
        /// </summary>
        static void FailNext(string path, int status)
        {
            lock (Session.Store)
            {
                Session.Store.FailNextPath = path;
                Session.Store.FailNextStatus = status;
            }
        }

        static JToken ProfileValue(User user, string name)
        {
            lock (Session.Store)
                return user.Profile[name];
        }

        [Fact]
        public void CvSearchableToggleIsSaved()
        {
            using var session = Session.SignedIn(out var user);
            var settings = OpenSettings(session);
            // A new sign-in starts opted out of CV search.
            Assert.False(session.Phone.Run(() => settings.ViewModel.IsCVSearchable));

            // The command is executed directly rather than through a tap on its control.
            session.Phone.Run(() => settings.ViewModel.ToggleIsCVSearchable.Execute(null));

            // The server-side profile must hold the opt-in before the view model is checked.
            session.WaitUntil(() => (bool)ProfileValue(user, "OptIntoCvSearch"), "OptIntoCvSearch saved");
            Assert.True(session.Phone.Run(() => settings.ViewModel.IsCVSearchable));
        }

        [Fact]
        public void JobAlertFrequencyIsSentAndKept()
        {
            using var session = Session.SignedIn(out var user);
            var settings = OpenSettings(session);
            session.Phone.Run(() => settings.ViewModel.GoToNotifications.Execute(null));
            var notifications = session.WaitFor<NotificationsView>();
            // Off is selected before any frequency is chosen.
            Assert.True(session.Phone.Run(() => notifications.ViewModel.Off));

            // Parameter 2 is stored on the server as AlertFrequency 2 and kept in the client's
            // profile as Daily, as the checks below show.
            session.Phone.Run(() => notifications.ViewModel.ToggleJobAlertSettings.Execute(2));

            session.WaitUntil(() => (int)ProfileValue(user, "AlertFrequency") == 2, "AlertFrequency saved");
            session.WaitUntil(() => App.Client.ApiProfile.Profile.AlertFrequency == Model.Enums.Profile.ApiJobAlertFrequency.Daily, "the profile keeps Daily");
            Assert.True(session.Phone.Run(() => notifications.ViewModel.Daily && !notifications.ViewModel.Off));
        }

        [Fact]
        public void ContactPreferencesAreEachSaved()
        {
            using var session = Session.SignedIn(out var user);
            var settings = OpenSettings(session);
            session.Phone.Run(() => settings.ViewModel.GoToContacts.Execute(null));
            var contacts = session.WaitFor<ContactsView>();
            var vm = contacts.ViewModel;

            // Each toggle is paired with the profile field it must set, and each field is waited
            // for before the next toggle, so one missed save cannot hide behind a later one.
            foreach (var (toggle, field) in new[] { (vm.ToggleEmailMeJobs, "OptIntoJobAlerts"), (vm.ToggleEmailMeAboutJobs, "OptIntoBrarerelContact"),
                (vm.ToggleEmailMeOther, "OptIntoBrarerelMarketing"), (vm.ToggleEmailMeThirdParty, "OptIntoThirdPartyMarketing") })
            {
                session.Phone.Run(() => toggle.Execute(null));
                session.WaitUntil(() => (bool)ProfileValue(user, field), field + " saved");
            }
            // All four switches read as on in the view model afterwards.
            Assert.True(session.Phone.Run(() => vm.EmailMeJobs && vm.EmailMeAboutJobs && vm.EmailMeOther && vm.EmailMeThirdParty));
        }

        [Fact]
        public void FeedbackIsSent()
        {
            using var session = Session.SignedIn(out _);
            var settings = OpenSettings(session);
            session.Phone.Run(() => settings.ViewModel.SendFeedback.Execute(null));
            var popup = session.WaitFor<FeedbackPopupView>();

            // The padded text checks trimming: the store must hold the words without the spaces.
            session.Type(popup, "TextField", "  Works well  ");
            // Accepted takes the text as its parameter, here the view model's own InputText.
            session.Phone.Run(() => popup.ViewModel.Accepted.Execute(popup.ViewModel.InputText));

            // A toast follows a sent feedback.
            session.WaitFor<ToastPopupView>();
            lock (Session.Store)
                Assert.Contains(Session.Store.AppFeedback, f => (string)f["UserFeedback"] == "Works well");
        }

        [Fact]
        public void EmptyFeedbackIsNotSent()
        {
            using var session = Session.SignedIn(out _);
            var settings = OpenSettings(session);
            // Counts feedback already in the shared store, so the final check sees only what this
            // test adds.
            int sent;
            lock (Session.Store)
                sent = Session.Store.AppFeedback.Count;
            session.Phone.Run(() => settings.ViewModel.SendFeedback.Execute(null));
            var popup = session.WaitFor<FeedbackPopupView>();

            session.Type(popup, "TextField", "");
            session.Phone.Run(() => popup.ViewModel.Accepted.Execute(popup.ViewModel.InputText));
            // A no-op passed through Phone.Run before the current page is read, so the check comes
            // after whatever Accepted set off.
            session.Phone.Run(() => { });

            // Empty text leaves the feedback popup up instead of sending it.
            Assert.IsType<FeedbackPopupView>(session.Phone.CurrentPage);
            session.Phone.Run(() => popup.ViewModel.ClosePopup.Execute(null));
            session.WaitFor<SettingsView>();
            lock (Session.Store)
                Assert.Equal(sent, Session.Store.AppFeedback.Count);
        }

        [Fact]
        public void ThumbsDownAsksForFeedback()
        {
            using var session = Session.SignedIn(out _, "Analyst");
            // The tutorial is dismissed by its own button before the job stack can be used.
            session.Tap(session.WaitFor<TutorialView>(), "DismissTutorialBtn");
            var stack = session.WaitFor<JobStackView>();
            // An app opened ten times asks how it was at the next swipe.
            session.Phone.Run(() => App.Client.NewSettings.AppOpenCount = 10);
            var discard = Session.Find<Image>(stack, "DiscardImage");
            // Tapping the discard image is the swipe that brings up the how-was-it popup.
            session.Phone.Run(() => ((TapGestureRecognizer)discard.GestureRecognizers.Single()).SendTapped(discard));

            var howWasIt = session.WaitFor<HowWasItPopupView>();
            session.Phone.Run(() => howWasIt.ViewModel.ThumbsDownCommand.Execute(null));

            var popup = session.WaitFor<FeedbackPopupView>();
            // Thumbs down opens the feedback popup titled for the Issue kind.
            Assert.Equal(session.Phone.Run(() => Data.AlertMessages.Feedback.FeedbackMessage(Model.Enums.Utils.UserFeedbackType.Issue).Title), popup.ViewModel.MessageTitle);
        }

        [Fact]
        public void ServerErrorAndDeprecatedAnswersShowTheirPopups()
        {
            using var session = Session.SignedIn(out var user);
            var settings = OpenSettings(session);
            session.Phone.Run(() => settings.ViewModel.GoToNotifications.Execute(null));
            var notifications = session.WaitFor<NotificationsView>();
            // Counts logged errors whose message mentions 500; a null message counts as no match.
            int Logged500s()
            {
                lock (Session.Store)
                    return Session.Store.Errors.Count(e => ((string)e["Message"])?.Contains("500") == true);
            }
            var before = Logged500s();

            // The next notification request fails with 500, which brings the feedback popup titled
            // for a server error.
            FailNext("/api/jobseeker/v3/notification", 500);
            session.Phone.Run(() => notifications.ViewModel.ToggleJobAlertSettings.Execute(2));
            var popup = session.WaitFor<FeedbackPopupView>();
            Assert.Equal(session.Phone.Run(() => Data.AlertMessages.Feedback.FeedbackMessage(Model.Enums.Utils.UserFeedbackType.ServerError).Title), popup.ViewModel.MessageTitle);
            session.Phone.Run(() => popup.ViewModel.ClosePopup.Execute(null));
            session.WaitFor<NotificationsView>();
            // The failed save left the stored frequency at 0.
            Assert.Equal(0, (int)ProfileValue(user, "AlertFrequency"));

            // A second one within the minute is only logged.
            session.WaitUntil(() => Logged500s() == before + 1, "the first 500 logged");
            FailNext("/api/jobseeker/v3/notification", 500);
            session.Phone.Run(() => notifications.ViewModel.ToggleJobAlertSettings.Execute(3));
            session.WaitUntil(() => Logged500s() == before + 2, "the second 500 logged");

            // A 700 answer brings the deprecation popup rather than the feedback one.
            FailNext("/api/jobseeker/v3/notification", 700);
            session.Phone.Run(() => notifications.ViewModel.ToggleJobAlertSettings.Execute(2));
            session.WaitFor<DeprecationPopupView>();
            // Over the whole run only the first failure showed the feedback popup, and no line
            // reports a crash.
            Assert.Single(session.Phone.Shown, line => line == "page: FeedbackPopupView");
            Assert.DoesNotContain(session.Phone.Shown, line => line.StartsWith("crash:"));
        }

        /// <summary>Back with a popup up: the update-required popup keeps it, an ordinary popup closes alone.</summary>
        [Fact]
        public void BackGoesToThePopupFirst()
        {
            using (var session = Session.NewInstall())
            {
                var signIn = AccountTests.OpenSignIn(session, "SignInBtn");
                session.Type(signIn, "EmailEntry", "pat@example.com");
                session.Type(signIn, "PasswordEntry", "secret1");
                // Sign-in is answered with 700, so the update-required popup comes up over the
                // sign-in page.
                FailNext("/api/jobseeker/v3/token", 700);
                session.Tap(signIn, "SignInRegBtn");
                var deprecation = session.WaitFor<DeprecationPopupView>();
                session.Phone.Back();
                // Back leaves the popup on top, and the sign-in page is still last on the
                // navigation stack beneath it.
                Assert.Same(deprecation, session.Phone.CurrentPage);
                Assert.Same(signIn, session.Phone.Run(() => App.Current.MainPage.Navigation.NavigationStack.Last()));
            }

            using var signedIn = Session.SignedIn(out _, "");
            FeedTests.OpenEmailPopup(signedIn);
            // The job details page under the email popup, kept to compare with the page shown
            // after Back.
            var details = signedIn.Phone.Run(() => App.MainView.DetailView.Navigation.NavigationStack.Last());
            signedIn.Phone.Back();
            Assert.Same(details, signedIn.WaitFor<JobDetailsView>());
            // Back closed only the email popup: the popup stack is empty and the same details page
            // is current.
            Assert.Empty(Rg.Plugins.Popup.Services.PopupNavigation.PopupStack);
        }

        [Fact]
        public void JobLinkOpensTheJob()
        {
            var session = Session.SignedIn(out _);
            JobboardApi.Job job;
            // The job comes from the store's own jobs, so the link carries an id the server knows.
            lock (Session.Store)
                job = Session.Store.Jobs.First(j => j.JobTitle == "Data Analyst");
            var phone = StartFromLink(session, "reedapp://job?id=" + job.JobId);
            try
            {
                // Waits on the restarted phone itself, with the session's timeout.
                var details = phone.WaitForPage<JobDetailsView>(Session.Timeout);
                Assert.Equal((job.JobTitle, job.CompanyName), phone.Run(() => (details.ViewModel.JobTitle, details.ViewModel.CompanyName)));
            }
            finally
            {
                // Stops the restarted phone even when an assertion fails.
                phone.Stop();
            }
        }

        [Fact]
        public void LinksThatCannotBeFollowedSaySo()
        {
            var session = Session.SignedIn(out _);
            // An id no stored job is expected to carry, so opening it ends in the
            // job-not-available message.
            var phone = StartFromLink(session, "reedapp://job?id=999999");
            try
            {
                var notAvailable = Message(phone, () => Data.AlertMessages.JobDetails.JobNotAvailable);
                WaitForLine(phone, notAvailable);
                // The refused link leaves the user on the job stack.
                Assert.IsType<JobStackView>(phone.CurrentPage);
            }
            finally
            {
                phone.Stop();
            }

            // A guest install for the second link, which needs an account.
            session = Session.NewInstall();
            session.WaitFor<HomeView>();
            phone = StartFromLink(session, "reedapp://shortlist");
            try
            {
                var signInFirst = Message(phone, () => Data.AlertMessages.Auth.PleaseSignInFirst);
                WaitForLine(phone, signInFirst);
                // Without a sign-in the shortlist link is refused and the home view stays current.
                Assert.IsType<HomeView>(phone.CurrentPage);
            }
            finally
            {
                phone.Stop();
            }
        }

        [Fact]
        public void OfflineAndBack()
        {
            using var session = Session.SignedIn(out _);
            var settings = OpenSettings(session);
            var banner = Session.Find<Controls.OfflineBanner>(settings, "offlineBanner");
            // Keeps the probe setting so the finally block can restore it for later tests.
            var probe = Environment.GetEnvironmentVariable("JOBSEEKER_PROBE");
            // Binds a loopback listener on a free port and stops it at once, leaving a port
            // nothing listens on for the probe to fail against.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var closedPort = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            try
            {
                // Pointing the probe at the closed port makes the app show the offline banner.
                Environment.SetEnvironmentVariable("JOBSEEKER_PROBE", "127.0.0.1:" + closedPort);
                session.WaitUntil(() => banner.IsVisible, "the offline banner");
                // While offline the main view's swipe gesture is off.
                Assert.False(session.Phone.Run(() => App.MainView.IsGestureEnabled));

                // Rating the app offline shows the you-are-offline alert.
                session.Phone.Run(() => settings.ViewModel.RateApp.Execute(null));
                var alert = session.WaitFor<BrarerelAlertPopupView>();
                Assert.Equal(Message(session.Phone, () => Data.AlertMessages.Generic.YouAreOffline), alert.ViewModel.MessageDescription);
                session.Tap(alert, "AcceptButton");
                session.WaitFor<SettingsView>();

                // The feedback button in the dashboard nav bar is a stack layout with a single tap
                // recognizer.
                var feedback = Session.Find<StackLayout>(Session.Find<DashboardNavBar>(settings, "dashboardNavBar"), "FeedbackButton");
                session.Phone.Run(() => ((TapGestureRecognizer)feedback.GestureRecognizers.Single()).SendTapped(feedback));
                alert = session.WaitFor<BrarerelAlertPopupView>();
                Assert.Equal(Message(session.Phone, () => Data.AlertMessages.Generic.LostConnectionOnFeedback), alert.ViewModel.MessageDescription);
                session.Tap(alert, "AcceptButton");
                session.WaitFor<SettingsView>();
                // Neither action recorded anything in the phone's Opened list while offline.
                Assert.Empty(session.Phone.Opened);
            }
            finally
            {
                // Restores the saved value, even null, which removes the variable, so the probe
                // can reach the network again.
                Environment.SetEnvironmentVariable("JOBSEEKER_PROBE", probe);
            }
            // After the restore, the gesture and the banner come back on their own, polled until
            // they do.
            session.WaitUntil(() => App.MainView.IsGestureEnabled, "the drawer's gesture back on");
            session.WaitUntil(() => !banner.IsVisible, "the banner gone");
        }
    }
}
