// Stands in for FFImageLoading.Forms: CachedImage, here a plain Forms Image.
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
    }
}
