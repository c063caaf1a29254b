/*
 * Resizes images to a given width and height, from a file name or a stream, and returns the bytes.
 */
namespace JobseekerApp.ServiceInterfaces
{
    public interface IImageService
    {
        byte[] LoadAndResize(string filename, int width, int height);
        byte[] ResizeImage(System.IO.Stream imageStream, int width, int height);
    }
}
