/*
 * Looks up localized strings by key from the AppResources resource set, using a culture read once
 * through the ILocalize dependency service when the class is first used, and turns escaped line
 * breaks in the stored text into real ones.
 */
using System.Globalization;
using System.Reflection;
using System.Resources;
using static JobseekerApp.Model.Enums.GA;
using Xamarin.Forms;

namespace JobseekerApp.Utils
{
    public class Localize
    {
        /// <summary>
        /// Filled once by the static constructor, so a culture change made later while the app runs
        /// is not picked up here.
        /// </summary>
        private static readonly CultureInfo Ci;
        static Localize()
        {
            Ci = DependencyService.Get<ILocalize>().GetCurrentCultureInfo();
        }
        public Localize()
        {
            
        }

        public static string GetString(string key)
        {
            var asm = typeof(Localize).GetTypeInfo().Assembly;
            var resources = new ResourceManager("JobseekerApp.Resources.Resx.AppResources", asm);
            string localisedValue = resources.GetString(key, Ci);

            // Resource values may hold the two-character sequence backslash followed by n; each
            // one becomes an actual newline before the value is returned.
            if (localisedValue.Contains("\\n"))
            {
                localisedValue = localisedValue.Replace("\\n", "\n");
            }

            return localisedValue;
        }

    }
}
