// Stand-in for FFImageLoading's CachedImage: a plain Image.
namespace FFImageLoading.Forms
{
    public class CachedImage : Xamarin.Forms.Image
    {
        public bool DownsampleToViewSize { get; set; }
    }
}
