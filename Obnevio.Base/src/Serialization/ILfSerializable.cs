namespace Obnevio.Serialization
{
    using System;
    using System.Xml;

    /// <summary>
    /// An object that writes itself as one XML element and reads itself back from it.
    /// </summary>
    public interface ILfSerializable
    {
        /// <summary>
        /// Reads the object from the element the reader is on and leaves the reader after it.
        /// </summary>
        void ReadXml(XmlReader reader, Version version, IServiceProvider provider);

        /// <summary>
        /// Writes the object as one element.
        /// </summary>
        void WriteXml(XmlWriter writer, IServiceProvider provider);
    }

    /// <summary>
    /// A serializable value that is stored in a data row and copied with it.
    /// </summary>
    public interface IDataRowSerializable : ILfSerializable, ICloneable
    {
    }
}
