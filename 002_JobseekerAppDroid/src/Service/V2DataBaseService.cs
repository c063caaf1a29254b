/*
 * Gives shared code the Android SQLite database location and platform. The file jobseeker_db sits
 * in the folder that SpecialFolder.MyDocuments maps to, the app's private files directory on
 * Android, and each read of SQLPlatform creates a new platform object.
 */
using System;
using System.IO;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Droid.Service
{
    public class V2DataBaseService : IV2DataBaseService
    {
        public V2DataBaseService()
        {
        }

        public string DatabasePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "jobseeker_db");

        public SQLite.Net.Interop.ISQLitePlatform SQLPlatform => new SQLite.Net.Platform.XamarinAndroid.SQLitePlatformAndroid();
    }
}
