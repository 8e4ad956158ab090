/*
 * A list of FileBookmark items that adds XML round-tripping, item-by-item equality and per-item
 * cloning. ReadXml replaces the current contents with the bookmarks read from a Bookmarks list
 * inside a FileBookmarkCollection element, and WriteXml writes that same shape, so the two must
 * change together. Equality and cloning rely on FileBookmark.Equals and FileBookmark.Clone for
 * each item.
 */
namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Obnevio.Serialization;

    [Serializable]
    public class FileBookmarkCollection
        : List<FileBookmark>, IDataRowSerializable
    {
        public const string XmlElementName = "FileBookmarkCollection";

        public FileBookmarkCollection() { }

        public FileBookmarkCollection(int capacity)
            : base(capacity)
        {
        }

        public FileBookmarkCollection(IEnumerable<FileBookmark> bookmarks)
            : base(bookmarks)
        {
        }

        /// <summary>
        /// Null-tolerant comparison: two nulls are equal, exactly one null is not, and otherwise
        /// the instance Equals below compares the items one by one.
        /// </summary>
        public static bool Equals(FileBookmarkCollection left, FileBookmarkCollection right)
        {
            if (left == null || right == null)
            {
                return (left == null && right == null);
            }
            return left.Equals(right);
        }

        #region ILfSerializable Members

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name != XmlElementName)
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
            reader.ReadStartElement(XmlElementName);

            // Clears the list first so that reading into a reused collection does not append to
            // old bookmarks.
            this.Clear();
            this.AddRange(XmlUtility.ReadList<FileBookmark>(reader, "Bookmarks", version, provider));

            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            {
                XmlUtility.WriteList<FileBookmark>(writer, this, "Bookmarks", provider);
            }
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Items are compared by position, so order matters: [a, b] and [b, a] differ even though
        /// they hold the same items.
        /// </summary>
        public bool Equals(FileBookmarkCollection value)
        {
            if (value == null)
            {
                return false;
            }
            if (this.Count != value.Count)
            {
                return false;
            }
            for (int i = 0; i < this.Count; i++)
            {
                if (!FileBookmark.Equals(this[i], value[i]))
                {
                    return false;
                }
            }
            return true;
        }

        public FileBookmarkCollection Clone()
        {
            // Pre-sized to the current count and filled with the results of FileBookmark.Clone,
            // not the same references.
            FileBookmarkCollection returnValue = new FileBookmarkCollection(this.Count);
            foreach (FileBookmark fileBookmark in this)
            {
                returnValue.Add(fileBookmark.Clone());
            }
            return returnValue;
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        /// <summary>
        /// Shows only the first bookmark's WorkflowPath, or an empty string for an empty list.
        /// </summary>
        public override string ToString()
        {
            if (this.Count > 0)
            {
                return this[0].WorkflowPath;
            }

            return string.Empty;
        }
    }
}
