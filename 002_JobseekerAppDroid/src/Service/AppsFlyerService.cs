/*
 * Forwards app analytics to the AppsFlyer SDK through its shared AppsFlyerLib.Instance.
 * Initialize_NativeAFS registers the GCM project number and starts tracking. After that, the
 * email, login and custom-event calls report into that SDK session. GetAFSInstance hands out a
 * single lazily created object for the process.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using JobseekerApp;
using JobseekerApp.ServiceInterfaces;
using Java.Lang;
using Android.Gms.Common;
using Android.Util;
using Com.Appsflyer;
using JobseekerApp.Droid.Service;
using Java.Util;

namespace JobseekerApp.Droid.Service
{
    public class AppsFlyerService : IAppsFlyerService
    {
        static AppsFlyerService thisRef = null;

        public static AppsFlyerService GetAFSInstance()
        {  
            // The first call creates the object and stores it in thisRef; every later call returns
            // that same object.
            return thisRef ?? (thisRef = new AppsFlyerService());
        }

        public void Initialize_NativeAFS(Application app, Context ctx)
        {
            AppsFlyerLib.Instance.SetGCMProjectNumber(ctx, "YOUR_GCM_PROJECT_NUMBER");
            AppsFlyerLib.Instance.StartTracking(app, "YOUR_APPSFLYER_DEV_KEY");
        }


        public void SetCandidateEmail(string email)
        {
            // The email is passed without hashing, because the crypt type is None.
            AppsFlyerLib.Instance.SetUserEmails(AppsFlyerProperties.EmailsCryptType.None, email);
        }

        public void TrackEvent(string eventType, Dictionary<string, object> eventData)
        {
            // Values that are not Java objects reach the SDK as Java strings.
            var eventDataJava = eventData.ToDictionary(x => x.Key, x => x.Value == null ? null : x.Value as Java.Lang.Object ?? new Java.Lang.String(x.Value.ToString()));
            AppsFlyerLib.Instance.TrackEvent(Android.App.Application.Context, eventType, eventDataJava);
        }

        public void TrackLogin()
        {
            // Login is reported as the SDK's predefined login event and carries no event values.
            AppsFlyerLib.Instance.TrackEvent(Application.Context, AFInAppEventType.Login, null);
        }
    }
}
