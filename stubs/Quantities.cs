// Stand-in for the maker's quantity and type library, which cannot be had: a time with its
// SI prefix, and a scan resolution.
using System;

namespace Rendario.Common.Quantities
{
    /// <summary>
    /// SI prefixes; each value is the power of ten it stands for.
    /// </summary>
    public enum SIPrefix
    {
        None = 0,
        Milli = -3,
        Micro = -6,
        Nano = -9
    }

    public class Time
    {
        public Time(double value, SIPrefix prefix)
        {
            var exponent = (int)prefix;
            this.Value = exponent < 0 ? value / Math.Pow(10, -exponent) : value * Math.Pow(10, exponent);
        }

        /// <summary>
        /// The time in seconds.
        /// </summary>
        public double Value { get; private set; }
    }
}

namespace Rendario.Common.Types
{
    public class ScanResolution
    {
        public ScanResolution(int width, int height)
        {
            this.Width = width;
            this.Height = height;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }
}
