/*
 * Checks the detector manager of a freshly built imaging group against a simulated microscope: the
 * order in which a beam's detectors are listed, the slot an attached detector lands in, and which
 * exception comes back for a bad quad index, a beam the microscope lacks, a beam it has but cannot
 * serve, and a detector type not configured for a beam. Each test builds its own group and
 * microscope.
 */
using System;
using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Exceptions;
using Rendario.Common.Metadata;
using System.Linq;
using Xunit;

namespace Imaging.Tests
{
    public class DetectorManagerTests
    {
        [Fact]
        public void ConfiguredDetectorsAreListedAndAnAttachedOneIsReadBackFromItsSlot()
        {
            var detectors = TestMicroscope.Build().DetectorManager;

            // The electron beam lists exactly these three types in this order, so SecondaryIon is
            // not configured for it.
            Assert.Equal(
                new[] { DetectorType.SecondaryElectron, DetectorType.Backscatter, DetectorType.InLens },
                detectors.AvailableDetectors(BeamType.Electron).Select(d => d.DetType).ToArray());

            // With no quad index given, the detector is expected to land in slot 2, while slot 1
            // keeps the SecondaryElectron detector.
            detectors.AttachDetector(BeamType.Ion, DetectorType.Backscatter);

            Assert.Equal(DetectorType.Backscatter, detectors.GetAttachedDetector(BeamType.Ion, 2).DetType);
            Assert.Equal(DetectorType.SecondaryElectron, detectors.GetAttachedDetector(BeamType.Ion, 1).DetType);
        }

        [Fact]
        public void QuadIndexIsCheckedBeforeTheBeam()
        {
            var detectors = TestMicroscope.Build().DetectorManager;

            // Infrared is not among the default microscope's beams, yet the exact exception is
            // ArgumentException rather than a beam error, so quad indices 0 and 5 are refused
            // before the beam is looked at.
            Assert.Throws<ArgumentException>(() => detectors.GetAttachedDetector(BeamType.Infrared, 0));
            Assert.Throws<ArgumentException>(() => detectors.AttachDetector(BeamType.Optical, DetectorType.InLens, 5));
        }

        [Fact]
        public void UnsupportedOrMissingBeamsAndUnconfiguredDetectorsAreRefused()
        {
            var detectors = TestMicroscope.Build(new SimulatedMicroscope(BeamType.Electron, BeamType.Infrared)).DetectorManager;

            // Infrared is present on this microscope but gets NotSupportedException, while Ion,
            // which is absent, gets BeamNotAvailableException from GetAttachedDetector and a plain
            // false from IsConfigured.
            Assert.Throws<NotSupportedException>(() => detectors.AvailableDetectors(BeamType.Infrared));
            Assert.Throws<BeamNotAvailableException>(() => detectors.GetAttachedDetector(BeamType.Ion));
            Assert.False(detectors.IsConfigured(BeamType.Ion));
            // Attaching a type missing from the beam's configured list is refused even though the
            // beam itself is supported.
            Assert.Throws<NotSupportedException>(() => detectors.AttachDetector(BeamType.Electron, DetectorType.SecondaryIon));
        }
    }
}
