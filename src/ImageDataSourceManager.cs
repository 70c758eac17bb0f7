/*
 * Creates simulated image data sources for each beam type and hands them to callers through the
 * manager interface. GetDefaultImageDataSource keeps one instance per electron, ion and infrared
 * beam in lazily filled fields, while the active and quad getters build a fresh instance on every
 * call through CreateDefaultImageDataSource. Most public getters wrap failures in
 * SALImagingException, pass it to the SAL interface exception policy and rethrow it.
 */
namespace Rendario.Applications.SAL.Imaging
{
    using System;
    using Rendario.Applications.SAL.Beams;
    using Rendario.Applications.SAL.Infrastructure;
    using Rendario.Common.Metadata;
    using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
    using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;

    /// <summary>
    /// Manages the life of the various IImageDataSource objects.
    /// </summary>
    internal class ImageDataSourceManager : IImageDataSourceManager
    {
        private const string ImageDataSourcesObjectModelName = "Instrument.DataSources";
        
        private const string ImageDataSourceObjectModelName = "DataSource";

        private const int ElectronBeamImageDataSourceStartIndex = 0;

        private const int IonBeamImageDataSourceStartIndex = 4;

        private const int OpticalImageDataSourceStartIndex = 8;

        private const int InfraredBeamImageDataSourceStartIndex = 12;

        /// <summary>
        /// Each of these four values lies in the 0 to 3 range that ImageDataSourceCollection
        /// accepts, so the collection fields below are built without throwing.
        /// </summary>
        private const int ElectronBeamDefaultImageDataSourceCollectionIndex = 0;

        private const int IonBeamDefaultImageDataSourceCollectionIndex = 1;

        private const int OpticalDefaultImageDataSourceCollectionIndex = 2;

        private const int InfraredBeamDefaultImageDataSourceCollectionIndex = 3;

        private readonly FunctionGroup ownerFunctionGroup;

        private readonly IBeams beamsFunctionGroup;

        private readonly ISessionInformation sessionInfo;

        /// <summary>
        /// Cache fields filled on first request by GetDefaultImageDataSource and null until then;
        /// there is no optical-beam cache.
        /// </summary>
        private IImageDataSource electronBeam;

        private IImageDataSource ionBeam;

        private IImageDataSource infraredBeam;

        private readonly ImageDataSourceCollection electronBeamImageDataSourceCollection =
            new ImageDataSourceCollection(ElectronBeamDefaultImageDataSourceCollectionIndex);

        private readonly ImageDataSourceCollection ionBeamImageDataSourceCollection =
            new ImageDataSourceCollection(IonBeamDefaultImageDataSourceCollectionIndex);

        private readonly ImageDataSourceCollection opticalImageDataSourceCollection =
            new ImageDataSourceCollection(OpticalDefaultImageDataSourceCollectionIndex);

        private readonly ImageDataSourceCollection infraredBeamImageDataSourceCollection =
            new ImageDataSourceCollection(InfraredBeamDefaultImageDataSourceCollectionIndex);

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageDataSourceManager"/> class.
        /// </summary>
        /// <param name="functionGroup">The owner function group.</param>
        /// <param name="beamsFunctionGroup">The beams function group.</param>
        /// <param name="sessionInfo">The session information.</param>
        public ImageDataSourceManager(FunctionGroup functionGroup, IBeams beamsFunctionGroup, ISessionInformation sessionInfo)
        {
            this.ownerFunctionGroup = functionGroup;
            this.beamsFunctionGroup = beamsFunctionGroup;
            this.sessionInfo = sessionInfo;
            // The returned source is discarded, so a failure to create an electron-beam source
            // surfaces here as a constructor exception. This must run after the fields above are
            // set, because creation reads them.
            this.GetActiveImageDataSource();
        }

        /// <summary>
        /// Forwards to the public method so interface callers share the same per-beam cache.
        /// </summary>
        IImageDataSource IImageDataSourceManager.GetDefaultImageDataSource(BeamType imagingSourceType)
        {
            return GetDefaultImageDataSource(imagingSourceType);
        }

        [TagAttribute(Constants.SalInterfaceMethod)]
        public int GetDefaultImageDataSourceIndex(BeamType imagingSourceType)
        {
            SALImagingException newException;
            int index;

            // Returns fixed values per beam type. Any unlisted type is passed to the exception
            // policy and rethrown as SALImagingException, without a surrounding try block.
            switch (imagingSourceType)
            {
                case BeamType.ElectronBeam:
                    index = 0;
                    break;

                case BeamType.IonBeam:
                    index = 5;
                    break;

                case BeamType.OpticalBeam:
                    index = 10;
                    break;

                case BeamType.InfraredBeam:
                    index = 15;
                    break;

                default:
                    newException = new SALImagingException("Imaging source type not supported");
                    ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);
                    throw newException;
            }

