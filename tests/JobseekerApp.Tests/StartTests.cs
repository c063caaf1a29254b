/*
 * Two start-up checks on the device's printed page lines: a new install shows InitializeView
 * before HomeView, and a sign-in reaches JobStackView.
 */
using System.Linq;
using JobseekerApp.Views;
using Xunit;

namespace JobseekerApp.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewInstallShowsInitializeThenHome()
        {
            using var session = Session.NewInstall();
            session.WaitFor<HomeView>();
            var shown = session.Phone.Shown.ToList();
            // InRange fails if the InitializeView line is absent (index -1) or comes after
            // HomeView.
            Assert.InRange(shown.IndexOf("page: InitializeView"), 0, shown.IndexOf("page: HomeView"));
        }

        [Fact]
        public void SignInShowsTheFeed()
        {
            using var session = Session.SignedIn(out var user);
            Assert.Contains(session.Phone.Shown, line => line == "page: JobStackView");
        }
    }
}
