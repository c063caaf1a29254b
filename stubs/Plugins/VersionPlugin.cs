// Stands in for Version.Plugin: CrossVersion.Current.Version is the version of the running app's assembly.
using Xamarin.Forms;

namespace Version.Plugin
{
    public static class CrossVersion
    {
        public static VersionImplementation Current { get; } = new VersionImplementation();
    }

    public class VersionImplementation
    {
        public string Version => Application.Current?.GetType().Assembly.GetName().Version.ToString();
    }
}
