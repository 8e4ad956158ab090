/*
 * Moves a container's attached-property collections, held in a dictionary keyed by name, between
 * memory, XML and the server publisher. Saving writes one Property element per non-empty
 * collection under an AttachedProperties element. Each Property element records the key, the
 * AttachedPropertyType and, for Custom collections, the assembly-qualified type name. Loading
 * reads that layout back and finds the concrete collection type either from that stored name or
 * from EnumDesigner attributes on the type value. Each collection's designer, created from the
 * collection and the container, decides whether it is published and whether only referenced
 * properties count.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio;
using Obnevio.Serialization;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public static class AttachedPropertyContainer
    {
        /// <summary>
        /// These names form the XML layout, and Save and Load must agree on them. Changing any of
        /// them stops existing saved documents from loading.
        /// </summary>
        internal const string XmlElementName = "AttachedProperties";
        internal const string Property_XmlElementName = "Property";
        internal const string XmlAttribute_AttachedPropertyKey = "Key";
        internal const string XmlAttribute_AttachedPropertyType = "PropertyType";
        internal const string XmlAttribute_AttachedPropertyTypeName = "Type";

        public static void PublishAttachedProperties(IActivityProxyEx rootActivity, IWorkflowProxyPublisher publisher, IDictionary<string, IAttachedPropertyCollection> attachedProperties)
        {
            // rootActivity must implement IAttachedPropertyContainer; otherwise this cast throws
            // InvalidCastException.
            IAttachedPropertyContainer container = (IAttachedPropertyContainer)rootActivity;

            foreach (IAttachedPropertyCollection collection in attachedProperties.Values)
            {
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(collection, container);
                if (designer.PublishToServer)
                {
                    bool publish = true;
                    // Collections marked OnlyPublishIfReferenced are published only when at least
                    // one property is referenced. The referenced subset is used only for that
                    // count, and the whole collection is still published.
                    if (designer.OnlyPublishIfReferenced)
                    {
                        IAttachedPropertyCollection referencedProperties = designer.GetReferencedProperties(false);
                        publish = referencedProperties.Count > 0;
                    }

                    if (publish)
                    {
                        // Stores the collection as the value of its own dependency property on the
                        // root activity.
                        publisher.SetDependencyProperty(rootActivity, collection.Property, collection);
                    }
                }
            }
        }

        public static void SaveAttachedProperties(IAttachedPropertyContainer container, XmlWriter writer, IDictionary<string, IAttachedPropertyCollection> attachedProperties)
        {
            writer.WriteStartElement(XmlElementName);

            foreach (KeyValuePair<string, IAttachedPropertyCollection> entry in attachedProperties)
            {
                IAttachedPropertyCollection collection = entry.Value;
                AttachedPropertyCollectionDesigner designer = AttachedPropertyCollectionDesigner.Create(collection, container);
                // The filtered collection replaces the original for both the emptiness check and
                // the written content, so unreferenced properties are not saved.
                if (designer.OnlySaveIfReferenced)
                {
                    collection = designer.GetReferencedProperties(true);
                }

                // Empty collections write no Property element. If nothing qualifies, the result is
                // an AttachedProperties element with no children.
                if (collection.Count > 0)
                {
                    writer.WriteStartElement(AttachedPropertyContainer.Property_XmlElementName);
                    writer.WriteAttributeString(AttachedPropertyContainer.XmlAttribute_AttachedPropertyKey, entry.Key);
                    writer.WriteAttributeString(AttachedPropertyContainer.XmlAttribute_AttachedPropertyType, collection.Type.ToString());

                    // Custom collections also store the concrete type's assembly-qualified name,
                    // because Load looks up a designer through enum attributes only for non-Custom
                    // types.
                    if (entry.Value.Type == AttachedPropertyType.Custom)
                    {
                        writer.WriteAttributeString(AttachedPropertyContainer.XmlAttribute_AttachedPropertyTypeName, collection.GetType().AssemblyQualifiedName);
                    }

                    ((ILfSerializable)collection).WriteXml(writer, null);

                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Does nothing unless the reader sits on an AttachedProperties element, matched without
        /// regard to case. In that case the reader and the dictionary are left unchanged.
        /// </summary>
        public static void LoadAttachedProperties(XmlReader reader, IDictionary<string, IAttachedPropertyCollection> attachedProperties)
        {
            if (string.Equals(reader.Name, XmlElementName, StringComparison.OrdinalIgnoreCase))
            {
                // IsEmptyElement is captured before Read because, after Read, it describes the
                // next node. An empty root has no end tag, so the final ReadEndElement must be
                // skipped for it.
                bool isRootEmpty = reader.IsEmptyElement;
                reader.Read();

                if (!isRootEmpty)
                {
                    while (reader.Name == Property_XmlElementName)
                    {
                        string key = reader.GetAttribute(XmlAttribute_AttachedPropertyKey);
                        // Uses Custom as the fallback type, so an entry without a usable type
                        // attribute is looked up by its stored type name.
                        AttachedPropertyType attachedPropertyType = XmlUtility.GetAttributeAsEnum<AttachedPropertyType>(reader, XmlAttribute_AttachedPropertyType, AttachedPropertyType.Custom);
                        string designerTypeName = string.Empty;

                        if (attachedPropertyType == AttachedPropertyType.Custom)
                        {
                            designerTypeName = reader.GetAttribute(XmlAttribute_AttachedPropertyTypeName);
                        }
                        else
                        {
                            // Built-in types take their collection type from the first
                            // EnumDesigner attribute on the enum value whose base type is an
                            // IAttachedPropertyCollection.
                            foreach (Obnevio.ComponentModel.EnumDesignerAttribute designerAttribute in AttributeHelper.GetEnumValueAttributes<Obnevio.ComponentModel.EnumDesignerAttribute>(attachedPropertyType))
                            {
                                Type baseType = TypeGetter.GetType(designerAttribute.BaseTypeName);

                                if (typeof(IAttachedPropertyCollection).IsAssignableFrom(baseType))
                                {
                                    designerTypeName = designerAttribute.DesignerTypeName;
                                    break;
                                }
                            }
                        }

                        bool readElement = false;
                        if (!string.IsNullOrEmpty(designerTypeName))
                        {
                            Type type = TypeGetter.GetType(designerTypeName);
                            if (type != null && typeof(IAttachedPropertyCollection).IsAssignableFrom(type))
                            {
                                // Steps past the Property start tag onto the collection's content
                                // before ReadXml. The later ReadEndElement then consumes the
                                // Property end tag.
                                reader.Read();

                                // The resolved type must have a public parameterless constructor.
                                IAttachedPropertyCollection collection = (IAttachedPropertyCollection)Activator.CreateInstance(type);
                                ((ILfSerializable)collection).ReadXml(reader, null, null);
                                // Assigning through the indexer overwrites any existing entry, so
                                // with a duplicate key the last Property element wins.
                                attachedProperties[key] = collection;
                                readElement = true;

                                reader.ReadEndElement();
                            }
                        }

                        // Skips entries whose type cannot be resolved. An empty element needs just
                        // one Read. Otherwise nodes are read until the reader returns to the
                        // element's depth, meets another Property element or runs out of input,
                        // and then an end tag is consumed.
                        if (!readElement)
                        {
                            bool empty = reader.IsEmptyElement;
                            int depth = reader.Depth;

                            reader.Read();

                            if (!empty)
                            {
                                while (depth != reader.Depth && reader.Name != Property_XmlElementName && reader.NodeType != XmlNodeType.None)
                                {
                                    reader.Read();
                                }

                                reader.ReadEndElement();
                            }
                        }
                    }

                    // Consumes the AttachedProperties end tag, leaving the reader on the node
                    // after it.
                    reader.ReadEndElement();
                }
            }
        }

        public static AttachedPropertyCollectionDesigner CreateDesigner(IAttachedPropertyCollection collection, IAttachedPropertyContainer container)
        {
            return AttachedPropertyCollectionDesigner.Create(collection, container);
        }
    }
}
