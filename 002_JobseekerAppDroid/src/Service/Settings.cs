/*
 * Opens its preferences file lazily on first use and then reuses it. Reads choose a typed getter
 * by T, and writes choose a typed setter by the runtime value, so a key must be read back as the
 * type it was written as.
 */
using System;
using System.Globalization;
using Android.Content;
using JobseekerApp.ServiceInterfaces;

using Application=Android.App.Application;

namespace JobseekerApp.Droid.Service
{
    /// <summary>
    /// The app's settings, kept in their own shared preferences so Clear leaves LocalStorage's values alone. A
    /// DateTime is kept as its UTC ticks, any other type as its invariant text.
    /// </summary>
    public class Settings : ISettings
    {
        private ISharedPreferences _preferences;

        ISharedPreferences Preferences
        {
            get
            {
                if(_preferences == null)
                {
                    // The file is named after the package plus ".Settings" and is private to the
                    // app.
                    _preferences = Application.Context.GetSharedPreferences(Application.Context.PackageName + ".Settings", FileCreationMode.Private);
                }
                return _preferences;
            }
        }

        public T GetValueOrDefault<T>(string key, T defaultValue)
        {
            // A missing key returns the caller's default, so the typed getters' own fallbacks
            // below are never used.
            if(!Preferences.Contains(key))
                return defaultValue;

            object value;
            if(typeof(T) == typeof(bool))
                value = Preferences.GetBoolean(key, false);
            else if(typeof(T) == typeof(int))
                value = Preferences.GetInt(key, 0);
            else if(typeof(T) == typeof(DateTime))
                value = new DateTime(Preferences.GetLong(key, 0), DateTimeKind.Utc).ToLocalTime();
            else
                value = Convert.ChangeType(Preferences.GetString(key, null), typeof(T), CultureInfo.InvariantCulture);
            return (T)value;
        }

        public bool AddOrUpdateValue<T>(string key, T value)
        {
            var editor = Preferences.Edit();
            if(value is bool b)
                editor.PutBoolean(key, b);
            else if(value is int i)
                editor.PutInt(key, i);
            else if(value is DateTime d)
                editor.PutLong(key, d.ToUniversalTime().Ticks);
            else
                editor.PutString(key, Convert.ToString(value, CultureInfo.InvariantCulture));
            // Commit writes synchronously and returns whether the write succeeded, and that result
            // goes back to the caller.
            return editor.Commit();
        }

        public void Clear()
        {
            var editor = Preferences.Edit();
            editor.Clear();
            editor.Commit();
        }
    }
}
