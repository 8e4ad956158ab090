using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;

using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// An Entry that is used by a Obnevio Task Server.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Inherit from System.MarshalByRefObject which causes the coupling."), SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Inherit from System.MarshalByRefObject which causes the coupling."), SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Inherit from System.MarshalByRefObject which causes the coupling.")]
    public sealed class ObnevioTaskEntry : ILfSerializable, ICloneable
    {
        #region XML serialization constants
        /// <summary>
        /// Serialized as &lt;TaskEntry&gt;
        /// </summary>
        public const string XmlElementName = "TaskEntry";

        /// <summary>
        /// Serialized as &lt;TaskEntry Guid=&gt;
        /// </summary>
        public const string XmlAttributeGuid = "Guid";

        /// <summary>
        /// Serialized as &lt;TaskEntry Id=&gt;
        /// </summary>
        public const string XmlAttributeId = "Id";

        /// <summary>
        /// Serialized as &lt;TaskEntry Server=&gt;
        /// </summary>
        public const string XmlAttributeServer = "Server";

        /// <summary>
        /// Serialized as &lt;Repository Server=&gt;
        /// </summary>
        public const string XmlAttributeRepository = "Repository";

        /// <summary>
        /// Serialized as &lt;Path&gt;
        /// </summary>
        public const string XmlElementPath = "Path";
        #endregion
        #region Constructors and Finalizers

        /// <summary>
        /// Creates a ObnevioTaskEntry object.
        /// </summary>
        public ObnevioTaskEntry()
        {
        }

        /// <summary>
        /// Creates a ObnevioTaskEntry object.
        /// </summary>
        /// <param name="entry">An EntryInformation82 object.</param>
        public ObnevioTaskEntry(EntryInformation82 entry)
        {
            // Copies the fields of the given entry; a null entry throws here.
            this.Id = entry.Id;
            this.FullPath = entry.FullPath;
            // The Guid is kept as text so it can be written as an XML attribute and parsed back in
            // ToEntryInformation.
            this.EntryGuid = entry.Guid.ToString();
            this.Repository = entry.Repository;
            this.Server = entry.Server;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the entry Id.
        /// </summary>
        public int Id
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the full path of the entry.
        /// </summary>
        public string FullPath
        {
            get;
            set;
        }

        public string EntryGuid
        {
            get;
            set;


        }

        public string Repository
        {
            get;
            set;

        }

        public string Server
        {
            get;
            set;

        }

        #endregion

        #region ILfSerializable Members

        /// <summary>
        /// Deserializes the object from an XML stream.
        /// </summary>
        /// <param name="reader">XmlReader object to read from.</param>
        /// <param name="version">The version of object to read.</param>
        /// <param name="provider">A service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The element name is matched case-insensitively; any other element raises the
            // unexpected-element error rather than being skipped.
            if (string.Equals(reader.Name, XmlElementName, StringComparison.OrdinalIgnoreCase))
            {
                Id = reader.GetAttributeAsInt32(XmlAttributeId);
                Repository = reader.GetAttribute(XmlAttributeRepository);
                EntryGuid = reader.GetAttribute(XmlAttributeGuid);
                Server = reader.GetAttribute(XmlAttributeServer);

                // Moves past the start tag to the Path element, which must come next; an empty
                // TaskEntry element or a different child breaks this step.
                reader.Read();
                // Reads the Path content and advances past its end tag, leaving the reader on the
                // closing TaskEntry tag that ReadEndElement consumes.
                FullPath = reader.ReadElementContentAsString();

                reader.ReadEndElement();
            }
            else
            {
                reader.ThrowUnexpectedElementError(XmlElementName, false);
            }
        }


        /// <summary>
        /// Serializes the object to an XML stream.
        /// </summary>
        /// <param name="writer">XmlWriter object to write to.</param>
        /// <param name="provider">A service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // Attributes are written in the same order ReadXml reads them, though attribute order
            // does not matter for reading.
            writer.WriteAttributeString(XmlAttributeId, this.Id);
            writer.WriteAttributeString(XmlAttributeRepository, this.Repository);
            writer.WriteAttributeString(XmlAttributeGuid, this.EntryGuid);
            writer.WriteAttributeString(XmlAttributeServer, this.Server);

            // FullPath is the only child element; ReadXml expects exactly this element right after
            // the start tag.
            writer.WriteElementString(XmlElementPath, this.FullPath);

            writer.WriteEndElement();
        }

        #endregion
        /// <summary>
        /// Returns an EntryInformation82 object.
        /// </summary>
        /// <returns>And EntryInformation82 object.</returns>
        public EntryInformation82 ToEntryInformation()
        {
            EntryInformation82 entry = new EntryInformation82();
            entry.FullPath = this.FullPath;
            // Throws when EntryGuid is null or not in a Guid format, for example an entry read
            // from XML without a Guid attribute.
            entry.Guid = new Guid(this.EntryGuid);
            entry.Id = this.Id;
            entry.Repository = this.Repository;
            entry.Server = this.Server;

            return entry;
        }

        #region ICloneable Members

        /// <summary>
        /// Returns a cloned entry.
        /// </summary>
        /// <returns>A ObnevioTaskEntry.</returns>
        public ObnevioTaskEntry Clone()
        {
            // A shallow copy is enough because every field is an int or an immutable string.
            ObnevioTaskEntry result = (ObnevioTaskEntry)this.MemberwiseClone();
            return result;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
