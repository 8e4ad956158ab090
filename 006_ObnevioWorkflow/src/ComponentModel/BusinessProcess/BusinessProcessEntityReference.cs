using System;
using System.Xml;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;

using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.BusinessProcess;
using Obnevio.Connection.Lfso;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    /// <summary>
    /// References a business process entity.
    /// </summary>
    [Serializable]
    public class BusinessProcessEntityReference : ILfSerializable, ICloneable
    {
        #region XML Constants

        /// <summary>
        /// Name of the dependency property that is attached to a token parameter.
        /// </summary>
        public const string EntityReferencePropertyName = "EntityReference";

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public const string XmlElementName = "BusinessProcessEntity";

        /// <summary>
        /// Name of the XML attribute to save the numeric identifier of the entry.
        /// </summary>
        public const string XmlAttributeEntityId = "EntityId";

        /// <summary>
        /// Name of the XML attribute to save the database identifier.
        /// </summary>
        public const string XmlAttributeDatabaseId = "DatabaseId";

        /// <summary>
        /// Name of the XML attribute to save the profile identifier.
        /// </summary>
        public const string XmlAttributeProfileId = "ProfileId";

        /// <summary>
        /// Name of the XML attribute to save the status of the entity.
        /// </summary>
        public const string XmlAttributeEntityStatus = "EntityStatus";

        /// <summary>
        /// Name of the XML attribute to save the display name of the entry.
        /// </summary>
        public const string XmlAttributeEntityName = "EntityName";

        #endregion

        /// <summary>
        /// Defines the <see cref="DependencyProperty"/> associated with the <see cref="EntityReferenceProperty"/> property.
        /// </summary>
        public static DependencyProperty EntityReferenceProperty = System.Workflow.ComponentModel.DependencyProperty.RegisterAttached(
            EntityReferencePropertyName, 
            typeof(BusinessProcessEntityReference), 
            typeof(BusinessProcessEntityReference));

        /// <summary>
        /// These are the defaults kept by the Create overload when it is given a null entity.
        /// </summary>
        private long entityId = 0;
        private long databaseId = 0;
        private string entityName = null;
        private string entityStatus = null;
        private string profileId = null;

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="BusinessProcessEntityReference"/>.
        /// </summary>
        public BusinessProcessEntityReference()
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the status of a business process entity.
        /// </summary>
        [SRPropertyToken("EntityStatusToken")]
        public string EntityStatus 
        { 
            get { return this.entityStatus; } 
            set { this.entityStatus = value; } 
        }
        
        /// <summary>
        /// Gets or sets the identifier of a business process entity.
        /// </summary>
        public long EntityId 
        { 
            get { return this.entityId; } 
            set { this.entityId = value; } 
        }

        /// <summary>
        /// Gets or sets the database identifier.
        /// </summary>
        public long DatabaseId
        {
            get { return this.databaseId; }
            set { this.databaseId = value; }
        }

        /// <summary>
        /// Gets or sets the name of a business process entity.
        /// </summary>
        [SRPropertyToken("EntityNameToken")]
        public string EntityName 
        { 
            get { return this.entityName; } 
            set { this.entityName = value; } 
        }

        /// <summary>
        /// Gets or sets the profile associated with the business process entity.
        /// </summary>
        public string ProfileId
        {
            get { return profileId; }
            set { profileId = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Reads the state of this instance from XML.
        /// </summary>
        /// <param name="reader">The XML reader.</param>
        /// <param name="version">The version number of the Obnevio document processing solution.</param>
        /// <param name="provider">The service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name != XmlElementName)
            {
                Obnevio.Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }

            // Attribute read order is independent of the order WriteXml uses, and everything is
            // read before ReadEmptyElement moves past the start tag.
            profileId = reader.GetAttribute(XmlAttributeProfileId);
            entityName = reader.GetAttribute(XmlAttributeEntityName);
            // EntityId and DatabaseId are read without an explicit fallback, unlike the Version
            // and DatabaseId reads in BusinessProcessDefinition.
            EntityId = XmlUtility.GetAttributeAsInt64(reader, XmlAttributeEntityId);
            EntityStatus = reader.GetAttribute(XmlAttributeEntityStatus);
            DatabaseId = XmlUtility.GetAttributeAsInt64(reader, XmlAttributeDatabaseId);
            XmlUtility.ReadEmptyElement(reader, XmlElementName);
        }

        /// <summary>
        /// Writes the state of the instance to XML.
        /// </summary>
        /// <param name="writer">The XML writer.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            XmlUtility.WriteAttributeString(writer, XmlAttributeEntityId, EntityId);
            // A null EntityName, EntityStatus or ProfileId is written as an empty attribute and
            // reads back as "", not null.
            writer.WriteAttributeString(XmlAttributeEntityName, EntityName);
            writer.WriteAttributeString(XmlAttributeEntityStatus, EntityStatus);
            writer.WriteAttributeString(XmlAttributeProfileId, ProfileId);
            XmlUtility.WriteAttributeString(writer, XmlAttributeDatabaseId, DatabaseId);
            writer.WriteEndElement();
        }


        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>
        /// A copy of this instance.
        /// </returns>
        public BusinessProcessEntityReference Clone()
        {
            // The fields are longs and strings, so the shallow copy shares no mutable state.
            return (BusinessProcessEntityReference)this.MemberwiseClone();
        }

        #endregion

        #region Explicit Interface Methods
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Creates new instance of <see cref="BusinessProcessEntityReference"/>.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="profileId">The profile identifier.</param>
        /// <returns></returns>
        public static BusinessProcessEntityReference Create(LFBusinessProcessEntity entity, string profileId)
        {
            BusinessProcessEntityReference result = new BusinessProcessEntityReference();
            // A null entity yields EntityId 0 and null strings. The given profileId is dropped in
            // that case as well.
            if (entity != null)
            {
                // DatabaseId is never set here, so it stays 0.
                result.EntityId = entity.Id;
                result.EntityName = entity.Name;
                result.EntityStatus = entity.Status;
                result.ProfileId = profileId;
            }
            return result;
        }

        public static BusinessProcessEntityReference Create(string name, string status)
        {
            BusinessProcessEntityReference result = new BusinessProcessEntityReference();
            // -1 sets this apart from repository-backed references, which take the entity's Id.
            // ProfileId is "" rather than null, matching what a null would read back as from XML.
            result.EntityId = -1;
            result.EntityName = name;
            result.EntityStatus = status;
            result.ProfileId = string.Empty;
            return result;
        }

        #endregion
    }
}
