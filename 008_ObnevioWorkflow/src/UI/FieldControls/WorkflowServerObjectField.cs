using Obnevio.Serialization;
using System;
using System.Linq;
using System.Xml;

namespace Obnevio.Workflow.UI.FieldControls
{
    /// <summary>
    /// Workflow-specific object that holds reference to some Obnevio Server entity. 
    /// This type is serializable so it can be passed back into Workflow Designer in rule 
    /// expressions and various variable values.
    /// </summary>
    public class WorkflowServerObjectField : ICanConvertFromXml
    {
        const string XmlElementName = "ServerObject";

        const string XmlAttributeInternalId = "InternalId";
        const string XmlAttributeId = "Id";
        const string XmlAttributeDisplayName = "DisplayName";
        const string XmlAttributeType = "Type";

        public enum ObjectType
        {
            /// <summary>
            /// An unresolved/unknown reference. 
            /// </summary>
            Unknown,
            /// <summary>
            /// An attachment, see <see cref="Attachment"/>
            /// </summary>
            Attachment,
        }

        /// <summary>
        /// The internal unique Id of the object, which matches the Id property of the underlying Server Object
        /// </summary>
        public string InternalId { get; set; }

        /// <summary>
        /// The Id of the object.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// The display name for the object. May be null or empty and should not be used as a key or identifier
        /// for the object.
        /// </summary>
        public string DisplayName { get; set; }

        /// <summary>
        /// The type of the object, see <see cref="ObjectType"/>. This value should not be updated as it reflects
        /// the type of server object this instance refers to.
        /// </summary>
        public ObjectType Type { get; set; }

        /// <summary>
        /// Constructs an empty instance
        /// </summary>
        public WorkflowServerObjectField()
            : base()
        { }

        /// <summary>
        /// Initialize an instance from an XML string
        /// </summary>
        /// <param name="xml"></param>
        public WorkflowServerObjectField(string xml)
            : base()
        {
            LoadXml(xml);
        }

        /// <summary>
        /// Returns this object represented in the XML format that can later be 
        /// deserialized into an equivalent object using <see cref="LoadXml"/>.
        /// </summary>
        /// <returns>The XML for this object</returns>
        public string GetAsXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement(XmlElementName);

            // Null is written as an empty string, so a round trip turns a null InternalId or
            // DisplayName into "".
            root.SetAttribute(XmlAttributeInternalId, this.InternalId ?? string.Empty);
            root.SetAttribute(XmlAttributeId, this.Id.ToString());
            root.SetAttribute(XmlAttributeDisplayName, this.DisplayName ?? string.Empty);
            // The enum is written by name, e.g. Type="Attachment", which LoadXml reads back by
            // name.
            root.SetAttribute(XmlAttributeType, Convert.ToString(this.Type));

            // The element is never appended to the document; its OuterXml alone is returned, e.g.
            // <ServerObject InternalId="" Id="0" DisplayName="" Type="Unknown" /> for a new
            // instance.
            return root.OuterXml;
        }

        /// <summary>
        /// Loads this object's properties from the provided XML string.
        /// </summary>
        /// <param name="xml">An XML string</param>
        /// <exception cref="System.Xml.XmlException">XML fragment is invalid</exception>
        public void LoadXml(string xml)
        {
            // Null, empty or whitespace input leaves every property as it was rather than
            // resetting it.
            if (string.IsNullOrWhiteSpace(xml))
            {
                return;
            }

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the input are never
            // fetched.
            doc.XmlResolver = null;
            doc.LoadXml(xml);

            // Takes the first ServerObject element anywhere in the document, not only the root; if
            // none exists the indexer yields null and the properties stay unchanged.
            XmlElement root = doc.GetElementsByTagName(XmlElementName)[0] as XmlElement;
            if (root != null)
            {
                // Absent attributes read back as empty strings, not null.
                this.DisplayName = root.GetAttribute(XmlAttributeDisplayName);
                this.InternalId = root.GetAttribute(XmlAttributeInternalId);
                // A missing Id attribute gives 0.
                this.Id = string.IsNullOrEmpty(root.GetAttribute(XmlAttributeId)) ? 0 : System.Xml.XmlConvert.ToInt32(root.GetAttribute(XmlAttributeId));
                // A missing Type attribute gives Unknown.
                this.Type = XmlUtility.GetAttributeAsEnum<ObjectType>(root, XmlAttributeType, ObjectType.Unknown);
            }
        }

        /// <summary>
        /// Returns a string that represents the server object that an instance of this class refers to.
        /// This value can be safely assumed to be human readable, regardless of underlying type.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                // May be null or empty when no display name was set or loaded.
                return this.DisplayName;
            }
        }
    }
}
