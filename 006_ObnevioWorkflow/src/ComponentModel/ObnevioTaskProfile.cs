using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using System.Xml.Schema;

using Obnevio.Connection;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// A task profile consumable by Obnevio Task Services.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Inherit from System.MarshalByRefObject which causes the coupling."), SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Inherit from System.MarshalByRefObject which causes the coupling."), SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance", Justification = "Inherit from System.MarshalByRefObject which causes the coupling.")]
    public sealed class ObnevioTaskProfile : ILfSerializable
    {
        #region XML serialization constants
        /// <summary>
        /// Serialized as &lt;TaskProfile&gt;
        /// </summary>
        public const string XmlElementName = "TaskProfile";

        /// <summary>
        /// Serialized as &lt;TaskProfile Id=&gt;
        /// </summary>
        public const string XmlAttributeId = "Id";
        #endregion

        #region Constructors and Finalizers

        /// <summary>
        /// Creates a ObnevioTaskProfile object.
        /// </summary>
        public ObnevioTaskProfile()
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The id of the profile, as serialized by the task server
        /// </summary>
        public Guid ProfileId
        {
            get { return profileId; }
            set { profileId = value; }
        }

        /// <summary>
        /// Gets the connection profile that is serialized when the task profile.
        /// </summary>
        public ConnectionProfile Profile
        {
            get { return connectionProfile; }
            set { connectionProfile = value; }
        }
        #endregion

        #region ILfSerializable Members

        /// <summary>
        /// Deserializes the object from an XML stream.
        /// </summary>
        /// <param name="reader">XmlReader object to read from.</param>
        /// <param name="version">The version of object to read.</param>
        /// <param name="provider">A service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                // A missing Id attribute gives Guid.Empty rather than an error.
                profileId = reader.GetAttributeAsGuid(XmlAttributeId, Guid.Empty);

                // An empty TaskProfile element has no connection profile to read, so the reader
                // only advances and the previous Profile value is left as it was.
                if (!reader.IsEmptyElement)
                {
                    // Steps into the child element so ConnectionProfile.ReadXml starts on its own
                    // start tag; ReadEndElement then needs the reader on the TaskProfile end tag.
                    reader.Read();
                    connectionProfile = new ConnectionProfile();
                    connectionProfile.ReadXml(reader);
                    reader.ReadEndElement();
                }
                else
                {
                    // Moves past the self-closing element so the caller's reader is positioned
                    // after it, as in the non-empty case.
                    reader.Read();
                }
            }
        }


        /// <summary>
        /// Serializes the object to an XML stream.
        /// </summary>
        /// <param name="writer">XmlWriter object to write to.</param>
        /// <param name="provider">A service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeId, profileId);

            //When serializing we want to ensure a null connection profile isn't sent to the task server.
            if (connectionProfile != null)
            {
                //If we're not serializing for regression we always serialize the connection profiles
                bool serializeConnectionProfile = (provider == null
                                        ||
                                        !(provider is RegressionServiceContainer)
                                        ||
                                        ((RegressionServiceContainer)provider).SerializeConnectionProfiles);

                // Only a regression container that turns off SerializeConnectionProfiles
                // suppresses the profile; a null provider or any other provider always writes it.
                if (serializeConnectionProfile)
                {
                    connectionProfile.WriteXml(writer);
                }
            }

            // When the profile is omitted the element still gets a closing tag, which ReadXml
            // reads as a non-empty element with no child profile.
            writer.WriteEndElement();
        }

        #endregion

        private Guid profileId;
        private ConnectionProfile connectionProfile;
    }
}
