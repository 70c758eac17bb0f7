namespace Rendario.Applications.SAL.Imaging
{
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Xml.Serialization;
    using Rendario.Applications.SAL;
    using Rendario.Applications.SAL.Beams;
    using Rendario.Applications.SAL.Infrastructure;
    using Rendario.Applications.SAL.Resources.Properties;
    using Rendario.Common;
    using Rendario.Common.Metadata;
    using Rendario.Common.Metadata.Interfaces.Quantified;
    using Rendario.Common.Quantities;
    using Rendario.Common.Types;
    using Rendario.Imaging;
    using Rendario.ImageProcessing;
    using Rendario.ImageProcessing.Interface.Raw.Enums;
    using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;
    using Microsoft.Practices.EnterpriseLibrary.PolicyInjection;
    
    /// <summary>
    /// Provides offline simulator of the ImageDataSource object model in order to get a default image and change the magnification.
    /// </summary>
    internal class ImageDataSource : IImageDataSource
    {
        private const string grabFrameObjectModelName = "GrabFrame";
        private const int maxImageSizeServer = 4096;

        private readonly BeamType imagingSourceType;

        /// <summary>
        /// The reference to the parent session information.
        /// </summary>
        private readonly ISessionInformation sessionInformation;
        
        /// <summary>
        /// Current state for the <see cref="ImageDataSource"/>.
        /// </summary>
        private ImageDataSourceState currentState;

        /// <summary>
        /// The beamsFunctionGroup should be taken as argument.
        /// </summary>
        protected readonly IBeam beam;

        /// <summary>
        /// The scan settings last applied or grabbed with.
        /// </summary>
        private ScanSettings scanSettings;

        /// <summary>
        /// Indicates whether the scan settings were set by a grab.
        /// </summary>
        private bool settingsSet;

        /// <summary>
        /// The number of frames for the average filter.
        /// </summary>
        private int filterTypeAverageFrames;

        /// <summary>
        /// The number of frames for the integrate filter.
        /// </summary>
        private int filterTypeIntegrateFrames;

        /// <summary>
        /// The current filter type.
        /// </summary>
        private FilterType currentFilter;

        /// <summary>
        /// The reduced area.
        /// </summary>
        private Rect reducedArea;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageDataSource"/> class.
        /// </summary>
        /// <param name="sessionInfo">The session information.</param>
        /// <param name="imagingSourceType">Type of the imaging source.</param>
        /// <param name="imageSourceObjectModelObjectName">The image source object model object name.</param>
        /// <param name="beamsFunctionGroup">The beams function group.</param>
        internal ImageDataSource(ISessionInformation sessionInfo, BeamType imagingSourceType, string imageSourceObjectModelObjectName, IBeams beamsFunctionGroup)
        {
            // The beam type is kept so grabs, metadata and GetImagingSourceType all report the
            // beam this instance was built for.
            this.imagingSourceType = imagingSourceType;
            // The indexer is read once here, so this instance stays bound to that beam even if the
            // function group later changes.
            this.beam = beamsFunctionGroup[imagingSourceType];
            // Starting frame counts: one frame for averaging, two for integrating. GetImage reads
            // these to fill FilterFrameCount.
            this.filterTypeAverageFrames = 1;
            this.filterTypeIntegrateFrames = 2;
            this.currentFilter = FilterType.AverageFilterTypeId;
            this.reducedArea = new Rect();
            // The starting resolution is read from the beam, and the starting dwell time from the
            // shared simulation table for this beam type.
            this.scanSettings = new ScanSettings() 
            { 
                ScanResolution = new ScanResolution(this.beam.Scanning.Resolution.Width, this.beam.Scanning.Resolution.Height),                
                DwellTime = DataSimulation.DwellTimes[imagingSourceType] 
            };
            // False until a grab stores its settings. While false, GetImage skips the timeout
            // check and GetImageCopy uses the simulated image size.
            this.settingsSet = false;

            // Each beam type gets its own bitmap and adorned-image acquisition object.
            this.BitmapAcquisition = new ImageAcquisitionBitmap(imagingSourceType);
            this.AdornedImageAcquisition = new ImageAcquisitionAdornedImage(imagingSourceType);
            this.sessionInformation = sessionInfo;
        }

        /// <summary>
        /// Occurs when a live image update is available.
        /// </summary>
        public event EventHandler<LiveImageUpdateEventArgs> LiveImageUpdate;

        /// <summary>
        /// Provides access to the <see cref="IBitmapAcquisition"/> interface.
        /// </summary>
        /// <value></value>
        /// <returns>The <see cref="IBitmapAcquisition"/> interface for the <see cref="IImageDataSource"/>.</returns>
        public IBitmapAcquisition BitmapAcquisition { get; private set; }

        /// <summary>
        /// Provides access to the <see cref="IAdornedImageAcquisition"/> interface.
        /// </summary>
        /// <value></value>
        /// <returns>The <see cref="IAdornedImageAcquisition"/> interface for the <see cref="IImageDataSource"/>.</returns>
        public IAdornedImageAcquisition AdornedImageAcquisition { get; private set; }

        /// <summary>
        /// Gets or sets the current scan settings.
        /// </summary>
        /// <value>The current scan settings.</value>
        public ScanSettings CurrentScanSettings
        {
            get
            {
                // Every read builds a new empty ScanSettings and every write is ignored. The
                // stored settings come only from the Read and Apply methods.
                return new ScanSettings();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the full frame scan settings.
        /// </summary>
        /// <value>The full frame scan settings.</value>
        public ScanSettings FullFrameScanSettings
        {
            get
            {
                return new ScanSettings();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets an image from the image data source without setting the magnification in the session information.
        /// </summary>
        /// <param name="val">
        /// Indicates the criteria to be met to accept the image. 
        ///   <ul>
        ///     <li>AllFrames- all of the requested frames must be returned.</li>
        ///     <li>OneFrame- at least 1 frame must be returned.</li>
        ///   </ul>
        /// </param>
        ///
        /// <param name="framecount">The number of frames in the image to be returned.</param>        
        /// <param name="timeout">A timeout value in seconds. The grab will timeout if valid frames have not been completed within the specified time.</param>
        /// <param name="bits">This is the requested bit depth of the image to be returned.</param>
        /// <param name="reducedArea">Gets or sets the reduced area to be scanned. Coordinates
        /// are in pixels, and specified with origin at the center of the image.
        /// The area will be modified to fit in the scan area and to meet size alignment requirements.</param>
        /// <returns>A valid <see cref="Rendario.Imaging.RawImage"/> of the requested attributes.</returns>
        public RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, int bits, Rectangle reducedArea)
        {
            //// Simulation code...
            Bitmap fullImage = DataSimulation.GetElectronImage();

            RawImage image = new RawImage(fullImage); 
            // The crop always starts at the image origin and uses only the width and height of
            // reducedArea, so its X and Y are not used. Example: a 100 x 80 area gives the
            // top-left 100 x 80 pixels.
            image = ImgProc.GetIRawImageProcessing().Conversions.Copy(image, new Rectangle(0, 0, reducedArea.Width, reducedArea.Height));

            // Recoding happens only when the requested bit depth differs from the simulated image,
            // so a matching depth returns the cropped copy as it is.
            if (bits != image.Descriptor.Bits)
            {
                image = ImgProc.GetIRawImageProcessing().Conversions.Recode(image, Reformat_Layout.Reformat, bits, RawImageEncoding.Unknown);
            }

            return image;
        }

        /// <summary>
        /// Gets an image from the image data source without setting the magnification in the session information.
        /// </summary>
        /// <param name="val">
        /// Indicates the criteria to be met to accept the image. 
        ///   <ul>
        ///     <li>AllFrames- all of the requested frames must be returned.</li>
        ///     <li>OneFrame- at least 1 frame must be returned.</li>
        ///   </ul>
        /// </param>
        ///
        /// <param name="framecount">The number of frames in the image to be returned.</param>        
        /// <param name="timeout">A timeout value in seconds. The grab will timeout if valid frames have not been completed within the specified time.</param>        
        /// <param name="reducedArea">Gets or sets the reduced area to be scanned. Coordinates
        /// are in pixels, and specified with origin at the center of the image.
        /// The area will be modified to fit in the scan area and to meet size alignment requirements.</param>
        /// <returns>A valid <see cref="Rendario.Imaging.RawImage"/> of the requested attributes.</returns>
        public RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, Rectangle reducedArea)
        {
            //// Simulation code...
            Bitmap fullImage = DataSimulation.GetElectronImage();

            RawImage image = new RawImage(fullImage);
            // The same origin-based crop as the overload with bit depth, but the image keeps its
            // own bit depth.
            image = ImgProc.GetIRawImageProcessing().Conversions.Copy(image, new Rectangle(0, 0, reducedArea.Width, reducedArea.Height));
            
            return image;
        }

        /// <summary>
        /// Gets or sets the realtime monitor scan settings.
        /// </summary>
        /// <value>The realtime monitor scan settings.</value>
        public ScanSettings RealTimeMonitorScanSettings
        {
            get
            {
                return new ScanSettings();
            }

            set
            {
            }
        }

        /// <summary>
        /// Gets or sets the reduced area scan settings.
        /// </summary>
        /// <value>The reduced area scan settings.</value>
        public ScanSettings ReducedAreaScanSettings
        {
            get
            {
                return new ScanSettings();
            }

            set
            {
            }
        }

        public void RestartScan()
        {
        }

        public void StartAcquiring(ScanSettings scanSettings)
        {
            try
            {
                // Only the state field changes. No frames are produced and no event is raised.
                this.currentState = ImageDataSourceState.Acquiring;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot start acquiring", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        public void SetActiveInQuad()
        {
        }

        #region IImaging Resources
        /// <summary>
        /// A field initializer, so the simulated electron image is loaded as each instance is
        /// built, before the constructor body runs.
        /// </summary>
        private RawImage rendarioElectronRawImage = new RawImage(DataSimulation.GetElectronImage());

        /// <summary>
        /// Grab image data from the associated imaging data source.
        /// </summary>
        /// <param name="grabSettings">The grab settings.</param>
        /// <returns>Image.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public AdornedImage GrabImage(ImageGrabSettings grabSettings)
        {
            try
            {
                // The grab settings are stored before the image is built. If the simulation then
                // throws, the settings stay stored and settingsSet stays true.
                this.scanSettings.ScanResolution = grabSettings.ScanResolution;
                this.scanSettings.NumberOfFrames = grabSettings.NumberOfFrames;
                this.scanSettings.DwellTime = grabSettings.DwellTime;
                // From here on, GetImage applies its timeout check and GetImageCopy reuses these
                // settings.
                this.settingsSet = true;
                return DataSimulation.GetAdornedImage(this.imagingSourceType, grabSettings);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot grab image", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Grabs the big image.
        /// </summary>
        /// <param name="grabSettings">The grab settings.</param>
        /// <returns>Image.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public AdornedImage GrabBigImage(ImageGrabSettings grabSettings)
        {
            // Large grabs are served exactly like normal grabs.
            return this.GrabImage(grabSettings);
        }

        /// <summary>
        /// Start acquiring image data.
        /// </summary>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void StartAcquiring()
        {
            try
            {
                this.currentState = ImageDataSourceState.Acquiring;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot start acquiring", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Stop acquiring image data.
        /// </summary>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void StopAcquiring()
        {
            try
            {
                // Any state other than Acquiring counts as stopped. No event is raised.
                this.currentState = ImageDataSourceState.NotAcquiring;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot stop acquiring", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }


        /// <summary>
        /// Get the image data source state.
        /// </summary>
        /// <returns>ImageDataSourceState.</returns>
        public ImageDataSourceState GetState()
        {
            try
            {
                // Returns the default enum value until StartAcquiring or StopAcquiring has been
                // called.
                return this.currentState;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot get ImageDataSource state", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Event that is raised when the state of the ImagingDataSource object has changed.
        /// </summary>
        public event EventHandler<Rendario.EventArgs<ImageDataSourceState>> StateChanged
        {
            // Handlers are dropped, so subscribers never get a StateChanged notification.
            add
            {
                // Not used
            }

            remove
            {
                // Not used
            }
        }

        /// <summary>
        /// Gets the gain.
        /// </summary>
        public double Gain
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the offset.
        /// </summary>
        public double Offset
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the current type of the filter.
        /// </summary>
        /// <value>The type of the filter.</value>
        public FilterType FilterType
        {
            get { return this.currentFilter; }
            set { this.currentFilter = value; }
        }

        /// <summary>
        /// Filter types other than average and integrate always report one frame.
        /// </summary>
        public int GetFilterSetting(FilterType ft)
        {
            switch (ft)
            {
                case FilterType.IntegrateFilterTypeId:
                    return this.filterTypeIntegrateFrames;
                case FilterType.AverageFilterTypeId:
                    return this.filterTypeAverageFrames;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// The count is stored as given with no range check. Filter types other than average and
        /// integrate are ignored.
        /// </summary>
        public void SetFilterSetting(FilterType ft, int count)
        {
            switch (ft)
            {
                case FilterType.AverageFilterTypeId:
                    this.filterTypeAverageFrames = count;
                    break;
                case FilterType.IntegrateFilterTypeId:
                    this.filterTypeIntegrateFrames = count;
                    break;
                default:
                    break;
            }
        }

        public void RestartFilter()
        {
        }

        /// <summary>
        /// Raises the <see cref="LiveImageUpdate"/> event.
        /// </summary>
        /// <param name="args">The <see cref="Rendario.Applications.SAL.Imaging.LiveImageUpdateEventArgs"/> instance containing the event data.</param>
        protected void OnLiveImageUpdate(LiveImageUpdateEventArgs args)
        {
            // The delegate is copied to a local so a handler removed on another thread between the
            // null check and the call cannot cause a null reference.
            EventHandler<LiveImageUpdateEventArgs> eh = this.LiveImageUpdate;
            if (eh != null)
            {
                eh(this, args);
            }
        }
        #endregion


        /// <summary>
        /// Gets the dummy memento.
        /// </summary>
        /// <returns>Dummy memento.</returns>
        private Memento GetDummyMemento()
        {
            // The resource is decoded from Base64 and read as XML by XmlSerializer into
            // MementoItemCollection. Each call builds a new memento.
            string strMemento = Resource.MementoString;

            var xmlser = new XmlSerializer(typeof(MementoItemCollection));

            MementoItemCollection memItems;
            var byteArray = Convert.FromBase64String(strMemento);
            // The stream is not disposed. This is harmless for a MemoryStream, which holds no
            // unmanaged resource.
            MemoryStream ms = new MemoryStream(byteArray);
            memItems = (MementoItemCollection)xmlser.Deserialize(ms);

            return new Memento(memItems);
        }

        /// <summary>
        /// Sets the scan settings.
        /// </summary>
        /// <param name="scanmode">The scanmode.</param>
        /// <param name="settings">The scan settings.</param>
        private void SetScanSettings(ScanMode scanmode, ScanSettings settings)
        {
            //// No need to read the settings from the microscope or recalculate the settings, 
            //// because the user changes will only change the property ReducedArea.
            if (settings.ScanMode == ScanMode.ReducedAreaMode)
            {
                this.reducedArea = settings.ReducedArea;
            }

            // The stored copy and the beam's resolution are updated together, so the beam always
            // reports what was last applied.
            this.scanSettings.DwellTime = settings.DwellTime;
            this.scanSettings.ScanResolution = settings.ScanResolution;
            // The scanmode argument is not read. The mode that gets stored comes from
            // settings.ScanMode.
            this.beam.Scanning.Resolution = settings.ScanResolution;
            this.scanSettings.ColorDepth = settings.ColorDepth;
            this.scanSettings.ScanMode = settings.ScanMode;

            // Line integration and interlacing are written only when the beam reports them as
            // available, so unavailable features keep their values.
            if (this.beam.Scanning.BeamScanStrategy.LineIntegration.IsAvailable)
            {
                this.beam.Scanning.BeamScanStrategy.LineIntegration.ActualValue = settings.LineIntegration;
            }

            if (this.beam.Scanning.BeamScanStrategy.ScanInterlacing.IsAvailable)
            {
                this.beam.Scanning.BeamScanStrategy.ScanInterlacing.ActualValue = settings.ScanInterlacing;
            }

            // Make necessary changes to the SimulatedDataSource objects.
            DataSimulation.DwellTimes[this.imagingSourceType] = settings.DwellTime;
        }

        #region Implementation of IMicroscopeControl interface (not used on offline)
        /// <summary>
        /// Applies the settings.
        /// </summary>
        /// <param name="settingsToApply">The settings to apply.</param>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void ApplyCurrentScanSettings(ScanSettings settingsToApply)
        {
            try
            {
                // The mode is set on the beam first, and that value is then passed to
                // SetScanSettings.
                this.beam.Scanning.ScanMode.Mode = settingsToApply.ScanMode;
                this.SetScanSettings(this.beam.Scanning.ScanMode.Mode, settingsToApply);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot apply current scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Applies the full frame scan settings.
        /// </summary>
        /// <param name="settingsToApply">The settings to apply.</param>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void ApplyFullFrameScanSettings(ScanSettings settingsToApply)
        {
            try
            {
                this.SetScanSettings(ScanMode.FullFrameMode, settingsToApply);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot apply full frame scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Applies the real time monitor scan settings.
        /// </summary>
        /// <param name="settingsToApply">The settings to apply.</param>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void ApplyRealTimeMonitorScanSettings(ScanSettings settingsToApply)
        {
            try
            {
                this.SetScanSettings(ScanMode.RealtimeMonitorMode, settingsToApply);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot apply realtime monitor scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Applies the reduced area scan settings.
        /// </summary>
        /// <param name="settingsToApply">The settings to apply.</param>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public void ApplyReducedAreaScanSettings(ScanSettings settingsToApply)
        {
            try
            {
                this.SetScanSettings(ScanMode.ReducedAreaMode, settingsToApply);
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot apply reduced area scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Get the current scan settings.
        /// </summary>
        /// <returns>ScanSettings.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public ScanSettings ReadCurrentScanSettings()
        {
            try
            {
                // The stored object itself is returned, so callers that change it change this
                // instance's state.
                return this.scanSettings;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot read current scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Get the full frame scan settings.
        /// </summary>
        /// <returns>ScanSettings.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public ScanSettings ReadFullFrameScanSettings()
        {
            try
            {
                return this.scanSettings;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot read full frame scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Get the realtime monitor scan settings.
        /// </summary>
        /// <returns>ScanSettings.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public ScanSettings ReadRealTimeMonitorScanSettings()
        {
            try
            {
                return this.scanSettings;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot read realtime monitor scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }

        /// <summary>
        /// Get the reduced area scan settings.
        /// </summary>
        /// <returns>ScanSettings.</returns>
        [TagAttribute(Constants.SalInterfaceMethod)]
        public ScanSettings ReadReducedAreaScanSettings()
        {
            try
            {
                // The stored reduced area is copied into the shared settings object before it is
                // returned.
                this.scanSettings.ReducedArea = this.reducedArea;

                return this.scanSettings;
            }
            catch (Exception ex)
            {
                var newException = new SALImagingException("Cannot read reduced area scan settings.", ex);

                ExceptionPolicy.HandleException(newException, Constants.SalInterfaceExceptionPolicy);

                throw newException;
            }
        }
        #endregion

        public AdornedImage GetImage(GetImageValidation val, int framecount, double timeout, int bits)
        {
            Bitmap fullImage = DataSimulation.GetElectronImage();
            // Every call returns a new image with a new dummy memento. Validation, frame count,
            // timeout and bit depth are not used.
            return new AdornedImage(new RawImage(fullImage), this.GetDummyMemento()) { IsValidRendarioImage = true };
        }

        public AdornedImage GetImage(GetImageValidation val, int framecount, double timeout)
        {
            Bitmap fullImage = DataSimulation.GetElectronImage();
            int filterFrameCount;

            // The frame count comes from the current filter. It defaults to one frame when the
            // filter is neither average nor integrate.
            switch (this.currentFilter)
            {
                case FilterType.IntegrateFilterTypeId:
                    filterFrameCount = this.filterTypeIntegrateFrames;
                    break;
                case FilterType.AverageFilterTypeId:
                    filterFrameCount = this.filterTypeAverageFrames;
                    break;
                default:
                    filterFrameCount = 1;
                    break;
            }

            // An integrate filter with zero frames is rejected. An average filter with zero frames
            // is allowed.
            if (filterFrameCount == 0 && this.currentFilter == FilterType.IntegrateFilterTypeId)
            {
                throw new SALImagingException();
            }

            if (this.settingsSet)
            {
                // Simulated scan time is (dwell + 1e-6 s) x width x height x framecount, and it
                // must stay under twice the timeout. Example: 1e-6 s dwell on 1000 x 1000 with 1
                // frame gives 2 s, so a 1 s timeout throws.
                if (((this.scanSettings.DwellTime.Value + 0.000001) * this.scanSettings.ScanResolution.Height * this.scanSettings.ScanResolution.Width * framecount) >= (timeout * 2))
                {
                    throw new SALImagingException();
                }
            }

            AdornedImage img = new AdornedImage(new RawImage(fullImage), this.GetDummyMemento());
            img.IsValidRendarioImage = true;
            // Fresh metadata replaces whatever came with the memento, so only FilterFrameCount is
            // set.
            img.Metadata = new MetadataQuantified();
            img.Metadata.BinaryResult.FilterFrameCount = filterFrameCount;
            return img;
        }

        public AdornedImage GetImageCopy()
        {
            ImageGrabSettings settings;
            if (this.settingsSet)
            {
                // Reuses the resolution, dwell time and frame count from the last grab.
                settings = new ImageGrabSettings(this.scanSettings.ScanResolution, this.scanSettings.DwellTime, this.scanSettings.NumberOfFrames);
            }
            else
            {
                var fullImage = DataSimulation.GetElectronImage();
                // With no grab yet, the full simulated image size is used with 300 ns dwell and
                // one frame.
                settings = new ImageGrabSettings(new ScanResolution(fullImage.Width, fullImage.Height), new Time(300, SIPrefix.Nano), 1);
            }

            // This goes through GrabImage, so getting a copy also stores these settings and sets
            // settingsSet.
            return this.GrabImage(settings);
        }

        public RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, int bits)
        {
            Bitmap fullImage = DataSimulation.GetElectronImage();

            RawImage image = new RawImage(fullImage);
            // The crop uses the stored scan resolution, starting from the image origin.
            image = ImgProc.GetIRawImageProcessing().Conversions.Copy(image, new Rectangle(0, 0, this.scanSettings.ScanResolution.Width, this.scanSettings.ScanResolution.Height));

            if (bits != image.Descriptor.Bits)
            {
                image = ImgProc.GetIRawImageProcessing().Conversions.Recode(image, Reformat_Layout.Reformat, bits, RawImageEncoding.Unknown);
            }

            return image;
        }

        public RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout)
        {
            //// Simulation code...
            Bitmap fullImage = DataSimulation.GetElectronImage();
            RawImage image = new RawImage(fullImage);
            image = ImgProc.GetIRawImageProcessing().Conversions.Copy(image, new Rectangle(0, 0, this.scanSettings.ScanResolution.Width, this.scanSettings.ScanResolution.Height));
            return image;
        }                       

        public Memento GetMemento()
        {
            return this.GetDummyMemento();
        }

        public string GetMementoToString()
        {
            // The resource string is returned as it is. Nothing in the try block can throw, so the
            // catch never runs.
            string strMemento = Resource.MementoAsStringForINI;

            try
            {
                return strMemento;
            }
            catch (Exception ex)
            {
                throw new SALException("Failed in 'ConvertMementoToImageString', Error: " + ex.Message);
            }
        }

        public object GetImageSource()
        {
            return new object();
        }

        public BeamType GetImagingSourceType()
        {
            return this.imagingSourceType;
        }

        public double GetDigitalBrightness()
        {
            return 0;
        }

        public double GetDigitalContrast()
        {
            return 0;
        }

        public double GetDigitalGamma()
        {
            return 0;
        }

        public virtual IRtmPatternAcquisition GetRtmPatternAcquisition()
        {
            // No RTM pattern acquisition exists offline, so callers must handle null.
            return null;
        }
    }
}
