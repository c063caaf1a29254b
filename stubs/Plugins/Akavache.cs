// Stands in for Akavache and Akavache.Sqlite3: BlobCache.LocalMachine and BlobCache.Secure as key to JSON
// stores, each an SQLite file (through sqlite-net) under the app's data folder, with each key's creation time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using Newtonsoft.Json;
using SQLite;

namespace Akavache
{
    public static class BlobCache
    {
        static readonly object _gate = new object();
        static IBlobCache _localMachine;
        static IBlobCache _secure;
        static string _folder;

        public static string ApplicationName { get; set; }

        public static IBlobCache LocalMachine
        {
            get { lock (_gate) return Current(ref _localMachine, nameof(LocalMachine)); }
        }

        public static IBlobCache Secure
        {
            get { lock (_gate) return Current(ref _secure, nameof(Secure)); }
        }

        // A new data folder is a new install: the caches opened for the old one are let go.
        static IBlobCache Current(ref IBlobCache cache, string cacheName)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            if (folder != _folder)
            {
                _folder = folder;
                _localMachine = _secure = null;
            }
            return cache ?? (cache = Open(folder, cacheName));
        }

        // The file is named from the application name in force when the cache is first used.
        static IBlobCache Open(string folder, string cacheName)
        {
            Directory.CreateDirectory(folder);
            return new Sqlite3.SQLitePersistentBlobCache(Path.Combine(folder, $"{ApplicationName ?? "Default"}.{cacheName}.db"));
        }
    }

    public interface IBlobCache
    {
        IObservable<T> GetObject<T>(string key);
        IObservable<Unit> InsertObject<T>(string key, T value);
        IObservable<DateTimeOffset?> GetCreatedAt(string key);
        IObservable<Unit> InvalidateObject<T>(string key);
        IObservable<Unit> InvalidateAllObjects<T>();
        IObservable<Unit> InvalidateAll();
        IObservable<Unit> Flush();
    }
}

namespace Akavache.Sqlite3
{
    public class CacheElement
    {
        [PrimaryKey]
        public string Key { get; set; }
        public string TypeName { get; set; }
        public string Value { get; set; }
        public long CreatedAt { get; set; }
    }

    /// <summary>
    /// Every call does its work at once, under one lock, and hands back an observable of the result
    /// (or of the error), so a write lands even if no one subscribes.
    /// </summary>
    public class SQLitePersistentBlobCache : IBlobCache
    {
        readonly object _lock = new object();
        readonly SQLiteConnection _connection;

        public SQLitePersistentBlobCache(string databaseFile)
        {
            _connection = new SQLiteConnection(databaseFile);
            _connection.CreateTable<CacheElement>();
        }

        public IObservable<T> GetObject<T>(string key) => Run(() =>
        {
            var element = _connection.Find<CacheElement>(key);
            if (element == null)
                throw new KeyNotFoundException("No cached value for " + key);
            return JsonConvert.DeserializeObject<T>(element.Value);
        });

        public IObservable<Unit> InsertObject<T>(string key, T value) => Run(() =>
        {
            _connection.InsertOrReplace(new CacheElement
            {
                Key = key,
                TypeName = typeof(T).FullName,
                Value = JsonConvert.SerializeObject(value),
                CreatedAt = DateTimeOffset.UtcNow.UtcTicks
            });
        });

        public IObservable<DateTimeOffset?> GetCreatedAt(string key) => Run(() =>
        {
            var element = _connection.Find<CacheElement>(key);
            return element == null ? (DateTimeOffset?)null : new DateTimeOffset(element.CreatedAt, TimeSpan.Zero);
        });

        public IObservable<Unit> InvalidateObject<T>(string key) => Run(() => { _connection.Delete<CacheElement>(key); });

        public IObservable<Unit> InvalidateAllObjects<T>()
        {
            var typeName = typeof(T).FullName;
            return Run(() => { _connection.Table<CacheElement>().Delete(e => e.TypeName == typeName); });
        }

        public IObservable<Unit> InvalidateAll() => Run(() => { _connection.DeleteAll<CacheElement>(); });

        // Each write is committed when it is made, so there is nothing left to flush.
        public IObservable<Unit> Flush() => Observable.Return(Unit.Default);

        IObservable<Unit> Run(Action action) => Run(() => { action(); return Unit.Default; });

        IObservable<T> Run<T>(Func<T> func)
        {
            try
            {
                lock (_lock)
                    return Observable.Return(func());
            }
            catch (Exception ex)
            {
                return Observable.Throw<T>(ex);
            }
        }
    }
}
