// The device itself, playing the Android system for the app: it finds the app's [Application] class and its
// [Activity(MainLauncher = true)], creates the Application and calls OnCreate, starts the launcher activity and the
// activities started from it (StartActivity, StartActivityIfNeeded, StartActivityForResult through
// AndroidStub.DeviceHost), pauses and resumes them, and answers the intents the system would: ACTION_VIEW prints
// "open: <uri>", the document picker (ACTION_GET_CONTENT or ACTION_OPEN_DOCUMENT) returns the file that
// JOBSEEKER_DOCUMENT_FILE names (cancelled when unset). It runs the UI thread and the screen (Screen.cs). Tests use it
// as a library: Start, Run/RunAsync on the UI thread, CurrentPage, Shown, WaitForPage, AlertAnswers, Opened, Back,
// LeaveAndComeBack, Stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Runtime;
using AndroidStub;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Activity = Android.App.Activity;
using ActivityAttribute = Android.App.ActivityAttribute;
using AndroidApplication = Android.App.Application;
using ApplicationAttribute = Android.App.ApplicationAttribute;
using IntentFilterAttribute = Android.App.IntentFilterAttribute;
using Result = Android.App.Result;

namespace JobseekerDevice
{
    public sealed class Phone
    {
        const string AppAssembly = "JobseekerApp.Droid";
        const string ActionMain = "android.intent.action.MAIN";
        const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";

        readonly List<string> _shown = new List<string>();
        readonly List<Activity> _activities = new List<Activity>();
        readonly HashSet<Activity> _resumed = new HashSet<Activity>();
        readonly TaskCompletionSource<bool> _formsActivityCreated = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        readonly UiThread _ui;
        readonly Screen _screen;
        readonly Action<Activity, Intent, int?> _startActivity;

        Phone()
        {
            _ui = new UiThread(e => Print("crash: " + e), () => _screen.CheckPopups());
            _screen = new Screen(_ui, Print, AlertAnswers);
            _startActivity = (caller, intent, requestCode) => _ui.Post(_ => StartActivity(caller, intent, requestCode), null);
        }

        /// <summary>Answers for the next alerts and action sheets, by button text.</summary>
        public Queue<string> AlertAnswers { get; } = new Queue<string>();

        /// <summary>The URIs opened in other apps (ACTION_VIEW).</summary>
        public List<string> Opened { get; } = new List<string>();

        /// <summary>The lines the device printed.</summary>
        public IReadOnlyList<string> Shown
        {
            get
            {
                lock (_shown)
                    return _shown.ToList();
            }
        }

        /// <summary>The page on top, popups included, as the user sees it.</summary>
        public Page CurrentPage => Run(() => _screen.Top);

