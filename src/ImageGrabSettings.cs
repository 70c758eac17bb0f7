using Rendario.Common.Quantities;
using Rendario.Common.Types;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// The settings of one image grab.
    /// </summary>
    public class ImageGrabSettings
    {
        public ImageGrabSettings(ScanResolution scanResolution, Time dwellTime, int numberOfFrames)
        {
            this.ScanResolution = scanResolution;
            this.DwellTime = dwellTime;
            this.NumberOfFrames = numberOfFrames;
        }

        public ScanResolution ScanResolution { get; private set; }

        public Time DwellTime { get; private set; }

        public int NumberOfFrames { get; private set; }
    }

    /// <summary>
    /// Grab settings for the multi-image grabs.
    /// </summary>
    public class ImageGrabSettingsBasic : ImageGrabSettings
    {
        public ImageGrabSettingsBasic(ScanResolution scanResolution, Time dwellTime, int numberOfFrames)
            : base(scanResolution, dwellTime, numberOfFrames)
        {
        }
    }

    /// <summary>
    /// Grab settings for an acquisition to file.
    /// </summary>
    public class ImageGrabSettingsFile : ImageGrabSettings
    {
        public ImageGrabSettingsFile(ScanResolution scanResolution, Time dwellTime, int numberOfFrames)
            : base(scanResolution, dwellTime, numberOfFrames)
        {
        }
    }
}
