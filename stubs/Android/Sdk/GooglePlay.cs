// Stands in for Google Play services: Android.Gms.Common (ConnectionResult codes, GoogleApiAvailability) and
// Android.Gms.Analytics (GoogleAnalytics, Tracker, HitBuilders). They record what they are told and send
// nothing: a tracker keeps its fields and every hit sent to it, a hit being the Measurement Protocol parameters
// that its builder was given.
using System.Collections.Generic;
using Android.Content;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
        public const int ServiceVersionUpdateRequired = 2;
        public const int ServiceDisabled = 3;
        public const int ServiceInvalid = 9;
    }

    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public IList<int> ErrorNotificationsShown { get; } = new List<int>();

        public bool IsUserResolvableError(int errorCode)
        {
            return errorCode == ConnectionResult.ServiceMissing || errorCode == ConnectionResult.ServiceVersionUpdateRequired
                || errorCode == ConnectionResult.ServiceDisabled || errorCode == ConnectionResult.ServiceInvalid;
        }

        public void ShowErrorNotification(Context context, int errorCode)
        {
            // No notification is posted; the code is only appended to ErrorNotificationsShown,
            // duplicates included.
            ErrorNotificationsShown.Add(errorCode);
        }
    }
}

namespace Android.Gms.Analytics
{
    public class GoogleAnalytics : Java.Lang.Object
    {
        static readonly GoogleAnalytics Instance = new GoogleAnalytics();

        public static GoogleAnalytics GetInstance(Context context) => Instance;

        public int LocalDispatchPeriod { get; private set; }

        public IList<Tracker> Trackers { get; } = new List<Tracker>();

        public void SetLocalDispatchPeriod(int dispatchPeriodInSeconds)
        {
            LocalDispatchPeriod = dispatchPeriodInSeconds;
        }

        public Tracker NewTracker(string trackingId)
        {
            var tracker = new Tracker(trackingId);
            Trackers.Add(tracker);
            return tracker;
        }
    }

    public class Tracker : Java.Lang.Object
    {
        internal Tracker(string trackingId)
        {
            Set("&tid", trackingId);
        }

        public IDictionary<string, string> Fields { get; } = new Dictionary<string, string>();

        public IList<IDictionary<string, string>> Hits { get; } = new List<IDictionary<string, string>>();

        public bool ExceptionReporting { get; private set; }

        public bool AutoActivityTracking { get; private set; }

        public void EnableExceptionReporting(bool enable) => ExceptionReporting = enable;

        /// <summary>
        /// Only the flag is kept: no screen view is sent when an activity starts, as the library's
        /// automatic tracking does.
        /// </summary>
        public void EnableAutoActivityTracking(bool enabled) => AutoActivityTracking = enabled;

        public void EnableAdvertisingIdCollection(bool enabled) => Set("&aip", enabled ? "0" : "1");

        public void SetAppName(string appName) => Set("&an", appName);

        public void SetScreenName(string screenName) => Set("&cd", screenName);

        public void Set(string key, string value)
        {
            lock (Fields)
                Fields[key] = value;
        }

        /// <summary>
        /// Records the hit with the tracker's fields under it.
        /// </summary>
        public void Send(IDictionary<string, string> @params)
        {
            lock (Fields)
            {
                // The hit holds only the tracker's fields overlaid by the builder's params; the
                // library also adds its own fields, such as the client id, and queues the hit for
                // dispatch every LocalDispatchPeriod seconds, a value that is stored here and
                // never used.
                var hit = new Dictionary<string, string>(Fields);
                foreach (var param in @params)
                    hit[param.Key] = param.Value;
                Hits.Add(hit);
            }
        }
    }

    public class HitBuilders : Java.Lang.Object
    {
        public class HitBuilder<T> : Java.Lang.Object where T : HitBuilder<T>
        {
            readonly Dictionary<string, string> _params = new Dictionary<string, string>();

            protected HitBuilder(string hitType)
            {
                Set("&t", hitType);
            }

            public T Set(string paramName, string paramValue)
            {
                _params[paramName] = paramValue;
                return (T)this;
            }

            public T SetCustomDimension(int index, string dimension) => Set("&cd" + index, dimension);

            public IDictionary<string, string> Build() => new Dictionary<string, string>(_params);
        }

        public class ScreenViewBuilder : HitBuilder<ScreenViewBuilder>
        {
            public ScreenViewBuilder() : base("screenview")
            {
            }
        }

        public class EventBuilder : HitBuilder<EventBuilder>
        {
            public EventBuilder() : base("event")
            {
            }

            public EventBuilder SetCategory(string category) => Set("&ec", category);

            public EventBuilder SetAction(string action) => Set("&ea", action);

            public EventBuilder SetLabel(string label) => Set("&el", label);

            public EventBuilder SetValue(long value) => Set("&ev", value.ToString());
        }

        public class TimingBuilder : HitBuilder<TimingBuilder>
        {
            public TimingBuilder(string category, string variable, long value) : base("timing")
            {
                Set("&utc", category);
                Set("&utv", variable);
                Set("&utt", value.ToString());
            }
        }
    }
}
