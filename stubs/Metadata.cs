// Stand-in for the maker's common metadata library, which cannot be had: beam and detector
// kinds, detectors, mementos and quantified metadata, with the members the SAL uses.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Rendario.Common.Metadata.Interfaces.Quantified;

namespace Rendario
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            this.Value = value;
        }

        public T Value { get; private set; }
    }
}

namespace Rendario.Common.Metadata
{
    /// <summary>
    /// The beams; the names ending in Beam are the same beams under a second name.
    /// </summary>
    public enum BeamType
    {
        Electron,
        Ion,
        Fib,
        Infrared,
        Optical,
        ElectronBeam = Electron,
        IonBeam = Ion,
        InfraredBeam = Infrared,
        OpticalBeam = Optical
    }

    public enum DetectorType
    {
        SecondaryElectron,
        Backscatter,
        InLens,
        SecondaryIon
    }

    public enum DetectorMode
    {
        Standard
    }

    public enum RenderingMode
    {
        Standard
    }

    public enum ElectronBeamLensMode
    {
        FieldFree
    }

    public interface IDetector
    {
    }

    public class Detector
    {
        public DetectorType DetType { get; set; }

        public string Name { get; set; }

        public double Gain { get; set; }

        public double Offset { get; set; }
    }

    /// <summary>
    /// The context of an image: the microscope's state when it was taken.
    /// </summary>
    public class Memento
    {
        public Memento(MementoItemCollection items)
        {
            this.Items = items;
        }

        public MementoItemCollection Items { get; private set; }
    }

    public class MementoItemCollection : List<MementoItem>
    {
    }

    public class MementoItem
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    public class CoreQuantified
    {
        private readonly Guid id;
        private readonly byte[] channelData;
        private readonly string name;
        private readonly string description;

        public CoreQuantified(Guid id, byte[] channelData, string name, string description)
        {
            this.id = id;
            this.channelData = channelData;
            this.name = name;
            this.description = description;
        }
    }

    public class BinaryResultQuantified
    {
        public int FilterFrameCount { get; set; }
    }

    public class MetadataQuantified : IMetadataQuantified
    {
        private readonly CoreQuantified core;

        public MetadataQuantified()
            : this(null)
        {
        }

        public MetadataQuantified(CoreQuantified core)
        {
            this.core = core;
            this.BinaryResult = new BinaryResultQuantified();
        }

        public BinaryResultQuantified BinaryResult { get; private set; }
    }
}

namespace Rendario.Common.Metadata.Interfaces.Quantified
{
    public interface IMetadataQuantified
    {
        BinaryResultQuantified BinaryResult { get; }
    }
}
