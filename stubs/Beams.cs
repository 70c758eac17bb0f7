// Stand-in for the microscope's beams, a device that is not rebuilt: the beams function group
// interfaces, and a simulated microscope whose fitted beams the caller names. Each beam
// remembers what is set on it.
using System.Collections.Generic;
using Rendario.Applications.SAL.Imaging;
using Rendario.Common.Metadata;
using Rendario.Common.Types;

namespace Rendario.Applications.SAL.Beams
{
    public interface IBeams
    {
        ICollection<BeamType> AvailableBeams { get; }

        IBeam this[BeamType beamType] { get; }
    }

    public interface IBeam
    {
        BeamScanning Scanning { get; }
    }

    public class SimulatedMicroscope : IBeams
    {
        private readonly Dictionary<BeamType, IBeam> beams = new Dictionary<BeamType, IBeam>();

        public SimulatedMicroscope(params BeamType[] fittedBeams)
        {
            foreach (var beamType in fittedBeams)
            {
                this.beams[beamType] = new SimulatedBeam();
            }
        }

        public ICollection<BeamType> AvailableBeams
        {
            get { return this.beams.Keys; }
        }

        /// <summary>
        /// The fitted beam; a beam that is not fitted throws KeyNotFoundException.
        /// </summary>
        public IBeam this[BeamType beamType]
        {
            get { return this.beams[beamType]; }
        }
    }

    public class SimulatedBeam : IBeam
    {
        public SimulatedBeam()
        {
            this.Scanning = new BeamScanning();
        }

        public BeamScanning Scanning { get; private set; }
    }

    public class BeamScanning
    {
        public BeamScanning()
        {
            this.Resolution = new ScanResolution(1024, 768);
            this.ScanMode = new ScanModeSetting();
            this.BeamScanStrategy = new BeamScanStrategy();
        }

        public ScanResolution Resolution { get; set; }

        public ScanModeSetting ScanMode { get; private set; }

        public BeamScanStrategy BeamScanStrategy { get; private set; }
    }

    public class ScanModeSetting
    {
        public ScanMode Mode { get; set; }
    }

    public class BeamScanStrategy
    {
        public BeamScanStrategy()
        {
            this.LineIntegration = new BeamSetting();
            this.ScanInterlacing = new BeamSetting();
        }

        public BeamSetting LineIntegration { get; private set; }

        public BeamSetting ScanInterlacing { get; private set; }
    }

    /// <summary>
    /// A scan feature of a beam: available unless the caller says otherwise, and its value.
    /// </summary>
    public class BeamSetting
    {
        public BeamSetting()
        {
            this.IsAvailable = true;
        }

        public bool IsAvailable { get; set; }

        public int ActualValue { get; set; }
    }
}
