/*
 * Contract for a typed key-value store with read defaults and clearing.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
        void Clear();
    }
}
