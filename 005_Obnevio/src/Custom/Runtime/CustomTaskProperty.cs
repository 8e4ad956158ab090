/*
 * Stores one named value together with a CustomTaskPropertyType tag, and writes it to XML as a
 * Property element carrying Name and Type attributes. The tag decides how WriteValue turns the
 * value into a Value element, or into a Values list for string arrays. The same tag decides how
 * ReadValue parses it back, so ReadXml reads the attributes before the content. The two switches
 * must stay matched, because a type written one way and read another will not round-trip. Entry
 * information is kept as XML text and read back here only as a string.
 */
using Obnevio.Serialization;
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Runtime
{
    /// <summary>
    /// Custom task properties that are initialized by setting parameters from the ExecuteWithStartingEntry activity and CreateCustomTaskWithStartingEntry activity
    /// </summary>
    [Serializable]
    internal class CustomTaskProperty : ILfSerializable
    {
        /// <summary>
        /// Name of the property element.
        /// </summary>
        public const string XmlElementName = "Property";
        /// <summary>
        /// Var used for Writing and reading Xml's
        /// </summary>
        public const string XmlAttributeName = "Name";
        /// <summary>
        /// Var used to specify the type of the property, for example string, Int32, etc.
        /// </summary>
        public const string XmlAttributeType = "Type";
        /// <summary>
        /// Used by WriteXml and ReadXml to identify the string array.
        /// </summary>
        public const string XmlElementValues = "Values";
        /// <summary>
        /// Name of the value element.
        /// </summary>
        public const string XmlElementValue = "Value";

        /// <summary>
        /// These three fields define a property. Type decides how Value is written and read, so
        /// Value must box exactly the type that Type names.
        /// </summary>
        private string name;
        private CustomTaskPropertyType type;
        private object value;

        public CustomTaskProperty()
        {
            //this is used because we're serializing this class as XML.
        }

        /// <summary>
        /// Nothing here checks that value matches propertyType; a mismatch shows up only when
        /// WriteValue casts it.
        /// </summary>
        public CustomTaskProperty(string name, object value, CustomTaskPropertyType propertyType)
        {
            this.name = name;
            this.value = value;
            this.type = propertyType;
        }

        public CustomTaskPropertyType Type
        {
            get { return type; }
            set { type = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public object Value
        {
            get { return value; }
            set { this.value = value; }
        }

        /// <summary>
        /// Writes out to the xml.
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(CustomTaskProperty.XmlElementName);
            writer.WriteAttributeString(CustomTaskProperty.XmlAttributeName, this.Name);
            // Type is written as an attribute ahead of the content, so the reader knows how to
            // parse the Value element before reaching it.
            XmlUtility.WriteAttributeString(writer, CustomTaskProperty.XmlAttributeType, this.Type);
            WriteValue(writer, provider);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the xml.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == CustomTaskProperty.XmlElementName)
            {
                // Name and Type are taken from attributes while the reader is still on the start
                // tag; ReadStartElement then moves inside to the value.
                this.name = reader.GetAttribute(CustomTaskProperty.XmlAttributeName);
                this.type = XmlUtility.GetAttributeAsEnum<CustomTaskPropertyType>(reader, CustomTaskProperty.XmlAttributeType);
                reader.ReadStartElement(CustomTaskProperty.XmlElementName);
                ReadValue(reader, version, provider);
                // This closes Property. ReadValue must leave the reader on this end tag, otherwise
                // ReadEndElement throws an XmlException.
                reader.ReadEndElement();
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, CustomTaskProperty.XmlElementName, false);
            }
        }

        private void WriteValue(XmlWriter writer, IServiceProvider provider)
        {
            // Each numeric case unboxes, so the boxed value must be that exact type; for example,
            // an Int32 stored under Int16 throws InvalidCastException.
            switch (this.Type)
            {
                case CustomTaskPropertyType.String:
                    // String values are passed on without a cast, so whatever object is stored is
                    // handed to XmlUtility as it is.
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, this.value);
                    break;
                case CustomTaskPropertyType.Int16:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Int16)this.value);
                    break;
                case CustomTaskPropertyType.Int32:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Int32)this.value);
                    break;
                case CustomTaskPropertyType.Int64:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Int64)this.value);
                    break;
                case CustomTaskPropertyType.UInt16:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (UInt16)this.value);
                    break;
                case CustomTaskPropertyType.UInt32:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (UInt32)this.value);
                    break;
                case CustomTaskPropertyType.UInt64:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (UInt64)this.value);
                    break;
                case CustomTaskPropertyType.Single:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Single)this.value);
                    break;
                case CustomTaskPropertyType.Double:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Double)this.value);
                    break;
                case CustomTaskPropertyType.Decimal:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Decimal)this.value);
                    break;
                case CustomTaskPropertyType.Boolean:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Boolean)this.value);
                    break;
                case CustomTaskPropertyType.Byte:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Byte)this.value);
                    break;
                case CustomTaskPropertyType.Char:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Char)this.value);
                    break;
                case CustomTaskPropertyType.ByteArray:
                    // Byte arrays go through XmlUtility's compressed Base64 writer and come back
                    // through the matching reader in ReadValue.
                    XmlUtility.WriteCompressedBase64(writer, (byte[])this.value, CustomTaskProperty.XmlElementValue);
                    break;
                case CustomTaskPropertyType.DateTime:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (DateTime)this.value);
                    break;
                case CustomTaskPropertyType.TimeSpan:
                    // A TimeSpan is stored as its tick count, for example 1.5 seconds as 15000000,
                    // and is rebuilt from ticks on read.
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, ((TimeSpan)this.value).Ticks);
                    break;
                case CustomTaskPropertyType.Guid:
                    XmlUtility.WriteElementString(writer, CustomTaskProperty.XmlElementValue, (Guid)this.value);
                    break;
                case CustomTaskPropertyType.StringArray:
                    // String arrays use a Values wrapper with one Value child per string; for
                    // example, {"a","b"} writes a Values element containing two Value elements.
                    writer.WriteStartElement(CustomTaskProperty.XmlElementValues);
                    foreach (string s in (IEnumerable<String>)this.value)
                    {
                        writer.WriteElementString(CustomTaskProperty.XmlElementValue, s);
                    }
                    writer.WriteEndElement();
                    break;
                case CustomTaskPropertyType.EntryInformation:
                default:
                    // EntryInformation and any unlisted type write an empty Value element, which
                    // ReadValue's default branch reads back as an empty string.
                    writer.WriteElementString(CustomTaskProperty.XmlElementValue, String.Empty);
                    break;
            }
        }

        private void ReadValue(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The ReadElementContentAs calls read the element's text and move past its end tag,
            // leaving the reader on the Property end tag.
            switch (this.type)
            {
                case CustomTaskPropertyType.String:
                    this.value = reader.ReadElementContentAsString();
                    break;
                case CustomTaskPropertyType.Int16:
                    // Int16, UInt16 and Byte are parsed as Int32 and then narrowed by the cast.
                    // UInt32 goes through Int64, so values above Int32.MaxValue, such as
                    // 3000000000, still parse.
                    this.value = (Int16)reader.ReadElementContentAsInt();
                    break;
                case CustomTaskPropertyType.Int32:
                    this.value = reader.ReadElementContentAsInt();
                    break;
                case CustomTaskPropertyType.Int64:
                    this.value = reader.ReadElementContentAsLong();
                    break;
                case CustomTaskPropertyType.UInt16:
                    this.value = (UInt16)reader.ReadElementContentAsInt();
                    break;
                case CustomTaskPropertyType.UInt32:
                    this.value = (UInt32)reader.ReadElementContentAsLong();
                    break;
                case CustomTaskPropertyType.UInt64:
                    // UInt64 values can exceed Int64.MaxValue, so they are read through XmlUtility
                    // instead of a built-in long read.
                    this.value = XmlUtility.ReadElementContentAsULong(reader, CustomTaskProperty.XmlElementValue);
                    break;
                case CustomTaskPropertyType.Single:
                    this.value = reader.ReadElementContentAsFloat();
                    break;
                case CustomTaskPropertyType.Double:
                    this.value = reader.ReadElementContentAsDouble();
                    break;
                case CustomTaskPropertyType.Decimal:
                    this.value = reader.ReadElementContentAsDecimal();
                    break;
                case CustomTaskPropertyType.Boolean:
                    this.value = reader.ReadElementContentAsBoolean();
                    break;
                case CustomTaskPropertyType.Byte:
                    this.value = (Byte)reader.ReadElementContentAsInt();
                    break;
                case CustomTaskPropertyType.Char:
                    // A char is read as a number and then cast, so 65 becomes 'A'.
                    this.value = (Char)reader.ReadElementContentAsInt();
                    break;
                case CustomTaskPropertyType.ByteArray:
                    this.value = XmlUtility.ReadCompressedBase64(reader, CustomTaskProperty.XmlElementValue);
                    break;
                case CustomTaskPropertyType.DateTime:
                    this.value = XmlUtility.ReadElementContentAsUTCDateTime(reader);
                    break;
                case CustomTaskPropertyType.TimeSpan:
                    this.value = new TimeSpan(reader.ReadElementContentAsLong());
                    break;
                case CustomTaskPropertyType.Guid:
                    this.value = XmlUtility.ReadElementContentAsGuid(reader, Guid.Empty);
                    break;
                case CustomTaskPropertyType.StringArray:
                    // This is read only when the reader is on Values; otherwise nothing is
                    // consumed and Value keeps its previous content.
                    if (reader.Name == CustomTaskProperty.XmlElementValues)
                    {
                        // An empty Values element has no children and no end tag. After Read moves
                        // past it nothing more is read, and Value is left unchanged rather than
                        // set to an empty array.
                        Boolean isEmpty = reader.IsEmptyElement;
                        reader.Read();
                        if (!isEmpty)
                        {
                            List<string> values = new List<string>();
                            // Each Value child is collected until the reader reaches another kind
                            // of node, normally the Values end tag.
                            while (reader.Name == CustomTaskProperty.XmlElementValue)
                            {
                                values.Add(reader.ReadElementContentAsString());
                            }
                            // The strings are stored as an array, which WriteValue can enumerate
                            // as IEnumerable<string> on the next write.
                            this.value = values.ToArray();
                            reader.ReadEndElement(); //Values
                        }
                    } 
                    break;
                case CustomTaskPropertyType.EntryInformation:
                default:
                    // EntryInformation and unknown types come back as the element's text.
                    this.value = reader.ReadElementContentAsString();
                    break;
            }
        }

        /// <summary>
        /// Returns a string
        /// </summary>
        /// <returns>String of property</returns>
        public override string ToString()
        {
            // Convert.ToString gives an empty string for a null value, so results look like
            // "Count-Int32: 5" or "Path-String: ".
            return $"{Name}-{Type}: {Convert.ToString(Value)}";
        }
    }
}
