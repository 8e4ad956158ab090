namespace Obnevio.Workflow.ComponentModel.AttachedProperties {

    /// <summary>
    /// A class reprsenting a X509Certificate Reference object used by the <see cref="Obnevio.Workflow.Activities.DigitalSignEntryActivity"/>.
    /// </summary>
    [Obnevio.ComponentModel.MemberwiseSerializable()]
    [Obnevio.ComponentModel.PrimitiveSerializable()]
    [System.Serializable()]
    public sealed class X509CertificateReference : Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase {

        /// <summary>
        /// The XML attribute for the <see cref="IssuedTo"/> property.
        /// </summary>
        public const string XmlAttributeIssuedTo = "IssuedTo";

        /// <summary>
        /// The XML attribute for the <see cref="Thumbprint"/> property.
        /// </summary>
        public const string XmlAttributeThumbprint = "Thumbprint";

        /// <summary>
        /// Gets or sets the IssuedTo property.
        /// </summary>
        public string IssuedTo { get; set; }

        /// <summary>
        /// Gets or sets the Thumbprint property.
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        /// Returns the LinkedPropertyType of this object.
        /// </summary>
        public override LinkedPropertyType PropertyType { get { return LinkedPropertyType.Online; } }

        /// <summary>
        /// Gets the object type.
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType { get { return WorkflowExternalObjectType.X509Certificate; } }

        /// <summary>
        /// Reads the Xml attributes.
        /// </summary>
        /// <param name="reader">The XmlReader.</param>
        /// <param name="version">The version of the data model being deserialized.</param>
        /// <param name="provider">The provider for the current serialization session.</param>
        protected override void ReadCustomAttributes(System.Xml.XmlReader reader, System.Version version, System.IServiceProvider provider) {
            // Missing attributes load as null from XmlReader.GetAttribute. Attributes are looked
            // up by name, so the read order does not need to match the write order.
            this.Thumbprint = reader.GetAttribute(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReference.XmlAttributeThumbprint);
            this.IssuedTo = reader.GetAttribute(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReference.XmlAttributeIssuedTo);

            base.ReadCustomAttributes(reader, version, provider);
        }

        /// <summary>
        /// Writes the Xml attributes.
        /// </summary>
        /// <param name="writer">The XmlWriter.</param>
        /// <param name="provider">The ServiceProvider.</param>
        protected override void WriteCustomAttributes(System.Xml.XmlWriter writer, System.IServiceProvider provider) {
            // These names must stay as ReadCustomAttributes expects them, or saved references load
            // with null values.
            writer.WriteAttributeString(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReference.XmlAttributeThumbprint, this.Thumbprint);
            writer.WriteAttributeString(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReference.XmlAttributeIssuedTo, this.IssuedTo);
            base.WriteCustomAttributes(writer, provider);
        }

        /// <summary>
        /// Returns a string containing the name of this X509Certificate.
        /// </summary>
        /// <returns>The string containing the name.</returns>
        public override string ToString() {
            // Example: Name "Signer" with IssuedTo "Alpha" gives "Signer (Alpha)". A null IssuedTo
            // gives "Signer ()".
            return string.Format("{0} ({1})", this.Name, this.IssuedTo);
        }
    }
}
