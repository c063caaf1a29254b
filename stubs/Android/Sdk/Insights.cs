// Stands in for Xamarin Insights (the Xamarin.Insights class and ITrackHandle): it records what it is told
// (its initialisation, events, identity, reports, timed events and the collection switches) and sends nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Android.Content;

namespace Xamarin
{
    public interface ITrackHandle : IDisposable
    {
        void Start();
        void Stop();
    }

    public static class Insights
    {
        public enum Severity
        {
            Warning,
            Error,
            Critical
        }

        [Flags]
        public enum CollectionTypes
        {
            DeviceId = 1,
            Connectivity = 2,
            Device = 4
        }

        public static bool IsInitialized { get; private set; }

        public static string ApiKey { get; private set; }

        public static bool DisableCollection { get; set; }

        public static bool DisableDataTransmission { get; set; }

        public static bool DisableExceptionCatching { get; set; }

        public static CollectionTypes DisableCollectionTypes { get; set; }

        public static string UserIdentifier { get; private set; }

        public static IDictionary<string, string> UserTraits { get; private set; }

        public static IList<KeyValuePair<string, IDictionary<string, string>>> Events { get; } = new List<KeyValuePair<string, IDictionary<string, string>>>();

        public static IList<KeyValuePair<Exception, Severity>> Reports { get; } = new List<KeyValuePair<Exception, Severity>>();

        /// <summary>
        /// appContext and blockOnStartupCrashReporting are ignored, and no handler for unhandled
        /// exceptions is installed, so a crash is never recorded in Reports.
        /// </summary>
        public static void Initialize(string apiKey, Context appContext, bool blockOnStartupCrashReporting = true)
        {
            ApiKey = apiKey;
            IsInitialized = true;
        }

        public static void Track(string trackIdentifier, IDictionary<string, string> table = null)
        {
            lock (Events)
                Events.Add(new KeyValuePair<string, IDictionary<string, string>>(trackIdentifier, table));
        }

        public static void Identify(string uid, IDictionary<string, string> table)
        {
            UserIdentifier = uid;
            UserTraits = table;
        }

        /// <summary>
        /// extraData is dropped: only the exception and the severity are kept, and a null exception
        /// is listed as given.
        /// </summary>
        public static void Report(Exception exception = null, IDictionary extraData = null, Severity warningLevel = Severity.Warning)
        {
            lock (Reports)
                Reports.Add(new KeyValuePair<Exception, Severity>(exception, warningLevel));
        }

        public static ITrackHandle TrackTime(string identifier, IDictionary<string, string> table = null) => new TrackHandle(identifier, table);

        /// <summary>
        /// Stop records the event with the time since Start, in milliseconds, under "Duration".
        /// </summary>
        class TrackHandle : ITrackHandle
        {
            readonly string _identifier;
            readonly IDictionary<string, string> _table;
            readonly Stopwatch _watch = new Stopwatch();

            public TrackHandle(string identifier, IDictionary<string, string> table)
            {
                _identifier = identifier;
                _table = table;
            }

            public void Start() => _watch.Restart();

            public void Stop()
            {
                _watch.Stop();
                var table = _table == null ? new Dictionary<string, string>() : new Dictionary<string, string>(_table);
                table["Duration"] = _watch.ElapsedMilliseconds.ToString();
                Track(_identifier, table);
            }

            public void Dispose() => Stop();
        }
    }
}
