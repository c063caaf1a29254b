/*
 * Maps the Android default locale to a .NET CultureInfo by changing its underscore form into a
 * hyphenated culture name, for example en_US into en-US.
 */
using System;
using System.Threading;
using Java.Util;

namespace JobseekerApp.Droid.Utils
{
    public class Localize : JobseekerApp.Utils.ILocalize
    {
        //http://stackoverflow.com/questions/17630182/change-the-locale-of-a-xamarin-forms-app
        public System.Globalization.CultureInfo GetCurrentCultureInfo() 
        {
            // This method only reads the locale and writes both forms and the thread cultures to
            // the console. SetLocale is the method that applies it.
            var androidLocale = Locale.Default;        
            var netLanguage = androidLocale.ToString().Replace("_", "-"); 
                                                                 
            System.Console.WriteLine("android:" + androidLocale.ToString());
            System.Console.WriteLine("net:" + netLanguage);
            System.Console.WriteLine(System.Threading.Thread.CurrentThread.CurrentCulture);
            System.Console.WriteLine(System.Threading.Thread.CurrentThread.CurrentUICulture);          
            return new System.Globalization.CultureInfo(netLanguage);
        } 

        public void SetLocale() 
        {
            var androidLocale = Locale.Default;        
            var netLanguage = androidLocale.ToString().Replace("_", "-"); 
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo(netLanguage);
            // Both the formatting culture and the UI culture are set, and only on the calling
            // thread.
            Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = ci;
        }

		public string Timezone 
		{
			// Gives the standard-time name of the device's zone, even while daylight saving time
			// is in effect.
			get { return System.TimeZone.CurrentTimeZone.StandardName; }
		}
    }
}
