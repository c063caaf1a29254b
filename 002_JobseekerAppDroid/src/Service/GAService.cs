/*
 * Sends every Google Analytics hit to two trackers, Tracker and TrackerCombined, which are static
 * and shared through the instance from GetGASInstance. Initialize_NativeGAS must run first,
 * because it creates both trackers and sets their options, and later calls use them directly. The
 * three send methods attach custom dimensions taken from AnalyticsHelper and swallow any
 * exception. SetScreenName and SetUserId do not catch.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Gms.Analytics;
using Android.OS;
using Android.Util;
using JobseekerApp.Droid.Service;
using JobseekerApp.Helpers;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Droid.Service
{
    public class GAService : IGAService
    {
        public static Tracker Tracker { get; set; }
        public static Tracker TrackerCombined { get; set; }

        private static GoogleAnalytics _gaInstance;
        private static GAService thisRef = null;

        public static GAService GetGASInstance()
        {
            if (thisRef == null)
            {
                thisRef = new GAService();
            }
            return thisRef;
        }

        public void Initialize_NativeGAS(Android.Content.Context AppContext = null)
        {
            _gaInstance = GoogleAnalytics.GetInstance(AppContext.ApplicationContext);

            // When no GoogleAnalytics instance is returned, the method stops early and both
            // trackers stay unset.
            if (_gaInstance == null)
                return;

            // Queued hits are dispatched every 5 seconds.
            _gaInstance.SetLocalDispatchPeriod(5);//in seconds

            Tracker = _gaInstance.NewTracker("YOUR_GA_TRACKING_ID");
            Tracker.EnableExceptionReporting(true);
            // Automatic activity tracking is off, so screen views come from explicit calls such as
            // SendScreenView.
            Tracker.EnableAutoActivityTracking(false);
            Tracker.EnableAdvertisingIdCollection(true);
            Tracker.SetAppName("jobboard.example jobs");

            TrackerCombined = _gaInstance.NewTracker("YOUR_GA_COMBINED_TRACKING_ID");
            TrackerCombined.SetAppName("jobboard.example jobs");
        }

        /// <summary>
        /// The name stays set on both trackers and applies to the hits sent after it, such as the
        /// next SendScreenView.
        /// </summary>
        public void SetScreenName(string screenName)
        {
            Tracker.SetScreenName(screenName);
            TrackerCombined.SetScreenName(screenName);
        }

        public void SendScreenView()
        {
            try
            {
                // The same parameter dictionary is sent to both trackers, so both record identical
                // screen-view hits.
                IDictionary<string, string> hitParams = new HitBuilders.ScreenViewBuilder()
                    .SetCustomDimension(AnalyticsHelper.CandidateIdIndex, AnalyticsHelper.CandidateIdValue)
                    .SetCustomDimension(AnalyticsHelper.JobIdIndex, AnalyticsHelper.JobIdValue)
                    .SetCustomDimension(AnalyticsHelper.SignedStatusIdIndex, AnalyticsHelper.SignedStatus)
                    .Build();

                Tracker.Send(hitParams);
                TrackerCombined.Send(hitParams);
            }
            catch (Exception)
            {
            }
        }

        public void SendEvent(string action, string category, string label, long? value)
        {
            try
            {
                var builder = new HitBuilders.EventBuilder();
                // Fields that are null or empty are left off the hit rather than sent as empty
                // strings.
                if (!string.IsNullOrEmpty(action))
                    builder.SetAction(action);
                if (!string.IsNullOrEmpty(category))
                    builder.SetCategory(category);
                if (!string.IsNullOrEmpty(label))
                    builder.SetLabel(label);
                if (value.HasValue)
                    builder.SetValue(value.Value);

                var hitParams = builder
                    .SetCustomDimension(AnalyticsHelper.CandidateIdIndex, AnalyticsHelper.CandidateIdValue)
                    .SetCustomDimension(AnalyticsHelper.JobIdIndex, value?.ToString() ?? string.Empty)
                    .Build();
                

                Tracker.Send(hitParams);
                TrackerCombined.Send(hitParams);
            }
            catch (Exception)
            {
            }
        }

        public void SendTiming(string category, long intervalMilliSecs, string name, string label)
        {
            try
            {
                // The timing hit carries only the candidate dimension.
                var builder = new HitBuilders.TimingBuilder(category, name, intervalMilliSecs)
                .SetCustomDimension(AnalyticsHelper.CandidateIdIndex, AnalyticsHelper.CandidateIdValue);

                var hitParams = builder.Build();

                Tracker.Send(hitParams);
                TrackerCombined.Send(hitParams);
            }
            catch (Exception)
            {
            }
        }

        public void SetUserId(string userId)
        {
            // "&uid" is the Measurement Protocol user ID parameter; once set on a tracker, it is
            // sent with every later hit from that tracker.
            Tracker.Set("&uid", userId);
            TrackerCombined.Set("&uid", userId);
        }
    }
}
