// Stands in for Android.Content.ISharedPreferences and its editor: the values of one preferences name, kept in
// memory and written, on Commit, as a JSON object to a file of the app's data folder
// (shared_prefs/<name>.json), from which they are read back when the app starts again. Reading a value as the
// wrong type throws, as Android's ClassCastException does.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);
        string GetString(string key, string defValue);
        bool GetBoolean(string key, bool defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        readonly string _file;
        readonly Dictionary<string, JsonElement> _values;

        public SharedPreferences(string file)
        {
            _file = file;
            _values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                : new Dictionary<string, JsonElement>();
        }

        public bool Contains(string key)
        {
            lock (_values)
                return _values.ContainsKey(key);
        }

        public string GetString(string key, string defValue) => Get(key, out var value) ? value.GetString() : defValue;

        public bool GetBoolean(string key, bool defValue) => Get(key, out var value) ? value.GetBoolean() : defValue;

        /// <summary>
        /// GetInt and GetLong read any JSON number that fits. So an int read with GetLong, or a
        /// small long read with GetInt, succeeds here, where Android throws a ClassCastException.
        /// </summary>
        public int GetInt(string key, int defValue) => Get(key, out var value) ? value.GetInt32() : defValue;

        public long GetLong(string key, long defValue) => Get(key, out var value) ? value.GetInt64() : defValue;

        public ISharedPreferencesEditor Edit() => new Editor(this);

        bool Get(string key, out JsonElement value)
        {
            lock (_values)
                return _values.TryGetValue(key, out value);
        }

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences _preferences;
            readonly Dictionary<string, JsonElement?> _changes = new Dictionary<string, JsonElement?>();
            bool _clear;

            public Editor(SharedPreferences preferences)
            {
                _preferences = preferences;
            }

            /// <summary>
            /// A null string is stored as a JSON null, which Contains still reports. Android treats
            /// putString with null as a remove.
            /// </summary>
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                _changes[key] = null;
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            /// <summary>
            /// A clear goes first, then the puts and removes; the file is written before this returns.
            /// </summary>
            public bool Commit()
            {
                var values = _preferences._values;
                lock (values)
                {
                    if (_clear)
                        values.Clear();
                    foreach (var change in _changes)
                    {
                        if (change.Value.HasValue)
                            values[change.Key] = change.Value.Value;
                        else
                            values.Remove(change.Key);
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(_preferences._file));
                    // Android's commit returns false when writing the file fails; here the failure
                    // throws out of Commit instead.
                    File.WriteAllText(_preferences._file, JsonSerializer.Serialize(values));
                }
                _changes.Clear();
                _clear = false;
                return true;
            }

            ISharedPreferencesEditor Put<T>(string key, T value)
            {
                _changes[key] = JsonSerializer.SerializeToElement(value);
                return this;
            }
        }
    }
}
