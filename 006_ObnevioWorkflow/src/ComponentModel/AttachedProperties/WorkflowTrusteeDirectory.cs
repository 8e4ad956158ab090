using System;
using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Encapsulates a trustee directory.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public sealed class WorkflowTrusteeDirectory : LinkedPropertyBase, IComparable<WorkflowTrusteeDirectory>, IComparable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WorkflowTrusteeDirectory()
        {
        }


        #region Xml Constants

        /// <summary>
        /// The name of the attribute storing the directorytype.
        /// </summary>
        public const string XmlAttributeDirectoryType = "DirectoryType";
        /// <summary>
        /// The name of the attribute storing the qualified name.
        /// </summary>
        public const string XmlAttributeQualifiedName = "QualifiedName";
        /// <summary>
        /// The name of the attribute storing the domain.
        /// </summary>
        public const string XmlAttributeDomain = "Domain";

        #endregion
        /// <summary>
        /// The qualified name for the directory.
        /// </summary>
        public string QualifiedName
        {
            get { return qualifiedName; }
            set { qualifiedName = value; }
        }

        /// <summary>
        /// The type of directory (Domain, LDAP, Directory, etc.)
        /// </summary>
        public string DirectoryType { get; set; }

        /// <summary>
        /// The domain for the trustee directory.  May be null or empty.
        /// </summary>
        public string Domain { get; set; }

        /// <summary>
        /// <see cref="Obnevio.Workflow.LinkedPropertyType"/>
        /// </summary>
        public override LinkedPropertyType PropertyType
        {
            get { return LinkedPropertyType.Online; }
        }

        /// <summary>
        /// Starts out non-null, so WriteCustomElements can write it without a check.
        /// </summary>
        private WorkflowTrusteePropertyReferenceCollection properties = new WorkflowTrusteePropertyReferenceCollection();
        /// <summary>
        /// The collection of trustee properties to return.
        /// </summary>
        public WorkflowTrusteePropertyReferenceCollection Properties
        {
            get { return properties; }
        }
        private string qualifiedName;
    
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.LinkedPropertyBase.ObjectType"/>
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType
        {
            get
            {
                return WorkflowExternalObjectType.TrusteeDirectory;
            }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.LinkedPropertyBase.Clone"/>
        /// </summary>
        public override LinkedPropertyBase Clone()
        {
            WorkflowTrusteeDirectory clone = (WorkflowTrusteeDirectory)base.Clone();
            if (properties != null)
            {
                // Deep copy, so changes to the clone's property list leave this directory
                // unchanged.
                clone.properties = properties.Clone(true);
            }
            return clone;
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.ReadCustomAttributes"/>
        /// </summary>
        protected override void ReadCustomAttributes(System.Xml.XmlReader reader, System.Version version, IServiceProvider provider)
        {
            // The attributes are read before the base call. They must be read while the reader is
            // still on the element.
            this.DirectoryType = reader.GetAttribute(XmlAttributeDirectoryType);
            this.qualifiedName = reader.GetAttribute(XmlAttributeQualifiedName);
            this.Domain = reader.GetAttribute(XmlAttributeDomain);
            base.ReadCustomAttributes(reader, version, provider);

        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.WriteCustomAttributes"/>
        /// </summary>
        protected override void WriteCustomAttributes(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // The attribute names must match the ones used in ReadCustomAttributes. Null values
            // are skipped by XmlWriter.
            writer.WriteAttributeString(XmlAttributeDirectoryType, this.DirectoryType);
            writer.WriteAttributeString(XmlAttributeQualifiedName, this.qualifiedName);
            writer.WriteAttributeString(XmlAttributeDomain, this.Domain);

            base.WriteCustomAttributes(writer,provider);
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.WriteCustomElements"/>
        /// </summary>
        protected override void WriteCustomElements(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            base.WriteCustomElements(writer, provider);
            this.properties.WriteXml(writer, provider);
          
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.ReadCustomElements"/>
        /// </summary>
        protected override void ReadCustomElements(System.Xml.XmlReader reader, System.Version version, IServiceProvider provider)
        {
            base.ReadCustomElements(reader, version, provider);
            // A missing PropertyCollection keeps the existing, possibly nonempty, collection.
            if (reader.Name == "PropertyCollection")
            {
                this.properties = new WorkflowTrusteePropertyReferenceCollection();
                this.properties.ReadXml(reader, version, provider);
            }
        }

        #region IComparable<WorkflowTrusteeDirectory> Members
        /// <summary>
        /// <see cref="System.IComparable.CompareTo"/>
        /// </summary>
        public int CompareTo(WorkflowTrusteeDirectory other)
        {
            // Orders by Name, then by InternalId, using culture-sensitive comparison. A null other
            // sorts first.
            if (other != null)
            {
                int value = string.Compare(Name, other.Name);
                if (value == 0)
                {
                    value = string.Compare(InternalId, other.InternalId);
                }
                return value;
            }
            else
            {
                return 1;
            }
        }
        #endregion
    }
}
