/*
 * Declares the acquisition of adorned images: a grab from settings, and getting the last image as
 * an adorned image, a raw image or a raw copy. It also builds an adorned image from a raw image
 * and a reduced area. An acquisition to file returns only metadata, and the image context getters
 * come from IImageMetaDataProvider.
 */
using System.Drawing;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Common.Metadata.Interfaces.Quantified;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Acquires adorned images and raw images.
    /// </summary>
    public interface IAdornedImageAcquisition : IImageMetaDataProvider
    {
        AdornedImage AcquireImage(ImageGrabSettings grabSettings);

        IMetadataQuantified AcquireImage(ImageGrabSettingsFile grabSettings);

        AdornedImage GetImage(ImageGetSettings getImageSettings);

        RawImage GetRawImage(ImageGetSettings getImageSettings);

        RawImage GetRawImageCopy(ImageGetSettings getImageSettings);

        /// <summary>
        /// grabSettings is optional and defaults to null.
        /// </summary>
        AdornedImage CreateAdornedImage(RawImage rawImage, Rectangle reducedArea, ImageGrabSettings grabSettings = null);
    }
}
