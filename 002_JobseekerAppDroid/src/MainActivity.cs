/*
 * OnCreate initialises Forms first, then stores screen metrics and registers the services, and
 * only then builds App, so any service App resolves while it starts is already registered. A
 * launching link with the reedapp scheme is passed to App after loading and tagged as a web
 * source. OnResume restores a page that was saved while the app was in the background.
 * OnActivityResult forwards every result to DocumentClicked subscribers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using JobseekerApp.Droid.Service;
using JobseekerApp.ServiceInterfaces;
using JobseekerApp.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using static JobseekerApp.Model.Enums;

namespace JobseekerApp.Droid
{
    /// <summary>
    /// The app's one Forms activity, started by SplashScreen: it sets up Forms and the platform services and
    /// loads App.
    /// </summary>
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "reedapp")]
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class MainActivity : FormsAppCompatActivity
    {
        // Any other result started from this activity needs a different code, or DataStorage would
        // take it for a document pick.
        public const int DocumentRequestCode = 1001;

        /// <summary>
        /// Raised for every activity result; DataStorage picks out its own by DocumentRequestCode.
        /// </summary>
        public event EventHandler<ActivityResult> DocumentClicked;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            global::Xamarin.Forms.Forms.Init(this, bundle);

            // Forms units are density-independent pixels.
            var metrics = Resources.DisplayMetrics;
            // For example, 1080 pixels at density 3.0 gives a width of 360.
            App.ScreenWidth = metrics.WidthPixels / metrics.Density;
            App.ScreenHeight = metrics.HeightPixels / metrics.Density;
            App.ScreenScale = metrics.Density;

            DependencyService.Register<ILocalize, Droid.Utils.Localize>();
            DependencyService.Register<ILocalStorage, LocalStorage>();
            DependencyService.Register<IDataStorage, DataStorage>();
            DependencyService.Register<IFileSystem, FileSystem>();
            DependencyService.Register<IImageService, ImageService>();
            DependencyService.Register<IV2DataBaseService, V2DataBaseService>();
            DependencyService.Register<IETPushService, ETPushService>();
            DependencyService.Register<ISettings, Settings>();
            DependencyService.Register<IPermissionService, PermissionService>();
            DependencyService.Register<IMediaService, MediaService>();
            DependencyService.Register<IUrlSchemeService, UrlSchemeServiceAndroid>();
            // These three are registered as the shared instance from each service's accessor and
            // are initialised with this activity below; the services above are registered by type.
            DependencyService.RegisterSingleton<IGAService>(GAService.GetGASInstance());
            DependencyService.RegisterSingleton<IInsightsService>(InsightsService.GetInsightsServiceInstance());
            DependencyService.RegisterSingleton<IAppsFlyerService>(AppsFlyerService.GetAFSInstance());

            GAService.GetGASInstance().Initialize_NativeGAS(this);
            InsightsService.GetInsightsServiceInstance().Initialize_NativeXIS(this);
            // AppsFlyer also needs the Android Application as well as the activity.
            AppsFlyerService.GetAFSInstance().Initialize_NativeAFS((Application)Application, this);
            UrlSchemeServiceAndroid.GetInstance().Initialize(this);

            var app = new App();
            LoadApplication(app);

            // Checked after LoadApplication so that App is running when the link arrives; only the
            // intent that created the activity is read here.
            if (Intent?.Data != null)
                app.OnDeepLinkReceived(Intent.Data.ToString(), DeepLinks.Source.Web);
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A page set while the app was in the background was saved instead of shown.
            if (App.SavedStateMainPage != null)
                App.SetMainPage(App.SavedStateMainPage);
        }

        /// <summary>
        /// The popups take the back button first; with none up, the activity handles it.
        /// </summary>
        public override void OnBackPressed()
        {
            if (!Rg.Plugins.Popup.Popup.SendBackPressed())
                base.OnBackPressed();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // The base call runs first. The event then fires for every request code and result,
            // cancelled ones included, so each subscriber must filter by RequestCode.
            DocumentClicked?.Invoke(this, new ActivityResult { RequestCode = requestCode, ResultCode = resultCode, Data = data });
        }
    }
}
