using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Imaging;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Common.Metadata;
using Rendario.Common.Quantities;
using Rendario.Common.Types;
using Xunit;

// The simulation's dwell-time table is shared by all data sources, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Imaging.Tests
{
    /// <summary>
    /// Builds the library the way the README example does.
    /// </summary>
    internal static class TestMicroscope
    {
        internal static IImaging Build(SimulatedMicroscope microscope)
        {
            return new ImagingFunctionGroup(OffLineSalConfigurationSingleton.GetConfiguration(), new SimulatedSession(), microscope);
        }

        internal static IImaging Build()
        {
            return Build(new SimulatedMicroscope(BeamType.Electron, BeamType.Ion));
        }

        internal static ImageGrabSettingsBasic Settings(int width, int height)
        {
            return new ImageGrabSettingsBasic(new ScanResolution(width, height), new Time(300, SIPrefix.Nano), 1);
        }
    }
}
