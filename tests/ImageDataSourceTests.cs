/*
 * Exercises the electron beam's image data source, and the manager that hands sources out, against
 * a simulated electron-and-ion microscope. The tests cover caching of sources, scan settings read
 * back from the source and seen on the simulated beam, the acquisition state, filter frame counts,
 * the scan-time check in GetImage, cropping and bit depth of images, and the memento and its text.
 * The constructor gives every test a new group and a newly fetched active electron source. The
 * microscope field keeps the simulation at hand, so tests can read or alter the beam state that
 * the source writes to.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows;
using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Imaging;
using Rendario.Common.Metadata;
using Rendario.Common.Quantities;
using Rendario.Common.Types;
using Xunit;

namespace Imaging.Tests
{
    public class ImageDataSourceTests
    {
        /// <summary>
        /// xUnit builds a new instance of this class for each test, so every test starts from a
        /// fresh simulation.
        /// </summary>
        private readonly SimulatedMicroscope microscope = new SimulatedMicroscope(BeamType.Electron, BeamType.Ion);

        private readonly IImageDataSourceManager manager;

        private readonly IImageDataSource source;

        public ImageDataSourceTests()
        {
            this.manager = TestMicroscope.Build(this.microscope).ImageDataSourceManager;
            // GetActiveImageDataSource returns a new object on each call, as the first test shows,
            // so this one instance is what the tests write to and read from.
            this.source = this.manager.GetActiveImageDataSource(BeamType.Electron);
        }

        /// <summary>
        /// Every field gets a non-default value, so a read-back proves it came through: 512 by 384
        /// pixels, 300 ns (3e-7 s once Time converts it), an area at (10, 20) sized 100 by 50, line
        /// integration 4 and interlacing 2; only the mode changes between tests.
        /// </summary>
        private static ScanSettings Settings(ScanMode mode)
        {
            return new ScanSettings
            {
                ScanResolution = new ScanResolution(512, 384),
                DwellTime = new Time(300, SIPrefix.Nano),
                ScanMode = mode,
                ReducedArea = new Rect(10, 20, 100, 50),
                LineIntegration = 4,
                ScanInterlacing = 2
            };
        }

        [Fact]
        public void DefaultSourceIsCachedActiveSourceIsNewAndDefaultIndexIsPerBeam()
        {
            var electron = this.manager.GetDefaultImageDataSource(BeamType.Electron);

            // The default source is cached per beam, while the active source is a new object on
            // each call.
            Assert.Same(electron, this.manager.GetDefaultImageDataSource(BeamType.Electron));
            Assert.NotSame(electron, this.manager.GetActiveImageDataSource(BeamType.Electron));
            Assert.Equal(BeamType.Ion, this.manager.GetImageDataSource(BeamType.Ion, 1).GetImagingSourceType());
            // The default index is five apart per beam: Electron 0, Ion 5, Optical 10, Infrared
            // 15. The aliases ending in Beam map to the plain names, and Optical has an index even
            // though getting its default source throws in the next test.
            Assert.Equal(
                new[] { 0, 5, 10, 15 },
                new[] { BeamType.ElectronBeam, BeamType.IonBeam, BeamType.OpticalBeam, BeamType.InfraredBeam }.Select(this.manager.GetDefaultImageDataSourceIndex));
        }

        [Fact]
        public void UnsupportedBeamsAndQuadIndicesAreRefused()
        {
            // Refusals by the manager come as SALImagingException, while a bad quad index (0 or 5)
            // comes as ArgumentException.
            Assert.Throws<SALImagingException>(() => this.manager.GetDefaultImageDataSource(BeamType.OpticalBeam));
            Assert.Throws<SALImagingException>(() => this.manager.GetDefaultImageDataSourceIndex(BeamType.Fib));
            Assert.Throws<ArgumentException>(() => this.manager.GetImageDataSource(BeamType.Electron, 0));
            Assert.Throws<ArgumentException>(() => this.manager.GetImageDataSource(BeamType.Electron, 5));
        }

        [Fact]
        public void AppliedScanSettingsAreReadBackAndReachTheBeam()
        {
            // The assertions read the simulated beam's scanning state directly, so they check what
            // reached the beam and not only what the source gives back.
            var scanning = this.microscope[BeamType.Electron].Scanning;

            this.source.ApplyFullFrameScanSettings(Settings(ScanMode.FullFrameMode));
            Assert.Equal(512, this.source.ReadFullFrameScanSettings().ScanResolution.Width);
            Assert.Equal(384, scanning.Resolution.Height);
            Assert.Equal(4, scanning.BeamScanStrategy.LineIntegration.ActualValue);

            // The reduced area reads back here because the settings carry ReducedAreaMode; the
            // next test shows it is dropped otherwise.
            this.source.ApplyReducedAreaScanSettings(Settings(ScanMode.ReducedAreaMode));
            Assert.Equal(new Rect(10, 20, 100, 50), this.source.ReadReducedAreaScanSettings().ReducedArea);

            this.source.ApplyCurrentScanSettings(Settings(ScanMode.RealtimeMonitorMode));
            Assert.Equal(ScanMode.RealtimeMonitorMode, scanning.ScanMode.Mode);
        }

        [Fact]
        public void ReducedAreaIsKeptOnlyInReducedAreaMode()
        {
            this.source.ApplyReducedAreaScanSettings(Settings(ScanMode.FullFrameMode));

            // new Rect() is zero in position and size, so an area passed under FullFrameMode is
            // not stored.
            Assert.Equal(new Rect(), this.source.ReadReducedAreaScanSettings().ReducedArea);
        }

        [Fact]
        public void LineIntegrationIsWrittenOnlyWhereAvailable()
        {
            var strategy = this.microscope[BeamType.Electron].Scanning.BeamScanStrategy;
            // With line integration marked unavailable, the apply must skip it: its value stays at
            // 0, while interlacing is still written as 2.
            strategy.LineIntegration.IsAvailable = false;

            this.source.ApplyFullFrameScanSettings(Settings(ScanMode.FullFrameMode));

            Assert.Equal(0, strategy.LineIntegration.ActualValue);
            Assert.Equal(2, strategy.ScanInterlacing.ActualValue);
        }

        [Fact]
        public void DwellTimeIsStoredUnderTheSourcesOwnBeam()
        {
            // The ion value is read first so that a write to the electron source can be shown to
            // leave it alone.
            var ionDwellTime = this.manager.GetActiveImageDataSource(BeamType.Ion).ReadCurrentScanSettings().DwellTime.Value;
            var settings = Settings(ScanMode.FullFrameMode);
            // Time divides 2 by 10^6, giving 2e-6 s, the value expected back from the electron
            // beam.
            settings.DwellTime = new Time(2, SIPrefix.Micro);

            this.source.ApplyFullFrameScanSettings(settings);

            // Both values are read through newly fetched source objects, so the dwell time is kept
            // per beam outside any one source instance.
            Assert.Equal(2e-6, this.manager.GetActiveImageDataSource(BeamType.Electron).ReadCurrentScanSettings().DwellTime.Value);
            Assert.Equal(ionDwellTime, this.manager.GetActiveImageDataSource(BeamType.Ion).ReadCurrentScanSettings().DwellTime.Value);
        }

        [Fact]
        public void StartAndStopAcquiringChangeTheState()
        {
            Assert.Equal(ImageDataSourceState.NotAcquiring, this.source.GetState());
            this.source.StartAcquiring();
            Assert.Equal(ImageDataSourceState.Acquiring, this.source.GetState());
            this.source.StopAcquiring();
            Assert.Equal(ImageDataSourceState.NotAcquiring, this.source.GetState());
        }

        [Fact]
        public void GetImageReportsTheFiltersFrameCount()
        {
            this.source.SetFilterSetting(FilterType.IntegrateFilterTypeId, 3);
            // The frame count is set first and the filter selected after; the image metadata then
            // reports the 3 given to the integrate filter.
            this.source.FilterType = FilterType.IntegrateFilterTypeId;

            Assert.Equal(3, this.source.GetImage(GetImageValidation.AllFrames, 3, 10).Metadata.BinaryResult.FilterFrameCount);
        }

        [Fact]
        public void ZeroFramesAreRefusedForTheIntegrateFilterOnly()
        {
            // The average filter's count is changed without selecting it as the filter type, and a
            // count of 0 still gives an image.
            this.source.SetFilterSetting(FilterType.AverageFilterTypeId, 0);
            Assert.Equal(0, this.source.GetImage(GetImageValidation.AllFrames, 1, 10).Metadata.BinaryResult.FilterFrameCount);

            this.source.SetFilterSetting(FilterType.IntegrateFilterTypeId, 0);
            this.source.FilterType = FilterType.IntegrateFilterTypeId;
            // Once the integrate filter is selected with 0 frames, GetImage refuses.
            Assert.Throws<SALImagingException>(() => this.source.GetImage(GetImageValidation.AllFrames, 1, 10));
        }

        [Fact]
        public void GetImageChecksTheScanTimeOnlyAfterAGrab()
        {
            // Before any grab, a last argument of 0 is still accepted, because there is no scan
            // time yet to check against.
            this.source.GetImage(GetImageValidation.AllFrames, 1, 0);

            // (1 us dwell + 1 us) x 1000 x 1000 pixels x 1 frame = 2 s, which must stay under twice the timeout.
            this.source.GrabImage(new ImageGrabSettings(new ScanResolution(1000, 1000), new Time(1, SIPrefix.Micro), 1));

            // Traced with the 2 s scan time: 1.5 doubled is 3 s, which covers it, so the image is
            // valid; 0.9 doubled is 1.8 s, short of 2 s, so the call throws.
            Assert.True(this.source.GetImage(GetImageValidation.AllFrames, 1, 1.5).IsValidRendarioImage);
            Assert.Throws<SALImagingException>(() => this.source.GetImage(GetImageValidation.AllFrames, 1, 0.9));
        }

        [Fact]
        public void GetImageCopyUsesTheLastGrabsSettings()
        {
            var fullImage = this.source.BitmapAcquisition.GetBitmap(new ImageGetSettings());
            // Before any grab, the copy has the width of a full bitmap taken with default get
            // settings.
            Assert.Equal(fullImage.Width, this.source.GetImageCopy().RawImage.Width);

            this.source.GrabImage(TestMicroscope.Settings(320, 200));
            var copy = this.source.GetImageCopy().RawImage;

            // After a grab, the copy follows that grab's 320 by 200 resolution.
            Assert.Equal(320, copy.Width);
            Assert.Equal(200, copy.Height);
        }

        [Fact]
        public void ImageWithoutContextIsCroppedToTheScanResolutionAndRecoded()
        {
            this.source.GrabImage(TestMicroscope.Settings(320, 200));

            var image = this.source.GetImageWithoutContext(GetImageValidation.AllFrames, 1, 10, 16);
            // The image is cut to the last grab's 320 by 200, and the last argument sets the bit
            // depth of the result.
            Assert.Equal(new[] { 320, 200, 16 }, new[] { image.Width, image.Height, image.Descriptor.Bits });

            // The rectangle at (50, 60), 100 by 80 in size, lies inside the 320 by 200 grab, and
            // the result takes its size at 8 bits.
            var area = this.source.GetImageWithoutContext(GetImageValidation.AllFrames, 1, 10, 8, new Rectangle(50, 60, 100, 80));
            Assert.Equal(new[] { 100, 80, 8 }, new[] { area.Width, area.Height, area.Descriptor.Bits });
        }

        [Fact]
        public void MementoAndItsTextComeFromTheResource()
        {
            var items = this.source.GetMemento().Items;
            var text = this.source.GetMementoToString();

            // Assert.All passes on an empty list, so NotEmpty is needed for the text check to mean
            // anything.
            Assert.NotEmpty(items);
            // Each item is expected in the text in the form Name=Value.
            Assert.All(items, item => Assert.Contains(item.Name + "=" + item.Value, text));
        }

        [Fact]
        public void BitmapAcquisitionReturnsABitmapOfTheRequestedSize()
        {
            var settings = new ImageGrabSettings(new ScanResolution(320, 200), new Time(300, SIPrefix.Nano), 2);

            // The third grab argument, 2, is what the bitmap's metadata reports as its filter
            // frame count.
            var bitmap = this.source.BitmapAcquisition.AcquireImage(settings);

            Assert.Equal(new System.Drawing.Size(320, 200), bitmap.Bitmap.Size);
            Assert.Equal(2, bitmap.Metadata.BinaryResult.FilterFrameCount);
        }

        [Fact]
        public void AdornedImageAcquisitionReturnsAnImageAndTheImageContext()
        {
            var acquisition = this.source.AdornedImageAcquisition;

            Assert.Equal(320, acquisition.AcquireImage(TestMicroscope.Settings(320, 200)).RawImage.Width);
            // Only the names are compared; the INI text must equal the memento text exactly.
            Assert.Equal(this.source.GetMemento().Items.Select(i => i.Name), acquisition.GetCurrentImageContext().Items.Select(i => i.Name));
            Assert.Equal(this.source.GetMementoToString(), acquisition.GetCurrentImageContextAsIni());
        }
    }
}
