/*
 * Holds a reference to a property by name and display name, with a flag marking it as additional,
 * and reads or writes it as one empty XML element whose attributes carry those three values.
 * Copies are shallow, and instances sort by name ignoring case, then by display name.
 */
using System;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Serializable]
    [MemberwiseSerializable]
    public class WorkflowTrusteePropertyReference : ICloneable, ILfSerializable, IComparable<WorkflowTrusteePropertyReference>, IComparable
    {
        public const string XmlElementName = "PropertyReference";
        public const string XmlAttributeName = "Name";
        public const string XmlAttributeDisplayName = "Display";
        public const string XmlAttributeAdditional = "Additional";

        public string PropertyName { get;  set; }
        public string PropertyDisplayName { get;  set; }
        public bool IsAdditionalProperty { get;  set; }

        /// <summary>
        /// The reader must be positioned on the element. Any other element name goes to
        /// XmlUtility's unexpected-element error, and a missing Additional attribute reads as
        /// false.
        /// </summary>
        public void ReadXml( XmlReader reader, Version version, IServiceProvider provider )
        {
            if ( reader.Name == XmlElementName )
            {

                PropertyName = reader.GetAttribute( XmlAttributeName );
                PropertyDisplayName = reader.GetAttribute( XmlAttributeDisplayName );
                IsAdditionalProperty = XmlUtility.GetAttributeAsBoolean( reader, XmlAttributeAdditional , false );

                // Runs only after the attributes are read, because they come from the current
                // element.
                XmlUtility.ReadEmptyElement( reader, null );
            }
            else
                XmlUtility.ThrowUnexpectedElementError( reader, XmlElementName, false );
        }

        public void WriteXml( XmlWriter writer, IServiceProvider provider )
        {
            writer.WriteStartElement( XmlElementName );

            writer.WriteAttributeString( XmlAttributeName, PropertyName );
            writer.WriteAttributeString( XmlAttributeDisplayName, PropertyDisplayName );
            XmlUtility.WriteAttributeString( writer, XmlAttributeAdditional, IsAdditionalProperty );

            writer.WriteEndElement();
        }
        #region ICloneable Members

        public WorkflowTrusteePropertyReference Clone()
        {
            // A field-by-field copy is enough, since the state is two immutable strings and a
            // bool.
            WorkflowTrusteePropertyReference clone = (WorkflowTrusteePropertyReference)MemberwiseClone();
            

            return clone;
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        #region IComparable<WorkflowTrusteePropertyReference> Members

        public int CompareTo( WorkflowTrusteePropertyReference other )
        {
            // Example: "Owner" and "owner" tie here because case is ignored, so their display
            // names decide, and that second comparison is case-sensitive.
            int result = string.Compare( this.PropertyName, other.PropertyName, true );
            if ( result == 0 )
            {
                result = string.Compare( this.PropertyDisplayName, other.PropertyDisplayName );
            }
            return result;
        }

        #endregion

        #region IComparable Members

        public int CompareTo( object obj )
        {
            // A non-matching type fails the cast, and a null argument fails when its PropertyName
            // is read.
            return this.CompareTo( (WorkflowTrusteePropertyReference)obj );
        }

        #endregion
    }
}
