/*
 * Converts task option objects to XML text and back, and copies them through that text. SaveXml
 * has the item write itself into an in-memory string, LoadXml finds the named element in a string
 * and has the item read itself from there, and CloneByXml chains the two to produce an independent
 * copy.
 */
using System;
using System.Text;
using System.Xml;
using Obnevio.Serialization;
using System.IO;

namespace Obnevio.Workflow.ComponentModel
{
    public static class ITaskOptionsSerializeExtensions
    {
        public static string SaveXml(this ITaskOptionsSerialize item)
        {
            return SaveXml(item, null);
        }

        public static string SaveXml(this ITaskOptionsSerialize item, IServiceProvider provider)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            settings.OmitXmlDeclaration = true;
            settings.CheckCharacters = false;
            // Disposing the writer flushes buffered output into the builder, so ToString must come
            // after the using block.
            using (XmlWriter writer = XmlUtility.CreateXmlWriter(sb, settings))
            {
                item.WriteXml(writer, provider);
            }
            return sb.ToString();
        }

        public static ITaskOptionsSerialize LoadXml<T>(string xml, string elementName, Version version, IServiceProvider provider)
            where T : ILfSerializable
        {
            // T needs a public parameterless constructor and must also implement
            // ITaskOptionsSerialize, or the cast throws.
            ITaskOptionsSerialize item = (ITaskOptionsSerialize)Activator.CreateInstance(typeof(T));
            LoadXml(item, xml, elementName, version, provider);
            return item;
        }

        public static void LoadXml(this ITaskOptionsSerialize item, string xml, string elementName, Version version, IServiceProvider provider, bool throwIfInvalidXml = false)
        {
            using (StringReader sr = new StringReader(xml))
            {
                using (LfXmlTextReader reader = new LfXmlTextReader(sr))
                {
                    reader.WhitespaceHandling = WhitespaceHandling.None;

                    // Skips ahead to the first element with this name at any depth; if none
                    // exists, the item keeps its prior state unless throwIfInvalidXml is set.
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

        public static T CloneByXml<T>(this T item)
            where T : ITaskOptionsSerialize, new()
        {
            T newItem = new T();

            // Throwing is requested so that a missing element fails the clone instead of silently
            // returning a default-constructed item.
            LoadXml(newItem, SaveXml(item), newItem.ElementName, null, null, true);
            return newItem;
        }
    }
}
