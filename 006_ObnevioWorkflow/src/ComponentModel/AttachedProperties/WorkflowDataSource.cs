/*
 * Describes a database data source as a linked property whose WorkflowDataSourceInfo travels
 * inside an "Information" child element during XML serialization. WriteCustomElements always emits
 * that element, and ReadCustomElements rebuilds the info only when the element has content. Clone
 * gives the copy its own info object, so editing one copy's host or database fields does not
 * change the other.
 */
using System;
using System.Xml;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Represents a database data source.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.PrimitiveSerializableAttribute]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public sealed class WorkflowDataSource : LinkedPropertyBase
    {
        #region Public Fields

        /// <summary>
        /// The Information Xml Element
        /// </summary>
        public const string XmlElementInfo = "Information"; 
        
        /// <summary>
        /// Stays null until set through the constructor, the Info property or ReadCustomElements.
        /// </summary>
        private WorkflowDataSourceInfo sourceInfo = null;
        
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkflowDataSource()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sourceInfo"></param>
        public WorkflowDataSource(WorkflowDataSourceInfo sourceInfo)
        {
            // Stores the caller's object itself, so later changes made through that reference show
            // here.
            this.sourceInfo = sourceInfo;
        }

        #endregion
        /// <summary>
		/// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.PropertyType"/> 
		/// </summary>
        public override LinkedPropertyType PropertyType
        {
            get
            {
                return LinkedPropertyType.Online;
            }
        }

        /// <summary>
        /// The data source information object
        /// </summary>
        public WorkflowDataSourceInfo Info
        {
            get
            {
                return sourceInfo;
            }
            set
            {
                sourceInfo = value;
            }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.LinkedPropertyBase.ObjectType"/>
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType
        {
            get
            {
                return WorkflowExternalObjectType.DataSource;
            }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.Clone"/>
        /// </summary>
        public override LinkedPropertyBase Clone()
        {
            // Without replacing the info, the clone would share the same mutable info object;
            // WorkflowDataSourceInfo.Clone is a memberwise copy, one level deep.
            WorkflowDataSource clone = (WorkflowDataSource)base.Clone();
            if (sourceInfo != null)
            {
                clone.sourceInfo = sourceInfo.Clone();
            }
            return clone;
        }

        #region Methods

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.WriteCustomElements"/>
        /// </summary>
        protected override void WriteCustomElements(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            base.WriteCustomElements(writer, provider);
            // The element is written even when Info is null, producing an empty element that the
            // read side treats as having no info.
            writer.WriteStartElement(XmlElementInfo);
            {
                if (this.Info != null)
                {
                    this.Info.WriteXml(writer, provider);

                }
            }
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyBase.ReadCustomElements"/>
        /// </summary>
        protected override void ReadCustomElements(System.Xml.XmlReader reader, System.Version version, IServiceProvider provider)
        {
            base.ReadCustomElements(reader, version, provider);
            // If the reader is on some other element, nothing is consumed and sourceInfo keeps its
            // current value.
            if (reader.Name == XmlElementInfo)
            {
                // IsEmptyElement must be read before Read moves past the start tag; for a
                // self-closing element there is no end tag to consume, and sourceInfo is left
                // unchanged.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    // ReadXml consumes the SourceInformation element, then ReadEndElement consumes
                    // the closing Information tag.
                    sourceInfo = new WorkflowDataSourceInfo();
                    sourceInfo.ReadXml(reader, version, provider);
                    reader.ReadEndElement();
                }
            }
        }
        #endregion //Methods
    }
}
