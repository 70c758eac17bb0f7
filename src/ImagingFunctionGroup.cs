/*
 * Provides image acquisition for a beam type. At construction it builds, through policy injection,
 * an image data source manager and a detector manager, stores them in fields and exposes them as
 * read-only properties. Single-image grabs look up the default image data source for the beam type
 * and hand the settings to it. Multi-image grabs accept one to four detectors or data sources and
 * reject settings with a square scan resolution before any image is taken.
 */
using System;
using System.Security;
using System.Collections;
using System.Collections.Generic;

using WinInterop = System.Windows.Interop;
using Rendario.Common;
using Rendario.Common.Metadata;
using Rendario.Imaging;
using Rendario.Applications.SAL.Infrastructure;

using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;
using Rendario.Applications.SAL.Beams;

namespace Rendario.Applications.SAL.Imaging
{
    public class ImagingFunctionGroup : FunctionGroup, IImaging
    {
        private IImageDataSourceManager imageDataSourceManager;
        private IDetectorManager detectorManager;

        public ImagingFunctionGroup(ISALConfiguration configuration, ISessionInformation sessionInfo, IBeams beams)
            : base(configuration, sessionInfo)
        {
            // Both managers are created here, so the properties return them as soon as the
            // constructor finishes. Calling this method again replaces both managers with new
            // instances.
            InitializeImagingFunctionGroup(configuration, sessionInfo, beams);
        }

        /// <summary>
        /// Initializes the FunctionGroup.
        /// </summary>
        public void InitializeImagingFunctionGroup(ISALConfiguration configuration, ISessionInformation sessionInfo, IBeams beams)
        {
            // The data source manager receives this function group, so it holds a reference back
            // to the object that owns it.
            imageDataSourceManager = PolicyInjection.Create<ImageDataSourceManager, IImageDataSourceManager>(this, beams, sessionInfo);
            detectorManager = PolicyInjection.Create<DetectorManager, IDetectorManager>(configuration, sessionInfo, beams);
        }

        #region Databar related methods
        public void GetxTUIConsiguredDatabarInfo(ref object databar, Rendario.Common.Metadata.BeamType beam)
        {
        }

        #endregion


        #region properties

        public IDetectorManager DetectorManager
        {
            get
            {
                return detectorManager;
            }
        }

        public IImageDataSourceManager ImageDataSourceManager
        {
            get
            {
                return imageDataSourceManager;
            }
        }

        #endregion

        #region methods

        [TagAttribute(Constants.SalInterfaceMethod)]
        public AdornedImage GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings)
        {
            // The lookup goes through the property, which reads the same field that the
            // initializer sets.
            return ImageDataSourceManager.GetDefaultImageDataSource(imagingSourceType).GrabImage(grabSettings);
        }

        /// <summary>
        /// Grabs an image from the specified beam type.
        /// </summary>
        /// <param name="imagingSourceType">type of source for imaging.</param>
        /// <param name="grabSettings">image grab settings.</param>
        /// <param name="detector">detector.</param>
        /// <returns>image.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public AdornedImage GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings, Detector detector)
        {
            return ImageDataSourceManager.GetDefaultImageDataSource(imagingSourceType).GrabImage(grabSettings);
        }

        /// <summary>
        /// This explicit interface member forwards to the public property, so both return the same
        /// manager instance.
        /// </summary>
        IImageDataSourceManager IImaging.ImageDataSourceManager
        {
            get { return ImageDataSourceManager; }
        }

        /// <summary>
        /// Grabs an image from the specified beam type for multiple detectors.
        /// </summary>
        /// <param name="imagingSourceType">type of source for imaging.</param>
        /// <param name="grabSettings">image grab settings.</param>
        /// <param name="detectors">detector.</param>
        /// <returns>image.</returns>
        public IDictionary<DetectorType, AdornedImage> GrabImage(BeamType imagingSourceType, ImageGrabSettings grabSettings, IList<Detector> detectors)
        {
            // The count checks run before the settings check, so an empty or oversized list fails
            // even when the settings would also be rejected.
            if (detectors.Count > 4) throw new ArgumentOutOfRangeException("detectors", "Cannot provide more then 4 detectors.");
            if (detectors.Count == 0) throw new ArgumentOutOfRangeException("detectors", "No detectors provided.");

            if (IsBigSnapshot(grabSettings))
                throw new ArgumentException("BigSnapshot is not supported for multi-image acquisitions.", "grabSettings");

            // One image is grabbed from the beam's default source and shared by every detector
            // entry. For example, two detectors produce two keys that refer to the same image
            // object.
            var img = imageDataSourceManager.GetDefaultImageDataSource(imagingSourceType).GrabImage(grabSettings);
            var images = new Dictionary<DetectorType, AdornedImage>();
            foreach (var det in detectors)
                images.Add(det.DetType, img);
            return images;
        }

        /// <summary>
        /// Grabs an image from each of the specified data sources.
        /// </summary>
        /// <param name="grabSettings">image grab settings.</param>
        /// <param name="dataSources">data sources.</param>
        /// <returns>image.</returns>
        public IDictionary<IImageDataSource, AdornedImage> GrabImage(ImageGrabSettings grabSettings, IList<IImageDataSource> dataSources)
        {
            if (dataSources.Count > 4) throw new ArgumentOutOfRangeException("dataSources", "Cannot provide more then 4 data sources.");
            if (dataSources.Count == 0) throw new ArgumentOutOfRangeException("dataSources", "No data sources provided.");
            if (IsBigSnapshot(grabSettings))
            {
                throw new ArgumentException("BigSnapshot is not supported for multi-image acquisitions.", "grabSettings");
            }

            var images = new Dictionary<IImageDataSource, AdornedImage>();
            foreach (var ds in dataSources)
                images.Add(ds, ds.GrabImage(grabSettings));
            return images;
        }


        /// <summary>
        /// The cast throws InvalidCastException when the settings are not an
        /// ImageGrabSettingsBasic, so both multi-image overloads fail for any other settings type.
        /// </summary>
        internal static bool IsBigSnapshot(ImageGrabSettings grabSettings)
        {
            // A BigSnapshot is defined by having a square scan resolution.
            var scanResolution = ((ImageGrabSettingsBasic)grabSettings).ScanResolution;
            // For example, a 1024×1024 scan resolution returns true and the multi-image call is
            // rejected, while 1024×884 returns false.
            return scanResolution.Width == scanResolution.Height;
        }

        #endregion
    }
}
