/*
 * Declares one operation that takes a deeplink, a URL and an intent prefix string.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface IUrlSchemeService
    {
		void OpenDeeplinkOrUrl(string deeplink ,string url, string intentStartsWith);
    }
}
