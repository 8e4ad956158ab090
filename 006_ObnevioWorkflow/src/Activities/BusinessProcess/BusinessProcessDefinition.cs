using System;
using System.Xml;

namespace Obnevio.Workflow.Activities.BusinessProcess
{
    /// <summary>
    /// References a published or unpublished business process.
    /// </summary>
    [Serializable]
    public class BusinessProcessDefinition : ICloneable, Obnevio.Serialization.ILfSerializable
    {
        #region XML Constants

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public const string XmlElementName = "BusinessProcessDefinition";

        /// <summary>
        /// Name of the XML attribute to save the name of the business process.
        /// </summary>
        public const string XmlAttributeName = "Name";

        /// <summary>
        /// Name of the XML attribute to save the version number of the business process.
        /// </summary>
        public const string XmlAttributeVersion = "Version";

        /// <summary>
        /// Name of the XML attribute to save the identifier of the business process.
        /// </summary>
        public const string XmlAttributeId = "Id";

        /// <summary>
        /// Name of the XML attribute to save the profile identifier.
        /// </summary>
        public const string XmlAttributeProfileId = "ProfileId";

        /// <summary>
        /// Name of the XML attribute to save the database identifier.
        /// </summary>
        public const string XmlAttributeDatabaseId = "DatabaseId";

        #endregion

        private string name = null;
        private int version;
        private int id;
        private string profileId = null;
        /// <summary>
        /// Every field is a string or an int, so MemberwiseClone in Clone yields a copy that shares
        /// no mutable state.
        /// </summary>
        private int databaseId = 0;


        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="BusinessProcessDefinition"/>.
        /// </summary>
        public BusinessProcessDefinition()
        {
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the name of the business process.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets or sets the version number of the business process.
        /// </summary>
        public int Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets or sets the id of the business process.
        /// </summary>
        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        public int DatabaseId
        {
            get { return databaseId; }
            set { databaseId = value; }
        }

        /// <summary>
        /// Gets or sets the repository profile.
        /// </summary>
        public string Profile
        {
            // The Profile property is stored under the "ProfileId" attribute in XML.
            get { return profileId; }
            set { profileId = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public BusinessProcessDefinition Clone()
        {
            return (BusinessProcessDefinition)this.MemberwiseClone();
        }
        #endregion

        #region Interface Methods
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // The reader must already sit on the BusinessProcessDefinition start tag.
            if ((reader.Name != XmlElementName))
            {
                Obnevio.Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
            this.name = reader.GetAttribute(XmlAttributeName);
            // A missing Version reads as -1 and a missing DatabaseId reads as 0. Id is read
            // without an explicit fallback.
            this.version = Obnevio.Serialization.XmlUtility.GetAttributeAsInt32(reader, XmlAttributeVersion, -1);
            this.id = Obnevio.Serialization.XmlUtility.GetAttributeAsInt32(reader, XmlAttributeId);
            this.profileId = reader.GetAttribute(XmlAttributeProfileId);
            this.databaseId = Obnevio.Serialization.XmlUtility.GetAttributeAsInt32(reader, XmlAttributeDatabaseId, 0);
            // All attributes are read before this call, because they are only reachable while the
            // reader is on the start tag.
            Obnevio.Serialization.XmlUtility.ReadEmptyElement(reader, XmlElementName);
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // WriteAttributeString writes an empty value for a null string, so a null Name or
            // Profile comes back as "" after a round trip.
            writer.WriteAttributeString(XmlAttributeName, this.name);
            writer.WriteAttributeString(XmlAttributeProfileId, this.profileId);
            Obnevio.Serialization.XmlUtility.WriteAttributeString(writer, XmlAttributeVersion, this.version);
            Obnevio.Serialization.XmlUtility.WriteAttributeString(writer, XmlAttributeId, this.id);
            Obnevio.Serialization.XmlUtility.WriteAttributeString(writer, XmlAttributeDatabaseId, this.databaseId);
            writer.WriteEndElement();
        }

        #endregion
    }
}
