namespace Obnevio.Workflow.ComponentModel.AttachedProperties {

    /// <summary>
    /// A class respresenting a Web Service object used by the <see cref="Obnevio.Workflow.Activities.ConsumeWebServiceActivity"/>.
    /// </summary>
    [Obnevio.ComponentModel.MemberwiseSerializable()]
    [Obnevio.ComponentModel.PrimitiveSerializable()]
    [System.Serializable()]
    public sealed class WorkflowWebService : Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase {

        /// <summary>
        /// The XML attribute for the <see cref="ServiceURL"/> property.
        /// </summary>
        public const string XmlAttributeServiceURL = "ServiceURL";

        /// <summary>
        /// The XML attribute for the <see cref="User"/> property.
        /// </summary>
        public const string XmlAttributeUser = "User";

        /// <summary>
        /// The XML attribute for the <see cref="Type"/> property.
        /// </summary>
        public const string XmlAttributeType = "Type";

        /// <summary>
        /// The ServiceURL of the Web Service.
        /// </summary>
        public string ServiceURL { get; set; }

        /// <summary>
        /// The user used (optional).
        /// </summary>
        public string User { get; set; }

        /// <summary>
        /// The type of Web Service.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Gets the <see cref="LinkedPropertyType"/> of this property.
        /// </summary>
        public override LinkedPropertyType PropertyType { get { return LinkedPropertyType.Online; } }

        /// <summary>
        /// Gets the <see cref="WorkflowExternalObjectType"/> of this property.
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType { get { return WorkflowExternalObjectType.WebService; } }

        /// <summary>
        /// Reads the default workflow external object attributes.
        /// </summary>
        /// <param name="reader">An XML reader.</param>
        /// <param name="version">The version of the data model being deserialized.</param>
        /// <param name="provider">The provider for the current serialization session.</param>
        protected override void ReadCustomAttributes(System.Xml.XmlReader reader, System.Version version, System.IServiceProvider provider) {
            // XmlReader.GetAttribute returns null for a missing attribute, so absent values load
            // as null. Attributes are looked up by name, so their order in the XML does not
            // matter.
            this.ServiceURL = reader.GetAttribute(XmlAttributeServiceURL);
            this.User = reader.GetAttribute(XmlAttributeUser);
            this.Type = reader.GetAttribute(XmlAttributeType);

            base.ReadCustomAttributes(reader, version, provider);
        }

        /// <summary>
        /// Writes the default workflow external object attributes.
        /// </summary>
        /// <param name="writer">An XML writer.</param>
        /// <param name="provider">The provider for the current serialization session.</param>
        protected override void WriteCustomAttributes(System.Xml.XmlWriter writer, System.IServiceProvider provider) {
            // These names must match the ones read in ReadCustomAttributes. Changing a constant
            // stops previously saved XML from loading these values.
            writer.WriteAttributeString(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebService.XmlAttributeServiceURL, this.ServiceURL);
            writer.WriteAttributeString(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebService.XmlAttributeUser, this.User);
            writer.WriteAttributeString(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebService.XmlAttributeType, this.Type);
            base.WriteCustomAttributes(writer, provider);
        }

        /// <summary>
        /// Returns a string representation of the properties of this object.
        /// </summary>
        /// <remarks>
        /// This is used in the Linked Objects Manager for displaying the object information in the 'Linked To' column when the
        /// item is selected.
        /// </remarks>
        public string SummaryString {
            get {
                string serviceURL = ServiceURL;
                string user = User;

                // Null, empty or whitespace-only values fall back to display strings. Example:
                // ServiceURL "svc" with no User gives "svc: " followed by
                // CommonWorkflowStrings.DefaultAuthentication.
                if (string.IsNullOrWhiteSpace(ServiceURL)) {
                    serviceURL = CommonWorkflowStrings.Unknown;
                }

                if (string.IsNullOrWhiteSpace(User)) {
                    user = CommonWorkflowStrings.DefaultAuthentication;
                }

                System.Text.StringBuilder summaryStringBuilder = new System.Text.StringBuilder(string.Format("{0}: {1}", serviceURL, user));

                // Type is placed on a second line only when it has visible text.
                if (!string.IsNullOrWhiteSpace(Type)) {
                    summaryStringBuilder.AppendLine();
                    summaryStringBuilder.Append(string.Format("{0}: {1}", CommonWorkflowStrings.Type, Type));
                }

                return summaryStringBuilder.ToString();
            }
        }

        /// <summary>
        /// Returns a string containing the name of the current object.
        /// </summary>
        /// <returns>A string containing the name of the current object.</returns>
        public override string ToString() {
            // Returns only Name. SummaryString carries the other fields for display.
            return this.Name;
        }
    }
}
