/*
 * Wraps the static Xamarin Insights API behind IInsightsService, with one lazily created instance
 * from GetInsightsServiceInstance. Initialize_NativeXIS starts Insights once. The event, identity,
 * report and timing calls check IsInitialized and do nothing before that, so early calls are
 * dropped rather than failing. LogDebug and LogError bypass Insights and write to the Android log.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Util;
using JobseekerApp.ServiceInterfaces;
using Xamarin;

namespace JobseekerApp.Droid.Service
{
    public class InsightsService : IInsightsService
    {
        private static InsightsService thisRef = null;

        public static InsightsService GetInsightsServiceInstance()
        {
            if (thisRef == null)
                thisRef = new InsightsService();

            return thisRef;
        }

        public void Initialize_NativeXIS(Android.Content.Context AppContext = null)
        {
            // The IsInitialized guard makes repeated initialization calls harmless.
            if (!IsInitialized)
                Insights.Initialize("YOUR_INSIGHTS_API_KEY", AppContext.ApplicationContext, false);
        }

        public void SendEvent(string eventName, Dictionary<string, string> parameters)
        {
            if (IsInitialized)
                Insights.Track(eventName, parameters);
        }

        public void SendIdentity(string uniqueUserIdentifier, Dictionary<string, string> traits)
        {
            if (IsInitialized)
            {
                // Only email, first name and last name are forwarded. A missing trait comes
                // through as null, and any other traits are dropped.
                string email, firstName, lastName;
                traits.TryGetValue("email", out email);
                traits.TryGetValue("firstName", out firstName);
                traits.TryGetValue("lastName", out lastName);

                var idTraits = new Dictionary<string, string>() 
                {
                    {"email", email},
                    {"firstName", firstName},
                    {"lastName", lastName}
                };

                Insights.Identify(uniqueUserIdentifier, idTraits);
            }
        }

        public void Report(Exception exception, IDictionary extraData = null, bool isError = true)
        {
            if (IsInitialized)
                Insights.Report(exception, extraData, isError ? Insights.Severity.Error : Insights.Severity.Warning);
        }

        /// <summary>
        /// Returns the started handle for StopTimedEvent. Before initialization it returns a plain
        /// object instead, and StopTimedEvent ignores that object because it checks IsInitialized
        /// too.
        /// </summary>
        public object StartTimedEvent(string eventName)
        {
            if (IsInitialized)
            {
                var tracking = Insights.TrackTime(eventName);
                tracking.Start();

                return tracking;
            }
            else
                return new object();
        }

        public void StopTimedEvent(object timeHandle)
        {
            if (IsInitialized)
            {
                // The cast expects the handle that StartTimedEvent returned.
                var tracking = (ITrackHandle)timeHandle;
                tracking.Stop();
            }
        }

        /// <summary>
        /// Passing true turns off collection, transmission and exception catching together; passing
        /// false turns all three back on.
        /// </summary>
        public void DisableInsight(bool disable = false)
        {
            Insights.DisableCollection = disable;
            Insights.DisableDataTransmission = disable;
            Insights.DisableExceptionCatching = disable;

            if (disable)
            {
                Insights.DisableCollectionTypes = Insights.CollectionTypes.DeviceId;
                Insights.DisableCollectionTypes = Insights.CollectionTypes.Connectivity;
                Insights.DisableCollectionTypes = Insights.CollectionTypes.Device;
            }
        }


        public bool IsInitialized
        {
            get { return Insights.IsInitialized; }
        }


        /// <summary>
        /// Both log methods write to the Android log under the given tag, whether or not Insights
        /// has been initialized.
        /// </summary>
        public void LogDebug(string message, string tag = "jobboard.example")
        {
            Log.Debug(tag, message);
        }

        public void LogError(string message, string tag = "jobboard.example")
        {
            Log.Error(tag, message);
        }

    }
}
