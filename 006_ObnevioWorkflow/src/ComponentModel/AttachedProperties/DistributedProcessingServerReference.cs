/*
 * Describes one link to an external distributed processing server: a host name, plus a flag
 * marking it as the default. It plugs into the shared linked-property XML format. The base
 * WriteXml opens the LinkedProperty element and then calls the overrides here, which add Host and
 * IsDefault as attributes of that element ahead of its child elements. ReadXml reads them back
 * from the same place.
 */
using System;
using System.Xml;
using Obnevio.Serialization;
using System.Xml.Serialization;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Used at runtime to keep track of external DPS references.
    /// </summary>
    [Serializable]
    [PrimitiveSerializable]
    [MemberwiseSerializable]
    public sealed class DistributedProcessingServerReference
        : LinkedPropertyBase
    {
        public const string XmlAttributeHost = "Host";
        public const string XmlAttributeIsDefault = "IsDefault";
        
        public string Host { get; set; }

        public bool IsDefault { get; set; }

        public override LinkedPropertyType PropertyType
        {
            get
            {
                return LinkedPropertyType.Online;
            }
        }

        protected override WorkflowExternalObjectType ObjectType
        {
            get { return WorkflowExternalObjectType.DistributedProcessingServer; }
        }

        protected override void ReadCustomAttributes(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Both are read while the reader still sits on the LinkedProperty start element,
            // before the base moves past it. A missing IsDefault attribute reads as false.
            Host = reader.GetAttribute(XmlAttributeHost);
            IsDefault = XmlUtility.GetAttributeAsBoolean(reader, XmlAttributeIsDefault, false);

            base.ReadCustomAttributes(reader, version, provider);
        }

        protected override void WriteCustomAttributes(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteAttributeString(XmlAttributeHost, Host);
            XmlUtility.WriteAttributeString(writer, XmlAttributeIsDefault, IsDefault);

            base.WriteCustomAttributes(writer, provider);
        }
    }
}
