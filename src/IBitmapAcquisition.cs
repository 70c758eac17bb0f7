using System.Drawing;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Acquires plain bitmaps, with their metadata where a grab gives it.
    /// </summary>
    public interface IBitmapAcquisition : IImageMetaDataProvider
    {
        AdornedBitmap AcquireImage(ImageGrabSettings grabSettings);

        Bitmap GetBitmap(ImageGetSettings getImageSettings);

        AdornedBitmap GetImage(ImageGetSettings getImageSettings);
    }
}
