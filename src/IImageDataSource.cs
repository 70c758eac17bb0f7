/*
 * Declares one image data source of a beam. It raises events for live image updates and state
 * changes, and gives access to bitmap and adorned image acquisition. It holds a current scan
 * settings set plus one set for each scan mode: full frame, real-time monitor and reduced area. It
 * starts and stops acquisition, grabs images, and reads and writes frame filter settings. It also
 * gives the acquisition context as a memento and the digital brightness, contrast and gamma.
 */
using System;
using System.Drawing;
using Rendario.Common.Metadata;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// One image data source of a beam: grabs, scan settings, filters, acquisition state and mementos.
    /// </summary>
    public interface IImageDataSource
    {
        event EventHandler<LiveImageUpdateEventArgs> LiveImageUpdate;

        /// <summary>
        /// The event carries the new ImageDataSourceState, either NotAcquiring or Acquiring.
        /// </summary>
        event EventHandler<Rendario.EventArgs<ImageDataSourceState>> StateChanged;

        IBitmapAcquisition BitmapAcquisition { get; }

        IAdornedImageAcquisition AdornedImageAcquisition { get; }

        ScanSettings CurrentScanSettings { get; set; }

        ScanSettings FullFrameScanSettings { get; set; }

        ScanSettings RealTimeMonitorScanSettings { get; set; }

        ScanSettings ReducedAreaScanSettings { get; set; }

        double Gain { get; }

        double Offset { get; }

        FilterType FilterType { get; set; }

        /// <summary>
        /// These overloads return only a RawImage, while GetImage returns an AdornedImage. They
        /// differ in whether a bit depth, a reduced area or both are given.
        /// </summary>
        RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, int bits, Rectangle reducedArea);

        RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, Rectangle reducedArea);

        RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout, int bits);

        RawImage GetImageWithoutContext(GetImageValidation val, int framecount, double timeout);

        void RestartScan();

        void StartAcquiring(ScanSettings scanSettings);

        void StartAcquiring();

        void StopAcquiring();

        void SetActiveInQuad();

        AdornedImage GrabImage(ImageGrabSettings grabSettings);

        AdornedImage GrabBigImage(ImageGrabSettings grabSettings);

        ImageDataSourceState GetState();

        int GetFilterSetting(FilterType ft);

        void SetFilterSetting(FilterType ft, int count);

        void RestartFilter();

        /// <summary>
        /// Each scan settings set has both a settable property and a matching Apply/Read method
        /// pair.
        /// </summary>
        void ApplyCurrentScanSettings(ScanSettings settingsToApply);

        void ApplyFullFrameScanSettings(ScanSettings settingsToApply);

        void ApplyRealTimeMonitorScanSettings(ScanSettings settingsToApply);

        void ApplyReducedAreaScanSettings(ScanSettings settingsToApply);

        ScanSettings ReadCurrentScanSettings();

        ScanSettings ReadFullFrameScanSettings();

        ScanSettings ReadRealTimeMonitorScanSettings();

        ScanSettings ReadReducedAreaScanSettings();

        AdornedImage GetImage(GetImageValidation val, int framecount, double timeout, int bits);

        AdornedImage GetImage(GetImageValidation val, int framecount, double timeout);

        AdornedImage GetImageCopy();

        /// <summary>
        /// The memento is given both as an object and as a string.
        /// </summary>
        Memento GetMemento();

        string GetMementoToString();

        object GetImageSource();

        BeamType GetImagingSourceType();

        double GetDigitalBrightness();

        double GetDigitalContrast();

        double GetDigitalGamma();

        IRtmPatternAcquisition GetRtmPatternAcquisition();
    }
}
