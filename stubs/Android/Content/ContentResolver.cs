// Stands in for Android.Content.ContentResolver over this machine's files: a Uri names a file by its path. Query
// gives one row with the file's display name and size (the openable columns), or null when no such file exists;
// OpenInputStream opens the file for reading.
using System.IO;
using Android.Database;

namespace Android.Content
{
    public class ContentResolver : Java.Lang.Object
    {
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var file = new FileInfo(uri.Path);
            if (!file.Exists)
                return null;
            return new RowCursor(new[] { Android.Provider.MediaStore.MediaColumns.DisplayName, Android.Provider.MediaStore.MediaColumns.Size },
                new[] { file.Name, file.Length.ToString() });
        }

        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return File.OpenRead(uri.Path);
        }
    }
}
