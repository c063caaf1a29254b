/*
 * Stores strings, and objects serialised to JSON, in one private Android SharedPreferences file
 * named after the package with a ".SecureStorage" suffix. The file is opened on first access and
 * cached in _preferences. Writes go through an editor and Commit, which writes synchronously.
 * Reads return null for a missing key or a failure, and GetAndRemove reads a value and then
 * deletes it.
 */
using Android.Content;
using JobseekerApp.ServiceInterfaces;

using Newtonsoft.Json;

using Application=Android.App.Application;

namespace JobseekerApp.Droid.Service
{
    public class LocalStorage : ILocalStorage
    {
        private ISharedPreferences _preferences;
        public LocalStorage()
        {
        }

        ISharedPreferences Preferences
        {
            get
            {
                if(_preferences == null)
                {
                	// Private mode keeps the file readable only by this app.
                	_preferences = Application.Context.GetSharedPreferences(Application.Context.PackageName + ".SecureStorage", FileCreationMode.Private);
                }
                return _preferences;
            }
        }

        public void PutString(string key, string value)
        {
            var editor = Preferences.Edit();
            editor.PutString(key, value);
            editor.Commit();
        }

        public void PutObject(string key, object value)
        {
            // The object is stored as JSON text, so a caller reads it back with Get and
            // deserialises it itself.
            var jsonString = JsonConvert.SerializeObject(value);
            PutString(key, jsonString);
        }

        public void Remove(string key)
        {
            if(Preferences.Contains(key))
            {
                var editor = Preferences.Edit();
                editor.Remove(key);
                editor.Commit();
            }
        }

        public string Get(string key)
        {
            try
            {
                // The null default marks a missing key; if GetString throws, for example on a
                // non-string entry, the result is also null.
                return Preferences.GetString(key, null);
            }
            catch(System.Exception)
            {
                return null;
            }
        }

        public string GetAndRemove(string key)
        {
            var value = Get(key);
            // Null means there is nothing to remove, so Remove is skipped; an empty string is
            // still removed.
            if(value != null)
                Remove(key);
            return value;
        }
    }
}
