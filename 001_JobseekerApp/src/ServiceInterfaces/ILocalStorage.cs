/*
 * A store keyed by string; values come back as strings, and GetAndRemove reads and deletes in one
 * call.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface ILocalStorage
    {
        void PutString(string key, string value);
        void PutObject(string key, object value);
        string Get(string key);
        string GetAndRemove(string key);
        void Remove(string key);
    }
}
