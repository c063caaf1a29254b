// Stands in for SQLite.Net-PCL and SQLiteNetExtensions: SQLite.Net's SQLiteConnection, opened from an
// ISQLitePlatform and a path, is sqlite-net's SQLiteConnection; GetAllWithChildren reads a whole table.
using System.Collections.Generic;
using SQLite.Net;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    /// <summary>
    /// Marks the platform an SQLite.Net connection runs on; sqlite-net finds its native library itself.
    /// </summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net
{
    public class SQLiteConnection : global::SQLite.SQLiteConnection
    {
        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath) : base(databasePath)
        {
        }
    }
}

namespace SQLiteNetExtensions.Extensions
{
    public static class ReadOperations
    {
        /// <summary>
        /// The app's stored types declare no relationships, so there are no children to load.
        /// </summary>
        public static List<T> GetAllWithChildren<T>(this SQLiteConnection conn) where T : new()
        {
            return conn.Table<T>().ToList();
        }
    }
}
