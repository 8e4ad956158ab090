/*
 * Keeps an ordered list of linked properties of one kind, together with the internal id of the
 * item chosen as the default. It reads and writes the list as a LinkedProperties element holding
 * one LinkedProperty element per item. Lookup by internal id or by name is a linear,
 * case-insensitive scan, and a null or empty key falls back to the first item. Subclasses supply
 * the attached-property name, dependency property and type.
 */
using System;
using System.Xml;
using Obnevio.Serialization;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Serializable]
    public abstract class LinkedPropertyCollectionBase<T>
        : List<T>, IAttachedPropertyCollection<T>, IAttachedPropertyCollection, ILfSerializable
        where T : LinkedPropertyBase, new()
    {
        public const string XmlAttributeDefault = "Default";
        public const string XmlElementName = "LinkedProperties";

        private string defaultId;
        
        public abstract string Name { get; }
        public abstract DependencyProperty Property { get; }
        public abstract AttachedPropertyType Type { get; }

        public string DefaultInternaId
        {
            get 
            {
                return defaultId;
            }
            set
            {
                defaultId = value;
            }
        }

        /// <summary>
        /// Reading resolves the stored id through GetProperty, so when no default is set the first
        /// item comes back. Setting a value stores its id and appends the value when no item
        /// matches that id. Setting null stores an empty id, which again makes the getter return
        /// the first item.
        /// </summary>
        public T DefaultItem
        {
            get
            {
                return GetProperty(defaultId);
            }
            set
            {
                if (value != null)
                {
                    defaultId = value.InternalId;
                    if (DefaultItem == null)
                    {
                        Add(value);
                    }
                }
                else
                {
                    defaultId = String.Empty;
                }
            }
        }

        public bool ContainsProperty(string internalId)
        {
            return (GetProperty(internalId) != null);
        }

        public T GetProperty(string internalId)
        {
            // With items A and B, an empty key returns A. With no items, an empty key skips this
            // branch, the loop runs zero times and the method returns null.
            if (String.IsNullOrEmpty(internalId) && Count > 0)
            {
                return this[0];
            }
            else
            {
                foreach (T item in this)
                {
                    if (String.Equals(item.InternalId, internalId, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        public T GetPropertyByName(string name)
        {
            if (String.IsNullOrEmpty(name) && Count > 0)
            {
                return this[0];
            }
            else
            {
                foreach (T item in this)
                {
                    if (String.Equals(item.Name, name, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        #region IAttachedPropertyCollection Members

        IAttachedProperty IAttachedPropertyCollection.GetProperty(string propertyId)
        {
            return GetProperty(propertyId);
        }

        #endregion

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                bool isEmpty = reader.IsEmptyElement;

                // The default id is taken before Read moves off the element; a missing attribute
                // leaves it null.
                this.defaultId = reader.GetAttribute(XmlAttributeDefault);
                
                reader.Read();
                
                if (!isEmpty)
                {
                    // Each pass reads one LinkedProperty and leaves the reader on the following
                    // node. The loop stops once that node is not an element, or is named
                    // LinkedProperties, so a non-empty element is read as holding at least one
                    // item.
                    while (true)
                    {
                        T item = new T();

                        item.ReadXml(reader, version, provider);
                        this.Add(item);

                        if (reader.Name == XmlElementName ||
                            reader.NodeType != XmlNodeType.Element)
                        {
                            break;
                        }
                    }

                    reader.ReadEndElement();
                }
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            // Writes the default id as an attribute so ReadXml can restore the same default
            // choice.
            writer.WriteAttributeString(XmlAttributeDefault, this.defaultId);

            foreach (T item in this)
            {
                item.WriteXml(writer, provider);
            }

            writer.WriteEndElement();
        }
    }
}
