/*
 * Loads unexpired job records from a SQLite database and reads text files, with both operations
 * serialised behind one shared lock object. Each call opens its own connection from the platform
 * and path given at construction.
 */
using System.Collections.Generic;
using System.Linq;
using JobseekerApp.Dtos;
using JobseekerApp.ServiceInterfaces;
using SQLite.Net;
using SQLite.Net.Interop;
using SQLiteNetExtensions.Extensions;
using Xamarin.Forms;

namespace JobseekerApp.Helpers
{
    public class V2DatabaseHelper
    {
        private string _path;
        private ISQLitePlatform _platform;
        private object _dbLock = new object();

        public V2DatabaseHelper(ISQLitePlatform platform, string path)
        {
            _platform = platform;
            _path = path;
        }

        internal List<Job> LoadJobs()
		{
			lock (_dbLock)
			{
				using (var conn = new SQLiteConnection(_platform, _path))
				{
					var dbResult = conn.GetAllWithChildren<Job>();
                    // The filter compares against UTC, so a job whose ExpiryOn is exactly now or
                    // earlier is dropped from the result.
                    return dbResult.Where(j => j.ExpiryOn > System.DateTime.UtcNow).ToList();
                }
			}
		}

		public string ReadText(string filePath)
		{
			lock (_dbLock)
			{
				return DependencyService.Get<IFileSystem>().LoadFile(filePath);
			}
		}
	}
}
