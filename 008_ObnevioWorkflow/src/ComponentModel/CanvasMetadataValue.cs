using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents a metadata value that is part of a workflow design for Canvas.
    /// </summary>
    public class CanvasMetadataValue : Obnevio.Serialization.ILfSerializable, ICloneable
    {
        #region Constants

        /// <summary>
        /// The Xml element name.
        /// </summary>
        public const string XmlElementName = "Value";

        /// <summary>
        /// The type attribute name.
        /// </summary>
        public const string XmlAttributeType = "Type";

        /// <summary>
        /// The item attribute name.
        /// </summary>
        public const string XmlAttributeItem = "Item";

        #endregion

        #region Fields

        /// <summary>
        /// This holds a string, a DateTime or an int. Only these three types are restored by
        /// ReadXml.
        /// </summary>
        object value;
        CanvasMetadataItem item;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasMetadataValue"/> class.
        /// </summary>
        public CanvasMetadataValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasMetadataValue"/> class.
        /// </summary>
        /// <param name="item">The metadata item.</param>
        /// <param name="value">The metadata value.</param>
        public CanvasMetadataValue(CanvasMetadataItem item, object value)
        {
            this.value = value;
            this.item = item;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public object Value
        {
            get { return this.value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        public CanvasMetadataItem Item
        {
            get { return this.item; }
            set { this.item = value; }
        }

        #endregion

        #region Xml Serialization

        /// <summary>
        /// Deserializes this object from an XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <param name="version">The version of the object file we are serializing.</param>
        /// <param name="provider">The service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                // Attributes are read before ReadElementContentAsString, which moves the reader
                // past the element.
                this.Item = XmlUtility.GetAttributeAsEnum<CanvasMetadataItem>(reader, XmlAttributeItem);
                string type = reader.GetAttribute(XmlAttributeType);
                string value = reader.ReadElementContentAsString();

                // The type is matched by short CLR name, as written by WriteXml, for example
                // "String", "DateTime" or "Int32".
                if (type == typeof(string).Name)
                {
                    this.value = value;
                }
                else if (type == typeof(DateTime).Name)
                {
                    DateTime dateTime;
                    // A failed parse is ignored and leaves DateTime.MinValue. This parse uses the
                    // current culture.
                    DateTime.TryParse(value, out dateTime);
                    this.value = dateTime;
                }
                else if (type == typeof(Int32).Name)
                {
                    int number;
                    // Text that does not parse as an int becomes 0 rather than failing the load.
                    int.TryParse(value, out number);
                    this.value = number;
                }
                else
                {
                    // Any other recorded type loads as null. Its text content is still consumed.
                    this.value = null;
                }
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
        }

        /// <summary>
        /// Serialize this object into an XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // The short type name is written so ReadXml can choose how to parse the text.
            string type = (this.value == null) ? string.Empty : this.value.GetType().Name;

            writer.WriteStartElement(XmlElementName);

            XmlUtility.WriteAttributeString(writer, XmlAttributeItem, this.Item);
            writer.WriteAttributeString(XmlAttributeType, type);
            if (this.value != null)
            {
                writer.WriteValue(this.value);
            }

            writer.WriteEndElement();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a deep copy of this instance.
        /// </summary>
        /// <returns>A new instance of <c>CanvasMetadataValue</c> copied from this object.</returns>
        public CanvasMetadataValue Clone()
        {
            // The value is shared rather than copied. This is a full copy only for the immutable
            // string, DateTime and int values the store round-trips.
            CanvasMetadataValue copy = (CanvasMetadataValue)this.MemberwiseClone();
            return copy;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
