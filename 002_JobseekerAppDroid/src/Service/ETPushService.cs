/*
 * Exposes the push SDK singleton to shared code through IETPushService. Each member reads or
 * changes ETPush.Instance directly. Most use null-conditional calls, so they do nothing or return
 * null when no instance exists, and ETDeviceId also returns null if reading the id throws.
 */
using System;
using Com.Exacttarget.Etpushsdk;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Droid.Service
{
    public class ETPushService : IETPushService
    {
        public ETPushService()
        {
        }

        public string ETDeviceId
        {
            get
            {
                try
                {
                    return ETPush.Instance?.DeviceId;
                }
                catch(Exception)
                {
                    return null;
                }
            }
        }

        public string SDKState => ETPush.Instance?.SDKState;

        public bool AreNotificationsEnabled => ETPush.Instance.IsPushEnabled;

        public void SetSubscriberKey(string userId)
        {
            ETPush.Instance?.SetSubscriberKey(userId);
        }

        /// <summary>
        /// Flips the current state: when push is enabled it calls DisablePush, otherwise
        /// EnablePush.
        /// </summary>
        public void TogglePush()
        {
            if(AreNotificationsEnabled)
                ETPush.Instance?.DisablePush();
            else
                ETPush.Instance?.EnablePush();
        }

        /// <summary>
        /// A null or empty attribute value is skipped and nothing is sent to the SDK.
        /// </summary>
        public void SetAttribute(string key, string attribute)
        {
            if(!String.IsNullOrEmpty(attribute))
                ETPush.Instance?.AddAttribute(key, attribute);
        }
    }
}
