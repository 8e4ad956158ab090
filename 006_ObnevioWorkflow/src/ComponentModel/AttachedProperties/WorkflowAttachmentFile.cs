using System;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Reprensets a reference to the attachment file defined in a Obnevio workflow.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    [Obnevio.ComponentModel.PrimitiveSerializable]
    public sealed class WorkflowAttachmentFile : LinkedPropertyBase
    {
        #region private fileds

        private string extension;
        private string description;
        /// <summary>
        /// Defaults to 0 when the object is constructed, but deserialization uses 1 when the
        /// Version attribute is absent.
        /// </summary>
        private int version;

        #endregion

        #region constructors

        /// <summary>
        /// Instantiates the <see cref="WorkflowAttachmentFile"/> class.
        /// </summary>
        public WorkflowAttachmentFile()
        { }

        /// <summary>
        /// Instantiates the <see cref="WorkflowAttachmentFile"/> class.
        /// </summary>
        /// <param name="attachmentName">Name of the attachment name.</param>
        /// <param name="attachmentId">The attachment id.</param>
        public WorkflowAttachmentFile(string attachmentName, int attachmentId)
        {
            this.Id = attachmentId;
            this.Name = attachmentName;
        }

        #endregion

        #region public fields

        /// <summary>
        /// XmlAttribute for writing and reading the Extenstion value in the Xml
        /// </summary>
        public const string XmlAttributeExtension = "Extension";

        /// <summary>
        /// XmlElement for writing and reading the Description value in the Xml
        /// </summary>
        public const string XmlElementDescription = "Description";

        /// <summary>
        /// XmlAttribute for writing and reading the version in the Xml
        /// </summary>
        public const string XmlAttributeVersion = "Version";

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the extension of the attachment.
        /// </summary>
        public string Extension
        {
            get
            {
                return this.extension;
            }

            set
            {
                // extension should have a dot.
                this.extension = value;
                // The value is normalised to start with a dot: "pdf" becomes ".pdf" and ".pdf" is
                // kept; null and empty are stored as given.
                if (!string.IsNullOrEmpty(this.extension) && !this.extension.StartsWith("."))
                {
                    this.extension = "." + value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the descriptioni for the attachment in the Obnevio repository.
        /// </summary>
        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the version of the attachment file which is trying to associate with.
        /// </summary>
        public int Version
        {
            get
            {
                return this.version;
            }

            set
            {
                this.version = value;
            }
        }

        /// <summary>
        /// Gets the property type.
        /// </summary>
        public override LinkedPropertyType PropertyType
        {
            get { return LinkedPropertyType.Online; }
        }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType
        {
            get { return WorkflowExternalObjectType.Attachment; }
        }

        #endregion
       
        #region public methods

        /// <summary>
        /// To find out whether two WorkflowAttachmentFile objects are equivalent.
        /// </summary>
        /// <param name="other">The other attachment file to compare with.</param>
        /// <returns>True if the two objects are equivalent</returns>
        public bool IsEquivlantTo(WorkflowAttachmentFile other)
        {
            if (other == null)
            {
                return false;
            }

            // InternalId is compared ordinally ignoring case, while Name and Description are
            // compared case-sensitively.
            if (!string.Equals(this.InternalId, other.InternalId, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (this.Id != other.Id)
            {
                return false;
            }

            // The stored extensions are compared, and both are already dot-normalised, so "pdf"
            // and ".pdf" set through the property are equal.
            if (this.extension != other.extension)
            {
                return false;
            }

            if (this.version != other.version)
            {
                return false;
            }

            if (!string.Equals(this.Name, other.Name))
            {
                return false;
            }

            if (!string.Equals(this.description, other.description))
            {
                return false;
            }

            return true;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Serialize one or more custom attributes to Xml data on the current object.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void WriteCustomAttributes(XmlWriter writer, IServiceProvider provider)
        {
            // A null extension makes WriteAttributeString emit an empty attribute, which reads
            // back as an empty string.
            writer.WriteAttributeString(WorkflowAttachmentFile.XmlAttributeExtension, this.Extension);
            Serialization.XmlUtility.WriteAttributeString(writer, XmlAttributeVersion, this.Version);
            base.WriteCustomAttributes(writer, provider);
        }

        /// <summary>
        /// Deserialize one or more custom attributes from Xml data that have been assigned to the current object.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void ReadCustomAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            this.Extension = reader.GetAttribute(WorkflowAttachmentFile.XmlAttributeExtension); 
            // When the Version attribute is missing, older data is treated as version 1.
            this.Version = Serialization.XmlUtility.GetAttributeAsInt32(reader, XmlAttributeVersion, 1);
            base.ReadCustomAttributes(reader, version, provider);
        }

        /// <summary>
        /// Serialize one or more custom elements to Xml data on the current object.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void WriteCustomElements(XmlWriter writer, IServiceProvider provider)
        {
            // The base elements are written first and Description last; ReadCustomElements expects
            // that same order.
            base.WriteCustomElements(writer, provider);
            writer.WriteElementString(WorkflowAttachmentFile.XmlElementDescription, this.Description);
        }

        /// <summary>
        /// Deserialize one or more custom elements from Xml data that have been assigned to the current object.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void ReadCustomElements(XmlReader reader, Version version, IServiceProvider provider)
        {
            base.ReadCustomElements(reader, version, provider);
            // Description is optional; if the reader is not on that element it stays unread and
            // Description stays unchanged.
            if (reader.Name == XmlElementDescription)
            {
                this.Description = reader.ReadElementContentAsString();
            }
        }
        #endregion
    }
}
