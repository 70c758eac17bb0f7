using Rendario.Common.Metadata;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Hands out the image data sources of the beams.
    /// </summary>
    public interface IImageDataSourceManager
    {
        int GetDefaultImageDataSourceIndex(BeamType imagingSourceType);

        IImageDataSource GetDefaultImageDataSource(BeamType imagingSourceType);

        IImageDataSource GetImageDataSource(BeamType imagingSourceType, int quadIndex);

        IImageDataSource GetActiveImageDataSource();

        IImageDataSource GetActiveImageDataSource(BeamType imagingSourceType);
    }
}
