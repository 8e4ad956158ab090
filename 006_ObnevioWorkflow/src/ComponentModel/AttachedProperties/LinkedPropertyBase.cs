/*
 * Base for references from a workflow definition to external objects. Each reference holds a
 * display name, a persistent numeric id, a GUID-string internal id and optional raw offline XML,
 * and converts itself to and from a LinkedProperty XML element. WriteXml and ReadXml fix the child
 * order as Name, Id, Uuid, then Offline. Both call protected virtual hooks, so subclasses can add
 * attributes and trailing elements without disturbing that order. Comparison and lookup are keyed
 * mainly on the internal id, compared without regard to case.
 */
using System;
using System.Workflow.ComponentModel;
using Obnevio.Serialization;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Base for attached collections used at runtime to refer to external entities.
    /// </summary>
    [Serializable]
    public abstract class LinkedPropertyBase
        : ILinkedProperty, IAttachedProperty, ILfSerializable, ICloneable, IComparable<Guid>, IComparable
    {
        public const string XmlElementName = "LinkedProperty";
        public const string XmlElementOffline = "Offline";
        public const string XmlAttributeName = "Name";
        public const string XmlAttributeId = "Id";
        public const string XmlAttributeInternalId = "Uuid";
        
        private string name;
        private int id;
        /// <summary>
        /// Each new instance gets a fresh GUID string, so items created in code stay distinct until
        /// ReadXml overwrites the value with the stored one.
        /// </summary>
        private string internalId = Guid.NewGuid().ToString();
        private string offlineXml;

        public abstract LinkedPropertyType PropertyType { get; }
        protected abstract WorkflowExternalObjectType ObjectType { get; }

        /// <summary>
        /// The friendly name to display in the user interface.
        /// </summary>
        /// <value>The friendly name to display in the user interface.</value>
        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        /// <summary>
        /// The object's persistent id, as acknowedged by Workflow Administration, 
        /// and saved in the workflow definition XML.
        /// </summary>
        /// <value>The object's persistent id.</value>
        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        /// <summary>
        /// The type of the external object.
        /// </summary>
        /// <value>The type of the external object.</value>
        int ILinkedProperty.ObjectType
        {
            // Exposes the subclass's enum value to the interface as a plain int.
            get { return (int)ObjectType; }
        }

        public string InternalId
        {
            get { return this.internalId; }
            set { this.internalId = value; }
        }

        /// <summary>
        /// The object's offline xml to store in the workflow definition XML.
        /// </summary>
        /// <value>The object's offline xml.</value>
        public string OfflineXml
        {
            get { return this.offlineXml; }
            set { this.offlineXml = value; }
        }

        public override string ToString()
        {
            return this.name;
        }

        public virtual LinkedPropertyBase Clone()
        {
            // Makes a shallow copy, so the copy keeps the same internal id and compares equal to
            // the original under CompareTo.
            return (LinkedPropertyBase)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Expects the reader to be on the LinkedProperty start element; on any other node it
        /// returns without reading anything. Attributes are read first because the following Read
        /// moves off the element that carries them.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                this.ReadCustomAttributes(reader, version, provider);

                reader.Read();

                // The three children must appear in exactly this order: Name, Id, Uuid. Each
                // ReadElementContentAs call consumes one whole element and advances to the next.
                name = reader.ReadElementContentAsString();
                id = reader.ReadElementContentAsInt();
                internalId = reader.ReadElementContentAsString();

                // Offline is optional when reading. An empty Offline element is consumed by the
                // Read alone. A non-empty one is passed to ReadOfflineXml, and its end tag is
                // consumed afterwards.
                if (reader.Name == XmlElementOffline)
                {
                    bool isEmpty = reader.IsEmptyElement;

                    reader.Read();

                    if (!isEmpty)
                    {
                        this.ReadOfflineXml(reader, version, provider);

                        reader.ReadEndElement();
                    }
                }

                // Subclass elements follow Offline. The final ReadEndElement then consumes the
                // LinkedProperty end tag, leaving the reader on the next sibling, which is where
                // the collection loop looks.
                this.ReadCustomElements(reader, version, provider);

                reader.ReadEndElement();
            }
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            this.WriteCustomAttributes(writer, provider);

            writer.WriteElementString(XmlAttributeName, name);
            XmlUtility.WriteElementString(writer, XmlAttributeId, id);
            writer.WriteElementString(XmlAttributeInternalId, internalId);

            // Offline is always written, left empty when there is no offline XML, so ReadXml finds
            // it in the expected position.
            writer.WriteStartElement(XmlElementOffline);
            this.WriteOfflineXml(writer, provider);
            writer.WriteEndElement();

            this.WriteCustomElements(writer, provider);

            writer.WriteEndElement();
        }

        protected virtual void ReadCustomAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        protected virtual void ReadCustomElements(XmlReader reader, Version version, IServiceProvider provider)
        {
        }

        /// <summary>
        /// Captures the current node, the first child of Offline, with its own tags as a string,
        /// and moves the reader past it.
        /// </summary>
        protected virtual void ReadOfflineXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            this.OfflineXml = reader.ReadOuterXml();
        }

        protected virtual void WriteCustomAttributes(XmlWriter writer, IServiceProvider provider)
        {
        }

        protected virtual void WriteCustomElements(XmlWriter writer, IServiceProvider provider)
        {
        }

        protected virtual void WriteOfflineXml(XmlWriter writer, IServiceProvider provider)
        {
            // The string is written raw, without escaping, so it must already be well-formed XML.
            // A null or empty value leaves Offline empty.
            if (!String.IsNullOrEmpty(this.OfflineXml))
            {
                writer.WriteRaw(this.OfflineXml);
            }
        }

        #region IComparable<Guid> Members

        public int CompareTo(Guid other)
        {
            // The comparison ignores case, so a GUID stored in upper case still matches
            // Guid.ToString(), which produces lower-case hex digits.
            return String.Compare(this.internalId, other.ToString(), true);
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders first by internal id ignoring case, then by name, then by id, then by offline
        /// XML, so two items compare as 0 only when all four match. A null argument sorts before
        /// this item. A string or Guid is compared against the internal id alone, and any other
        /// type throws with that type's name as the message.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            if (obj == null)
            {
                return 1;
            }
            else if (obj is LinkedPropertyBase)
            {
                LinkedPropertyBase other = (LinkedPropertyBase)obj;
                int result = String.Compare(this.InternalId, other.InternalId, true);
                if (result == 0)
                {
                    result = String.Compare(this.Name, other.Name);
                    if (result == 0)
                    {
                        result = this.id.CompareTo(other.id);
                        if (result == 0)
                        {
                            result = String.Compare(this.offlineXml, other.offlineXml);
                        }
                    }
                }
                return result;
            }
            else if (obj is string)
            {
                // Compare the internal id with a string.
                return String.Compare(this.internalId, (string)obj, true);
            }
            else if (obj is Guid)
            {
                // Compare the internal id with a Guid.
                return this.CompareTo((Guid)obj);
            }
            else
            {
                throw new InvalidOperationException(obj.GetType().ToString());
            }
        }

        #endregion
    }
}
