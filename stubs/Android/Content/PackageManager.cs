// Stands in for Android.Content.PM.PackageManager: the one package installed is the app itself (its version is
// its assembly's version), and no other app is here to handle an intent.
using System;
using System.Collections.Generic;

namespace Android.Content.PM
{
    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// The flags are ignored. With Activities, Android would also list the package's
        /// activities, which this stub's PackageInfo does not carry.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            var app = Android.App.Application.Instance;
            if (app == null || packageName != app.PackageName)
                throw new NameNotFoundException(packageName);
            return new PackageInfo
            {
                PackageName = packageName,
                VersionName = app.GetType().Assembly.GetName().Version.ToString()
            };
        }

        public IList<ResolveInfo> QueryIntentActivities(Intent intent, PackageInfoFlags flags)
        {
            return new List<ResolveInfo>();
        }

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public string VersionName { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
        public ActivityInfo ActivityInfo { get; set; }
    }

    public class ActivityInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
    }
}
