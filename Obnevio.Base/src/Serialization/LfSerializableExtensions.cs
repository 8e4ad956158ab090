namespace Obnevio.Serialization
{
    using System;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Saves an ILfSerializable to XML text and loads it back.
    /// </summary>
    public static class LfSerializableExtensions
    {
        public static string SaveXml(this ILfSerializable item)
        {
            return SaveXml(item, null);
        }

        /// <summary>
        /// The item's XML, indented and without an XML declaration.
        /// </summary>
        public static string SaveXml(this ILfSerializable item, IServiceProvider provider)
        {
            StringBuilder output = new StringBuilder();
            using (XmlWriter writer = XmlUtility.CreateXmlWriter(output, true))
            {
                item.WriteXml(writer, provider);
            }
            return output.ToString();
        }

        /// <summary>
        /// Reads the item from the root element of the XML.
        /// </summary>
        public static void LoadXml(this ILfSerializable item, string xml, Version version, IServiceProvider provider)
        {
            using (LfXmlTextReader reader = new LfXmlTextReader(new StringReader(xml)))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                reader.MoveToContent();
                item.ReadXml(reader, version, provider);
            }
        }

        /// <summary>
        /// Reads the item from the first element of the given name. When there is none the item
        /// is left as it is, or with throwIfInvalidXml an XmlException is thrown.
        /// </summary>
        public static void LoadXml(this ILfSerializable item, string xml, string elementName, Version version, IServiceProvider provider, bool throwIfInvalidXml)
        {
            using (LfXmlTextReader reader = new LfXmlTextReader(new StringReader(xml)))
            {
                reader.WhitespaceHandling = WhitespaceHandling.None;
                if (reader.ReadToFollowing(elementName))
                {
                    item.ReadXml(reader, version, provider);
                }
                else if (throwIfInvalidXml)
                {
                    XmlUtility.ThrowUnexpectedElementError(reader, elementName, true);
                }
            }
        }
    }
}
