// Stands in for the ExactTarget (Salesforce Marketing Cloud) push SDK, Com.Exacttarget.Etpushsdk: it records
// what it is told (the configuration, tags, attributes, subscriber key, push on or off, the objects registered
// on its event bus) and sends nothing. ConfigureSdk makes the ETPush instance and reports success to the
// listener, as the SDK does once Google Play services answer.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Common;
using Java.Lang;

namespace Com.Exacttarget.Etpushsdk
{
    public class ETException : Java.Lang.Exception
    {
        public ETException(string message) : base(message)
        {
        }
    }

    public interface IETLogListener
    {
        void Out(int p0, string p1, string p2, Throwable p3);
    }

    public interface IETPushConfigureSdkListener
    {
        void OnETPushConfigurationFailed(ETException p0);
        void OnETPushConfigurationSuccess(ETPush etPush, ETRequestStatus etRequestStatus);
    }

    public class ETRequestStatus : Java.Lang.Object
    {
        public int GooglePlayServiceStatusCode { get; internal set; }
    }

    public class ETPushConfig : Java.Lang.Object
    {
        public string EtAppId { get; private set; }
        public string AccessToken { get; private set; }
        public string GcmSenderId { get; private set; }
        public bool AnalyticsEnabled { get; private set; }
        public bool LocationEnabled { get; private set; }
        public bool WamaEnabled { get; private set; }
        public int LogLevel { get; private set; }
        public Class OpenDirectRecipientClass { get; private set; }
        public int NotificationResourceId { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly ETPushConfig _config = new ETPushConfig();

            public Builder(Context context)
            {
            }

            public Builder SetEtAppId(string etAppId) { _config.EtAppId = etAppId; return this; }
            public Builder SetAccessToken(string accessToken) { _config.AccessToken = accessToken; return this; }
            public Builder SetGcmSenderId(string gcmSenderId) { _config.GcmSenderId = gcmSenderId; return this; }
            public Builder SetAnalyticsEnabled(bool enabled) { _config.AnalyticsEnabled = enabled; return this; }
            public Builder SetLocationEnabled(bool enabled) { _config.LocationEnabled = enabled; return this; }
            public Builder SetWamaEnabled(bool enabled) { _config.WamaEnabled = enabled; return this; }
            public Builder SetLogLevel(int logLevel) { _config.LogLevel = logLevel; return this; }
            public Builder SetOpenDirectRecipientClass(Class recipient) { _config.OpenDirectRecipientClass = recipient; return this; }
            public Builder SetNotificationResourceId(int resourceId) { _config.NotificationResourceId = resourceId; return this; }

            public ETPushConfig Build() => _config;
        }
    }

    public class ETPush : Java.Lang.Object
    {
        ETPush(ETPushConfig config)
        {
            Config = config;
        }

        public static ETPush Instance { get; private set; }

        public ETPushConfig Config { get; }

        /// <summary>
        /// A new random id is made for each ETPush, so it changes on every run; the SDK keeps one
        /// device id for the installation.
        /// </summary>
        public string DeviceId { get; } = Guid.NewGuid().ToString();

        public bool IsPushEnabled { get; private set; } = true;

        public string SubscriberKey { get; private set; }

        public IList<string> Tags { get; } = new List<string>();

        public IDictionary<string, string> Attributes { get; } = new Dictionary<string, string>();

        public string SDKState => "ETPush: appId=" + Config.EtAppId + " deviceId=" + DeviceId + " pushEnabled=" + IsPushEnabled
            + " subscriberKey=" + SubscriberKey + " tags=[" + string.Join(",", Tags) + "] attributes=" + Attributes.Count;

        public static void ConfigureSdk(ETPushConfig config, IETPushConfigureSdkListener listener)
        {
            Instance = new ETPush(config);
            // The listener is called at once, before ConfigureSdk returns, and
            // OnETPushConfigurationFailed is never called; the SDK answers later and can fail.
            listener?.OnETPushConfigurationSuccess(Instance, new ETRequestStatus { GooglePlayServiceStatusCode = ConnectionResult.Success });
        }

        public void AddTag(string tag)
        {
            if (!Tags.Contains(tag))
                Tags.Add(tag);
        }

        public void AddAttribute(string key, string value)
        {
            Attributes[key] = value;
        }

        public void SetSubscriberKey(string subscriberKey)
        {
            SubscriberKey = subscriberKey;
        }

        public void EnablePush()
        {
            IsPushEnabled = true;
        }

        public void DisablePush()
        {
            IsPushEnabled = false;
        }
    }
}

namespace Com.Exacttarget.Etpushsdk.Event
{
    public class PushReceivedEvent : Java.Lang.Object
    {
    }

    public class RegistrationEvent : Java.Lang.Object
    {
    }

    public class ServerErrorEvent : Java.Lang.Object
    {
    }
}

namespace Com.Exacttarget.Etpushsdk.Util
{
    public class EventBus : Java.Lang.Object
    {
        public static EventBus Instance { get; } = new EventBus();

        public IList<object> Subscribers { get; } = new List<object>();

        /// <summary>
        /// Registering only lists the subscriber and posts no events, so its handlers for
        /// PushReceivedEvent, RegistrationEvent or ServerErrorEvent never run.
        /// </summary>
        public void Register(object subscriber)
        {
            if (!Subscribers.Contains(subscriber))
                Subscribers.Add(subscriber);
        }
    }
}