        /// <summary>
        /// Starts the app as the launcher does (a deep link goes, as an ACTION_VIEW intent, to the activity that
        /// filters for it, else to the launcher activity) and returns once its Forms activity (MainActivity) is created.
        /// </summary>
        public static Phone Start(string deepLink = null)
        {
            var phone = new Phone();
            phone.Run(() => phone.Launch(deepLink));
            if (!phone._formsActivityCreated.Task.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("MainActivity was not created; the device printed: " + string.Join(Environment.NewLine, phone.Shown));
            return phone;
        }

        public T Run<T>(Func<T> func) => _ui.IsCurrent ? func() : _ui.Invoke(func).GetAwaiter().GetResult();

        public void Run(Action action) => Run(() => { action(); return true; });

        public Task RunAsync(Func<Task> func)
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            _ui.Post(async _ =>
            {
                try
                {
                    await func();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            }, null);
            return done.Task;
        }

        public T WaitForPage<T>(TimeSpan timeout) where T : Page
        {
            var deadline = DateTime.UtcNow + timeout;
            while (true)
            {
                var page = CurrentPage;
                if (page is T found)
                    return found;
                if (DateTime.UtcNow > deadline)
                    throw new TimeoutException($"{typeof(T).Name} was not shown ({page?.GetType().Name} is); the device printed:{Environment.NewLine}{string.Join(Environment.NewLine, Shown)}");
                System.Threading.Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The back button: the top activity handles it; one that finishes leaves the screen to the one below.
        /// </summary>
        public void Back() => Run(() =>
        {
            var top = _activities.LastOrDefault();
            if (top == null)
                return;
            DeviceHost.BackPressed(top);
            if (top.IsFinishing)
                Close(top);
        });

        /// <summary>
        /// The user leaves the app (home) and comes back to it: the top activity is paused, then resumed.
        /// </summary>
        public void LeaveAndComeBack()
        {
            var top = Run(() => _activities.LastOrDefault());
            if (top == null)
                return;
            Run(() => Pause(top));
            Run(() => Resume(top));
        }

        /// <summary>
        /// Ends the app: the top activity is paused, popups are dropped, and the UI thread stops.
        /// </summary>
        public void Stop()
        {
            Run(() =>
            {
                var top = _activities.LastOrDefault();
                if (top != null)
                    Pause(top);
                Rg.Plugins.Popup.Services.PopupNavigation.PopAllAsync(false);
                _screen.Detach();
                if (DeviceHost.StartActivityHandler == _startActivity)
                    DeviceHost.StartActivityHandler = null;
            });
            _ui.Stop();
        }

        void Print(string line)
        {
            lock (_shown)
                _shown.Add(line);
            Console.WriteLine(line);
        }

        void Launch(string deepLink)
        {
            DeviceHost.StartActivityHandler = _startActivity;
            var types = Assembly.Load(AppAssembly).GetTypes();
            var applicationType = types.Single(type => type.GetCustomAttribute<ApplicationAttribute>() != null);
            var launcher = types.Single(type => type.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var application = (AndroidApplication)Activator.CreateInstance(applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            DeviceHost.Create(application);

            var intent = new Intent(ActionMain);
            var target = launcher;
            if (deepLink != null)
            {
                intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(deepLink));
                target = types.FirstOrDefault(type => type.GetCustomAttributes<IntentFilterAttribute>().Any(filter => filter.Actions.Contains(Intent.ActionView))) ?? launcher;
            }
            intent.Component = new ComponentName(application, Java.Lang.Class.FromType(target));
            StartActivity(null, intent, null);
        }

        void StartActivity(Activity caller, Intent intent, int? requestCode)
        {
            if (intent.Component != null)
            {
                Open(intent.Component.Class.Type, intent);
                return;
            }
            switch (intent.Action)
            {
                case Intent.ActionView:
                    lock (Opened)
                        Opened.Add(intent.Data?.ToString());
                    Print("open: " + intent.Data);
                    break;
                case Intent.ActionGetContent:
                case ActionOpenDocument:
                    PickDocument(caller, requestCode ?? 0);
                    break;
                default:
                    Print("intent: " + intent.Action + " (no app handles it)");
                    if (caller != null && requestCode != null)
                        DeviceHost.ActivityResult(caller, requestCode.Value, Result.Canceled, null);
                    break;
            }
        }

        /// <summary>
        /// Brings a running activity of the type forward with the new intent, or creates one; the activity it covers
        /// is paused, and dropped if it keeps no history (the splash screen).
        /// </summary>
        void Open(Type type, Intent intent)
        {
            var top = _activities.LastOrDefault();
            var running = _activities.FirstOrDefault(activity => activity.GetType() == type);
            if (running != null)
            {
                if (running != top)
                {
                    Pause(top);
                    _activities.Remove(running);
                    _activities.Add(running);
                }
                DeviceHost.NewIntent(running, intent);
                Resume(running);
                return;
            }

            var created = (Activity)Activator.CreateInstance(type);
            if (top != null)
                Pause(top);
            _activities.Add(created);
            DeviceHost.Create(created, intent, null);
            if (created is FormsAppCompatActivity)
                _screen.Attach(Xamarin.Forms.Application.Current);
            Resume(created);
            if (top != null && top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Close(top);
            if (created is FormsAppCompatActivity)
                _formsActivityCreated.TrySetResult(true);
        }

        void Close(Activity activity)
        {
            activity.Finish();
            Pause(activity);
            var wasTop = _activities.LastOrDefault() == activity;
            _activities.Remove(activity);
            if (wasTop && _activities.Count > 0)
                Resume(_activities.Last());
        }

        /// <summary>
        /// The system's document picker covers the activity; the pick comes back as the activity's result before it
        /// resumes.
        /// </summary>
        void PickDocument(Activity caller, int requestCode)
        {
            var file = Environment.GetEnvironmentVariable("JOBSEEKER_DOCUMENT_FILE");
            Pause(caller);
            _ui.Post(_ =>
            {
                if (string.IsNullOrEmpty(file))
                    DeviceHost.ActivityResult(caller, requestCode, Result.Canceled, null);
                else
                    DeviceHost.ActivityResult(caller, requestCode, Result.Ok, new Intent { Data = Android.Net.Uri.Parse(new Uri(Path.GetFullPath(file)).AbsoluteUri) });
                Resume(caller);
            }, null);
        }

        void Pause(Activity activity)
        {
            if (activity != null && _resumed.Remove(activity))
                DeviceHost.Pause(activity);
        }

        void Resume(Activity activity)
        {
            if (_resumed.Add(activity))
                DeviceHost.Resume(activity);
        }
    }
}
