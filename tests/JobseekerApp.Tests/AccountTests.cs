// Start signed in, register, sign in with no saved search, sign in from My Jobs, forgotten password, sign out, and
// the sign-in and register rejections.
using System;
using System.Linq;
using JobseekerApp.Data;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Criteria;
using JobseekerApp.Views.Popups;
using JobseekerApp.Views.Settings;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JobseekerApp.Tests
{
    public class AccountTests
    {
        [Fact]
        public void SignedInInstallStartsOnTheFeed()
        {
            // The first session signs in with a saved search. The tutorial is dismissed before
            // Restart, so the restarted install starts past it.
            var first = Session.SignedIn(out _, "Data Analyst");
            first.DismissTutorial();
            using var session = first.Restart();
            // 1004 is the job id the signed-in user's search yields, the same one checked for the
            // saved search in the My Jobs test.
            session.WaitForFeed(1004);
            Assert.Contains("page: MainView", session.Phone.Shown);
            // A restart that passes through HomeView or SignInView before MainView still fails
            // here, since Shown keeps every page the phone displayed.
            Assert.DoesNotContain(session.Phone.Shown, line => line == "page: HomeView" || line == "page: SignInView");
            Assert.True(session.Phone.Run(() => App.Client.IsSignedIn));
        }

        [Fact]
        public void RegisterWalksTheSearchStepsToTheFeed()
        {
            // The first 8 hex digits of a new Guid make the address unique, so it never meets an
            // account already in the store with EmailAlreadyExists.
            var email = "new" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            using var session = Session.NewInstall();
            var register = OpenSignIn(session, "RegisterBtn");
            // The Register button opens the same SignInView as Sign In, with its register form
            // showing.
            Assert.True(((SignInViewModel)register.BindingContext).RegisterViewVisible);
            session.Type(register, "EmailEntry", email);
            session.Type(register, "PasswordEntry", "secret1");
            session.Type(register, "FirstNameEntry", "Pat");
            session.Type(register, "LastNameEntry", "Seeker");
            session.Tap(register, "SignInRegBtn");

            session.SearchSteps();
            session.WaitForFeed(1001);
            session.DismissTutorial();
            Assert.True(session.Phone.Run(() => App.Client.IsSignedIn));
            lock (Session.Store)
            {
                var user = Session.Store.FindUser(email);
                Assert.Equal(("secret1", "Pat", "Seeker"), (user.Password, (string)user.Profile["Forename"], (string)user.Profile["Surname"]));
                // SearchSteps picks Software Developer as the job title, and registering saves
                // that choice as the new user's criteria.
                Assert.Equal(new[] { "Software Developer" }, user.Criteria["JobTitles"].Values<string>());
            }
            // Events is read under its own lock. The last af_complete_registration event must
            // carry the new email as its username.
            lock (Com.Appsflyer.AppsFlyerLib.Instance.Events)
                Assert.Equal(email, Com.Appsflyer.AppsFlyerLib.Instance.Events.Last(e => e.Key == "af_complete_registration").Value["username"]?.ToString());
        }

        /// <summary>A user with no saved search (CriteriaEmpty) is sent through the search steps, then starts signed in.</summary>
        [Fact]
        public void SignInWithNoSavedSearchWalksTheSearchSteps()
        {
            var user = NewUser("nocriteria");
            using var session = Session.NewInstall();
            var signIn = OpenSignIn(session, "SignInBtn");
            session.Type(signIn, "EmailEntry", user.Email);
            session.Type(signIn, "PasswordEntry", "secret1");
            session.Tap(signIn, "SignInRegBtn");

            session.SearchSteps();
            session.WaitUntil(() => { lock (Session.Store) return user.Criteria["Locations"].Values<string>().SequenceEqual(new[] { "Leeds:10" }); }, "the stand-in holding the criteria");
            session.WaitUntil(() => App.MainView?.DetailView.CurrentPage is JobStackView, "the feed's stack");
            Assert.True(session.Phone.Run(() => App.Client.IsSignedIn));
        }

        [Fact]
        public void SignInFromMyJobsReturnsToTheDashboardSignedIn()
        {
            // This user's saved search (Data Analyst, London:30) gives job 1004. The signed-out
            // search from the home page gives 1001, so the feed's switch shows which search is in
            // force.
            var user = NewUser("myjobs", JObject.FromObject(new { JobTitles = new[] { "Data Analyst" }, Locations = new[] { "London:30" } }));
            using var session = Session.NewInstall();
            session.Tap(session.WaitFor<HomeView>(), "SearchJobsBtn");
            session.SearchSteps();
            session.WaitForFeed(1001);
            session.DismissTutorial();
            session.TapTab(1);
            var myJobs = session.WaitFor<MyJobsView>();
            TapText(session, myJobs, "signIn");

            var signIn = session.WaitFor<SignInView>();
            session.Type(signIn, "EmailEntry", user.Email);
            session.Type(signIn, "PasswordEntry", "secret1");
            session.Tap(signIn, "SignInRegBtn");
            // Assert.Same requires sign-in to return to the very MyJobsView it came from, not a
            // rebuilt one.
            Assert.Same(myJobs, session.WaitFor<MyJobsView>());
            Assert.True(session.Phone.Run(() => App.Client.IsSignedIn && !((MyJobsViewModel)myJobs.BindingContext).IsSignedOut));
            session.WaitUntil(() => App.Client.ApiJobs.Jobs.Select(j => j.JobId).SequenceEqual(new[] { 1004 }), "the jobs of the user's saved search");
        }

        [Fact]
        public void ForgottenPasswordSendsTheMailForTheEmailEntered()
        {
            var user = NewUser("forgot");
            using var session = Session.NewInstall();
            var signIn = OpenSignIn(session, "SignInBtn");
            TapText(session, signIn, "forgottenYourPassword");
            // With the email entry empty, the link shows the no-email alert and sends nothing.
            session.WaitForLine(Alert(session, () => AlertMessages.Auth.ForgottenPasswordNoEmail));

            // Lines already shown are counted, so the wait below looks only at newer lines and
            // cannot match the first alert.
            var shown = session.Phone.Shown.Count;
            session.Type(signIn, "EmailEntry", user.Email);
            TapText(session, signIn, "forgottenYourPassword");
            session.WaitForLine(Alert(session, () => AlertMessages.Auth.ForgottenPasswordWithEmailConfirmation(user.Email)), shown);
            lock (Session.Store)
                Assert.Contains(user.Email, Session.Store.PasswordResets);
            Assert.IsType<SignInView>(session.Phone.CurrentPage);
        }

        [Fact]
        public void SignOutReturnsHomeAndStaysSignedOut()
        {
            // This is not a using declaration. On failure the catch disposes the session, and on
            // success it is handed to Restart.
            var session = Session.SignedIn(out var user, "Data Analyst");
            var deviceId = session.Phone.Run(() => DependencyService.Get<IETPushService>().ETDeviceId);
            try
            {
                lock (Session.Store)
                    Assert.Contains(Session.Store.DeviceTokens, d => d.Token == deviceId && d.UserId == user.UserId);
                session.DismissTutorial();
                session.TapTab(3);
                var settings = session.WaitFor<SettingsView>();
                // The queued answer is the Accept text of the logout confirmation, so the alert is
                // answered yes and sign-out goes ahead.
                session.Phone.AlertAnswers.Enqueue(session.Phone.Run(() => AlertMessages.SettingsView.Logout.Accept));
                session.Tap(settings, "SignOutLnk");

                session.WaitFor<HomeView>();
                // Sign-out must also remove the user's device token, so that sign-out is not
                // complete on the HomeView alone.
                session.WaitUntil(() => { lock (Session.Store) return !Session.Store.DeviceTokens.Any(d => d.Token == deviceId && d.UserId == user.UserId); }, "the user's device token removed");
            }
            catch
            {
                session.Dispose();
                throw;
            }
            using var next = session.Restart();
            next.WaitFor<HomeView>();
            // After the restart the app must stay signed out and never show MainView.
            Assert.DoesNotContain("page: MainView", next.Phone.Shown);
        }

        /// <summary>Coming back to the app logs a signed-in user as active, once a day.</summary>
        [Fact]
        public void ComingBackLogsTheUserActiveOnceADay()
        {
            using var session = Session.SignedIn(out var user);
            int Logged() { lock (Session.Store) return Session.Store.ActiveUsers.Count(a => a.UserId == user.UserId); }
            session.Phone.LeaveAndComeBack();
            // The first return logs one active entry and sets LastUserActiveTime.
            session.WaitUntil(() => Logged() == 1 && NewSettings.Instance.LastUserActiveTime != null, "the user logged as active");
            session.Phone.LeaveAndComeBack();
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(1, Logged());
        }

        [Fact]
        public void SignInAndRegisterRejections()
        {
            var user = NewUser("taken");
            using var session = Session.NewInstall();
            var signIn = OpenSignIn(session, "SignInBtn");

            // Each rejection waits for the button to take taps again, since the previous attempt
            // disables it. It then expects a new alert and afterwards the bare sign-in page, with
            // no popup over it.
            void Rejected(string email, string password, Func<DisplayAlertMessage> message)
            {
                var shown = session.Phone.Shown.Count;
                session.WaitUntil(() => Session.Find<Button>(signIn, "SignInRegBtn").IsEnabled, "the button enabled again");
                session.Type(signIn, "EmailEntry", email);
                session.Type(signIn, "PasswordEntry", password);
                session.Tap(signIn, "SignInRegBtn");
                session.WaitForLine(Alert(session, message), shown);
                session.WaitUntil(() => session.Phone.CurrentPage == signIn, "the sign-in page, with nothing over it");
            }

            Rejected("", "secret1", () => AlertMessages.Auth.NoEmail);
            Rejected("pat@example", "secret1", () => AlertMessages.Auth.InvalidEmail);
            // 53 characters plus the 12 of @example.com make a 65-character address.
            Rejected(new string('p', 53) + "@example.com", "secret1", () => AlertMessages.Auth.EmailTooLong);
            Rejected(user.Email, "", () => AlertMessages.Auth.NoPassword);
            // The password is 5 characters here and 33 on the next line, so both bounds are
            // checked.
            Rejected(user.Email, "12345", () => AlertMessages.Auth.PasswordTooShort);
            Rejected(user.Email, new string('s', 33), () => AlertMessages.Auth.PasswordTooLong);
            lock (Session.Store)
                Assert.Equal(0, user.FailedSignIns);
            Rejected(user.Email, "wrong12", () => AlertMessages.Auth.IncorrectPassword);
            lock (Session.Store)
                Assert.Equal(1, user.FailedSignIns);

            session.Tap(signIn, "RegisterTabButton");
            session.Type(signIn, "FirstNameEntry", "Pat");
            session.Type(signIn, "LastNameEntry", "Seeker");
            // The register tab keeps the email and password entries. The existing user's address
            // is refused as taken.
            Rejected(user.Email, "secret1", () => AlertMessages.Auth.EmailAlreadyExists);
            session.Type(signIn, "FirstNameEntry", "");
            // Prefixing new gives an unused address, so only the empty first name can be the
            // cause.
            Rejected("new" + user.Email, "secret1", () => AlertMessages.Auth.NoFirstName);
            session.Type(signIn, "FirstNameEntry", "Pat");
            session.Type(signIn, "LastNameEntry", new string('s', 51));
            Rejected("new" + user.Email, "secret1", () => AlertMessages.Auth.LastNameTooLong);
            lock (Session.Store)
                Assert.DoesNotContain(Session.Store.Users, u => u.Email == "new" + user.Email);
        }

        /// <summary>A user of the API stand-in, password secret1; with no criteria, sign-in reports CriteriaEmpty.</summary>
        static JobboardApi.User NewUser(string name, JObject criteria = null)
        {
            lock (Session.Store)
                return Session.Store.AddUser(name + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com", "secret1", "Pat", "Seeker", criteria);
        }

        /// <summary>The start of the line the device prints for the alert.</summary>
        static string Alert(Session session, Func<DisplayAlertMessage> message) =>
            session.Phone.Run(() => { var m = message(); return "alert: " + m.Title + " | " + m.Message + " ["; });

        internal static SignInView OpenSignIn(Session session, string button)
        {
            session.Tap(session.WaitFor<HomeView>(), button);
            return session.WaitFor<SignInView>();
        }

        /// <summary>Taps the page's shown button whose text is the resource's, once it takes a tap again.</summary>
        static void TapText(Session session, Page page, string key)
        {
            // Single throws when no visible button, or more than one, shows the resource's text.
            // The text is looked up inside Phone.Run too.
            var button = session.Phone.Run(() => page.Descendants().OfType<Button>().Single(b => b.IsVisible && b.Text == Localize.GetString(key)));
            session.WaitUntil(() => button.IsEnabled, "'" + button.Text + "' enabled");
            // SendClicked raises the button's Clicked as a tap would, without going through any
            // gesture.
            session.Phone.Run(() => ((IButtonController)button).SendClicked());
        }
    }
}
