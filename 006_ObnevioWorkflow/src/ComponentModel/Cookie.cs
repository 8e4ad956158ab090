/*
 * Defines two serializable data holders. LfHttpCookie is a name and value pair that converts to
 * and from System.Net.Cookie and reads and writes itself as one empty Cookie element with Name and
 * Value attributes. InstanceQueueToken carries a runtime queue id and a Guid queue name. Only a
 * Cookie's name and value are kept, so its domain, path, expiry and other settings are dropped on
 * the way in and absent on the way out.
 */
namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using System.Net;
    using System.Xml;

    using Obnevio.Serialization;

    [Serializable]
    public class LfHttpCookie : ICloneable, ILfSerializable
    {
        public const string XmlElementName = "Cookie";
        public const string XmlAttributeName = "Name";
        public const string XmlAttributeValue = "Value";
        private string name;
        private string value;

        public LfHttpCookie() { }

        public LfHttpCookie(string name, string value)
        {
            this.name = name;
            this.value = value;
        }
        /// <summary>
        /// Copies only Name and Value, and a null cookie throws when its members are read.
        /// </summary>
        public LfHttpCookie(Cookie cookie)
        {
            this.name = cookie.Name;
            this.value = cookie.Value;
        }
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
        /// <summary>
        /// Builds a new Cookie from the stored pair, and the Cookie constructor throws for names it
        /// rejects, such as an empty one.
        /// </summary>
        public virtual Cookie ToActualCookie()
        {
            return new Cookie(this.name, this.value);
        }
        /// <summary>
        /// A shallow copy is enough here because the only fields are two immutable strings.
        /// </summary>
        public virtual LfHttpCookie Clone()
        {
            return (LfHttpCookie) this.MemberwiseClone();
        }
        #region ICloneable Members

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        #region ILfSerializable Members

        /// <summary>
        /// Expects the reader to be on a Cookie element. The attributes are read before the reader
        /// moves past the element, and a missing attribute leaves that property null.
        /// </summary>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name != XmlElementName)
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
            this.Name = reader.GetAttribute(XmlAttributeName);
            this.Value = reader.GetAttribute(XmlAttributeValue);
            XmlUtility.ReadEmptyElement(reader);
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            // WriteAttributeString writes a null value as an empty attribute, so a null name or
            // value reads back as an empty string rather than null.
            writer.WriteAttributeString(XmlAttributeName, this.Name);
            writer.WriteAttributeString(XmlAttributeValue, this.Value);
            writer.WriteEndElement();
        }

        #endregion
    }


    /// <summary>
    /// Facilitates the act of sharing server runtimes between activities across instances.
    /// This type is not meant for general use.
    /// </summary>
    [Serializable]
    public class InstanceQueueToken
    {
        /// <summary>
        /// Gets or sets the identifier of a runtime queue.
        /// </summary>
        public long QueueId
        {
            get
            {
                return this.queueId;
            }
            set
            {
                this.queueId = value;
            }
        }

        /// <summary>
        /// Gets or sets the wf4 runtime queue name.
        /// </summary>
        public Guid QueueName
        {
            get
            {
                return this.queueName;
            }
            set
            {
                this.queueName = value;
            }
        }

        private long queueId;
        private Guid queueName;
    }
}
