/*
 * Holds the scan settings of a data source as settable properties: resolution, dwell time, frames,
 * colour depth, scan mode, a reduced area as a WPF Rect, line integration and interlacing. The
 * values are stored as given.
 */
using System.Windows;
using Rendario.Common.Quantities;
using Rendario.Common.Types;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// The scan settings of an image data source.
    /// </summary>
    public class ScanSettings
    {
        public ScanResolution ScanResolution { get; set; }

        public Time DwellTime { get; set; }

        public int NumberOfFrames { get; set; }

        public int ColorDepth { get; set; }

        public ScanMode ScanMode { get; set; }

        public Rect ReducedArea { get; set; }

        public int LineIntegration { get; set; }

        public int ScanInterlacing { get; set; }
    }
}
