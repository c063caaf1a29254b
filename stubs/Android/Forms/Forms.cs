// Stands in for Xamarin.Forms.Platform.Android's Forms class (Init, Context), its ExportRendererAttribute, and the
// platform services Forms.Init hands to Xamarin.Forms: Device.PlatformServices (main-thread posts go to the thread
// Init runs on, the device's UI thread; timers are real; OpenUri is an ACTION_VIEW intent; the isolated storage is a
// folder of the app's data folder), Device.Info from the display, the phone idiom, the animation ticker and the system
// styles that Device.Styles names.
using System;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using AndroidStub;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Called by the activity on the UI thread; the app's Resource class is looked up in the calling assembly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Init(Context activity, Bundle bundle)
        {
            var resourceAssembly = Assembly.GetCallingAssembly();
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(activity);
            Device.Info = new AndroidDeviceInfo(activity);
            Ticker.SetDefault(null);
            if (!IsInitialized)
            {
                ResourceManager.Init(resourceAssembly);
                DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
                Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            }
            Device.SetIdiom(TargetIdiom.Phone);
            IsInitialized = true;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            readonly Context _context;
            readonly SynchronizationContext _mainThread;
            readonly Thread _thread;

            public AndroidPlatformServices(Context context)
            {
                _context = context;
                _mainThread = SynchronizationContext.Current;
                _thread = Thread.CurrentThread;
            }

            public bool IsInvokeRequired => Thread.CurrentThread != _thread;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => _mainThread.Post(_ => action(), null);

            public Ticker CreateTicker() => new AndroidTicker(this);

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>
            /// The app names no font size: Forms asks only for NamedSize.Default, the size of a text element that sets none.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken).ConfigureAwait(false));
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage(Path.Combine(_context.FilesDir.Path, ".isolated-storage"));

            /// <summary>
            /// As on Android, a URI is opened by an ACTION_VIEW intent, which the device hands to whatever app views it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString()));
                intent.AddFlags(ActivityFlags.NewTask);
                DeviceHost.StartActivityHandler?.Invoke(_context as global::Android.App.Activity, intent, null);
            }

            /// <summary>
            /// Each tick is posted to the UI thread; a callback that returns true is scheduled again after it ran.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => BeginInvokeOnMainThread(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));
            }

            public void QuitApplication() => (_context as global::Android.App.Activity)?.Finish();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(-1, -1));
        }

        /// <summary>
        /// The app's isolated storage (where UriImageSource caches images): a folder of the app's data folder.
        /// </summary>
        sealed class IsolatedStorage : IIsolatedStorageFile
        {
            readonly string _root;

            public IsolatedStorage(string root) => _root = root;

            string Full(string path) => Path.Combine(_root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(File.Open(Full(path), mode, access, share));
        }

        /// <summary>
        /// Drives Forms animations: while any runs, a frame every 16 ms is signalled on the UI thread. A ticker left
        /// from an earlier Init stops once Init has made new platform services.
        /// </summary>
        sealed class AndroidTicker : Ticker
        {
            readonly IPlatformServices _services;
            CancellationTokenSource _running;

            public AndroidTicker(IPlatformServices services)
            {
                _services = services;
            }

            protected override void EnableTimer()
            {
                _running = new CancellationTokenSource();
                Run(_running.Token);
            }

            protected override void DisableTimer()
            {
                _running?.Cancel();
            }

            async void Run(CancellationToken token)
            {
                while (!token.IsCancellationRequested && Device.PlatformServices == _services)
                {
                    await Task.Delay(16).ConfigureAwait(false);
                    _services.BeginInvokeOnMainThread(() =>
                    {
                        if (!token.IsCancellationRequested)
                            SendSignals(-1);
                    });
                }
            }
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            public AndroidDeviceInfo(Context context)
            {
                var display = context.Resources.DisplayMetrics;
                ScalingFactor = display.Density;
                PixelScreenSize = new Size(display.WidthPixels, display.HeightPixels);
                ScaledScreenSize = new Size(display.WidthPixels / ScalingFactor, display.HeightPixels / ScalingFactor);
                CurrentOrientation = display.HeightPixels >= display.WidthPixels ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
            }

            public override Size PixelScreenSize { get; }

            public override Size ScaledScreenSize { get; }

            public override double ScalingFactor { get; }
        }

        /// <summary>
        /// The system styles, sized as Android's text appearances (Large 22, Medium 18, Small 14).
        /// </summary>
        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            ResourceDictionary _dictionary;

            public IResourceDictionary GetSystemResources()
            {
                return _dictionary ?? (_dictionary = new ResourceDictionary
                {
                    [Device.Styles.TitleStyleKey] = LabelStyle(22),
                    [Device.Styles.SubtitleStyleKey] = LabelStyle(18),
                    [Device.Styles.BodyStyleKey] = LabelStyle(14),
                    [Device.Styles.CaptionStyleKey] = LabelStyle(14),
                    [Device.Styles.ListItemTextStyleKey] = LabelStyle(18),
                    [Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14)
                });
            }

            static Style LabelStyle(double fontSize) => new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = fontSize } } };
        }
    }
}
