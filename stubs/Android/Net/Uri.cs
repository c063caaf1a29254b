// Stands in for Android.Net.Uri: a parsed URI string. Path is the decoded path (for a file URI or a bare path,
// the file's path on this machine).
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _uriString;
        readonly System.Uri _uri;

        Uri(string uriString)
        {
            _uriString = uriString;
            System.Uri.TryCreate(uriString, System.UriKind.Absolute, out _uri);
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public string Path => _uri == null ? _uriString : _uri.IsFile ? _uri.LocalPath : System.Uri.UnescapeDataString(_uri.AbsolutePath);

        public override string ToString() => _uriString;
    }
}
