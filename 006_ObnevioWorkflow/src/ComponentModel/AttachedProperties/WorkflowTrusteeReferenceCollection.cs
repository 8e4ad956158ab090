namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Workflow.ComponentModel;
    using System.Xml;
    using Obnevio.Workflow.ComponentModel.AttachedProperties;

    /// <summary>
    /// Represents the reference of associated trustees.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    [Designer(
        "Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowTrusteeDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda",
        "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    public class WorkflowTrusteeReferenceCollection
        :
        List<WorkflowTrusteeReference>,
        ICloneable,
        IAttachedPropertyCollection<WorkflowTrusteeReference>,
        Serialization.ILfSerializable
    {
        /// <summary>
        /// Represents the name of the workflow property whose value is the collection of trustee references that are accociated with an object.
        /// </summary>
        public const string TrusteeReferenceCollectionPropertyName = "TrusteeReferenceCollection";

        /// <summary>
        /// Xml element name.
        /// </summary>
        public const string XmlElementName = "TrusteeReferences";

        /// <summary>
        /// Xml attribute name for the default id.
        /// </summary>
        public const string XmlAttributeDefaultId = "DefaultId";

        /// <summary>
        /// The <see cref="TrusteeReferenceCollectionProperty">TrusteeReferenceCollectionProperty</see> is a <see cref="DependencyProperty">dependency properties</see>
        /// with the identifier of "TrusteeReferenceCollection" that represents the name of the workflow property whose value is the collection of trustee references that are accociated with an object.
        /// </summary>
        public static readonly DependencyProperty TrusteeReferenceCollectionProperty =
            DependencyProperty.RegisterAttached(
                TrusteeReferenceCollectionPropertyName,
                typeof(WorkflowTrusteeReferenceCollection),
                typeof(WorkflowTrusteeReferenceCollection),
                new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// Holds the InternalId of the default trustee, not a reference to it, so the default
        /// survives cloning and serialization; it is kept in the XmlAttributeDefaultId attribute.
        /// </summary>
        private string defaultId;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTrusteeReferenceCollection"/> class.
        /// </summary>
        public WorkflowTrusteeReferenceCollection()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTrusteeReferenceCollection"/> class that contains elements copied from the specified collection and has sufficient capacity to accommodate the number of elements copied.
        /// </summary>
        /// <param name="items">The collection whose elements are copied to the new list.</param>
        public WorkflowTrusteeReferenceCollection(IEnumerable<WorkflowTrusteeReference> items)
            : base(items)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowTrusteeReferenceCollection"/> class that is empty and has the specified initial capacity.
        /// </summary>
        /// <param name="capacity">The number of elements that the new list can initially store.</param>
        public WorkflowTrusteeReferenceCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Gets the name of the attached property.
        /// </summary>
        public string Name
        {
            get { return TrusteeReferenceCollectionPropertyName; }
        }

        /// <summary>
        /// Gets the type of the attached property.
        /// </summary>
        public AttachedPropertyType Type
        {
            get { return AttachedPropertyType.Trustees; }
        }

        /// <summary>
        /// Gets the instance of the dependency property that this attached property relies upon.
        /// </summary>
        public DependencyProperty Property
        {
            get { return TrusteeReferenceCollectionProperty; }
        }

        /// <summary>
        /// Gets or sets the default item.
        /// </summary>
        public WorkflowTrusteeReference DefaultItem
        {
            get
            {
                // Returns null when the default id is empty or no longer matches any item, for
                // example after the default trustee was removed.
                return this.Find(this.defaultId);
            }

            set
            {
                // Clearing uses the empty string rather than null; Find treats both the same.
                this.defaultId = value != null
                    ? value.InternalId
                    : string.Empty;
            }
        }

        /// <summary>
        /// Finds the reference to the specific trustee.
        /// </summary>
        /// <param name="internalId">Internal id of the trustee whose reference to find.</param>
        /// <returns>The corresponding trustee reference.</returns>
        public WorkflowTrusteeReference Find(string internalId)
        {
            // A null or empty id never matches, even if an item has an empty InternalId.
            if (string.IsNullOrEmpty(internalId))
            {
                return null;
            }

            foreach (WorkflowTrusteeReference trustee in this)
            {
                if (string.Equals(trustee.InternalId, internalId, StringComparison.OrdinalIgnoreCase))
                {
                    return trustee;
                }
            }

            return null;
        }

        /// <summary>
        /// Lookup for a reference by given an account id and directory internal id.
        /// </summary>
        /// <param name="internalId">Internal id for the reference to the Trustee.</param>
        /// <param name="directoryId">Internal id for the reference to the directory for the trustee.</param>
        /// <returns>Returns the trustee reference which matches given account id and directory id. Return null if there is no match.</returns>
        public WorkflowTrusteeReference Find(string internalId, string directoryId)
        {
            // Unlike the single-argument overload, there is no empty-id guard, so two nulls
            // compare equal and can match an item with null ids.
            foreach (WorkflowTrusteeReference trustee in this)
            {
                if (string.Equals(trustee.InternalId, internalId, StringComparison.OrdinalIgnoreCase) 
                    && string.Equals(trustee.InternalDirectoryId, directoryId, StringComparison.OrdinalIgnoreCase))
                {
                    return trustee;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks up for a reference by given an account id and directory internal id.
        /// </summary>
        /// <param name="providerId">Provider id for the reference to the Trustee.</param>
        /// <param name="directoryId">Internal id for the reference to the directory for the trustee.</param>
        /// <returns>Returns the trustee reference which matches given account id and directory id. Return null if there is no match.</returns>
        public WorkflowTrusteeReference FindByProviderId(string providerId, string directoryId)
        {
            foreach (WorkflowTrusteeReference trustee in this)
            {
                // This matches on AccountId, the id of the provider account, not on InternalId, so
                // the same account can be found even after its reference was recreated with a new
                // GUID.
                if (string.Equals(trustee.AccountId, providerId, StringComparison.OrdinalIgnoreCase) &&
                    string.Equals(trustee.InternalDirectoryId, directoryId, StringComparison.OrdinalIgnoreCase))
                {
                    return trustee;
                }
            }

            return null;
        }

        /// <summary>
        /// Clones the collection
        /// </summary>
        /// <param name="deepCopy">Whether the new collection is same deep clone of this collection.</param>
        /// <returns>A new trustee reference collection.</returns>
        public WorkflowTrusteeReferenceCollection Clone(bool deepCopy = true)
        {
            // The shallow path shares item instances; both paths carry over defaultId.
            if (!deepCopy)
            {
                return new WorkflowTrusteeReferenceCollection(this) { defaultId = this.defaultId };
            }

            var copyCollection = new WorkflowTrusteeReferenceCollection(this.Count) { defaultId = this.defaultId };
            foreach (WorkflowTrusteeReference trustee in this)
            {
                copyCollection.Add(trustee.Clone());
            }

            return copyCollection;
        }

        /// <summary>
        /// Clones the collection.
        /// </summary>
        /// <returns>A new clone of this collection.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Deserialize a version of this object from XML data.
        /// </summary>
        /// <param name="reader">The source of the serialized data.</param>
        /// <param name="version">The serialized data format version.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Same layout as the property collection: capture the empty flag and the default id,
            // then read the children until the closing TrusteeReferences tag or end of input.
            if (reader.Name == XmlElementName)
            {
                bool isEmpty = reader.IsEmptyElement;
                this.defaultId = reader.GetAttribute(XmlAttributeDefaultId);
                reader.Read();

                if (!isEmpty)
                {
                    do
                    {
                        var item = new WorkflowTrusteeReference();
                        item.ReadXml(reader, version, provider);
                        this.Add(item);
                    }
                    while (reader.Name != XmlElementName && reader.NodeType != XmlNodeType.None);

                    Serialization.XmlUtility.ReadEmptyElement(reader);
                }
            }
            else
            {
                Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
        }

        /// <summary>
        /// Serialize a version of this object to XML data.
        /// </summary>
        /// <param name="writer">The destination for the serialized data.</param>
        /// <param name="provider">Provides a way to interact with the serializer performing this operation.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeDefaultId, this.defaultId);
            foreach (WorkflowTrusteeReference reference in this)
            {
                reference.WriteXml(writer, provider);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gets or sets the default item's internal id.
        /// </summary>
        public string DefaultInternaId
        {
            get
            {
                return this.defaultId;
            }

            set
            {
                this.defaultId = value;
            }
        }

        /// <summary>
        /// Gets the attached property for a given attached property id.
        /// </summary>
        /// <param name="propertyId">The id of the attached property to be found.</param>
        /// <returns>The specific attached property.</returns>
        public IAttachedProperty GetProperty(string propertyId)
        {
            // Attached-property lookup by id resolves through InternalId, so it returns null for
            // an empty id.
            return this.Find(propertyId);
        }
    }
}
