// Guest search through the criteria steps to a feed, the criteria drawer refining a signed-in feed, and the steps'
// rejections.
using System.Linq;
using JobboardApi;
using JobseekerApp.Data;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Criteria;
using JobseekerApp.Views.Popups;
using JobseekerApp.Utils;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace JobseekerApp.Tests
{
    /// <summary>
    /// Each test drives the app through session.Phone, mostly inside Phone.Run calls, and checks
    /// both the screens and the user's criteria held in Session.Store, which is read under its
    /// lock.
    /// </summary>
    public class SearchTests
    {
        [Fact]
        public void GuestSearchShowsAFeedThatMatchesTheCriteria()
        {
            var session = Session.NewInstall();
            // Starts as a guest: the home view's search button leads into the criteria steps that
            // SearchSteps walks through.
            session.Tap(session.WaitFor<HomeView>(), "SearchJobsBtn");
            session.SearchSteps();
            session.WaitForFeed(1001);
            session.DismissTutorial();
            // The whole path ran without an account, and the client is still not signed in at the
            // end.
            Assert.False(App.Client.IsSignedIn);

            // Saved on the device: the next start goes straight to the feed of the same criteria.
            using var next = session.Restart();
            next.WaitForFeed(1001);
            // Read inside the restarted session, so the criteria are the ones the new start loaded
            // rather than what the first session held.
            var saved = next.Phone.Run(() => App.Client.ApiCriteria.Criteria);
            // One tuple compares all four criteria at once, and each Single also fails if a second
            // title, sector or location crept in.
            Assert.Equal(("Software Developer", 52, 30000m, "Leeds:10"), (saved.JobTitles.Single(), saved.PreferredSectorIds.Single(), saved.MinimumSalary.Value, saved.Locations.Single()));
        }

        [Fact]
        public void DrawerChangeIsSavedAndRefinesTheFeed()
        {
            // Signed in with the one saved job title Data Analyst, which SavedTitles must still
            // list first once Solicitor is added.
            using var session = Session.SignedIn(out var user, "Data Analyst");
            session.DismissTutorial();
            session.WaitForFeed(1004);

            // The drawer page stays the same object for the whole test, so later TapButton calls
            // reach into it again after each step closes.
            var drawer = OpenDrawer(session);
            // Index 0 is the first button whose text is the localized addNew; here it opens the
            // job titles step.
            TapButton(session, drawer, "addNew", 0);
            var titles = session.WaitFor<JobTitlesView>();
            // Typing a prefix fills the suggestions, and the Solicitor row is then tapped to add
            // it to the selection.
            session.Type(titles, "ActiveTextEntry", "Solic");
            session.TapRow(titles, "SuggestionsListView", "Solicitor");
            session.Next(titles);
            // Polls the user's saved criteria under the store lock until both titles are there in
            // this order, the old one first.
            session.WaitUntil(() => SavedTitles(user).SequenceEqual(new[] { "Data Analyst", "Solicitor" }), "the stand-in holding the new job titles");

            session.WaitFor<LookingForView>();
            // Back from a step left as it was asks nothing.
            TapButton(session, drawer, "addNew", 2);
            var sectors = session.WaitFor<SectorsView>();
            // Lines printed so far are counted, so the check below looks only at what the back
            // press printed.
            var shown = session.Phone.Shown.Count;
            // Goes through Press so that an earlier tap's half-second lock on the back button has
            // passed before the click.
            Press(session, Session.Find<Button>(session.Phone.Run(() => sectors.Descendants().OfType<CustomNavBar>().First()), "BackBtn"));
            session.WaitFor<LookingForView>();
            Assert.DoesNotContain(session.Phone.Shown.Skip(shown), line => line.Contains(AlertMessages.Profile.SaveChanges.Message));

            // With Solicitor added, the refreshed feed is waited for with 1030 alongside the 1004
            // it showed at the start.
            TapButton(session, drawer, "refineSearch", 0);
            session.WaitForFeed(1004, 1030);
        }

        [Fact]
        public void StepsRejectWhatTheyCannotSearchFor()
        {
            using var session = Session.SignedIn(out var user, "Data Analyst");
            session.DismissTutorial();
            var drawer = OpenDrawer(session);

            // The last job title removed: save is disabled, and saving on the way back is refused.
            TapButton(session, drawer, "addNew", 0);
            var titles = session.WaitFor<JobTitlesView>();
            // Reaches into the cell of the first selected row and clicks its only button
            // controller, removing the one title the user had.
            session.Phone.Run(() => ((ViewCell)((ITemplatedItemsView<Cell>)Session.Find<ListView>(titles, "SelectedListView")).TemplatedItems[0]).View.Descendants().OfType<IButtonController>().Single().SendClicked());
            // With no title left, the right-hand nav button is disabled.
            Assert.False(session.Phone.Run(() => NavBar(titles).IsEnabled));
            // Each queued answer is taken by the next alert, so yes here makes the back press try
            // to save.
            session.Phone.AlertAnswers.Enqueue(Localize.GetString("yes"));
            var shown = session.Phone.Shown.Count;
            Press(session, Session.Find<Button>(session.Phone.Run(() => titles.Descendants().OfType<CustomNavBar>().First()), "BackBtn"));
            // The no-jobs-selected message is looked for only among lines printed after the count
            // taken above.
            session.WaitForLine(AlertMessages.Criteria.NoJobsSelected.Message, shown);
            // Answering no this time leaves the step without saving, back to the drawer.
            session.Phone.AlertAnswers.Enqueue(Localize.GetString("no"));
            Press(session, Session.Find<Button>(session.Phone.Run(() => titles.Descendants().OfType<CustomNavBar>().First()), "BackBtn"));
            session.WaitFor<LookingForView>();

            // Salaries below the floor of their kind are refused; the floor itself is saved.
            session.Phone.Run(() => ((IListViewController)drawer.Descendants().OfType<ListView>().Single(l => l.ItemsSource is System.Collections.ObjectModel.ObservableCollection<object>)).NotifyRowTapped(0, 0, null));
            var salary = session.WaitFor<SalaryView>();
            // 999 is below the annual floor, so Next shows the annual-minimum alert instead of
            // saving.
            session.Type(salary, "SalaryEntry", "999");
            shown = session.Phone.Shown.Count;
            session.Next(salary);
            session.WaitForLine(AlertMessages.Criteria.BelowMinimumAnnualSalary.Message, shown);
            // Tapping the switch label moves the step to hourly pay, so the next entries are
            // checked against the hourly floor.
            session.Phone.Run(() => ((TapGestureRecognizer)Session.Find<View>(salary, "SalarySwitchLabel").GestureRecognizers[0]).SendTapped(Session.Find<View>(salary, "SalarySwitchLabel")));
            // 2.49 is one penny under the hourly floor, which 2.50 then meets and is saved.
            session.Type(salary, "SalaryEntry", "2.49");
            shown = session.Phone.Shown.Count;
            session.Next(salary);
            session.WaitForLine(AlertMessages.Criteria.BelowMinimumHourlySalary.Message, shown);
            session.Type(salary, "SalaryEntry", "2.50");
            session.Next(salary);
            // SalaryType 1 is the hourly kind as saved after the switch, and 2.50 comes back as
            // 2.5m.
            session.WaitUntil(() => { lock (Session.Store) return (decimal?)user.Criteria["MinimumSalary"] == 2.5m && (int)user.Criteria["SalaryType"] == 1; }, "the hourly floor saved");
            // The refused title removal earlier left the saved titles as they were.
            Assert.Equal(new[] { "Data Analyst" }, SavedTitles(user));

            // Sectors stop at ten.
            session.WaitFor<LookingForView>();
            TapButton(session, drawer, "addNew", 2);
            var sectors = session.WaitFor<SectorsView>();
            // Eleven names in the order of DataConstants.Sectors.Values, one more than the step
            // keeps.
            foreach (var name in DataConstants.Sectors.Values.Take(11))
                session.TapRow(sectors, "SectorsListView", name);
            session.Next(sectors);
            // The null-conditional Count gives null, failing the wait, while no sector ids are
            // saved yet.
            session.WaitUntil(() => { lock (Session.Store) return user.Criteria["PreferredSectorIds"]?.Count() == 10; }, "ten sectors saved");
        }

        /// <summary>
        /// Copies the titles into an array while the store lock is held, so the caller compares a
        /// stable snapshot.
        /// </summary>
        static string[] SavedTitles(User user)
        {
            lock (Session.Store)
                return user.Criteria["JobTitles"].Values<string>().ToArray();
        }

        /// <summary>The dashboard's search button opens the criteria drawer.</summary>
        static LookingForView OpenDrawer(Session session)
        {
            // The search button sits in the job stack view's dashboard nav bar.
            var bar = Session.Find<View>(session.WaitFor<JobStackView>(), "dashboardNavBar");
            var button = Session.Find<View>(bar, "SearchViewLeftButton");
            // The button is a plain view with a tap recognizer, so the tap is sent to its first
            // recognizer.
            session.Phone.Run(() => ((TapGestureRecognizer)button.GestureRecognizers[0]).SendTapped(button));
            return session.WaitFor<LookingForView>();
        }

        /// <summary>Taps the page's button that shows the text of the key (the nth such button).</summary>
        static void TapButton(Session session, Page page, string key, int n) =>
            session.Phone.Run(() => ((IButtonController)page.Descendants().OfType<Button>().Where(b => b.Text == Localize.GetString(key)).ElementAt(n)).SendClicked());

        /// <summary>
        /// Right-hand button of the page's first custom nav bar; on the titles step it is the save
        /// button that goes disabled.
        /// </summary>
        static Button NavBar(Page page) => Session.Find<Button>(page.Descendants().OfType<CustomNavBar>().First(), "CustomNavRightButton");

        /// <summary>A tap once the button takes one again (the app's buttons refuse a second tap for half a second).</summary>
        static void Press(Session session, Button button)
        {
            // Without this wait a click landing inside the half-second lock would be lost and the
            // step would not change.
            session.WaitUntil(() => button.IsEnabled, "the button enabled");
            session.Phone.Run(() => ((IButtonController)button).SendClicked());
        }
    }
}
