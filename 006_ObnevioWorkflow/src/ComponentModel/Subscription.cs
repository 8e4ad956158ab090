namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Xml;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Represents the subscription infomration for a workflow. 
    /// </summary>
    [Serializable]
    public class Subscription : Serialization.ILfSerializable
    {
        /// <summary>
        /// Represents the property name for the Subscription class.
        /// </summary>
        public const string PropertyName = "Subscription";

        /// <summary>
        /// Represents the <see cref="System.Xml.XmlElement">Xml element</see> used for serialization.
        /// </summary>
        public const string XmlElementName = "Subscription";

        /// <summary>
        /// The <see cref="SubscriptionProperty">SubscriptionProperty</see> is a <see cref="DependencyProperty">dependency property</see>
        /// with the identifier of "Subscription" that represents the subscription information the activity would use.
        /// </summary>
        public static DependencyProperty SubscriptionProperty = DependencyProperty.RegisterAttached(PropertyName, typeof(Subscription), typeof(Subscription), new PropertyMetadata(DependencyPropertyOptions.Metadata));

        private string subscriptionType;
        private string subscriptionId;

        /// <summary>
        /// Gets or sets the subscription id.
        /// </summary>
        public string Id
        {
            get { return this.subscriptionId; }
            // The doubled semicolon is an empty statement and has no effect.
            set { this.subscriptionId = value; ; }
        }
        
        /// <summary>
        /// Gets or sets the subscription type.
        /// </summary>
        public string Type
        {
            get { return this.subscriptionType; }
            set { this.subscriptionType = value; }
        }


        /// <summary>
        /// Deserialize a version of this object from XML data.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Unlike the other readers, a mismatched element is silently ignored, leaving the
            // fields unset and the reader not advanced.
            if (reader.Name == Subscription.XmlElementName)
            {
                this.subscriptionType = reader.GetAttribute("Type");
                // The id is the element's text content, so the Type attribute must be read before
                // this call moves past the element.
                this.subscriptionId = reader.ReadElementContentAsString();
            }
        }

        /// <summary>
        /// Serialize a version of this object to XML data.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(Subscription.XmlElementName);
            // A null type writes an empty attribute, which reads back as an empty string, not
            // null.
            writer.WriteAttributeString("Type", this.subscriptionType);
            writer.WriteString(this.subscriptionId);
            writer.WriteEndElement();
        }
    }
}
