using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Rendario.Applications.SAL.Resources.Properties;
using Rendario.Common.Metadata;
using Rendario.Common.Metadata.Interfaces.Quantified;
using Rendario.Common.Quantities;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    /// <summary>
    /// The offline simulation behind the data sources: start dwell times, the simulated image,
    /// its metadata and the default memento.
    /// </summary>
    internal static class DataSimulation
    {
        private const int ImageWidth = 1024;

        private const int ImageHeight = 768;

        /// <summary>
        /// The simulated dwell time of each beam that a data source can be built for.
        /// </summary>
        internal static readonly Dictionary<BeamType, Time> DwellTimes = new Dictionary<BeamType, Time>
        {
            { BeamType.ElectronBeam, new Time(300, SIPrefix.Nano) },
            { BeamType.IonBeam, new Time(1, SIPrefix.Micro) },
            { BeamType.InfraredBeam, new Time(100, SIPrefix.Nano) }
        };

        /// <summary>
        /// The simulated electron image: a blank grey placeholder, as no sample image ships.
        /// </summary>
        internal static Bitmap GetElectronImage()
        {
            var image = new Bitmap(ImageWidth, ImageHeight);
            using (var graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Gray);
            }

            return image;
        }

        internal static RawImage GetImage(BeamType beam)
        {
            return GetImage(beam, null);
        }

        /// <summary>
        /// A new raw image of the simulated image, resampled to the settings' scan resolution;
        /// null settings give the full image.
        /// </summary>
        internal static RawImage GetImage(BeamType beam, ImageGrabSettings grabSettings)
        {
            using (var image = GetElectronImage())
            {
                if (grabSettings == null)
                {
                    return new RawImage(image);
                }

                using (var resampled = new Bitmap(image, grabSettings.ScanResolution.Width, grabSettings.ScanResolution.Height))
                {
                    return new RawImage(resampled);
                }
            }
        }

        internal static IMetadataQuantified GetMetadata(BeamType beam, ImageGrabSettings grabSettings)
        {
            var metadata = new MetadataQuantified();
            if (grabSettings != null)
            {
                metadata.BinaryResult.FilterFrameCount = grabSettings.NumberOfFrames;
            }

            return metadata;
        }

        internal static AdornedImage GetAdornedImage(BeamType beam)
        {
            return GetAdornedImage(beam, null);
        }

        internal static AdornedImage GetAdornedImage(BeamType beam, ImageGrabSettings grabSettings)
        {
            return new AdornedImage(GetImage(beam, grabSettings), GetDefaultMemento())
            {
                IsValidRendarioImage = true,
                Metadata = GetMetadata(beam, grabSettings)
            };
        }

        /// <summary>
        /// The memento held in the resources as the Base64 of its XmlSerializer form.
        /// </summary>
        internal static Memento GetDefaultMemento()
        {
            var serializer = new XmlSerializer(typeof(MementoItemCollection));
            using (var stream = new MemoryStream(Convert.FromBase64String(Resource.MementoString)))
            {
                return new Memento((MementoItemCollection)serializer.Deserialize(stream));
            }
        }
    }
}
