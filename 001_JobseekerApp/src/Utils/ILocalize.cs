/*
 * Reports the current culture and timezone, and sets the app locale.
 */
using System.Globalization;

namespace JobseekerApp.Utils
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();
		string Timezone { get; }
        void SetLocale();
    }
}
