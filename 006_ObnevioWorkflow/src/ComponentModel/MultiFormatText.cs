namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Xml;

    using Obnevio.Serialization;

    /// <summary>
    /// This is a simple serializable wrapper for text with multiple formats, which can be helpful when trying to
    /// represent a hypertext with different format options. Four formats are currently supported: html, plaintext, xml and rtf.
    /// </summary>
    [Serializable]
    public class MultiFormatText : ILfSerializable, IHasFormattedText
    {
        /// <summary>
        /// The element name for this type.
        /// </summary>
        public const string XmlElementName = "HtmlOrPlaintextText";

        /// <summary>
        /// The element name for the Html text.
        /// </summary>
        private const string XmlHtmlElementName = "Html";

        /// <summary>
        /// The element name for the Plaintext text.
        /// </summary>
        private const string XmlPlaintextElementName = "Plaintext";

        /// <summary>
        /// The element name for the Rtf text.
        /// </summary>
        private string XmlRtfElementName = "Rtf";

        /// <summary>
        /// The element name for the Xml text.
        /// </summary>
        private string XmlXmlElementName = "Xml";

        /// <summary>
        /// The html text.
        /// </summary>
        private string htmlText;

        /// <summary>
        /// The plaintext text.
        /// </summary>
        private string plaintextText;

        /// <summary>
        /// The Xml text.
        /// </summary>
        private string xmlText;

        /// <summary>
        /// The Rtf text.
        /// </summary>
        private string rtfText;

        /// <summary>
        /// Gets or sets the rich text format text.
        /// </summary>
        public string Rtf
        {
            get
            {
                return this.rtfText;
            }

            set
            {
                this.rtfText = value;
            }
        }

        /// <summary>
        /// Gets or sets the Xml text.
        /// </summary>
        public string Xml
        {
            get
            {
                return this.xmlText;
            }

            set
            {
                this.xmlText = value;
            }
        }

        /// <summary>
        /// Gets or sets the Plaintext text.
        /// </summary>
        public string Plaintext
        {
            get
            {
                return this.plaintextText;
            }

            set
            {
                this.plaintextText = value;
            }
        }

        /// <summary>
        /// Gets or sets the Html text.
        /// </summary>
        public string Html
        {
            get
            {
                return this.htmlText;
            }

            set
            {
                this.htmlText = value;
            }
        }

        /// <summary>
        /// Converts the plaintext to string or empty.
        /// </summary>
        /// <returns>System.String. Plaintext.</returns>
        public override string ToString()
        {
            // Never returns null.
            return this.Plaintext ?? string.Empty;
        }

        /// <inheritdoc />
        /// <summary>
        /// Converts the Xml to a MultiFormatText value.
        /// </summary>
        /// <param name="reader">The Xml reader to get the MultiFormatText from.</param>
        /// <param name="version">This can be any object based on the calling method. It will normally be a Obnevio.IO.DataFormatVersion.</param>
        /// <param name="provider">This can be used to provide callback information for saving certain internal objects, if necessary.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // When the reader is not on this element, nothing is read and the reader is not
            // advanced.
            if (reader.Name == XmlElementName)
            {
                // For an empty element all four texts keep their previous values.
                if (reader.IsEmptyElement)
                {
                    XmlUtility.ReadEmptyElement(reader);
                    return;
                }

                // Children are matched only in the order Html, Plaintext, Xml, Rtf, the same order
                // WriteXml uses. An element out of that order is not read, and ReadEndElement then
                // throws an XmlException.
                reader.Read();
                if (reader.Name == XmlHtmlElementName)
                {
                    // ReadElementContentAsString moves past the element, so the next check sees
                    // the following sibling.
                    this.Html = reader.ReadElementContentAsString();
                }

                if (reader.Name == XmlPlaintextElementName)
                {
                    this.Plaintext = reader.ReadElementContentAsString();
                }

                if (reader.Name == this.XmlXmlElementName)
                {
                    this.Xml = reader.ReadElementContentAsString();
                }

                if (reader.Name == this.XmlRtfElementName)
                {
                    this.Rtf = reader.ReadElementContentAsString();
                }

                reader.ReadEndElement();
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Writes the <see cref="T:Obnevio.Workflow.ComponentModel.MultiFormatText"/> to the Xml writer.
        /// </summary>
        /// <param name="writer">The Xml writer to write the value to.</param>
        /// <param name="provider">This can be used to provide callback information for saving certain internal objects, if necessary.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            // Null texts are omitted, which keeps null and empty apart across a round trip: null
            // stays null, and an empty string is written as an empty element and read back as an
            // empty string.
            if (this.htmlText != null)
            {
                writer.WriteElementString(XmlHtmlElementName, this.htmlText ?? string.Empty);
            }

            if (this.plaintextText != null)
            {
                writer.WriteElementString(XmlPlaintextElementName, this.plaintextText ?? string.Empty);
            }

            if (this.xmlText != null)
            {
                writer.WriteElementString(this.XmlXmlElementName, this.xmlText ?? string.Empty);
            }

            if (this.rtfText != null)
            {
                writer.WriteElementString(this.XmlRtfElementName, this.rtfText ?? string.Empty);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets the text for a specified format.
        /// </summary>
        /// <param name="format">The text format.</param>
        /// <returns>System.String. Text for the specified format.</returns>
        public string GetTextByFormat(SpecialTextFormat format)
        {
            // Any other format, Plaintext included, falls back to the plaintext. The result is
            // null when that text was never set.
            switch (format)
            {
                case SpecialTextFormat.Html:
                    return this.Html;
                case SpecialTextFormat.Xml:
                    return this.Xml;
                case SpecialTextFormat.Rtf:
                    return this.Rtf;
                default:
                    return this.Plaintext;
            }
        }
    }
}
