// Runs the app as a user does: the API stand-in in-process on a free loopback port (once), the app on the device
// stand-in, a new install being a fresh data folder. Tests share the app's static state, so they run one at a time.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using JobboardApi;
using JobseekerDevice;
using JobseekerApp.Service;
using JobseekerApp.Utils;
using JobseekerApp.ViewModels;
using JobseekerApp.Views;
using JobseekerApp.Views.Criteria;
using JobseekerApp.Views.Popups;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace JobseekerApp.Tests
{
    public sealed class Session : IDisposable
    {
        static readonly Lazy<WebApplication> Server = new Lazy<WebApplication>(() =>
        {
            var server = JobboardApi.Server.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
            var url = server.Urls.First();
            Environment.SetEnvironmentVariable("JOBSEEKER_API_URL", url);
            Environment.SetEnvironmentVariable("JOBSEEKER_PROBE", new Uri(url).Authority);
            return server;
        });

        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);

        Session(string dataFolder, string deepLink = null)
        {
            DataFolder = dataFolder;
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", dataFolder);
            NewProcess();
            Phone = Phone.Start(deepLink);
        }

        /// <summary>
        /// A new process on the phone starts with the app's statics as they are declared: no handler on its static
        /// events, its singletons not yet made, a new API service, and no popup on screen.
        /// </summary>
        static void NewProcess()
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            foreach (var assembly in new[] { typeof(JobseekerApp.App).Assembly, Assembly.Load("JobseekerApp.Droid") })
                foreach (var type in assembly.GetTypes().Where(type => !type.ContainsGenericParameters))
                    foreach (var field in type.GetFields(statics).Where(field => !field.IsInitOnly && !field.IsLiteral && (typeof(Delegate).IsAssignableFrom(field.FieldType) || field.FieldType == type)))
                        field.SetValue(null, null);
            typeof(ApiService).GetField("_instance", statics).SetValue(null, Activator.CreateInstance(typeof(ApiService), true));
            JobseekerApp.App._client = null;
            JobseekerApp.App.FirstLoadJobsFeed = true;
            JobseekerApp.App.ShortlistedCount = 0;
            JobseekerApp.App.SelectedTab = default;
            typeof(BaseViewModel).GetField("_jobDetailsClickEnabled", statics).SetValue(null, true);
            AsyncErrorHandler.AnErrorOccurred = false;
            Rg.Plugins.Popup.Services.PopupNavigation.PopAllAsync(false).Wait();
        }

        public static Store Store
        {
            get
            {
                _ = Server.Value;
                return JobboardApi.Server.Store;
            }
        }

        public string DataFolder { get; }

        public Phone Phone { get; }

        /// <summary>A fresh install, started.</summary>
        public static Session NewInstall()
        {
            _ = Server.Value;
            return new Session(Directory.CreateTempSubdirectory("jobseeker-").FullName);
        }

        /// <summary>
        /// A fresh install signed in, through HomeView's Sign in, as a new user of the API stand-in whose saved
        /// search is the given job title in London; it returns once the feed's stack is shown.
        /// </summary>
        public static Session SignedIn(out User user, string jobTitle = "Developer")
        {
            var email = "user" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            var criteria = JObject.FromObject(new { Permanent = true, Contract = true, PartTime = true, FullTime = true, Temp = true, SalaryType = 5, JobTitles = new[] { jobTitle }, PreferredSectorIds = new int[0], Locations = new[] { "London:30" } });
            lock (Store)
                user = Store.AddUser(email, "secret1", "Pat", "Seeker", criteria);
            return SignIn(user);
        }

        /// <summary>A fresh install signed in as the user (password "secret1"), through HomeView's Sign in.</summary>
        public static Session SignIn(User user)
        {
            var session = NewInstall();
            var home = session.WaitFor<HomeView>();
            session.Tap(home, "SignInBtn");
            var signIn = session.WaitFor<SignInView>();
            session.Type(signIn, "EmailEntry", user.Email);
            session.Type(signIn, "PasswordEntry", "secret1");
            session.Tap(signIn, "SignInRegBtn");
            session.WaitForLine("page: JobStackView");
            return session;
        }

        /// <summary>Closes the app and starts it again on the same install, from a link if one is given.</summary>
        public Session Restart(string deepLink = null)
        {
            Dispose();
            return new Session(DataFolder, deepLink);
        }

        public T WaitFor<T>() where T : Page => Phone.WaitForPage<T>(Timeout);

        public void WaitUntil(Func<bool> condition, string what)
        {
            var deadline = DateTime.UtcNow + Timeout;
            while (!Phone.Run(condition))
            {
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException(what + " did not happen; the device printed:" + Environment.NewLine + string.Join(Environment.NewLine, Phone.Shown));
                Thread.Sleep(50);
            }
        }

        /// <summary>Waits for the device to print a line that contains the text, after the lines it had printed.</summary>
        public string WaitForLine(string text, int after = 0)
        {
            string line = null;
            WaitUntil(() => (line = Phone.Shown.Skip(after).FirstOrDefault(l => l.Contains(text))) != null, "'" + text + "'");
            return line;
        }

        /// <summary>An element of the page by its x:Name, or by the field that holds it where the page builds it in code.</summary>
        public static T Find<T>(Element page, string name) where T : Element
        {
            for (var type = page.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return (T)field.GetValue(page);
            }
            return page.FindByName<T>(name) ?? throw new ArgumentException(page.GetType().Name + " has no " + name);
        }

        public void Tap(Element page, string name) => Phone.Run(() => ((IButtonController)Find<Button>(page, name)).SendClicked());

        public void Type(Element page, string name, string text) => Phone.Run(() => Find<InputView>(page, name).SetValue(Entry.TextProperty, text));

        /// <summary>A new install's first feed brings the tutorial over it (twice at times); the user closes each.</summary>
        public JobStackView DismissTutorial()
        {
            WaitFor<TutorialView>();
            WaitUntil(() =>
            {
                if (Phone.CurrentPage is TutorialView tutorial)
                    ((IButtonController)Find<Button>(tutorial, "DismissTutorialBtn")).SendClicked();
                return Phone.CurrentPage is JobStackView;
            }, "the tutorial dismissed");
            return WaitFor<JobStackView>();
        }

        /// <summary>Waits for the feed's stack to hold just these jobs.</summary>
        public void WaitForFeed(params int[] jobIds)
        {
            WaitUntil(() => JobseekerApp.App.MainView?.DetailView.CurrentPage is JobStackView, "the feed's stack");
            var feed = Phone.Run(() => (JobStackView)JobseekerApp.App.MainView.DetailView.CurrentPage);
            WaitUntil(() => ((JobResultsBaseViewModel)feed.BindingContext).JobList.Select(j => j.JobId).OrderBy(id => id).SequenceEqual(jobIds), "the feed holding jobs " + string.Join(", ", jobIds));
        }

        /// <summary>Taps the tab at the position on the dashboard's bottom bar.</summary>
        public void TapTab(int position) => Phone.Run(() =>
        {
            var dashboard = Xamarin.Forms.Platform.Android.Platform.GetRenderer(JobseekerApp.App.MainView.DetailView).ViewGroup;
            var bar = Enumerable.Range(0, dashboard.ChildCount).Select(dashboard.GetChildAt).OfType<BottomNavigationBar.BottomBar>().Single();
            bar.ItemContainer.GetChildAt(position).PerformClick();
        });

        /// <summary>Taps the row of the page's list whose item is named so, once the list holds it.</summary>
        public void TapRow(Page page, string list, string name)
        {
            var view = Find<ListView>(page, list);
            var index = -1;
            WaitUntil(() => (index = view.ItemsSource.Cast<object>().ToList().FindIndex(i => (string)i.GetType().GetProperty("Name").GetValue(i) == name)) >= 0, "'" + name + "' in " + list);
            Phone.Run(() => ((IListViewController)view).NotifyRowTapped(0, index, null));
        }

        /// <summary>The nav bar's right button (next, finish or save), once it takes a tap again (the app's buttons refuse a second tap for half a second).</summary>
        public void Next(Page page)
        {
            var button = Phone.Run(() => Find<Button>(page.Descendants().OfType<CustomNavBar>().First(), "CustomNavRightButton"));
            WaitUntil(() => button.IsEnabled, "the next button enabled");
            Phone.Run(() => ((IButtonController)button).SendClicked());
        }

        /// <summary>The search steps, as a user fills them: Software Developer in IT, from 30000 a year, in Leeds.</summary>
        public void SearchSteps()
        {
            var titles = WaitFor<JobTitlesView>();
            Type(titles, "ActiveTextEntry", "Software D");
            TapRow(titles, "SuggestionsListView", "Software Developer");
            Next(titles);
            var sectors = WaitFor<SectorsView>();
            TapRow(sectors, "SectorsListView", "IT & Telecoms");
            Next(sectors);
            var salary = WaitFor<SalaryView>();
            Type(salary, "SalaryEntry", "30000");
            Next(salary);
            var locations = WaitFor<LocationsView>();
            Type(locations, "ActiveTextEntry", "Lee");
            TapRow(locations, "LocationsStepsLst", "Leeds");
            Next(locations);
            Tap(WaitFor<JobTypeView>(), "SeeJobRecsStepsBtn");
        }

        public void Dispose()
        {
            if (!_stopped)
            {
                Phone.Stop();
                // Work the app had delayed (a tutorial a second after the feed) lands before the next start.
                Thread.Sleep(1500);
            }
            _stopped = true;
        }

        bool _stopped;
    }
}
