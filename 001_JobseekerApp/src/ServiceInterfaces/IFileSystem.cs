/*
 * Text files are kept by name; saving and deleting report success as a bool.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface IFileSystem
    {
        bool SaveFile(string filename, string textToSave);
        string LoadFile(string filename);
        bool DeleteFile(string filename);
    }
}
