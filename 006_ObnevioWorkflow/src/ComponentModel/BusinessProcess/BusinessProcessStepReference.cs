/*
 * Identifies one business process step that a workflow activity is linked to: entity, database,
 * step and profile ids, a qualified name and a start time. It is attached to activities through a
 * dependency property. It round-trips as a single empty BusinessProcessStep element that carries
 * all its values as attributes, and Clone returns a shallow copy.
 */
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using System;
using System.Workflow.ComponentModel;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    [Serializable]
    public class BusinessProcessStepReference : ILfSerializable, ICloneable
    {
        public const string StepReferencePropertyName = "StepReference";
        /// <summary>
        /// Registered as an attached property both typed and owned by this class, so any activity
        /// can carry one step reference.
        /// </summary>
        public static DependencyProperty StepReferenceProperty =
            DependencyProperty.RegisterAttached(
            StepReferencePropertyName,
            typeof(BusinessProcessStepReference),
            typeof(BusinessProcessStepReference));

        public const string XmlElementName = "BusinessProcessStep";
        public const string XmlAttributeEntityId = "EntityId";
        public const string XmlAttributeDatabaseId = "DatabaseId";
        public const string XmlAttributeProfileId = "ProfileId";
        public const string XmlAttributeStepId = "StepId";
        public const string XmlAttributeQualifiedName = "QualifiedName";
        public const string XmlAttributeStartTime = "StartTime";

        private long entityId;
        private long databaseId;
        private long stepId;

        private string entityStatus;
        
        private string profileId;

        private string qualifiedName;

        private DateTime startTime;

        public DateTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public string QualifiedName
        {
            get { return qualifiedName; }
            set { qualifiedName = value; }
        }

        [SRPropertyTokenAttribute("EntityIdToken")]
        public long EntityId
        {
            get { return entityId; }
            set { entityId = value; }
        }

        public long DatabaseId
        {
            get { return databaseId; }
            set { databaseId = value; }
        }

        public long StepId
        {
            get { return stepId; }
            set { stepId = value; }
        }

        public string ProfileId
        {
            get { return profileId; }
            set { profileId = value; }
        }

        /// <summary>
        /// Requires the reader to be on a BusinessProcessStep element; any other element raises the
        /// unexpected-element error. Attribute order in the XML does not matter, because each
        /// attribute is looked up by name.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Read the root element.
            if (reader.Name == XmlElementName)
            {
                // Read the attributes of the step, with the defaults if they are not present.
                this.ProfileId = reader.GetAttribute(XmlAttributeProfileId);
                // The three numeric ids are parsed as 64-bit integers through XmlUtility.
                this.StepId = XmlUtility.GetAttributeAsInt64(reader, XmlAttributeStepId);
                this.EntityId = XmlUtility.GetAttributeAsInt64(reader, XmlAttributeEntityId);
                this.DatabaseId = XmlUtility.GetAttributeAsInt64(reader, XmlAttributeDatabaseId);
                this.QualifiedName = reader.GetAttribute(XmlAttributeQualifiedName);
                // A time with no offset is taken as UTC and then normalised to UTC. The current
                // startTime is passed to the helper as the fallback value.
                this.startTime = XmlUtility.GetAttributeAsInvariantDateTime(reader, XmlAttributeStartTime, System.Globalization.DateTimeStyles.AssumeUniversal, this.startTime).ToUniversalTime();
                // Read the root element.
                XmlUtility.ReadEmptyElement(reader, XmlElementName);
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // Write the root element.
            writer.WriteStartElement(XmlElementName);

            // Write the attributes of the step.
            XmlUtility.WriteAttributeString(writer, XmlAttributeEntityId, this.EntityId);
            // Attributes are written in a different order than they are read, which is harmless
            // because ReadXml fetches each one by name.
            XmlUtility.WriteAttributeString(writer, XmlAttributeStepId, this.StepId);
            // A null ProfileId or QualifiedName is written as an empty attribute, so it reads back
            // as an empty string rather than null.
            writer.WriteAttributeString(XmlAttributeProfileId, this.ProfileId);
            XmlUtility.WriteAttributeString(writer, XmlAttributeDatabaseId, this.DatabaseId);
            writer.WriteAttributeString(XmlAttributeQualifiedName, this.QualifiedName);
            XmlUtility.WriteAttributeString(writer, XmlAttributeStartTime, this.StartTime);

            // The element gets no content, which matches the ReadEmptyElement call in ReadXml.
            writer.WriteEndElement();
        }

        public BusinessProcessStepReference Clone()
        {
            // Makes a shallow copy. Every field is a value type or an immutable string, so the
            // copy shares nothing mutable with the original.
            return (BusinessProcessStepReference)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }
    }
}
