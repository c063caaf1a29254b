// Stands in for SQLite.Net.Platform.XamarinAndroid: the Android platform of SQLite.Net; the SQLite.Net stand-in
// (stubs/Plugins) opens its connections through sqlite-net, which finds the native library itself.
namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : SQLite.Net.Interop.ISQLitePlatform
    {
    }
}
