// Stand-in for the maker's imaging and image processing libraries, which cannot be had: raw
// grey-level images, adorned images and bitmaps, and the copy and recode conversions.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Rendario.Common.Metadata;
using Rendario.Common.Metadata.Interfaces.Quantified;
using Rendario.Imaging;
using Rendario.ImageProcessing.Interface.Raw.Enums;

namespace Rendario.Imaging
{
    /// <summary>
    /// A grey-level image: one level per pixel, row by row, Descriptor.Bits bits deep.
    /// </summary>
    public class RawImage
    {
        /// <summary>
        /// Takes the grey levels (8 bits) of the bitmap.
        /// </summary>
        public RawImage(Bitmap bitmap)
            : this(bitmap.Width, bitmap.Height, 8, new ushort[bitmap.Width * bitmap.Height])
        {
            var data = bitmap.LockBits(new Rectangle(0, 0, this.Width, this.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new int[this.Width];
                for (var y = 0; y < this.Height; y++)
                {
                    Marshal.Copy(data.Scan0 + (y * data.Stride), row, 0, this.Width);
                    for (var x = 0; x < this.Width; x++)
                    {
                        var pixel = Color.FromArgb(row[x]);
                        this.Levels[(y * this.Width) + x] = (ushort)(((pixel.R * 299) + (pixel.G * 587) + (pixel.B * 114) + 500) / 1000);
                    }
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }
        }

        internal RawImage(int width, int height, int bits, ushort[] levels)
        {
            this.Width = width;
            this.Height = height;
            this.Descriptor = new RawImageDescriptor(bits);
            this.Levels = levels;
        }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public RawImageDescriptor Descriptor { get; private set; }

        internal ushort[] Levels { get; private set; }

        /// <summary>
        /// The image as a grey bitmap, its levels scaled to 8 bits.
        /// </summary>
        public Bitmap ToBitmap()
        {
            var bitmap = new Bitmap(this.Width, this.Height, PixelFormat.Format32bppArgb);
            var data = bitmap.LockBits(new Rectangle(0, 0, this.Width, this.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            try
            {
                var row = new int[this.Width];
                var maximum = (1 << this.Descriptor.Bits) - 1;
                for (var y = 0; y < this.Height; y++)
                {
                    for (var x = 0; x < this.Width; x++)
                    {
                        var grey = ((this.Levels[(y * this.Width) + x] * 255) + (maximum / 2)) / maximum;
                        row[x] = Color.FromArgb(grey, grey, grey).ToArgb();
                    }

                    Marshal.Copy(row, 0, data.Scan0 + (y * data.Stride), this.Width);
                }
            }
            finally
            {
                bitmap.UnlockBits(data);
            }

            return bitmap;
        }
    }

    public class RawImageDescriptor
    {
        public RawImageDescriptor(int bits)
        {
            this.Bits = bits;
        }

        public int Bits { get; private set; }
    }

    /// <summary>
    /// A raw image with the context and metadata of its acquisition.
    /// </summary>
    public class AdornedImage
    {
        private readonly Memento memento;

        public AdornedImage(RawImage rawImage, Memento memento)
        {
            this.RawImage = rawImage;
            this.memento = memento;
        }

        public RawImage RawImage { get; private set; }

        public bool IsValidRendarioImage { get; set; }

        public IMetadataQuantified Metadata { get; set; }
    }

    public class AdornedBitmap
    {
        public AdornedBitmap(Bitmap bitmap, IMetadataQuantified metadata)
        {
            this.Bitmap = bitmap;
            this.Metadata = metadata;
        }

        public Bitmap Bitmap { get; private set; }

        public IMetadataQuantified Metadata { get; private set; }
    }
}

namespace Rendario.ImageProcessing.Interface.Raw.Enums
{
    public enum Reformat_Layout
    {
        Reformat
    }

    public enum RawImageEncoding
    {
        Unknown
    }
}

namespace Rendario.ImageProcessing
{
    public static class ImgProc
    {
        public static RawImageProcessing GetIRawImageProcessing()
        {
            return new RawImageProcessing();
        }
    }

    public class RawImageProcessing
    {
        public RawImageProcessing()
        {
            this.Conversions = new RawImageConversions();
        }

        public RawImageConversions Conversions { get; private set; }
    }

    public class RawImageConversions
    {
        /// <summary>
        /// Crops the image to the rectangle, which must lie inside it.
        /// </summary>
        public RawImage Copy(RawImage image, Rectangle rectangle)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0 || !new Rectangle(0, 0, image.Width, image.Height).Contains(rectangle))
            {
                throw new ArgumentException(string.Format("The rectangle {0} lies outside the {1} x {2} image.", rectangle, image.Width, image.Height), "rectangle");
            }

            var levels = new ushort[rectangle.Width * rectangle.Height];
            for (var y = 0; y < rectangle.Height; y++)
            {
                Array.Copy(image.Levels, ((rectangle.Y + y) * image.Width) + rectangle.X, levels, y * rectangle.Width, rectangle.Width);
            }

            return new RawImage(rectangle.Width, rectangle.Height, image.Descriptor.Bits, levels);
        }

        /// <summary>
        /// Rescales the grey levels from the image's bit depth to the given one (1 to 16 bits).
        /// </summary>
        public RawImage Recode(RawImage image, Reformat_Layout layout, int bits, RawImageEncoding encoding)
        {
            if (bits < 1 || bits > 16)
            {
                throw new ArgumentOutOfRangeException("bits", bits, "A raw image holds 1 to 16 bits.");
            }

            long oldMaximum = (1 << image.Descriptor.Bits) - 1;
            long newMaximum = (1 << bits) - 1;
            var levels = new ushort[image.Levels.Length];
            for (var i = 0; i < levels.Length; i++)
            {
                levels[i] = (ushort)(((image.Levels[i] * newMaximum) + (oldMaximum / 2)) / oldMaximum);
            }

            return new RawImage(image.Width, image.Height, bits, levels);
        }
    }
}
