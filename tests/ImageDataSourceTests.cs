using Rendario.Applications.SAL.Imaging;
using Rendario.Common.Metadata;
using Rendario.Common.Quantities;
using Rendario.Common.Types;
using Xunit;

namespace Imaging.Tests
{
    public class ImageDataSourceTests
    {
        [Fact]
        public void DwellTimeIsStoredUnderTheSourcesOwnBeam()
        {
            var manager = TestMicroscope.Build().ImageDataSourceManager;
            var ionDwellTime = manager.GetActiveImageDataSource(BeamType.Ion).ReadCurrentScanSettings().DwellTime.Value;

            manager.GetActiveImageDataSource(BeamType.Electron).ApplyFullFrameScanSettings(
                new ScanSettings { ScanResolution = new ScanResolution(640, 480), DwellTime = new Time(2, SIPrefix.Micro) });

            Assert.Equal(2e-6, manager.GetActiveImageDataSource(BeamType.Electron).ReadCurrentScanSettings().DwellTime.Value);
            Assert.Equal(ionDwellTime, manager.GetActiveImageDataSource(BeamType.Ion).ReadCurrentScanSettings().DwellTime.Value);
        }
    }
}
