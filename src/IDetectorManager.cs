/*
 * Declares detector handling per beam. It lists the available detectors, detector types and
 * detector modes. It attaches a detector by its type or sets a Detector object, each with an
 * overload that takes a quad slot index. It gets or sets detector presets for a rendering mode,
 * with an optional electron beam lens mode, and reports whether a beam is configured.
 */
using System.Collections.Generic;
using Rendario.Common.Metadata;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// Lists the configured detectors and attaches them to the beams' quad slots.
    /// </summary>
    public interface IDetectorManager
    {
        void AttachDetector(BeamType beam, DetectorType detectorType);

        void AttachDetector(BeamType beam, DetectorType detectorType, int quadIndex);

        void SetDetector(BeamType beam, Detector detector);

        void SetDetector(BeamType beam, Detector detector, int quadIndex);

        /// <summary>
        /// The quad index overload names its first parameter beamType, where the other overload
        /// names it beam; callers that pass named arguments must use the right name for each
        /// overload.
        /// </summary>
        Detector GetAttachedDetector(BeamType beamType, int quadIndex);

        Detector GetAttachedDetector(BeamType beam);

        IList<Detector> AvailableDetectors(BeamType beam);

        IList<DetectorType> AvailableDetectorTypes(BeamType beam);

        IList<DetectorMode> AvailableDetectorModes(BeamType beam, DetectorType detectorType);

        IList<DetectorMode> AvailableDetectorModes(BeamType beam, DetectorType detectorType, int quadIndex);

        /// <summary>
        /// This gets presets for a detector type and mode under a rendering mode.
        /// SetDetectorPresets takes a whole Detector object instead.
        /// </summary>
        Detector GetDetectorPresets(BeamType beamType, DetectorType detectorType, DetectorMode detectorMode, RenderingMode renderingMode);

        Detector GetDetectorPresets(BeamType beamType, DetectorType detectorType, DetectorMode detectorMode, RenderingMode renderingMode, ElectronBeamLensMode lensMode);

        void SetDetectorPresets(Detector detector, BeamType beamType, RenderingMode renderingMode);

        void SetDetectorPresets(Detector detector, BeamType beamType, RenderingMode renderingMode, ElectronBeamLensMode lensMode);

        bool IsConfigured(BeamType beamType);
    }
}
