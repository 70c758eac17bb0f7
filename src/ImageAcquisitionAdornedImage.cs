using System;
using System.Drawing;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Applications.SAL.Resources.Properties;
using Rendario.Common.Metadata;
using Rendario.Common.Metadata.Interfaces.Quantified;
using Rendario.Imaging;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

namespace Rendario.Applications.SAL.Imaging
{
    ///<summary>
    ///Represents a bitmap acquisition, where you do not get adorned objects.
    ///</summary>
    internal class ImageAcquisitionAdornedImage : IAdornedImageAcquisition, IImageMetaDataProvider
    {
        #region Private data member

        private BeamType beamType;
        /// <summary>
        /// Loaded when each instance is built, yet no member of this class reads it.
        /// </summary>
        private RawImage rendarioElectronRawImage = new RawImage(DataSimulation.GetElectronImage());
        #endregion

        public ImageAcquisitionAdornedImage(BeamType beam)
        {
            beamType = beam;
        }

        #region IAdornedImageAcquisition Members

        /// Create adornedImage for specifued properties.
        /// <param name="grabSettings">The grab properties of the image</param>
        ///<returns>Acquired image with settings specified</returns>
        public AdornedImage AcquireImage(ImageGrabSettings grabSettings)
        {
            // Any failure from the simulation is wrapped, sent through the
            // "SalInterfaceExceptionPolicy" policy, and then rethrown. The original exception is
            // kept as the inner exception.
            SALImagingException salException;
            try
            {
                return DataSimulation.GetAdornedImage(beamType, grabSettings);
            }
            catch (Exception ex)
            {
                salException = new SALImagingException("Cannot grab image", ex);
                ExceptionPolicy.HandleException(salException, Constants.SalInterfaceExceptionPolicy);
                // Rethrowing the wrapper means a policy that only logs still leaves the caller
                // with SALImagingException.
                throw salException;
            }   
        }

        ///<summary>
        ///Create adornedImage for specified properties
        ///</summary>
        ///<param name="grabSettings">The grab properties of the image</param>
        ///<returns>Acquired image with settings specified</returns>
        public IMetadataQuantified AcquireImage(ImageGrabSettingsFile grabSettings)
        {
            SALImagingException salException;
            try
            {
                // Always returns null, so the catch block below can never run.
                return null;
            }
            catch (Exception ex)
            {
                salException = new SALImagingException("Cannot grab image", ex);
                ExceptionPolicy.HandleException(salException, Constants.SalInterfaceExceptionPolicy);
                throw salException;
            }   
        }

        ///<summary>
        ///Acquire the last image.
        ///</summary>
        ///<param name="getImageSettings">
        ///Parameters given to the system in order to return an image.
        ///</param>
        ///<returns>An AdornedImage</returns>
        public AdornedImage GetImage(ImageGetSettings getImageSettings)
        {
            // getImageSettings is ignored; the canned image depends only on the beam.
            return DataSimulation.GetAdornedImage(beamType);
        }

        ///<summary>
        ///Getting the Last RawImage acquired
        ///</summary>
        ///<param name="getImageSettings">
        ///Parameters given to the system in order to return an image.
        ///</param>
        ///<returns>An RawImage</returns>
        public RawImage GetRawImage(ImageGetSettings getImageSettings)
        {
            return DataSimulation.GetImage(beamType);
        }

        /// <summary>
        /// Same as GetRawImage() except that it hands out a copy of the data.
        /// </summary>
        /// <param name="getImageSettings">Parameters given to the system in order to return an image.</param>
        /// <returns></returns>
        public RawImage GetRawImageCopy(ImageGetSettings getImageSettings)
        {
            // Calls the same method as GetRawImage, so whether the caller gets a separate copy
            // depends on what DataSimulation.GetImage returns.
            return DataSimulation.GetImage(beamType);
        }

        ///<summary>
        ///Generate adornedImage from a specified rawImage.
        ///</summary>
        ///<param name="rawImage">Acquired rawImage</param>
        ///<param name="reducedArea">Corresponds to the hardware package rectangle</param>
        ///<param name="grabSettings">Settings for grab</param>
        ///<returns>Acquired image with settings specified</returns>
        public AdornedImage CreateAdornedImage(RawImage rawImage, Rectangle reducedArea, ImageGrabSettings grabSettings = null)
        {
            SALImagingException salException;
            try
            {
                // rawImage and reducedArea are ignored; a null grabSettings is passed straight to
                // the simulation.
                return DataSimulation.GetAdornedImage(beamType, grabSettings);
            }
            catch (Exception ex)
            {
                salException = new SALImagingException("Cannot grab image", ex);
                ExceptionPolicy.HandleException(salException, Constants.SalInterfaceExceptionPolicy);
                throw salException;
            }  
        }

        /// <summary>
        /// Gets memento from the last image, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Default memento</returns>
        public Memento GetCurrentImageContext()
        {
            return DataSimulation.GetDefaultMemento();
        }

        /// <summary>
        /// Gets memento from the last image as string in ini format, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Memento string</returns>
        public string GetCurrentImageContextAsIni()
        {
            return Resource.MementoAsStringForINI;
        }

        /// <summary>
        /// Gets memento from the last image as metadata, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Dummy metadata</returns>
        public IMetadataQuantified GetCurrentImageContextAsMetadata()
        {
            // This should not make any call to SAL.Device
            // Create a Dummy Core for MetadataQuantified class to have a valid signature
            Guid guid = Guid.NewGuid();
            // The three zero bytes, the new GUID and the empty strings only satisfy the
            // CoreQuantified constructor. A new GUID is created on every call, so two results
            // never share an identity.
            byte[] channelData = new byte[3];
            CoreQuantified core = new CoreQuantified(guid, channelData, string.Empty, string.Empty);
            MetadataQuantified imageMetadata = new MetadataQuantified(core);

            return imageMetadata;
        }
        #endregion
    }
}
