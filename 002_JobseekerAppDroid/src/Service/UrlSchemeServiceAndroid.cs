using Android.Content;
using Android.Net;
using Android.Content.PM;
using JobseekerApp.ServiceInterfaces;
using Xamarin.Forms;

namespace JobseekerApp.Droid.Service
{
	/// <summary>
	/// Opens a URL, preferring an installed app whose package name starts with a given prefix.
	/// </summary>
	public class UrlSchemeServiceAndroid : IUrlSchemeService
	{
		private static UrlSchemeServiceAndroid _instance;
		private Context _context;

		public static UrlSchemeServiceAndroid GetInstance ()
		{
			return _instance ?? (_instance = (UrlSchemeServiceAndroid)DependencyService.Get<IUrlSchemeService> ());
		}

		/// <summary>
		/// Initialize the specified appContext.
		/// </summary>
		/// <param name="appContext">Must be passed in by the Android App Activity's OnCreate method.</param>
		public void Initialize(Context appContext = null)
		{
			// Initialize must run before OpenDeeplinkOrUrl, which calls into _context without a
			// null check.
			_context = appContext;
		}

		public void OpenDeeplinkOrUrl(string deeplink, string url, string intentStartsWith = "")
		{
			Intent intent = new Intent(Intent.ActionView, Uri.Parse(url));
			// NewTask is needed because the context may not be an Activity.
			intent.AddFlags (ActivityFlags.NewTask);

			// An empty prefix skips the package lookup and lets the system choose the handler.
			if(intentStartsWith != string.Empty)
			{
				//Check to see if a different app than Browser exists to launch the intent
				var resolveInfoList = _context.PackageManager.QueryIntentActivities (intent, default(PackageInfoFlags));

				foreach (var rInfo in resolveInfoList)
				{
					// The package name is lowercased but the prefix is not, so the prefix must be
					// given in lowercase to match. When several packages match, the last one wins.
					if (rInfo.ActivityInfo.PackageName.ToLower().StartsWith(intentStartsWith))
					{
						intent.SetPackage(rInfo.ActivityInfo.PackageName);
					}
				}
			}
				
			_context.StartActivity (intent);
		}
	}
}
