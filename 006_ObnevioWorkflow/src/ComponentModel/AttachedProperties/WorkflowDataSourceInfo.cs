using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Represents information for a data source.
    /// </summary>
    public class WorkflowDataSourceInfo : ILfSerializable, ICloneable
    {
        #region XML Serialization fields

        /// <summary>
        /// The element name used to serialize the data source information.
        /// </summary>
        public const string XmlElementName = "SourceInformation";
        /// <summary>
        /// The element name for the database host name.
        /// </summary>
        public const string XmlElementHost = "Host";
        /// <summary>
        /// The attribute name for the flag value
        /// </summary>
        public const string XmlAttributeFlags = "Flags";
        /// <summary>
        /// The element name for the database name.
        /// </summary>
        public const string XmlElementDatabase = "Database";
        /// <summary>
        /// The element name for the server instance name.
        /// </summary>
        public const string XmlElementServer = "Server";
        /// <summary>
        /// The element name for the sql server/database user name.
        /// </summary>
        public const string XmlElementUser = "User";
        /// <summary>
        /// The attribute name for the ADO.net data provider.
        /// </summary>
        public const string XmlAttributeAdapter = "Adapter";
        #endregion //XML Serialization fields

        #region Public Properties

        /// <summary>
        /// The host on which the database server is running.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// The database name.
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// The server instance to connect to.
        /// </summary>
        public string ServerInstanceName { get; set; }

        /// <summary>
        /// The database/SQL user name to connect with.
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// The data source provider name.
        /// </summary>
        public string AdapterName { get; set; }

        #region Flags

        /// <summary>
        /// The bitwise flags associated with this workflow data source.
        /// </summary>
        public WorkflowDataSourceInfoFlags Flags { get; set; }

        /// <summary>
        /// Checks if the provided flag is set.
        /// </summary>
        /// <param name="dataSourceFlag">Flag</param>
        /// <returns>True if the flag is set, otherwise it is false.</returns>
        public bool HasFlag(WorkflowDataSourceInfoFlags dataSourceFlag)
        {
            // With a zero flag this always returns true. A combined flag is true only when all of
            // its bits are set.
            return ((this.Flags & dataSourceFlag) == dataSourceFlag);
        }

        /// <summary>
        /// Sets or clears a flag.
        /// </summary>
        /// <param name="dataSourceFlag">The flag to set or remove.</param>
        /// <param name="isSet">True to turn the flag on, false to turn the flag off.</param>
        public void SetFlag(WorkflowDataSourceInfoFlags dataSourceFlag, bool isSet)
        {
            if (isSet)
            {
                this.Flags = this.Flags | dataSourceFlag;
            }
            else
            {
                // Clears only the bits in dataSourceFlag.
                this.Flags = this.Flags & (~dataSourceFlag);
            }
        }
        #endregion //Flags
        #endregion //Public Properties
        #region Methods

        /// <summary>
        /// Deserializes this instance using the <see cref="ILfSerializable"/> interface.
        /// </summary>
        /// <param name="reader">The XmlReader.</param>
        /// <param name="version">The current file version.</param>
        /// <param name="provider">The service provider for the current format.</param>
        public void ReadXml(XmlReader reader, System.Version version, IServiceProvider provider)
        {
            // Attributes must be read before ReadStartElement, because the reader moves past them.
            if (reader.Name == XmlElementName)
            {
                this.Flags = XmlUtility.GetAttributeAsEnum<WorkflowDataSourceInfoFlags>(reader, XmlAttributeFlags);
                this.AdapterName = reader.GetAttribute(XmlAttributeAdapter);

                reader.ReadStartElement(XmlElementName);
                // The child elements are read by position, not by name. They must come in the
                // order WriteXml writes them: Host, Database, Server, User.
                this.HostName = reader.ReadElementContentAsString();
                this.DatabaseName = reader.ReadElementContentAsString();
                this.ServerInstanceName = reader.ReadElementContentAsString();
                this.UserName = reader.ReadElementContentAsString();
                reader.ReadEndElement();
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
            }
        }

        /// <summary>
        /// Serializes this instance using the <see cref="ILfSerializable"/> interface.
        /// </summary>
        /// <param name="writer">The XmlWriter to which to write the serialized XML.</param>
        /// <param name="provider">The service provider for the current format.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            // The Flags attribute is written before the Adapter attribute. ReadXml reads
            // attributes by name, so this order is not required.
            XmlUtility.WriteAttributeString(writer, XmlAttributeFlags, this.Flags);
            writer.WriteAttributeString(XmlAttributeAdapter, this.AdapterName);
            writer.WriteElementString(XmlElementHost, this.HostName);
            writer.WriteElementString(XmlElementDatabase, this.DatabaseName);
            writer.WriteElementString(XmlElementServer, this.ServerInstanceName);
            writer.WriteElementString(XmlElementUser, this.UserName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public WorkflowDataSourceInfo Clone()
        {
            // Shallow copy. Every field is a string or an enum, so the copy shares no mutable
            // state.
            return (WorkflowDataSourceInfo)this.MemberwiseClone();
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
        #endregion
    }
}
