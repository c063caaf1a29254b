/*
 * Configures the push-messaging SDK once when the Android process starts, and receives its
 * callbacks. OnCreate calls RegisterETPush, which registers this object on the SDK event bus and
 * then passes a built configuration, with itself as the listener, to ETPush.ConfigureSdk. The SDK
 * then calls back OnETPushConfigurationFailed or OnETPushConfigurationSuccess. On success, a
 * Google Play services problem may raise a notification, and the installed version name is added
 * as a tag. SDK exceptions go to AnalyticsHelper.LogError at information level instead of being
 * rethrown, so a failed setup leaves the app running without push.
 */
using Android.App;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Runtime;
using Com.Exacttarget.Etpushsdk;
using Com.Exacttarget.Etpushsdk.Event;
using Com.Exacttarget.Etpushsdk.Util;
using JobseekerApp.Helpers;
using JobseekerApp.Model;
using static JobseekerApp.Model.Enums;
using Java.IO;
using Java.Lang;
using Java.Util;
using Exception = System.Exception;

namespace JobseekerApp.Droid
{
    [Application(Debuggable = false, Name = "jobseekerapp.droid.Application", Icon = "@drawable/icon", Label = "@string/app_name")]
    public class Application : global::Android.App.Application, IETLogListener, IETPushConfigureSdkListener
    {
        /// <summary>
        /// Read from the global context on each use, and used as the tag suffix in the debug log
        /// lines below.
        /// </summary>
        private string PACKAGE_NAME => Android.App.Application.Context.PackageName;

        /// <summary>
        /// Xamarin needs this JNI handle constructor to build the managed wrapper around the Java
        /// application object.
        /// </summary>
        public Application(System.IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();

            // Runs after base.OnCreate, so the application context is ready before the SDK builder
            // receives `this`.
            RegisterETPush();
        }

        private void RegisterETPush()
        {
            try
            {
                // Subscribes this object so the OnEvent overloads below receive SDK bus events,
                // matched by their parameter types.
                EventBus.Instance.Register(this);

                // The builder takes the numeric Android log priority, so the enum is cast to int.
                var logLevel = (int)global::Android.Util.LogPriority.Verbose;
                // Notification taps open MainActivity, analytics and WAMA are on, and location is
                // off; the second argument makes this class the configuration listener.
                ETPush.ConfigureSdk(new ETPushConfig.Builder(this)
                                      .SetEtAppId("YOUR_ET_APP_ID")
                                      .SetAccessToken("YOUR_ET_ACCESS_TOKEN")
                                      .SetGcmSenderId("YOUR_GCM_SENDER_ID")
                                      .SetAnalyticsEnabled(true)
                                      .SetLocationEnabled(false)
                                      .SetWamaEnabled(true)
                                      .SetLogLevel(logLevel)
                                      .SetOpenDirectRecipientClass(Java.Lang.Class.FromType(typeof(MainActivity)))
                                      .SetNotificationResourceId(Resource.Drawable.icon_notifications)
                                      .Build(), this);
            }
            catch(ETException ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails() { Exception = ex, Message = ex.Message, MessageType = LogMessageType.Information });
            }
        }

        /// <summary>
        /// The listener's failure path: the error is logged to analytics and to the debug log, and
        /// nothing is retried.
        /// </summary>
        public void OnETPushConfigurationFailed(ETException p0)
        {
            AnalyticsHelper.LogError(new ErrorDetails() { Exception = p0, Message = p0.Message, MessageType = LogMessageType.Information });
            global::Android.Util.Log.Debug("~!"+PACKAGE_NAME, p0.Message);
        }

        public void OnETPushConfigurationSuccess(ETPush etPush, ETRequestStatus etRequestStatus)
        {
            // The Play services notification is shown only when the status is not Success and
            // Google reports it as user-resolvable; otherwise nothing is shown.
            if(etRequestStatus.GooglePlayServiceStatusCode != ConnectionResult.Success && GoogleApiAvailability.Instance.IsUserResolvableError(etRequestStatus.GooglePlayServiceStatusCode))
            {
                GoogleApiAvailability.Instance.ShowErrorNotification(Android.App.Application.Context, etRequestStatus.GooglePlayServiceStatusCode);
            }

            try
            {
                string s;
                // The inner try keeps a failure to read the SDK state from skipping the tag; the
                // exception message is logged in its place.
                try
                {
                    s = ETPush.Instance.SDKState;
                }
                catch(ETException ex)
                {
                    s = ex.Message;
                }
                global::Android.Util.Log.Debug("~!"+PACKAGE_NAME, s);
                // Tags the device with the versionName of the installed package; flags 0 asks only
                // for basic package info.
                etPush.AddTag(Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName,0).VersionName);
            }
            catch(ETException ex)
            {
                AnalyticsHelper.LogError(new ErrorDetails() { Exception = ex, Message = ex.Message, MessageType = LogMessageType.Information });
            }
        }

        /// <summary>
        /// Log listener callback. p1 is the tag suffix and p2 the message; the priority p0 and the
        /// throwable p3 are ignored, and everything is written at debug level.
        /// </summary>
        public void Out(int p0, string p1, string p2, Throwable p3)
        {
            global::Android.Util.Log.Debug("~!"+p1, p2);
        }

        /// <summary>
        /// Each of the three event handlers only writes a fixed debug line.
        /// </summary>
        public void OnEvent(PushReceivedEvent pushReceivedEvent)
        {
            global::Android.Util.Log.Debug("~!"+PACKAGE_NAME, "sdf");
        }

        public void OnEvent(RegistrationEvent registrationEvent)
        {
            global::Android.Util.Log.Debug("~!"+PACKAGE_NAME, "sdf");
        }

        public void OnEvent(ServerErrorEvent serverErrorEvent)
        {
            global::Android.Util.Log.Debug("~!"+PACKAGE_NAME, "sdf");
        }
    }
}
