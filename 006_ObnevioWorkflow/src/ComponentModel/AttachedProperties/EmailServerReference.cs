namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Xml;
    using Obnevio.Workflow.ComponentModel.AttachedProperties;

    /// <summary>
    /// Represents the reference to the email server defined in any Obnevio workflow.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    [Obnevio.ComponentModel.PrimitiveSerializable]
    public sealed class EmailServerReference : LinkedPropertyBase
    {
        /// <summary>
        /// XML attribute name for host.
        /// </summary>
        public const string XmlAttributeHost = "Host";

        /// <summary>
        /// XML attribute name for IsDefault field.
        /// </summary>
        public const string XmlAttributeIsDefault = "IsDefault";

        /// <summary>
        /// Gets or sets the host name of the email server.
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the IsDefault flag.
        /// </summary>
        public bool IsDefault { get; set; }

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
            get { return WorkflowExternalObjectType.EmailServer; }
        }

        /// <summary>
        /// Deserialize one or more custom attributes from Xml data that have been assigned to the current object.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void ReadCustomAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            // A missing Host attribute leaves Host null; IsDefault falls back to false when
            // absent.
            this.Host = reader.GetAttribute(XmlAttributeHost);
            this.IsDefault = Serialization.XmlUtility.GetAttributeAsBoolean(reader, XmlAttributeIsDefault, false);
            // Subclass attributes are read before the base class attributes, the same order
            // WriteCustomAttributes uses.
            base.ReadCustomAttributes(reader, version, provider);
        }

        /// <summary>
        /// Serialize one or more custom attributes to Xml data on the current object.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        protected override void WriteCustomAttributes(XmlWriter writer, IServiceProvider provider)
        {
            // Writes Host, then IsDefault, then the base attributes; keep the order aligned with
            // ReadCustomAttributes.
            writer.WriteAttributeString(XmlAttributeHost, this.Host);
            Serialization.XmlUtility.WriteAttributeString(writer, XmlAttributeIsDefault, this.IsDefault);
            base.WriteCustomAttributes(writer, provider);
        }
    }
}
