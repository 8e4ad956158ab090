namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>
    /// Represents the collection of defined Trustee properties.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    public class WorkflowTrusteePropertyReferenceCollection :
        List<WorkflowTrusteePropertyReference>,
        Serialization.ILfSerializable,
        ICloneable
    {
        /// <summary>
        /// Xml element name.
        /// </summary>
        public const string XmlElementName = "PropertyCollection";

        /// <summary>
        /// Constructs a <see cref="WorkflowTrusteePropertyReferenceCollection"/> instance.
        /// </summary>
        public WorkflowTrusteePropertyReferenceCollection()
        {
        }

        /// <summary>
        /// Constructs a <see cref="WorkflowTrusteePropertyReferenceCollection"/> instance.
        /// </summary>
        /// <param name="items">Collection of property references.</param>
        public WorkflowTrusteePropertyReferenceCollection(IEnumerable<WorkflowTrusteePropertyReference> items)
            : base(items)
        {
        }

        /// <summary>
        /// Constructs a <see cref="WorkflowTrusteePropertyReferenceCollection"/> instance.
        /// </summary>
        /// <param name="capacity">Capacity of the collection.</param>
        public WorkflowTrusteePropertyReferenceCollection(int capacity)
            : base(capacity)
        {
        }

        /// <summary>
        /// Finds the reference to the specific trustee property.
        /// </summary>
        /// <param name="propertyName">Name of the property whose reference to find.</param>
        /// <returns>The corresponding trustee property reference.</returns>
        public WorkflowTrusteePropertyReference Find(string propertyName)
        {
            // Matching is ordinal and ignores case, so "Email" and "EMAIL" find the same
            // reference; with duplicates the first in list order wins, and no match returns null.
            foreach (WorkflowTrusteePropertyReference property in this)
            {
                if (string.Equals(property.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    return property;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes a specific trustee property reference.
        /// </summary>
        /// <param name="propertyName">Name of the property to be removed.</param>
        public void Remove(string propertyName)
        {
            // Only the first reference whose name matches, ignoring case, is removed; later
            // duplicates stay, and an unknown name leaves the list unchanged.
            for (int i = 0; i < Count; i++)
            {
                WorkflowTrusteePropertyReference property = this[i];
                if (string.Equals(property.PropertyName, propertyName, StringComparison.OrdinalIgnoreCase))
                {
                    RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Clones the collection
        /// </summary>
        /// <param name="deepCopy">Whether the new collection is same deep clone of this collection.</param>
        /// <returns>A new property reference collection.</returns>
        public WorkflowTrusteePropertyReferenceCollection Clone(bool deepCopy = true)
        {
            // A shallow copy shares the reference objects, so editing an item in the copy also
            // changes it in this collection.
            if (!deepCopy)
            {
                return new WorkflowTrusteePropertyReferenceCollection(this);
            }

            // Pre-sizing to Count avoids regrowth while each element is cloned into the new list.
            var copyCollection = new WorkflowTrusteePropertyReferenceCollection(this.Count);
            foreach (WorkflowTrusteePropertyReference reference in this)
            {
                copyCollection.Add(reference.Clone());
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
            // The reader must sit on the PropertyCollection start tag; any other element raises
            // the unexpected-element error instead of being skipped.
            if (reader.Name == XmlElementName)
            {
                // IsEmptyElement has to be captured before Read moves past the start tag, because
                // afterwards it describes the next node.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();

                if (!isEmpty)
                {
                    // Each child reference consumes its own element, and the loop stops at the
                    // closing PropertyCollection tag or at end of input; a non-empty element is
                    // assumed to hold at least one child.
                    do
                    {
                        var item = new WorkflowTrusteePropertyReference();
                        item.ReadXml(reader, version, provider);
                        this.Add(item);
                    }
                    while (reader.Name != XmlElementName && reader.NodeType != XmlNodeType.None);

                    // Consumes the closing tag so the caller's reader sits after this collection.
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
            foreach (WorkflowTrusteePropertyReference reference in this)
            {
                reference.WriteXml(writer, provider);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Build a map of Trusteee properties in the collection.
        /// </summary>
        /// <returns>A dictionary of the property references keyed by property name.</returns>
        public Dictionary<string, WorkflowTrusteePropertyReference> BuildMap()
        {
            // A later reference with the same name overwrites an earlier one, which is the
            // opposite of Find, where the first match wins. Keys are case-sensitive, unlike Find.
            var dictionary = new Dictionary<string, WorkflowTrusteePropertyReference>();
            foreach (WorkflowTrusteePropertyReference reference in this)
            {
                dictionary[reference.PropertyName] = reference;
            }

            return dictionary;
        }       
    }
}
