/*
 * Saves, loads and deletes text files by name in the app's Personal folder. Any I/O failure
 * becomes a return value instead of an exception: false from SaveFile and DeleteFile, null from
 * LoadFile.
 */
using System;
using System.IO;
using JobseekerApp.ServiceInterfaces;

namespace JobseekerApp.Droid.Service
{
    public class FileSystem : IFileSystem
    {
        #region IFileSystem implementation
        /// <summary>
        /// File.WriteAllText replaces the contents of any existing file with the same name.
        /// </summary>
        public bool SaveFile(string filename, string textToSave)
        {
            try
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var filePath = Path.Combine(path, filename);
                System.IO.File.WriteAllText(filePath, textToSave);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string LoadFile(string filename)
        {
            try
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var filePath = Path.Combine(path, filename);
                // A missing file throws here and so returns null, the same as any other read
                // failure.
                return System.IO.File.ReadAllText(filePath);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public bool DeleteFile(string filename)
        {
            try
            {
                var path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                var filePath = Path.Combine(path, filename);
                // File.Delete does not throw for a file that is not there, so deleting a missing
                // name still returns true.
                System.IO.File.Delete(filePath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion
    }
}
