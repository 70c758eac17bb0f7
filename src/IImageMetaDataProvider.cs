using Rendario.Common.Metadata;
using Rendario.Common.Metadata.Interfaces.Quantified;

namespace Rendario.Applications.SAL.Infrastructure
{
    /// <summary>
    /// Gives the context (memento) of the last image in its several forms.
    /// </summary>
    public interface IImageMetaDataProvider
    {
        Memento GetCurrentImageContext();

        string GetCurrentImageContextAsIni();

        IMetadataQuantified GetCurrentImageContextAsMetadata();
    }
}
