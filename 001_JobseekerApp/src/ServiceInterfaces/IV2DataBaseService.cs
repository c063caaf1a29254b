/*
 * Exposes the SQLite.Net platform and the file path that a database connection is built from.
 */
using SQLite.Net.Interop;

namespace JobseekerApp.ServiceInterfaces
{
    public interface IV2DataBaseService
    {
        ISQLitePlatform SQLPlatform { get; }	
        string DatabasePath { get; }

    }
}
