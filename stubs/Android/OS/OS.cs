// Stands in for Android.OS: Bundle (an activity's saved state) and PowerManager, whose wake locks record
// whether they are held.
using Android.Content;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
    }

    public enum WakeLockFlags
    {
        Partial = 1
    }

    public class PowerManager : Java.Lang.Object
    {
        static readonly PowerManager Instance = new PowerManager();

        public static PowerManager FromContext(Context context) => Instance;

        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(levelAndFlags, tag);

        public class WakeLock : Java.Lang.Object
        {
            internal WakeLock(WakeLockFlags flags, string tag)
            {
                Flags = flags;
                Tag = tag;
            }

            public WakeLockFlags Flags { get; }

            public string Tag { get; }

            public bool IsHeld { get; private set; }

            public void Acquire()
            {
                IsHeld = true;
            }

            /// <summary>
            /// One Release frees the lock however often it was acquired, while Android's wake locks
            /// are reference-counted and need a Release for each Acquire.
            /// </summary>
            public void Release()
            {
                IsHeld = false;
            }
        }
    }
}