            return index;
        }

        [TagAttribute(Constants.SalInterfaceMethod)]
        public IImageDataSource GetDefaultImageDataSource(BeamType imagingSourceType)
        {
            SALImagingException newException;
            IImageDataSource dataSource;

            try
            {
                switch (imagingSourceType)
                {
                    case BeamType.ElectronBeam:
                        // The ??-assignment creates and stores the instance on the first call,
                        // then returns that same object later; two electron-beam requests yield
                        // one instance.
                        dataSource = this.electronBeam ?? (this.electronBeam = this.CreateDefaultImageDataSource(imagingSourceType));
                        break;
                    case BeamType.IonBeam:
                        dataSource = this.ionBeam ?? (this.ionBeam = this.CreateDefaultImageDataSource(imagingSourceType));
                        break;
                    case BeamType.InfraredBeam:
                        dataSource = this.infraredBeam ?? (this.infraredBeam = this.CreateDefaultImageDataSource(imagingSourceType));
                        break;
                    // OpticalBeam has no case here, so it reaches this throw, and the catch below
                    // wraps it as the inner exception.
                    default:
                        throw new ArgumentOutOfRangeException("imagingSourceType");
                }
            }
            catch (Exception ex)
            {
                // Wraps both the unsupported-type error and any creation failure. Nothing is
                // cached when creation throws, so the next call tries again.
                newException = new SALImagingException("Cannot get default image data source", ex);
                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);
                throw newException;
            }

            return dataSource;
        }

        [TagAttribute(Constants.SalInterfaceMethod)]
        public IImageDataSource GetImageDataSource(BeamType imagingSourceType, int quadIndex)
        {
            // Checked before the try, so 0 or 5 throws ArgumentException straight to the caller
            // without going through the exception policy.
            if (quadIndex < 1 || quadIndex > 4)
            {
                throw new ArgumentException(
                    string.Format("Quad index must range from 1 to 4. Actual value was {0}.", quadIndex));
            }

            try
            {
                // quadIndex appears only in the error message. Every call returns a new instance,
                // separate from the cached default, so per-instance state such as filter settings
                // and acquiring state is not shared with it.
                return this.CreateDefaultImageDataSource(imagingSourceType);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException(
                    string.Format("Cannot create image data source for beam {0} and index {1}", imagingSourceType, quadIndex),
                    ex);
                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);
                throw newException;
            }
        }

        [TagAttribute(Constants.SalInterfaceMethod)]
        public IImageDataSource GetActiveImageDataSource()
        {
            try
            {
                // Always the electron beam and always a new instance, never the one cached by
                // GetDefaultImageDataSource.
                return this.CreateDefaultImageDataSource(BeamType.ElectronBeam);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot get active beam.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        [TagAttribute(Constants.SalInterfaceMethod)]
        public IImageDataSource GetActiveImageDataSource(BeamType imagingSourceType)
        {
            try
            {
                return this.CreateDefaultImageDataSource(imagingSourceType);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot get active beam.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Uses the same range check as the public overload, then delegates to
        /// GetActiveImageDataSource, so failures carry "Cannot get active beam." instead of the
        /// beam-and-index message.
        /// </summary>
        IImageDataSource IImageDataSourceManager.GetImageDataSource(BeamType imagingSourceType, int quadIndex)
        {
            if (quadIndex < 1 || quadIndex > 4)
            {
                throw new ArgumentException(
                    string.Format("Quad index must range from 1 to 4. Actual value was {0}.", quadIndex));
            }

            return this.GetActiveImageDataSource(imagingSourceType);
        }

        /// <summary>
        /// Creates the default image data source.
        /// </summary>
        /// <param name="imagingSourceType">Type of the imaging source.</param>
        /// <returns>Image Data Source.</returns>
        private ImageDataSource CreateDefaultImageDataSource(BeamType imagingSourceType)
        {
            // The enum name, for example "IonBeam" for BeamType.IonBeam, becomes the object-model
            // name argument.
            var objectName = imagingSourceType.ToString();

            // Session information comes from the owner function group rather than the sessionInfo
            // field. The constructor reads beam resolution and simulated dwell time for this type,
            // so lookup failures propagate to the callers' catch blocks.
            var imageDataSource = new ImageDataSource(this.ownerFunctionGroup.SessionInfo, imagingSourceType, objectName, this.beamsFunctionGroup);

            return imageDataSource;
        }
    }
}
