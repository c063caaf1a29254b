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
            var session = NewInstall();
            var home = session.WaitFor<HomeView>();
            session.Tap(home, "SignInBtn");
            var signIn = session.WaitFor<SignInView>();
            session.Type(signIn, "EmailEntry", email);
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
