using System;
using System.Collections.Generic;
using System.Xml;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents the metadata associated with a WorkflowBase for Canvas Object.
    /// </summary>
    public class CanvasMetadataStore : Obnevio.Serialization.ILfSerializable, System.ICloneable
    {
        #region Constants

        /// <summary>
        /// The canvas metadata store Xml element name.
        /// </summary>
        public const string XmlElementName = "MetadataStore";

        /// <summary>
        /// The attributes store Xml attribute name.
        /// </summary>
        public const string XmlAttributeAttributes = "Attributes";

        /// <summary>
        /// The metadata store Xml element name.
        /// </summary>
        public const string XmlElementMetadata = "Metadata";

        #endregion

        #region Fields

        /// <summary>
        /// A new store starts with a history that already holds one open version for the current
        /// session.
        /// </summary>
        CanvasVersionHistory versionHistory = new CanvasVersionHistory();

        /// <summary>
        /// New designs expect a starting entry by default. ReadXml falls back to the same flag when
        /// the attribute is absent.
        /// </summary>
        CanvasAttributeFlag flags = CanvasAttributeFlag.ExpectsStartingEntry;
        Dictionary<CanvasMetadataItem, CanvasMetadataValue> metadataValues = new Dictionary<CanvasMetadataItem, CanvasMetadataValue>();

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasMetadataStore"/> class.
        /// </summary>
        public CanvasMetadataStore()
        {
            // The author defaults to the logged-in user who created the store. Loading a file
            // clears this and replaces it with the stored values.
            this.metadataValues[CanvasMetadataItem.Author] = new CanvasMetadataValue(CanvasMetadataItem.Author, System.Environment.UserName);

            // Design validation is switched on from the current settings only at construction.
            // Later changes to the settings do not affect an existing store.
            if (WFSettings.Current.ValidateDesign)
            {
                this.flags |= CanvasAttributeFlag.ValidateDesign;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the version history for this workflow design.
        /// </summary>
        public CanvasVersionHistory VersionHistory
        {
            get { return this.versionHistory; }
        }

        /// <summary>
        /// Gets or sets the attribute flags that should be considered and applied to the workflow design for TFE.
        /// </summary>
        public CanvasAttributeFlag AttributeFlags
        {
            get { return this.flags; }
            set { this.flags = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the value currently stored for the specified metadata item.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="item">The metadata item.</param>
        /// <param name="defaultValue">The default value to use if the item does not exist in the metadata store.</param>
        /// <returns>Returns the value for the item if found in the metadata store, otherwise returns the default value specified.</returns>
        public T GetMetadataItem<T>(CanvasMetadataItem item, T defaultValue)
        {
            CanvasMetadataValue result;
            // The stored object is cast directly to T. A type mismatch throws InvalidCastException
            // rather than returning the default value.
            if (this.metadataValues.TryGetValue(item, out result))
            {
                return (T)result.Value;
            }

            return defaultValue;
        }


        /// <summary>
        /// Updates and stores the value for a given item.  If <c>null</c> is passed as the value, the item is removed from the metadata dictionary.
        /// </summary>
        /// <param name="item">The metadata item.</param>
        /// <param name="value">The new value for the item.</param>
        public void SetMetadataItem(CanvasMetadataItem item, object value)
        {
            // Null and empty strings both remove the entry. An item is therefore never stored with
            // an empty value, and reads of it fall back to the caller's default.
            if (value == null || (value is string && ((string)value).Length == 0))
            {
                this.metadataValues.Remove(item);
            }
            else
            {
                this.metadataValues[item] = new CanvasMetadataValue(item, value);
            }
        }

        /// <summary>
        /// Determines if the store contains a specified attribute flag.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <returns>Returns <c>true</c> if the flag has been set; otherwise <c>false</c>.</returns>
        public bool HasAttribute(CanvasAttributeFlag attribute)
        {
            // HasFlag returns true for a combined attribute only when every bit in it is set.
            // Passing a zero-valued flag always returns true.
            return this.flags.HasFlag(attribute);
        }

        /// <summary>
        /// Sets the specific attribute for the workflow design for TFE.
        /// </summary>
        /// <param name="attribute">The attribute.</param>
        /// <param name="isSet">If <c>true</c>, flag will be applied; otherwise the flag will be removed from the store.</param>
        public void SetAttribute(CanvasAttributeFlag attribute, bool isSet)
        {
            if (isSet)
            {
                // Setting and clearing work bitwise, so other flags already in the store are kept
                // unchanged.
                this.flags |= attribute;
            }
            else
            {
                this.flags &= ~attribute;
            }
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
            // The reader must be positioned on the MetadataStore start element. Any other element
            // raises the unexpected-element error.
            if (reader.Name == XmlElementName)
            {
                // The attributes must be read before ReadStartElement moves the reader past the
                // element.
                this.flags = Obnevio.Serialization.XmlUtility.GetAttributeAsEnum<CanvasAttributeFlag>(
                    reader,
                    XmlAttributeAttributes,
                    CanvasAttributeFlag.ExpectsStartingEntry);

                reader.ReadStartElement(XmlElementName);
                // The version history must come first, in the same order WriteXml emits it.
                this.versionHistory.ReadXml(reader, version, provider);

                // Loaded values replace everything, including the author set in the constructor.
                this.metadataValues.Clear();
                // Capture IsEmptyElement before Read, because afterwards the reader is on the
                // following node. An empty Metadata element has no end tag to consume.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    // Values are read while the current element is named Value. Each ReadXml call
                    // advances past its element. A duplicate item overwrites the earlier entry.
                    while (reader.Name == "Value")
                    {
                        CanvasMetadataValue value = new CanvasMetadataValue();
                        value.ReadXml(reader, version, provider);
                        this.metadataValues[value.Item] = value;
                    }
                    reader.ReadEndElement();
                }

                // Consumes the closing MetadataStore tag.
                reader.ReadEndElement();
            }
            else
            {
                Obnevio.Serialization.XmlUtility.ThrowUnexpectedElementError(reader, reader.Name);
            }
        }

        /// <summary>
        /// Serialize this object into an XML representation.
        /// </summary>
        /// <param name="writer">The <see cref="T:System.Xml.XmlWriter"/> stream to which the object is serialized.</param>
        /// <param name="provider">The service provider.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement(XmlElementName);

            Obnevio.Serialization.XmlUtility.WriteAttributeString(
                writer,
                XmlAttributeAttributes,
                this.flags);

            // When file versions are not tracked, the history is wiped before saving. An empty
            // VersionHistory element is written so the layout stays the same for ReadXml.
            if (this.flags.HasFlag(CanvasAttributeFlag.DoNotTrackFileVersions))
            {
                this.versionHistory.Clear();
                this.versionHistory.WriteEmptyXml(writer, provider);
            }
            else
            {
                this.versionHistory.WriteXml(writer, provider);
            }

            writer.WriteStartElement(XmlElementMetadata);
            // Dictionary enumeration order is not guaranteed, so the order of Value elements may
            // vary between saves.
            foreach (KeyValuePair<CanvasMetadataItem, CanvasMetadataValue> entry in this.metadataValues)
            {
                entry.Value.WriteXml(writer, provider);
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Returns a deep copy of this object instance.
        /// </summary>
        /// <returns>A new instance of <c>CanvasMetadataStore</c> copied from this object.</returns>
        public CanvasMetadataStore Clone()
        {
            // MemberwiseClone copies the flags. The history and value dictionary are then replaced
            // so the copy shares no mutable state with the original.
            CanvasMetadataStore copy = (CanvasMetadataStore)this.MemberwiseClone();
            copy.versionHistory = this.versionHistory.Clone();
            copy.metadataValues = new Dictionary<CanvasMetadataItem, CanvasMetadataValue>(this.metadataValues.Count);
            foreach (KeyValuePair<CanvasMetadataItem, CanvasMetadataValue> entry in this.metadataValues)
            {
                copy.metadataValues[entry.Key] = entry.Value.Clone();
            }
            return copy;
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        #endregion

        internal string GetMetadataString(CanvasMetadataItem canvasMetadataItem)
        {
            // A missing item yields an empty string. The cast in GetMetadataItem throws if the
            // stored value is not a string.
            return GetMetadataItem(canvasMetadataItem, string.Empty);
        }
    }
}
