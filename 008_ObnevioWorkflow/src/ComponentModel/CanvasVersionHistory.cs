using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents the metadata associated with a WorkflowBase for canvas Id.
    /// </summary>
    public class CanvasVersionHistory : Obnevio.Serialization.ILfSerializable, System.ICloneable
    {
        #region Constants

        /// <summary>
        /// The Xml element name.
        /// </summary>
        public const string XmlElementName = "VersionHistory";

        #endregion

        #region Fields

        /// <summary>
        /// This is the open entry for the current editing session. It is always the last element of
        /// versions when it is set.
        /// </summary>
        CanvasVersionInfo currentVersion;
        List<CanvasVersionInfo> versions = new List<CanvasVersionInfo>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasVersionHistory"/> class.
        /// </summary>
        public CanvasVersionHistory()
        {
            this.currentVersion = new CanvasVersionInfo();
            this.currentVersion.FileVersionNumber = 1;
            // The first session is numbered 1, matching the one-based numbering used when writing.
            this.versions.Add(this.currentVersion);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of canvas versions.
        /// </summary>
        public List<CanvasVersionInfo> Versions
        {
            get { return this.versions; }
        }

        /// <summary>
        /// Gets the total time the workflow design was edited.
        /// </summary>
        public TimeSpan TotalDuration
        {
            get
            {
                // Durations are summed in ticks. An entry still open contributes time up to now,
                // so this total grows while a session is open.
                long ticks = 0;
                foreach (CanvasVersionInfo version in this.versions)
                {
                    ticks += version.Duration.Ticks;
                }

                return TimeSpan.FromTicks(ticks);
            }
        }

        /// <summary>
        /// Gets the version for the current editing session.
        /// </summary>
        public CanvasVersionInfo CurrentVersion
        {
            get
            {
                // After Clear, the current version is null. It is recreated lazily here and
                // appended to versions.
                if (this.currentVersion == null)
                {
                    this.CreateNewVersion();
                }

                return this.currentVersion;
            }
        }

        /// <summary>
        /// Resets the version history metadata.
        /// </summary>
        public void Clear()
        {
            // This empties the history completely. The next CurrentVersion access or save starts a
            // new entry numbered 1.
            this.versions.Clear();
            this.currentVersion = null;
        }

        #endregion

        #region Xml Serialization

        /// <summary>
        /// Deserializes this object from an XML representation.
        /// </summary>
        /// <param name="reader">The <see cref="T:System.Xml.XmlReader"/> stream from which the object is deserialized.</param>
        /// <param name="version">The version of the object file we are serializing.</param>
        /// <param name="provider">The service provider.</param>
        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            if (reader.Name == XmlElementName)
            {
                // Stored versions replace the in-memory history, including the entry created by
                // the constructor.
                this.versions.Clear();

                // Capture IsEmptyElement before Read, because an empty element has no end tag for
                // ReadEndElement.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    int count = 1;

                    while (reader.Name == CanvasVersionInfo.XmlElementName)
                    {
                        CanvasVersionInfo info = new CanvasVersionInfo();
                        info.ReadXml(reader, version, provider);
                        // Numbers are reassigned from 1 in file order. Any number implied by the
                        // file is not kept.
                        info.FileVersionNumber = count++;
                        this.versions.Add(info);
                    }
                    reader.ReadEndElement();
                }

                // After loading, a fresh open entry is appended for this session. For example, 3
                // stored versions leave the new current version numbered 4.
                this.CreateNewVersion();
            }
            else
            {
                Obnevio.Serialization.XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
            }
        }

        /// <summary>
        /// Serialize this object into an XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // Only a WorkflowXmlWriter supplies a file path and save type. A plain XmlWriter
            // leaves the file name unchanged and is treated as a full save.
            WorkflowXmlWriter wfWriter = writer as WorkflowXmlWriter;
            if (wfWriter != null)
            {
                this.CurrentVersion.FileName = wfWriter.FilePath;
            }

            // Complete this version entry
            this.CurrentVersion.EndTimeUTC = DateTime.UtcNow;

            writer.WriteStartElement(XmlElementName);
            for (int i = 0; i < this.versions.Count; i++)
            {
                CanvasVersionInfo info = this.versions[i];
                // Versions are renumbered one-based on every write, so the saved numbers always
                // run 1..n in list order.
                info.FileVersionNumber = i + 1;
                info.WriteXml(writer, provider);
            }
            writer.WriteEndElement();

            // Autosaves keep the same session open, so later saves extend its end time. Manual
            // saves, or saves through other writers, start a new version entry.
            if (wfWriter == null || wfWriter.SaveType != SaveType.AutoSave)
            {
                this.CreateNewVersion();
            }
        }

        /// <summary>
        /// Serialize this object into an empty XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteEmptyXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);
            writer.WriteEndElement();

            WorkflowXmlWriter wfWriter = writer as WorkflowXmlWriter;
            // This matches WriteXml: a session boundary is created on any save except an autosave.
            if (wfWriter == null || wfWriter.SaveType != SaveType.AutoSave)
            {
                this.CreateNewVersion();
            }
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a deep copy of this object instance.
        /// </summary>
        /// <returns>A new instance of <c>CanvasVersionHistory</c> copied from this object.</returns>
        public CanvasVersionHistory Clone()
        {
            CanvasVersionHistory copy = (CanvasVersionHistory)this.MemberwiseClone();
            copy.versions = new List<CanvasVersionInfo>(this.versions.Count);
            foreach (CanvasVersionInfo element in this.versions)
            {
                copy.versions.Add(element.Clone());
            }

            // The copy's current version must point at its own cloned entry, the last one, rather
            // than the original's entry. An empty history leaves the reference copied from the
            // source.
            if (copy.versions.Count > 0)
            {
                copy.currentVersion = copy.versions[copy.versions.Count - 1];
            }
            return copy;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        private void CreateNewVersion()
        {
            this.currentVersion = new CanvasVersionInfo();
            // The number is one past the current count. For example, with 2 entries the new one is
            // numbered 3.
            this.currentVersion.FileVersionNumber = this.versions.Count + 1;
            this.versions.Add(this.currentVersion);
        }
    }
}
