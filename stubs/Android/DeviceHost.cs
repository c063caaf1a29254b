// The stand-in's contract with stubs/Device, which plays the Android system: it creates the Application and the
// activities and drives their lifecycle through these calls, and starts the activities that an activity asks
// for through StartActivityHandler. An intent made for an activity type names it in Intent.Component
// (ClassName is the type's full name; Component.Class.Type the type itself).
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace AndroidStub
{
    public static class DeviceHost
    {
        /// <summary>
        /// Set by stubs/Device. Activity.StartActivity, StartActivityIfNeeded and StartActivityForResult call it
        /// with the starting activity (null from a non-activity context), the intent and the request code (null for
        /// StartActivity).
        /// </summary>
        public static Action<Activity, Intent, int?> StartActivityHandler;

        /// <summary>
        /// Makes app the Application (Application.Context) and calls its OnCreate.
        /// </summary>
        public static void Create(Application app)
        {
            Application.Instance = app;
            app.OnCreate();
        }

        /// <summary>
        /// Sets the activity's Intent and calls its OnCreate with the saved state.
        /// </summary>
        public static void Create(Activity activity, Intent intent, Bundle state) => activity.PerformCreate(intent, state);

        public static void Resume(Activity a) => a.PerformResume();

        public static void Pause(Activity a) => a.PerformPause();

        /// <summary>
        /// Delivers an intent to a running activity (OnNewIntent; the activity's Intent stays the one it started with).
        /// </summary>
        public static void NewIntent(Activity a, Intent i) => a.PerformNewIntent(i);

        public static void BackPressed(Activity a) => a.OnBackPressed();

        public static void ActivityResult(Activity a, int requestCode, Result result, Intent data) => a.PerformActivityResult(requestCode, result, data);
    }
}
