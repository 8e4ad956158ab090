using System;
using System.Globalization;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents the metadata associated with a single WorkflowBase for Canvas version.
    /// </summary>
    public class CanvasVersionInfo : Obnevio.Serialization.ILfSerializable, System.ICloneable
    {
        #region Constants

        /// <summary>
        /// The Xml element name.
        /// </summary>
        public const string XmlElementName = "Version";

        /// <summary>
        /// The start time attribute name.
        /// </summary>
        public const string XmlAttributeStartTime = "StartTime";

        /// <summary>
        /// The end time attribute name.
        /// </summary>
        public const string XmlAttributeEndTime = "EndTime";

        /// <summary>
        /// The editor attribute name.
        /// </summary>
        public const string XmlAttributeEditor = "Editor";

        /// <summary>
        /// The editor machine attribute name.
        /// </summary>
        public const string XmlAttributeMachine = "Machine";

        /// <summary>
        /// The filename attribute name.
        /// </summary>
        public const string XmlAttributeFilename = "FileName";

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasVersionInfo"/> class.
        /// </summary>
        public CanvasVersionInfo()
        {
            // Defaults describe the session just started on this machine. ReadXml overwrites all
            // of them for stored entries.
            this.Editor = System.Environment.UserName;
            this.EditorMachine = System.Environment.MachineName;
            
            this.StartTimeUTC = System.DateTime.UtcNow;
            // Equal start and end times mark an open session. Duration treats that state as still
            // running.
            this.EndTimeUTC = this.StartTimeUTC;

            this.FileName = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the filename of the workflow design.
        /// </summary>
        /// <value>The file name.</value>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the file version number.
        /// </summary>
        public int FileVersionNumber
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the logged in editor performing the changes.
        /// </summary>
        public string Editor
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the machine name of the editor.
        /// </summary>
        public string EditorMachine
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time when this version of the workflow design was started in UTC.
        /// </summary>
        public DateTime StartTimeUTC 
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the time when the version of the workflow design was last saved in UTC.
        /// </summary>
        public DateTime EndTimeUTC
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the total duration of this version of the workflow design.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                // While start equals end, the session is still open, so the duration is elapsed
                // time up to now. For example, a start time 10 minutes ago reports 10 minutes and
                // keeps growing.
                if (this.EndTimeUTC == this.StartTimeUTC)
                {
                    return DateTime.UtcNow - this.StartTimeUTC;
                }

                return this.EndTimeUTC - this.StartTimeUTC;
            }
        }

        #endregion

        #region Xml Serialization

        /// <summary>
        /// Serialize this object into an XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            // Attributes are written in the same names ReadXml looks up. Times go through
            // XmlUtility so they round-trip as UTC.
            writer.WriteAttributeString(XmlAttributeFilename, this.FileName);
            writer.WriteAttributeString(XmlAttributeEditor, this.Editor);
            writer.WriteAttributeString(XmlAttributeMachine, this.EditorMachine);

            XmlUtility.WriteAttributeString(writer, XmlAttributeStartTime, this.StartTimeUTC);
            XmlUtility.WriteAttributeString(writer, XmlAttributeEndTime, this.EndTimeUTC);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Deserializes this object from an XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <param name="version">The version of the object file we are serializing.</param>
        /// <param name="provider">The service provider.</param>
        public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                // GetAttribute returns null for a missing attribute. FileName, Editor and
                // EditorMachine can therefore become null on load.
                this.FileName = reader.GetAttribute(XmlAttributeFilename);

                this.Editor = reader.GetAttribute(XmlAttributeEditor);
                this.EditorMachine = reader.GetAttribute(XmlAttributeMachine);

                // AssumeUniversal treats stored times without a zone marker as UTC, matching how
                // they were written.
                this.StartTimeUTC = XmlUtility.GetAttributeAsInvariantDateTime(reader, XmlAttributeStartTime, DateTimeStyles.AssumeUniversal);
                this.EndTimeUTC = XmlUtility.GetAttributeAsInvariantDateTime(reader, XmlAttributeEndTime, DateTimeStyles.AssumeUniversal);

                // The Version element is expected to have no content. This advances the reader
                // past it.
                XmlUtility.ReadEmptyElement(reader, XmlElementName);
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a deep copy of this <see cref="CanvasVersionInfo"/>.
        /// </summary>
        /// <returns>A new instance of <see cref="CanvasVersionInfo"/> copied from this <see cref="CanvasVersionInfo"/> instance.</returns>
        public CanvasVersionInfo Clone()
        {
            // A shallow copy is enough here because every field is a string, an int or a DateTime.
            CanvasVersionInfo copy = (CanvasVersionInfo)this.MemberwiseClone();
            return copy;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion
    }
}
