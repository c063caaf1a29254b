/*
 * Reports which app platform a job action comes from: AndroidApp when Xamarin.Forms reports
 * Android, and IosApp for every other platform.
 */
using System.Net.Http;
using JobseekerApp.Helpers;
using static JobseekerApp.Model.Enums.Utils;
using ModernHttpClient;
using Xamarin.Forms;

namespace JobseekerApp.Utils
{
    public static class CommonUtils
	{
        public static JobActionSource GetJobActionSource()
        {
            if (Device.OS.Equals(TargetPlatform.Android))
            {
                return JobActionSource.AndroidApp;
            }
            return JobActionSource.IosApp;
        }
	}
}
