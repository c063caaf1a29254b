// Stands in for the AppsFlyer SDK, Com.Appsflyer: it records what it is told (GCM project number, dev key,
// user e-mails, in-app events) and sends nothing.
using System.Collections.Generic;
using Android.Content;

namespace Com.Appsflyer
{
    public static class AFInAppEventType
    {
        public const string Login = "af_login";
    }

    public class AppsFlyerProperties : Java.Lang.Object
    {
        public enum EmailsCryptType
        {
            None,
            Sha1,
            Md5
        }
    }

    public class AppsFlyerLib : Java.Lang.Object
    {
        public static AppsFlyerLib Instance { get; } = new AppsFlyerLib();

        public string GcmProjectNumber { get; private set; }

        public string DevKey { get; private set; }

        public AppsFlyerProperties.EmailsCryptType EmailsCryptType { get; private set; }

        public string[] UserEmails { get; private set; }

        public IList<KeyValuePair<string, IDictionary<string, Java.Lang.Object>>> Events { get; } = new List<KeyValuePair<string, IDictionary<string, Java.Lang.Object>>>();

        public void SetGCMProjectNumber(Context context, string projectNumber)
        {
            GcmProjectNumber = projectNumber;
        }

        public void StartTracking(Android.App.Application application, string devKey)
        {
            DevKey = devKey;
        }

        public void SetUserEmails(AppsFlyerProperties.EmailsCryptType cryptMethod, params string[] emails)
        {
            EmailsCryptType = cryptMethod;
            // The e-mails are kept exactly as given, whatever the crypt type; the SDK hashes them
            // with the chosen method before sending, which this stub never does.
            UserEmails = emails;
        }

        public void TrackEvent(Context context, string eventName, IDictionary<string, Java.Lang.Object> eventValues)
        {
            lock (Events)
                Events.Add(new KeyValuePair<string, IDictionary<string, Java.Lang.Object>>(eventName, eventValues));
        }
    }
}
