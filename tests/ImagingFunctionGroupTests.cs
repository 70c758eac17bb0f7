/*
 * Tests the group object that ties the imaging parts together: built from the offline
 * configuration, a simulated session and a simulated microscope, it exposes the data source and
 * detector managers and grab methods for one beam, for several detectors on one beam, or for
 * several data sources. The multi-grab tests fix the keys and order of the returned dictionaries,
 * and the checks on list size, duplicates and square resolutions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Rendario.Applications.SAL.Imaging;
using Rendario.Common.Metadata;
using Xunit;

namespace Imaging.Tests
{
    public class ImagingFunctionGroupTests
    {
        [Fact]
        public void BuildingTheGroupGivesWorkingManagers()
        {
            var imaging = TestMicroscope.Build();

            // With no beam given, the active source is the electron one.
            Assert.Equal(BeamType.Electron, imaging.ImageDataSourceManager.GetActiveImageDataSource().GetImagingSourceType());
            // Ion is one of the default microscope's two beams, so it reports as configured.
            Assert.True(imaging.DetectorManager.IsConfigured(BeamType.Ion));
        }

        [Fact]
        public void GrabReturnsTheRequestedResolution()
        {
            var image = TestMicroscope.Build().GrabImage(BeamType.Electron, TestMicroscope.Settings(640, 480));

            Assert.Equal(640, image.RawImage.Width);
            Assert.Equal(480, image.RawImage.Height);
            Assert.True(image.IsValidRendarioImage);
        }

        [Fact]
        public void MultiDetectorGrabGivesOneEntryPerDetectorType()
        {
            var imaging = TestMicroscope.Build();
            var detectors = imaging.DetectorManager.AvailableDetectors(BeamType.Electron);

            // These are the first two listed types, SecondaryElectron and Backscatter.
            var images = imaging.GrabImage(BeamType.Electron, TestMicroscope.Settings(640, 480), new List<Detector> { detectors[0], detectors[1] });

            // The keys follow the order of the detector list.
            Assert.Equal(new[] { detectors[0].DetType, detectors[1].DetType }, images.Keys);
            // Both detector types map to the very same image object, not to two separate grabs.
            Assert.Same(images[detectors[0].DetType], images[detectors[1].DetType]);
        }

        [Fact]
        public void MultiDataSourceGrabGivesOneImagePerSource()
        {
            var imaging = TestMicroscope.Build();
            var sources = new List<IImageDataSource>
            {
                imaging.ImageDataSourceManager.GetDefaultImageDataSource(BeamType.ElectronBeam),
                imaging.ImageDataSourceManager.GetDefaultImageDataSource(BeamType.IonBeam)
            };

            var images = imaging.GrabImage(TestMicroscope.Settings(320, 200), sources);

            // The keys are the given source objects, in the order they were given.
            Assert.Equal(sources, images.Keys);
            Assert.All(images.Values, image => Assert.Equal(320, image.RawImage.Width));
        }

        [Fact]
        public void MultiGrabsRefuseBadListsAndSquareResolutions()
        {
            var imaging = TestMicroscope.Build();
            var settings = TestMicroscope.Settings(640, 480);
            var detector = imaging.DetectorManager.AvailableDetectors(BeamType.Electron)[0];
            var source = imaging.ImageDataSourceManager.GetDefaultImageDataSource(BeamType.Electron);

            Assert.Throws<ArgumentOutOfRangeException>(() => imaging.GrabImage(BeamType.Electron, settings, new List<Detector>()));
            // Five copies of one detector give ArgumentOutOfRangeException, not the duplicate
            // error, so the list length is checked before duplicates are.
            Assert.Throws<ArgumentOutOfRangeException>(() => imaging.GrabImage(BeamType.Electron, settings, Enumerable.Repeat(detector, 5).ToList()));
            // Assert.Throws matches the exact type, so duplicates give plain ArgumentException and
            // not its out-of-range subclass.
            Assert.Throws<ArgumentException>(() => imaging.GrabImage(BeamType.Electron, settings, new List<Detector> { detector, detector }));
            // A square resolution of 512 by 512 is refused even with a single detector, and the
            // next lines show the same check on the data-source path.
            Assert.Throws<ArgumentException>(() => imaging.GrabImage(BeamType.Electron, TestMicroscope.Settings(512, 512), new List<Detector> { detector }));
            Assert.Throws<ArgumentOutOfRangeException>(() => imaging.GrabImage(settings, new List<IImageDataSource>()));
            Assert.Throws<ArgumentException>(() => imaging.GrabImage(TestMicroscope.Settings(512, 512), new List<IImageDataSource> { source }));
        }
    }
}
