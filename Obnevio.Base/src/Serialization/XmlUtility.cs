namespace Obnevio.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Helpers for reading and writing typed values as XML attributes and elements.
    /// Values are written culture-invariant (booleans as "true"/"false", characters as their
    /// numeric code, dates in round-trip form). A missing or empty value reads as the default;
    /// a value that cannot be parsed throws an XmlException naming the attribute or element.
    /// The helpers are also extension methods of the reader, writer and element.
    /// </summary>
    public static class XmlUtility
    {
        #region Writing

        /// <summary>
        /// Writes the value as an attribute; a null value writes nothing.
        /// </summary>
        public static void WriteAttributeString(this XmlWriter writer, string name, object value)
        {
            string text = ToXmlString(value);
            if (text != null)
            {
                writer.WriteAttributeString(name, text);
            }
        }

        /// <summary>
        /// Writes the value as the text of an element; a null value writes an empty element.
        /// </summary>
        public static void WriteElementString(this XmlWriter writer, string name, object value)
        {
            writer.WriteElementString(name, ToXmlString(value));
        }

        /// <summary>
        /// Sets the value as an attribute of the element; a null value removes the attribute.
        /// </summary>
        public static void SetAttribute(this XmlElement element, string name, object value)
        {
            string text = ToXmlString(value);
            if (text == null)
            {
                element.RemoveAttribute(name);
            }
            else
            {
                element.SetAttribute(name, text);
            }
        }

        /// <summary>
        /// Creates a child element of the given name at the end of the parent and returns it.
        /// </summary>
        public static XmlElement AppendElement(this XmlNode parent, string name)
        {
            XmlDocument document = parent as XmlDocument ?? parent.OwnerDocument;
            XmlElement element = document.CreateElement(name);
            parent.AppendChild(element);
            return element;
        }

        /// <summary>
        /// Writes the bytes gzip-compressed and Base64-encoded as the text of an element. Null
        /// writes an empty element.
        /// </summary>
        public static void WriteCompressedBase64(this XmlWriter writer, byte[] data, string elementName)
        {
            writer.WriteStartElement(elementName);
            if (data != null)
            {
                using (MemoryStream compressed = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress, true))
                    {
                        zip.Write(data, 0, data.Length);
                    }
                    byte[] bytes = compressed.ToArray();
                    writer.WriteBase64(bytes, 0, bytes.Length);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the items inside one element of the given name, each as its own element.
        /// </summary>
        public static void WriteList<T>(this XmlWriter writer, IEnumerable<T> items, string elementName, IServiceProvider provider)
            where T : ILfSerializable
        {
            writer.WriteStartElement(elementName);
            if (items != null)
            {
                foreach (T item in items)
                {
                    item.WriteXml(writer, provider);
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a writer into the string builder, without an XML declaration.
        /// </summary>
        public static XmlWriter CreateXmlWriter(StringBuilder output, bool indent)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = indent;
            settings.OmitXmlDeclaration = true;
            return XmlWriter.Create(output, settings);
        }

        public static XmlWriter CreateXmlWriter(StringBuilder output, XmlWriterSettings settings)
        {
            return XmlWriter.Create(output, settings);
        }

        #endregion

        #region Reading attributes

        public static bool GetAttributeAsBoolean(this XmlReader reader, string name)
        {
            return GetAttributeAsBoolean(reader, name, false);
        }

        public static bool GetAttributeAsBoolean(this XmlReader reader, string name, bool defaultValue)
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, ParseBoolean);
        }

        public static bool GetAttributeAsBoolean(this XmlElement element, string name)
        {
            return GetAttributeAsBoolean(element, name, false);
        }

        public static bool GetAttributeAsBoolean(this XmlElement element, string name, bool defaultValue)
        {
            return Parse(null, name, element.GetAttribute(name), defaultValue, ParseBoolean);
        }

        public static bool? GetAttributeAsNullableBoolean(this XmlReader reader, string name, bool? defaultValue)
        {
            return Parse<bool?>(reader, name, reader.GetAttribute(name), defaultValue, text => ParseBoolean(text));
        }

        public static int GetAttributeAsInt32(this XmlReader reader, string name)
        {
            return GetAttributeAsInt32(reader, name, 0);
        }

        public static int GetAttributeAsInt32(this XmlReader reader, string name, int defaultValue)
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, XmlConvert.ToInt32);
        }

        public static long GetAttributeAsInt64(this XmlReader reader, string name)
        {
            return GetAttributeAsInt64(reader, name, 0L);
        }

        public static long GetAttributeAsInt64(this XmlReader reader, string name, long defaultValue)
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, XmlConvert.ToInt64);
        }

        public static float GetAttributeAsSingle(this XmlReader reader, string name, float defaultValue)
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, XmlConvert.ToSingle);
        }

        public static Guid GetAttributeAsGuid(this XmlReader reader, string name, Guid defaultValue)
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, text => new Guid(text));
        }

        public static T GetAttributeAsEnum<T>(this XmlReader reader, string name)
            where T : struct
        {
            return GetAttributeAsEnum<T>(reader, name, default(T));
        }

        public static T GetAttributeAsEnum<T>(this XmlReader reader, string name, T defaultValue)
            where T : struct
        {
            return Parse(reader, name, reader.GetAttribute(name), defaultValue, ParseEnum<T>);
        }

        public static T GetAttributeAsEnum<T>(this XmlElement element, string name)
            where T : struct
        {
            return GetAttributeAsEnum<T>(element, name, default(T));
        }

        public static T GetAttributeAsEnum<T>(this XmlElement element, string name, T defaultValue)
            where T : struct
        {
            return Parse(null, name, element.GetAttribute(name), defaultValue, ParseEnum<T>);
        }

        public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string name, DateTimeStyles styles)
        {
            return GetAttributeAsInvariantDateTime(reader, name, styles, DateTime.MinValue);
        }

        /// <summary>
        /// Parses the attribute with the invariant culture. With AssumeUniversal the result is
        /// also kept in UTC.
        /// </summary>
        public static DateTime GetAttributeAsInvariantDateTime(this XmlReader reader, string name, DateTimeStyles styles, DateTime defaultValue)
        {
            if ((styles & DateTimeStyles.AssumeUniversal) != 0)
            {
                styles |= DateTimeStyles.AdjustToUniversal;
            }
            return Parse(reader, name, reader.GetAttribute(name), defaultValue,
                text => DateTime.Parse(text, CultureInfo.InvariantCulture, styles));
        }

        /// <summary>
        /// Returns the text of the named child element, or null when there is none.
        /// </summary>
        public static string GetElementAsString(this XmlElement parent, string name)
        {
            XmlElement child = parent[name];
            return child != null ? child.InnerText : null;
        }

        #endregion

        #region Reading elements

        /// <summary>
        /// Reads past an element that has no content, or past the end tag the reader is on.
        /// With a name, the element must have that name.
        /// </summary>
        public static void ReadEmptyElement(this XmlReader reader)
        {
            ReadEmptyElement(reader, null);
        }

        public static void ReadEmptyElement(this XmlReader reader, string name)
        {
            if (reader.MoveToContent() == XmlNodeType.EndElement)
            {
                reader.ReadEndElement();
            }
            else
            {
                if (name != null && !reader.IsStartElement(name))
                {
                    ThrowUnexpectedElementError(reader, name);
                }
                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement();
                if (!isEmpty)
                {
                    reader.ReadEndElement();
                }
            }
            reader.MoveToContent();
        }

        public static Guid ReadElementContentAsGuid(this XmlReader reader, Guid defaultValue)
        {
            return Parse(reader, reader.Name, reader.ReadElementContentAsString(), defaultValue, text => new Guid(text));
        }

        public static bool ReadElementContentAsBoolean(this XmlReader reader, bool defaultValue)
        {
            return Parse(reader, reader.Name, reader.ReadElementContentAsString(), defaultValue, ParseBoolean);
        }

        public static decimal ReadElementContentAsDecimal(this XmlReader reader, decimal defaultValue)
        {
            return Parse(reader, reader.Name, reader.ReadElementContentAsString(), defaultValue, XmlConvert.ToDecimal);
        }

        public static ulong ReadElementContentAsULong(this XmlReader reader, string elementName)
        {
            return Parse(reader, elementName, reader.ReadElementContentAsString(elementName, string.Empty), 0UL, XmlConvert.ToUInt64);
        }

        public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName)
            where T : struct
        {
            return ReadElementContentAsEnum<T>(reader, elementName, default(T));
        }

        public static T ReadElementContentAsEnum<T>(this XmlReader reader, string elementName, T defaultValue)
            where T : struct
        {
            return Parse(reader, elementName, reader.ReadElementContentAsString(elementName, string.Empty), defaultValue, ParseEnum<T>);
        }

        /// <summary>
        /// Reads a date written in round-trip form and returns it in UTC.
        /// </summary>
        public static DateTime ReadElementContentAsUTCDateTime(this XmlReader reader)
        {
            return Parse(reader, reader.Name, reader.ReadElementContentAsString(), DateTime.MinValue,
                text => XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.Utc));
        }

        /// <summary>
        /// Reads bytes written by WriteCompressedBase64; an empty element gives null.
        /// </summary>
        public static byte[] ReadCompressedBase64(this XmlReader reader, string elementName)
        {
            string text = reader.ReadElementContentAsString(elementName, string.Empty);
            if (text.Length == 0)
            {
                return null;
            }
            using (MemoryStream compressed = new MemoryStream(Convert.FromBase64String(text)))
            using (GZipStream zip = new GZipStream(compressed, CompressionMode.Decompress))
            using (MemoryStream data = new MemoryStream())
            {
                zip.CopyTo(data);
                return data.ToArray();
            }
        }

        /// <summary>
        /// Reads the items written by WriteList from the element of the given name.
        /// </summary>
        public static List<T> ReadList<T>(this XmlReader reader, string elementName, Version version, IServiceProvider provider)
            where T : ILfSerializable, new()
        {
            List<T> items = new List<T>();
            if (!reader.IsStartElement(elementName))
            {
                ThrowUnexpectedElementError(reader, elementName);
            }
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement(elementName);
            if (!isEmpty)
            {
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    T item = new T();
                    item.ReadXml(reader, version, provider);
                    items.Add(item);
                }
                reader.ReadEndElement();
            }
            return items;
        }

        #endregion

        #region Errors

        public static void ThrowUnexpectedElementError(this XmlReader reader, string expectedElement)
        {
            ThrowUnexpectedElementError(reader, expectedElement, false);
        }

        /// <summary>
        /// Throws an XmlException saying which element was expected and what was found instead
        /// (or, with endOfXml, that the XML ended first).
        /// </summary>
        public static void ThrowUnexpectedElementError(this XmlReader reader, string expectedElement, bool endOfXml)
        {
            string message = endOfXml || reader.EOF
                ? string.Format(CultureInfo.InvariantCulture, "Expected element '{0}' but the end of the XML was reached.", expectedElement)
                : string.Format(CultureInfo.InvariantCulture, "Expected element '{0}' but found {1} '{2}'.", expectedElement, reader.NodeType, reader.Name);
            throw NewXmlException(reader, message, null);
        }

        /// <summary>
        /// Records an error met while reading. An LfXmlTextReader keeps it in its Errors list;
        /// with any other reader a fatal error is thrown and another one is only traced.
        /// </summary>
        public static void AddError(this XmlReader reader, Exception error, bool isFatal)
        {
            LfXmlTextReader lfReader = reader as LfXmlTextReader;
            if (lfReader != null)
            {
                lfReader.Errors.Add(new SerializationError(error, isFatal, lfReader.LineNumber, lfReader.LinePosition));
            }
            else if (isFatal)
            {
                throw NewXmlException(reader, error.Message, error);
            }
            else
            {
                ExceptionHandler.DiagnosticException(error);
            }
        }

        #endregion

        #region Implementation

        private static string ToXmlString(object value)
        {
            if (value == null)
            {
                return null;
            }
            if (value is string)
            {
                return (string)value;
            }
            if (value is bool)
            {
                return XmlConvert.ToString((bool)value);
            }
            if (value is char)
            {
                return ((int)(char)value).ToString(CultureInfo.InvariantCulture);
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            if (value is float)
            {
                return XmlConvert.ToString((float)value);
            }
            if (value is double)
            {
                return XmlConvert.ToString((double)value);
            }
            if (value is Enum)
            {
                return value.ToString();
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        private static bool ParseBoolean(string text)
        {
            bool value;
            return bool.TryParse(text, out value) ? value : XmlConvert.ToBoolean(text);
        }

        private static T ParseEnum<T>(string text)
            where T : struct
        {
            T value;
            if (!Enum.TryParse<T>(text, true, out value))
            {
                throw new FormatException(string.Format(CultureInfo.InvariantCulture, "'{0}' is not a value of {1}.", text, typeof(T).Name));
            }
            return value;
        }

        private static T Parse<T>(XmlReader reader, string name, string text, T defaultValue, Func<string, T> parse)
        {
            if (string.IsNullOrEmpty(text))
            {
                return defaultValue;
            }
            try
            {
                return parse(text.Trim());
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "The value '{0}' of '{1}' is not valid: {2}", text, name, ex.Message);
                throw NewXmlException(reader, message, ex);
            }
        }

        private static XmlException NewXmlException(XmlReader reader, string message, Exception inner)
        {
            IXmlLineInfo lineInfo = reader as IXmlLineInfo;
            if (lineInfo != null && lineInfo.HasLineInfo())
            {
                return new XmlException(message, inner, lineInfo.LineNumber, lineInfo.LinePosition);
            }
            return new XmlException(message, inner);
        }

        #endregion
    }
}
