/*
 * Receives push intents and records each one as an analytics event. The assembly attributes add
 * the internet, network-state, Wi-Fi-state and wake-lock permissions to the manifest. The receiver
 * requires senders to hold the push SEND permission, and its three intent filters match the
 * receive, registration and retry actions in the app's category. OnReceive holds a partial wake
 * lock while it tracks a received_notification key event tagged with the current user id, then
 * releases the lock. Any exception is logged to analytics and the debug log instead of
 * propagating.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using JobseekerApp.Droid;
using JobseekerApp.Helpers;
using Exception = System.Exception;

[assembly:UsesPermission(Android.Manifest.Permission.Internet)]
[assembly:UsesPermission(Android.Manifest.Permission.AccessNetworkState)]
[assembly:UsesPermission(Android.Manifest.Permission.AccessWifiState)]
[assembly:UsesPermission(Android.Manifest.Permission.WakeLock)]

namespace JobseekerApp.Droid
{
    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new string[] { "com.talvalia.jobs" })]
    [IntentFilter(new string[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new string[] { "com.talvalia.jobs" })]
    [IntentFilter(new string[] { "com.google.android.gcm.intent.RETRY" }, Categories = new string[] { "com.talvalia.jobs" })]
    public class GCMBroadcastReciever : BroadcastReceiver
    {
        public GCMBroadcastReciever()
        {
        }

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                global::Android.Util.Log.Debug("~!com.talvalia", "com.talvalia.jobs - Notification received.");
                PowerManager.WakeLock wakeLock;
                var pm = PowerManager.FromContext(context);
                // A partial wake lock keeps the CPU running, even with the screen off, while the
                // analytics call runs.
                wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "GCM Broadcast Reciever Tag");
                wakeLock.Acquire();

                // The user id is null-propagated, so the event is still sent with a null id when
                // no user information is loaded.
                AnalyticsHelper.TrackEvent(Model.Enums.GA.EventAction.received_notification, Model.Enums.GA.EventCategory.key_event, App.Client.UserInformation?.UserId?.ToString(), null);
                
                wakeLock.Release();
            }
            catch(Exception ex)
            {
                AnalyticsHelper.LogError(new Model.ErrorDetails { Exception = ex, Message = "GCMBroadcastReciever is crashing trying to send log notification to GA"+ex.Message});
                global::Android.Util.Log.Debug("com.talvalia", "com.talvalia.jobs - Notification received, with errors.");
            }
        }
    }
}
