namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Xml;

    /// <summary>
    /// Represents a reference to the trustee in the trustee reference collection.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    public class WorkflowTrusteeReference : IAttachedProperty, ICloneable, Serialization.ILfSerializable
    {
        /// <summary>
        /// Xml element name.
        /// </summary>
        public const string XmlElementName = "TrusteeReference";

        /// <summary>
        /// Xml attribute name for identifier.
        /// </summary>
        public const string XmlAttributeId = "Id";

        /// <summary>
        /// Xml attribute name for name.
        /// </summary>
        public const string XmlAttributeName = "Name";

        /// <summary>
        /// Xml attribute name for type.
        /// </summary>
        public const string XmlAttributeType = "Type";

        /// <summary>
        /// Xml element name for account.
        /// </summary>
        public const string XmlElementAccount = "Account";

        /// <summary>
        /// Xml element name for directory.
        /// </summary>
        public const string XmlElementDirectory = "Directory";

        /// <summary>
        /// Xml attribute for qualifiedName.
        /// </summary>
        public const string XmlAttributeQualifiedName = "QualifiedName";

        /// <summary>
        /// Constructs a new trustee reference.
        /// </summary>
        public WorkflowTrusteeReference()
        {
            // Every new reference gets a fresh GUID string; deserialization later overwrites it
            // with the stored Id.
            this.InternalId = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Constructs a new instance of trustee reference.
        /// </summary>
        /// <param name="directory">The directory of the trustee.</param>
        /// <param name="accountName">The account name of the trustee.</param>
        /// <param name="accountId">The account identifier of the trustee.</param>
        /// <param name="displayName">The display name of the trustee.</param>
        /// <param name="qualifiedName">The qualified name of the trustee.</param>
        public WorkflowTrusteeReference(WorkflowTrusteeDirectory directory, string accountName, string accountId, string displayName, string qualifiedName)
            : this()
        {
            this.AccountName = accountName;
            this.AccountId = accountId;
            this.DisplayName = displayName;
            // directory must not be null, because its Name and InternalId are read here.
            this.DirectoryName = directory.Name;
            this.InternalDirectoryId = directory.InternalId;
            this.QualifiedName = qualifiedName;
        }

        /// <summary>
        /// Gets or sets the qualified name of the trustee.
        /// </summary>
        public string QualifiedName { get; set; }

        /// <summary>
        /// Gets or sets the internal id of the trustee.
        /// </summary>        
        public string InternalId { get; set; }


        /// <summary>
        /// Gets or sets the display name of the trustee.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// Gets or sets the name of the trustee account to which this trustee reference is associated with.
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// Gets or sets the identifier of the trustee account to which this trustee reference is associated with.
        /// </summary>
        public string AccountId { get; set; }

        /// <summary>
        /// Gets or sets the directory name of the trustee which is associated with this instance.
        /// </summary>
        public string DirectoryName { get; set; }

        /// <summary>
        /// Gets or sets the internal identifier of the directory of the trustee which is associated with this instance.
        /// </summary>
        public string InternalDirectoryId { get; set; }

        /// <summary>
        /// Deserialize a version of this object from XML data.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Attribute order in the XML does not matter, but element order does: the trustee
            // attributes come first, then an Account element, then a Directory element, matching
            // what WriteXml emits.
            if (reader.Name == XmlElementName)
            {
                this.InternalId = reader.GetAttribute(XmlAttributeId);
                this.DisplayName = reader.GetAttribute(XmlAttributeName);
                this.QualifiedName = reader.GetAttribute(XmlAttributeQualifiedName);

                // After ReadStartElement the reader sits on the Account element, so the Id and
                // Name read next are the account's, not the trustee's.
                reader.ReadStartElement(XmlElementName);
                this.AccountId = reader.GetAttribute(XmlAttributeId);
                this.AccountName = reader.GetAttribute(XmlAttributeName);

                // Moves past the empty Account element onto Directory.
                Serialization.XmlUtility.ReadEmptyElement(reader);

                this.DirectoryName = reader.GetAttribute(XmlAttributeName);
                // The directory's internal id is stored as the Directory element's text content,
                // not as an attribute; reading it also moves the reader past Directory.
                this.InternalDirectoryId = reader.ReadElementContentAsString();

                // Consumes the closing TrusteeReference tag so that the collection loop sees the
                // next sibling.
                Serialization.XmlUtility.ReadEmptyElement(reader);
                return;
            }

            Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
        }

        /// <summary>
        /// Serialize a version of this object to XML data.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeId, this.InternalId);
            writer.WriteAttributeString(XmlAttributeName, this.DisplayName);
            writer.WriteAttributeString(XmlAttributeQualifiedName, this.QualifiedName);

            writer.WriteStartElement(XmlElementAccount);
            writer.WriteAttributeString(XmlAttributeId, this.AccountId);
            writer.WriteAttributeString(XmlAttributeName, this.AccountName);
            writer.WriteEndElement();

            writer.WriteStartElement(XmlElementDirectory);
            writer.WriteAttributeString(XmlAttributeName, this.DirectoryName);
            writer.WriteValue(this.InternalDirectoryId);
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Used to clone the object
        /// </summary>
        /// <returns>The cloned object</returns>
        public WorkflowTrusteeReference Clone()
        {
            // All members are strings, so the memberwise copy is independent in practice; the
            // InternalId is kept, not regenerated.
            WorkflowTrusteeReference clone = (WorkflowTrusteeReference)this.MemberwiseClone();
            return clone;
        }

        /// <summary>
        /// Used to clone the object
        /// </summary>
        /// <returns>The cloned object</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Overrides the ToString() method for better debugging support.
        /// </summary>
        /// <returns>Returns an unique string identifier for the current instance of the <see cref="WorkflowTrusteeReference"/> class.</returns>
        public override string ToString()
        {
            // The display text falls back from DisplayName to AccountName to QualifiedName, and
            // each step is skipped when the value is null or empty.
            return string.IsNullOrEmpty(this.DisplayName)
                ? (string.IsNullOrEmpty(this.AccountName) ? this.QualifiedName : this.AccountName)
                : this.DisplayName;
        }
    }
}
