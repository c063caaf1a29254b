/*
 * Names the Akavache SQLite blob cache type inside a static constructor that throws if ever run,
 * marked with a locally defined Preserve attribute.
 */
using System;

namespace JobseekerApp 
{
    [Preserve]
    public static class LinkerPreserve
    {
        static LinkerPreserve()
        {
            throw new Exception (typeof (Akavache.Sqlite3.SQLitePersistentBlobCache).FullName);
        }
    }

    public class PreserveAttribute : Attribute
    {
        public PreserveAttribute ()
        {
        }
    }
}
