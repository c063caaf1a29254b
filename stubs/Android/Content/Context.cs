// Stands in for Android.Content.Context. Device state is real: the app's data folder is this machine's
// LocalApplicationData folder (tests point it elsewhere through XDG_DATA_HOME); shared preferences persist
// there; ContentResolver reads this machine's files. Intents go to DeviceHost.StartActivityHandler, the device,
// which prints a line for an ACTION_VIEW intent (as this does when no device is there).
using System;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Content.Res;
using Android.Runtime;
using AndroidStub;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class Context : Java.Lang.Object
    {
        static readonly Dictionary<string, ISharedPreferences> Preferences = new Dictionary<string, ISharedPreferences>();

        public Context()
        {
        }

        protected Context(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal static string DataFolder => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

        public virtual Context ApplicationContext => Android.App.Application.Context;

        /// <summary>
        /// The app's package is named after the assembly of its Application class.
        /// </summary>
        public virtual string PackageName => Android.App.Application.Instance?.GetType().Assembly.GetName().Name.ToLowerInvariant();

        public virtual PackageManager PackageManager { get; } = new PackageManager();

        public virtual Resources Resources => Resources.System;

        public virtual AssetManager Assets { get; } = new AssetManager();

        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();

        public virtual Java.IO.File FilesDir => new Java.IO.File(DataFolder);

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
        {
            lock (Preferences)
            {
                var file = System.IO.Path.Combine(DataFolder, "shared_prefs", name + ".json");
                if (!Preferences.TryGetValue(file, out var preferences))
                    Preferences[file] = preferences = new SharedPreferences(file);
                return preferences;
            }
        }

        /// <summary>
        /// The device (DeviceHost.StartActivityHandler) answers the intent; with no device, an ACTION_VIEW intent
        /// prints its line here.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            var handler = DeviceHost.StartActivityHandler;
            if (handler != null)
                handler(this as Android.App.Activity, intent, null);
            else if (intent.Action == Intent.ActionView)
                Console.WriteLine("open: " + intent.Data);
        }
    }
}
