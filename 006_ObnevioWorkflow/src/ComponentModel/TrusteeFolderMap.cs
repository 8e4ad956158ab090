using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// A mapping of Obnevio user or groups to volume folders. This is a serializable class.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.PrimitiveSerializableAttribute]
    public class TrusteeFolderMap : Obnevio.Serialization.ILfSerializable, System.ICloneable
    {
        #region XML Elements
        public const string XmlElementName = "CustomFolderMap";
        public const string XmlElementItems = "Items";
        #endregion

        List<TrusteeFolderMapItem> items = new List<TrusteeFolderMapItem>();
        /// <summary>
        /// Creates new TrusteeFolderMap
        /// </summary>
        public TrusteeFolderMap()
        {
        }

        /// <summary>
        /// Sets or gets the items of the mapping
        /// </summary>
        public List<TrusteeFolderMapItem> Items
        {
            get
            {
                return items;
            }
            set
            {
                // Copies the given list, so later changes to the caller's list do not alter this
                // map. A null value throws.
                items = new List<TrusteeFolderMapItem>(value);
            }
        }

        /// <summary>
        /// Sets or gets a name of a mapping
        /// </summary>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Clones this instance of an object
        /// </summary>
        public TrusteeFolderMap Clone()
        {
            TrusteeFolderMap map = (TrusteeFolderMap)this.MemberwiseClone();
            // MemberwiseClone shares the items list, so the clone gets its own list and its own
            // copies of each item.
            map.items = new List<TrusteeFolderMapItem>();
            foreach(TrusteeFolderMapItem item in this.items)
            {
                map.items.Add(item.Clone());
            }
            return map;
        }

        /// <summary>
        /// Clones this instance of an object
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Reads this object's data from XmlReader
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // If the reader is not on the map element, nothing is read and the items are left as
            // they are.
            if (reader.Name == XmlElementName)
            {
                reader.Read();
                // An empty Items element has no end tag, so the item loop and its ReadEndElement
                // are skipped.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read(); // read <Items>
                if (!isEmpty)
                {
                    do
                    {
                        TrusteeFolderMapItem item = new TrusteeFolderMapItem();
                        item.ReadXml(reader, version, provider);
                        // Read items are appended to any existing ones rather than replacing them.
                        items.Add(item);
                    }
                    while (reader.Name != TrusteeFolderMap.XmlElementItems && reader.NodeType == System.Xml.XmlNodeType.Element);
                    reader.ReadEndElement(); // read </Items>
                }
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Writes this object's data to a XmlWriter
        /// </summary>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteStartElement(XmlElementItems);
            foreach (TrusteeFolderMapItem item in items)
            {
                item.WriteXml(writer, provider);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Finds volume folders for given user or group or null if nothing found
        /// </summary>
        public string FindUserFolder(string qualifiedUserName)
        {
            foreach(TrusteeFolderMapItem item in items)
            {
                // The comparison is ordinal and ignores case. The first matching item wins, so
                // later duplicates are never returned.
                if (String.Equals(item.UserQualifiedName, qualifiedUserName, StringComparison.OrdinalIgnoreCase))
                    return item.Folder;
            }
            // Did not find the path, return null;
            return null;
        }
    }
}
