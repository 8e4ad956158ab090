using System;

using System.Xml;

using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    /// <summary>
    /// Represents a business process trustee.
    /// </summary>
    [Serializable]
    public class BusinessProcessEntityTrustee : ICloneable, Obnevio.Serialization.ILfSerializable
    {
        #region XML Constants

        /// <summary>
        /// Name of the XML element.
        /// </summary>
        public const string XmlElementName = "BusinessProcessTrustee";

        /// <summary>
        /// Name of the XML element that stores the value of the trustee.
        /// </summary>
        public const string XmlElementValue = "SID";

        /// <summary>
        /// Name of the XML attribute to save the display name of the trustees.
        /// </summary>
        public const string XmlAttributeDisplayName = "DisplayName";

        #endregion

        private string displayName;
        private string trusteeSID;

        #region Public Properties

        /// <summary>
        /// The trustee's SID.
        /// </summary>
        public string TrusteeSID
        {
            get { return trusteeSID; }
            set { trusteeSID = value; }
        }
        
        /// <summary>
        /// The display name of the trustee.
        /// </summary>
        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Creates a copy of this instance.
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public BusinessProcessEntityTrustee Clone()
        {
            // Both fields are strings, so the shallow copy is independent.
            return (BusinessProcessEntityTrustee)this.MemberwiseClone();
        }
        #endregion

        #region Interface Methods
        object ICloneable.Clone()
        {
            return this.Clone();
        }

        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if ((reader.Name != XmlElementName))
            {
                Obnevio.Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }

            // DisplayName must be read before ReadStartElement, because attributes are gone once
            // the reader leaves the start tag.
            displayName = reader.GetAttribute(XmlAttributeDisplayName);
            // The element must have content, with SID as its first child. A self-closed element,
            // or one missing SID, makes the reads below throw.
            reader.ReadStartElement(XmlElementName);
            // SID must hold text only. An empty <SID /> reads back as "".
            trusteeSID = reader.ReadElementString(XmlElementValue);
            
            // Any element after SID makes this call throw, so SID must be the only child.
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeDisplayName, displayName);
            // A null trusteeSID is written as an empty SID element and reads back as "".
            writer.WriteElementString(XmlElementValue, trusteeSID);
            writer.WriteEndElement();
        }
        #endregion
    }
}
