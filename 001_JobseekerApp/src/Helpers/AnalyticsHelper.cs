/*
 * Sends analytics to three services resolved through DependencyService on every call: a GA
 * service, an insights service and an AppsFlyer service. It also times three launch phases with
 * shared static stopwatches. Most tracking methods catch their own exceptions and hand them to
 * LogError, which reports to the insights service and the API only while the client is connected.
 * Several methods wrap their work in Task.Run, so the caller returns before anything is sent. A
 * speed tracker expects StartTrackSpeed, then any number of Pause/Resume pairs, then
 * StopTrackSpeed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using JobseekerApp.Dtos;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using static JobseekerApp.Model.Enums.DeepLinks;
using static JobseekerApp.Model.Enums.GA;
using static JobseekerApp.Model.Enums.Utils;
using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms;
using GA = JobseekerApp.Model.Enums.GA;

namespace JobseekerApp.Helpers
{
	public class AnalyticsHelper
	{
		public AnalyticsHelper()
		{
		}

		#region Xamarin Insights
		/// <summary>
		/// The id is sent as its decimal string and traits pass through unchanged; unlike most
		/// methods here, exceptions are not caught and reach the caller.
		/// </summary>
		public static void SendIdentityToXamarinInsight(int userId, Dictionary<string, string> traits)
		{
			DependencyService.Get<IInsightsService>().SendIdentity(userId.ToString(), traits);
		}

		/// <summary>
		/// The returned object is opaque here and is the value StopTimedEvent expects to end the
		/// same event.
		/// </summary>
		public object StartTimedEvent(string eventName)
		{
			return DependencyService.Get<IInsightsService>().StartTimedEvent(eventName);
		}

		public void StopTimedEvent(object handle)
		{
			DependencyService.Get<IInsightsService>().StopTimedEvent(handle);
		}

	    public static void TrackScreenLoad(Type vmType)
	    {
	        // The name derivation and sending run on a thread-pool thread, and the string overload
	        // catches and logs any failure there.
	        Task.Run(() => {
	            var screenName = GetNameViewModel(vmType);
	            TrackScreenLoad(screenName);
	        });
	    }

	    private static string GetNameViewModel(Type viewModelType)
	    {
	        if (viewModelType == null)
	            return string.Empty;
	        // Removes every "Model" substring, so "DashboardViewModel" becomes "DashboardView"; a
	        // null type yields an empty label.
	        var vmTypeName = viewModelType.Name.Replace("Model", string.Empty);
	        return vmTypeName;
	    }

	    public static void TrackScreenLoad(string screenName)
		{
			try
			{
				// SendScreenView is given no name, so SetScreenName must run first. The insights
				// event is then named "Loaded " plus the name, such as "Loaded DashboardView",
				// with no extra data.
				DependencyService.Get<IGAService>().SetScreenName(screenName);
				DependencyService.Get<IGAService>().SendScreenView();
				DependencyService.Get<IInsightsService>().SendEvent("Loaded " + screenName, null);
			}
			catch (Exception ex)
			{
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
			}
		}

		public static void TrackLogin(Type viewModelType)
		{
		    Task.Run(() =>
		    {
		        try
		        {
		            // The Type overload of TrackEvent queues its own Task.Run, so the GA and
		            // insights event is sent separately while the AppsFlyer login call follows
		            // immediately in this task.
		            TrackEvent(EventAction.sign_in_successful, EventCategory.key_event, viewModelType, null);
		            DependencyService.Get<IAppsFlyerService>().TrackLogin();
		        }
		        catch (Exception ex)
		        {
                    LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
		        }
		    });
		}

	    public static void TrackAppsFlyerEvent(string eventType, Dictionary<string,object> eventData)
		{
            Task.Run(() =>
            {
                try
                {
                    // eventType and eventData are passed to the AppsFlyer service unchanged.
                    DependencyService.Get<IAppsFlyerService>().TrackEvent(eventType, eventData);
                }
                catch (Exception ex)
                {
                    LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                }
            });
		}

        public static void SetAppsFlyerCandidateEmail(string email)
        {
            Task.Run(() =>
            {
                try
                {
                    DependencyService.Get<IAppsFlyerService>().SetCandidateEmail(email);
                }
                catch (Exception ex)
                {
                    LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
                }
            });
        }

        public static void TrackEvent(EventAction action, EventCategory category, Type viewModelType, long? value = null)
        {
            // Deferred like TrackScreenLoad(Type); the label is the view-model type name with
            // "Model" removed.
            Task.Run(() => {
                var vmTypeName = GetNameViewModel(viewModelType);
                TrackEvent(action, category, vmTypeName, value);
            });
        }

        public static void TrackEvent(EventAction action, EventCategory category, string label, long? value = null)
        {
            try
            {
                // GA receives the enum names and the raw nullable value. The insights copy
                // flattens everything to strings under fixed keys, turning a null value into ""
                // and 42 into "42", and always uses the event name "TrackEvent".
                DependencyService.Get<IGAService>().SendEvent(action.ToString(), category.ToString(), label, value);
                var values = new Dictionary<string, string>
                {
                    { "Platform", Device.OS.ToString() },
                    { "Action", action.ToString() },
                    { "Category", category.ToString() },
                    { "Label",  label},
                    { "Value",  value.HasValue ? value.Value.ToString():string.Empty}
                };
                DependencyService.Get<IInsightsService>().SendEvent("TrackEvent", values);

            }
            catch (Exception ex)
            {
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
            }
        }

        public static void SetUserId()
        {
            // CandidateIdValue is the signed-in id as text, or an empty string when SignedInUserId
            // is zero or less; nothing here catches exceptions.
            DependencyService.Get<IGAService>().SetUserId(CandidateIdValue);
		}

		public static void TrackEventInsights(InsightsEvent action, Type viewModelType, long? value = null)
		{
			try
			{
                // Runs synchronously on the caller's thread, unlike the Type overload of
                // TrackEvent.
                var vmTypeName = GetNameViewModel(viewModelType);

				var values = new Dictionary<string, string>
				{
					{ "Platform", Device.OS.ToString() },
					{ "Action", action.ToString() },
                    { "Category", EventCategory.insights_event.ToString() },
					{ "Label",  vmTypeName},
					{ "Value",  value.HasValue ? value.Value.ToString():string.Empty}
				};
				// The category is fixed to insights_event, and the event is named after the action
				// itself rather than a shared name.
				DependencyService.Get<IInsightsService>().SendEvent(action.ToString(), values);

			}
			catch (Exception ex)
			{
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
			}
		}

		public static void LogGATiming(TimingCategory category, long interval, TimingAction name, string label)
		{
			try
			{
				// label goes to GA as given, even null, while the insights copy replaces null with
				// "". interval is in whatever unit the caller uses; StopTrackSpeed passes
				// milliseconds.
				DependencyService.Get<IGAService>().SendTiming(category.ToString(), interval, name.ToString(), label);
				var values = new Dictionary<string, string>
				{
					{ "Platform", Device.OS.ToString() },
                    { "Interval", interval.ToString() },
					{ "Category", category.ToString() },
					{ "Label",  label ?? string.Empty},
					{ "Name", name.ToString() }
				};
				DependencyService.Get<IInsightsService>().SendEvent("LogTiming", values);
			}
			catch (Exception ex)
			{
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
			}
		}

        public static async Task<bool> LogError(ErrorDetails error, IDictionary extradata = null)
        {
            try
            {
                // When offline nothing is sent but true is still returned; false comes only when
                // reporting or the API call throws. The Report flag is true only for Error-type
                // messages. Callers in this class do not await the Task, so its result is dropped.
                if (App.Client.IsConnected)
                {
                    DependencyService.Get<IInsightsService>().Report(error.OriginalException, extradata, error.MessageType == LogMessageType.Error);
                    await Service.ApiService.Get.Background.LogErrors(new List<ErrorDetails> { error }).ConfigureAwait(false);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        public static bool LogDebugToInsights(string message)
        {
            // Returns true only when the message was handed to the insights service, which happens
            // only while connected.
            if (App.Client.IsConnected)
            {
                DependencyService.Get<IInsightsService>().LogDebug(message, "jobsite.example");
                return true;
            }
            return false;
        }

		#endregion

	    #region Track speed initialization

	    /// <summary>
	    /// Each call creates a fresh running stopwatch and discards any earlier one for the same
	    /// tracker, along with its elapsed time. SpeedTracker values not listed match no case and
	    /// have no effect.
	    /// </summary>
	    public static void StartTrackSpeed(SpeedTracker speedTracker)
        {
            try
            {
                switch (speedTracker)
                {
                    case SpeedTracker.Core:
                        _swCore = new Stopwatch();
                        _swCore.Start();
                        break;
                    case SpeedTracker.Dashboard:
                        _swDashboard = new Stopwatch();
                        _swDashboard.Start();
                        break;
                    case SpeedTracker.JobStack:
                        _swJobStack = new Stopwatch();
                        _swJobStack.Start();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
            }

        }
        public static void StopTrackSpeed(SpeedTracker speedTracker, bool saveResult)
        {
            try
            {
                switch (speedTracker)
                {
                    case SpeedTracker.Core:
                        // A null stopwatch means the tracker was never started or was already
                        // stopped, so the call does nothing.
                        if (_swCore== null)
                            return;
                        _swCore.Stop();
                        if (saveResult)
                        {
                            // Only running periods count. For example, run 300 ms, pause for 1 s,
                            // resume and run 200 ms: 500 is logged.
                            LogGATiming(TimingCategory.timed_event, _swCore.ElapsedMilliseconds, TimingAction.app_launch_core,null);
                        }
                        // Clearing the field makes any further Stop, Pause or Resume for this
                        // tracker do nothing until StartTrackSpeed runs again.
                        _swCore = null;
                        break;
                    case SpeedTracker.Dashboard:
                        if (_swDashboard == null)
                            return;
                        _swDashboard.Stop();
                        if (saveResult)
                        {
                            LogGATiming(TimingCategory.timed_event, _swDashboard.ElapsedMilliseconds, TimingAction.app_launch_dashboard, null);
                        }
                        _swDashboard = null;
                        break;
                    case SpeedTracker.JobStack:
                        if (_swJobStack == null)
                            return;
                        _swJobStack.Stop();
                        if (saveResult)
                        {
                            LogGATiming(TimingCategory.timed_event, _swJobStack.ElapsedMilliseconds, TimingAction.app_launch_jobstack, null);
                        }
                        _swJobStack = null;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
            }

        }

        /// <summary>
        /// Stops the stopwatch but keeps it and its elapsed time, so ResumeTrackSpeed continues the
        /// same count; pausing twice has no further effect.
        /// </summary>
        public static void PauseTrackSpeed(SpeedTracker speedTracker)
        {
            try
            {
                switch (speedTracker)
                {
                    case SpeedTracker.Core:
                        if (_swCore == null)
                            return;
                        _swCore.Stop();
                        break;
                    case SpeedTracker.Dashboard:
                        if (_swDashboard == null)
                            return;
                        _swDashboard.Stop();
                        break;
                    case SpeedTracker.JobStack:
                        if (_swJobStack == null)
                            return;
                        _swJobStack.Stop();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
            }
        }

        public static void ResumeTrackSpeed(SpeedTracker speedTracker)
        {
            try
            {
                switch (speedTracker)
                {
                    case SpeedTracker.Core:
                        if (_swCore == null)
                            return;
                        // Stopwatch.Start adds to the time already accumulated rather than
                        // resetting it, and does nothing on a running stopwatch.
                        _swCore.Start();
                        break;
                    case SpeedTracker.Dashboard:
                        if (_swDashboard == null)
                            return;
                        _swDashboard.Start();
                        break;
                    case SpeedTracker.JobStack:
                        if (_swJobStack == null)
                            return;
                        _swJobStack.Start();
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError(new ErrorDetails { Exception = ex, Message = ex.Message });
            }
        }
        #endregion

        /// <summary>
        /// A public mutable static that starts empty; nothing in this class assigns it.
        /// </summary>
        public static string JobIdValue = string.Empty;
	    /// <summary>
	    /// Computed from App.Client on every read, so it follows sign-in and sign-out without
	    /// caching.
	    /// </summary>
	    public static string CandidateIdValue => App.Client.SignedInUserId > 0 ? App.Client.SignedInUserId.ToString() : string.Empty;
	    /// <summary>
	    /// "loggedin" when SignedInUserId is positive, otherwise "loggedout".
	    /// </summary>
	    public static string SignedStatus => App.Client.SignedInUserId > 0 ? "loggedin" : "loggedout";
		public static int CandidateIdIndex => 1;
		public static int JobIdIndex => 2;
		public static int SignedStatusIdIndex => 3;
		/// <summary>
		/// There is one stopwatch per SpeedTracker value, shared by all callers; null means not
		/// started or already stopped.
		/// </summary>
		static Stopwatch _swCore;
		static Stopwatch _swDashboard;
		static Stopwatch _swJobStack;

	}

}
