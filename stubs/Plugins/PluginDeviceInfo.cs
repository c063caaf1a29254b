// Stands in for Plugin.DeviceInfo: CrossDeviceInfo.Current describes this machine as the Android device the
// app runs on.
using System;
using System.Runtime.InteropServices;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public enum Platform
    {
        Android
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfoImplementation Current { get; } = new DeviceInfoImplementation();
    }

    public class DeviceInfoImplementation
    {
        public string Id => Environment.MachineName;

        public string Model => RuntimeInformation.OSDescription;

        public string Version => Environment.OSVersion.Version.ToString();

        public System.Version VersionNumber => Environment.OSVersion.Version;

        public Platform Platform => Platform.Android;
    }
}
