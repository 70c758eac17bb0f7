using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Applications.SAL.Resources.Properties;
using Rendario.Common.Metadata;
using Rendario.Common.Metadata.Interfaces.Quantified;
using Rendario.Imaging;

namespace Rendario.Applications.SAL.Imaging
{
    ///<summary>
    ///Represents a bitmap acquisition, where you do not get adorned objects.
    ///</summary>
    internal class ImageAcquisitionBitmap : IBitmapAcquisition, IImageMetaDataProvider
    {
        /// <summary>
        /// Fixes the beam used by AcquireImage. GetBitmap and GetImage always return the electron
        /// image whatever beam is set.
        /// </summary>
        public ImageAcquisitionBitmap(BeamType beamType)
        {
            this.beamType = beamType;
        }

        private BeamType beamType;

        public AdornedBitmap AcquireImage(ImageGrabSettings grabSettings)
        {
            // The image and its metadata are fetched in two separate simulation calls with the
            // same beam and settings.
            return new AdornedBitmap(DataSimulation.GetImage(beamType, grabSettings).ToBitmap(),
                                                             DataSimulation.GetMetadata(beamType, grabSettings));
        }

        public Bitmap GetBitmap(ImageGetSettings getImageSettings)
        {
            return DataSimulation.GetElectronImage();
        }

        ///<summary>
        ///Acquire the last image.
        ///</summary>
        ///<param name="getImageSettings">
        ///Parameters given to the system in order to return an image.
        ///</param>
        ///<returns>An AdornedBitmap instance</returns>
        public AdornedBitmap GetImage(ImageGetSettings getImageSettings)
        {
            // Metadata is null here, unlike AcquireImage, so callers must not assume it is set.
            return new AdornedBitmap(DataSimulation.GetElectronImage(), null);
        }

        /// <summary>
        /// Gets memento from the last image, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Default memento</returns>
        public Memento GetCurrentImageContext()
        {
            return GetDummyMemento();
        }

        /// <summary>
        /// Gets memento from the last image as string in ini format, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Memento string</returns>
        public string GetCurrentImageContextAsIni()
        {
            return Resource.MementoAsStringForINI;
        }

        /// <summary>
        /// Gets memento from the last image as metadata, need to be ionDevice and hardware work
        /// </summary>
        /// <returns>Dummy metadata</returns>
        public IMetadataQuantified GetCurrentImageContextAsMetadata()
        {
            // This should not make any call to SAL.Device
            // Create a Dummy Core for MetadataQuantified class to have a valid signature
            System.Guid guid = System.Guid.NewGuid();
            // Only satisfies the CoreQuantified constructor. Each call gets a fresh GUID.
            byte[] channelData = new byte[3];
            CoreQuantified core = new CoreQuantified(guid, channelData, string.Empty, string.Empty);
            MetadataQuantified imageMetadata = new MetadataQuantified(core);

            return imageMetadata;
        }

        private Memento GetDummyMemento()
        {
            string dummyMementoString = Resource.MementoString;

            // A new XmlSerializer is built on every call.
            XmlSerializer xs = new XmlSerializer(typeof(MementoItemCollection));

            // convert the bytes back to xml. now can deserialize
            MemoryStream memoryStream = new MemoryStream(System.Convert.FromBase64String(dummyMementoString));
            // The resource is Base64 text that holds the serialized MementoItemCollection XML. A
            // malformed resource throws FormatException or InvalidOperationException here.
            MementoItemCollection itemCollection = (MementoItemCollection)xs.Deserialize(memoryStream);
            return new Memento(itemCollection);
        }
    }
}
