// Guest search through the criteria steps to a feed, the criteria drawer refining a signed-in feed, and the steps'
// rejections (issue 8).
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
    public class SearchTests
    {
        [Fact]
        public void GuestSearchShowsAFeedThatMatchesTheCriteria()
        {
            var session = Session.NewInstall();
            session.Tap(session.WaitFor<HomeView>(), "SearchJobsBtn");

            var titles = session.WaitFor<JobTitlesView>();
            session.Type(titles, "ActiveTextEntry", "Software D");
            TapRow(session, titles, "SuggestionsListView", "Software Developer");
            Next(session, titles);

            var sectors = session.WaitFor<SectorsView>();
            TapRow(session, sectors, "SectorsListView", "IT & Telecoms");
            Next(session, sectors);

            var salary = session.WaitFor<SalaryView>();
            session.Type(salary, "SalaryEntry", "30000");
            Next(session, salary);

            var locations = session.WaitFor<LocationsView>();
            session.Type(locations, "ActiveTextEntry", "Lee");
            TapRow(session, locations, "LocationsStepsLst", "Leeds");
            Next(session, locations);

            session.Tap(session.WaitFor<JobTypeView>(), "SeeJobRecsStepsBtn");
            WaitForFeed(session, 1001);
            DismissTutorial(session);
            Assert.False(App.Client.IsSignedIn);

            // Saved on the device: the next start goes straight to the feed of the same criteria.
            using var next = session.Restart();
            WaitForFeed(next, 1001);
            var saved = next.Phone.Run(() => App.Client.ApiCriteria.Criteria);
            Assert.Equal(("Software Developer", 52, 30000m, "Leeds:10"), (saved.JobTitles.Single(), saved.PreferredSectorIds.Single(), saved.MinimumSalary.Value, saved.Locations.Single()));
        }

        [Fact]
        public void DrawerChangeIsSavedAndRefinesTheFeed()
        {
            using var session = Session.SignedIn(out var user, "Data Analyst");
            DismissTutorial(session);
            WaitForFeed(session, 1004);

            var drawer = OpenDrawer(session);
            TapButton(session, drawer, "addNew", 0);
            var titles = session.WaitFor<JobTitlesView>();
            session.Type(titles, "ActiveTextEntry", "Solic");
            TapRow(session, titles, "SuggestionsListView", "Solicitor");
            Next(session, titles);
            session.WaitUntil(() => SavedTitles(user).SequenceEqual(new[] { "Data Analyst", "Solicitor" }), "the stand-in holding the new job titles");

            session.WaitFor<LookingForView>();
            TapButton(session, drawer, "refineSearch", 0);
            WaitForFeed(session, 1004, 1030);
        }

        [Fact]
        public void StepsRejectWhatTheyCannotSearchFor()
        {
            using var session = Session.SignedIn(out var user, "Data Analyst");
            DismissTutorial(session);
            var drawer = OpenDrawer(session);

            // The last job title removed: save is disabled, and saving on the way back is refused.
            TapButton(session, drawer, "addNew", 0);
            var titles = session.WaitFor<JobTitlesView>();
            session.Phone.Run(() => ((ViewCell)((ITemplatedItemsView<Cell>)Session.Find<ListView>(titles, "SelectedListView")).TemplatedItems[0]).View.Descendants().OfType<IButtonController>().Single().SendClicked());
            Assert.False(session.Phone.Run(() => NavBar(titles).IsEnabled));
            session.Phone.AlertAnswers.Enqueue(Localize.GetString("yes"));
            var shown = session.Phone.Shown.Count;
            Press(session, Session.Find<Button>(session.Phone.Run(() => titles.Descendants().OfType<CustomNavBar>().First()), "BackBtn"));
            session.WaitForLine(AlertMessages.Criteria.NoJobsSelected.Message, shown);
            session.Phone.AlertAnswers.Enqueue(Localize.GetString("no"));
            Press(session, Session.Find<Button>(session.Phone.Run(() => titles.Descendants().OfType<CustomNavBar>().First()), "BackBtn"));
            session.WaitFor<LookingForView>();

            // Salaries below the floor of their kind are refused; the floor itself is saved.
            session.Phone.Run(() => ((IListViewController)drawer.Descendants().OfType<ListView>().Single(l => l.ItemsSource is System.Collections.ObjectModel.ObservableCollection<object>)).NotifyRowTapped(0, 0, null));
            var salary = session.WaitFor<SalaryView>();
            session.Type(salary, "SalaryEntry", "999");
            shown = session.Phone.Shown.Count;
            Next(session, salary);
            session.WaitForLine(AlertMessages.Criteria.BelowMinimumAnnualSalary.Message, shown);
            session.Phone.Run(() => ((TapGestureRecognizer)Session.Find<View>(salary, "SalarySwitchLabel").GestureRecognizers[0]).SendTapped(Session.Find<View>(salary, "SalarySwitchLabel")));
            session.Type(salary, "SalaryEntry", "2.49");
            shown = session.Phone.Shown.Count;
            Next(session, salary);
            session.WaitForLine(AlertMessages.Criteria.BelowMinimumHourlySalary.Message, shown);
            session.Type(salary, "SalaryEntry", "2.50");
            Next(session, salary);
            session.WaitUntil(() => { lock (Session.Store) return (decimal?)user.Criteria["MinimumSalary"] == 2.5m && (int)user.Criteria["SalaryType"] == 1; }, "the hourly floor saved");
            Assert.Equal(new[] { "Data Analyst" }, SavedTitles(user));

            // Sectors stop at ten.
            session.WaitFor<LookingForView>();
            TapButton(session, drawer, "addNew", 2);
            var sectors = session.WaitFor<SectorsView>();
            foreach (var name in DataConstants.Sectors.Values.Take(11))
                TapRow(session, sectors, "SectorsListView", name);
            Next(session, sectors);
            session.WaitUntil(() => { lock (Session.Store) return user.Criteria["PreferredSectorIds"]?.Count() == 10; }, "ten sectors saved");
        }

        static string[] SavedTitles(User user)
        {
            lock (Session.Store)
                return user.Criteria["JobTitles"].Values<string>().ToArray();
        }

        /// <summary>Waits for the feed's stack, with nothing over it, to hold just these jobs.</summary>
        static void WaitForFeed(Session session, params int[] jobIds)
        {
            var feed = session.WaitFor<JobStackView>();
            session.WaitUntil(() => session.Phone.CurrentPage == feed && ((JobResultsBaseViewModel)feed.BindingContext).JobList.Select(j => j.JobId).OrderBy(id => id).SequenceEqual(jobIds), "the feed holding jobs " + string.Join(", ", jobIds));
        }

        /// <summary>The feed's first jobs bring the tutorial over it (over one an earlier session left, at times).</summary>
        static void DismissTutorial(Session session)
        {
            session.WaitFor<TutorialView>();
            session.WaitUntil(() =>
            {
                if (session.Phone.CurrentPage is TutorialView tutorial)
                    ((IButtonController)Session.Find<Button>(tutorial, "DismissTutorialBtn")).SendClicked();
                return session.Phone.CurrentPage is JobStackView;
            }, "the tutorial dismissed");
        }

        /// <summary>The dashboard's search button opens the criteria drawer.</summary>
        static LookingForView OpenDrawer(Session session)
        {
            var bar = Session.Find<View>(session.WaitFor<JobStackView>(), "dashboardNavBar");
            var button = Session.Find<View>(bar, "SearchViewLeftButton");
            session.Phone.Run(() => ((TapGestureRecognizer)button.GestureRecognizers[0]).SendTapped(button));
            return session.WaitFor<LookingForView>();
        }

        /// <summary>Taps the page's button that shows the text of the key (the nth such button).</summary>
        static void TapButton(Session session, Page page, string key, int n) =>
            session.Phone.Run(() => ((IButtonController)page.Descendants().OfType<Button>().Where(b => b.Text == Localize.GetString(key)).ElementAt(n)).SendClicked());

        /// <summary>Taps the row of the page's list whose item is named so, once the list holds it.</summary>
        static void TapRow(Session session, Page page, string list, string name)
        {
            var view = Session.Find<ListView>(page, list);
            var index = -1;
            session.WaitUntil(() => (index = view.ItemsSource.Cast<object>().ToList().FindIndex(i => (string)i.GetType().GetProperty("Name").GetValue(i) == name)) >= 0, "'" + name + "' in " + list);
            session.Phone.Run(() => ((IListViewController)view).NotifyRowTapped(0, index, null));
        }

        static Button NavBar(Page page) => Session.Find<Button>(page.Descendants().OfType<CustomNavBar>().First(), "CustomNavRightButton");

        /// <summary>The nav bar's right button (next, finish or save).</summary>
        static void Next(Session session, Page page) => Press(session, session.Phone.Run(() => NavBar(page)));

        /// <summary>A tap once the button takes one again (the app's buttons refuse a second tap for half a second).</summary>
        static void Press(Session session, Button button)
        {
            session.WaitUntil(() => button.IsEnabled, "the button enabled");
            session.Phone.Run(() => ((IButtonController)button).SendClicked());
        }
    }
}
