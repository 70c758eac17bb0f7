/*
 * Declares the imaging function group: its data source and detector managers, and four image
 * grabs. The grabs take either a beam with a single detector or with no detector named, a beam
 * with a list of detectors, or a list of data sources.
 */
using System.Collections.Generic;
using Rendario.Common.Metadata;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// The imaging function group: its data source and detector managers, and the image grabs.
    /// </summary>
    public interface IImaging
    {
        IImageDataSourceManager ImageDataSourceManager { get; }

        IDetectorManager DetectorManager { get; }

        AdornedImage GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings);

        AdornedImage GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings, Detector detector);

        /// <summary>
        /// The results are keyed by detector type, one entry per detector grabbed.
        /// </summary>
        IDictionary<DetectorType, AdornedImage> GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings, IList<Detector> detectors);

        /// <summary>
        /// The results are keyed by data source, so each image can be matched to the source that
        /// gave it.
        /// </summary>
        IDictionary<IImageDataSource, AdornedImage> GrabImage(ImageGrabSettings grabSettings, IList<IImageDataSource> dataSources);
    }
}
