// Stands in for Android.Content.BroadcastReceiver: what receives a broadcast intent.
namespace Android.Content
{
    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}
