/*
 * Launcher activity that shows the splash layout and then starts MainActivity. NoHistory drops it
 * from the back stack once the user leaves it, and ReorderToFront brings an existing MainActivity
 * forward instead of stacking a new one.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace JobseekerApp.Droid
{
    [Activity(Label = "@string/app_name", Icon = "@drawable/icon", Theme = "@style/Theme.Splash", MainLauncher = true, NoHistory = true, LaunchMode = LaunchMode.SingleTask, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]
    public class SplashScreen : Activity
    {
        public SplashScreen()
        {
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SplashScreen);

            Android.Content.Intent myIntent = new Android.Content.Intent(this, typeof(MainActivity));
            myIntent.AddFlags(Android.Content.ActivityFlags.ReorderToFront);
            // Starts MainActivity only if a new activity instance is needed to handle the intent,
            // passing request code 1111 and the saved-state bundle as launch options.
            StartActivityIfNeeded(myIntent, 1111, bundle);
        }
    }
}
