// Stands in for Android.App.Activity: keeps its Intent, content and finishing state; its lifecycle methods are
// called by DeviceHost; the activities it starts go to DeviceHost.StartActivityHandler (stubs/Device).
using Android.Content;
using Android.OS;
using AndroidStub;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
        FirstUser = 1
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public Application Application => Application.Instance;

        /// <summary>The layout resource id given to SetContentView(int).</summary>
        public int ContentLayoutId { get; private set; }

        public void SetContentView(int layoutResID)
        {
            ContentLayoutId = layoutResID;
        }

        public virtual void Finish()
        {
            IsFinishing = true;
        }

        public bool StartActivityIfNeeded(Intent intent, int requestCode, Bundle options)
        {
            DeviceHost.StartActivityHandler?.Invoke(this, intent, requestCode);
            return true;
        }

        public virtual void StartActivityForResult(Intent intent, int requestCode)
        {
            DeviceHost.StartActivityHandler?.Invoke(this, intent, requestCode);
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        /// <summary>
        /// With nothing to go back to inside the activity, back finishes it.
        /// </summary>
        public virtual void OnBackPressed()
        {
            Finish();
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        internal void PerformCreate(Intent intent, Bundle savedInstanceState)
        {
            Intent = intent;
            OnCreate(savedInstanceState);
        }

        internal void PerformResume() => OnResume();

        internal void PerformPause() => OnPause();

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);

        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
    }
}
