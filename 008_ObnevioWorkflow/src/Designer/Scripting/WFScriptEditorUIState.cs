using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using Obnevio.Project.Data;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Represents the ui attributes of a WFScriptEditor
    /// </summary>
    public class WFScriptEditorUIState : IXmlSerializable
    {
        #region Member Variables

        private string currentDocument;
        private Dictionary<string, bool> expandedStates = new Dictionary<string, bool>();
        private List<String> openedDocuments = new List<string>();

        #endregion

        #region Public Properties

        /// <summary>
        /// Dictionary of Nodes in the tree view that are expanded
        /// </summary>
        public IDictionary<string, bool> ExpandedStates
        {
            get { return expandedStates; }
        }

        /// <summary>
        /// List of documents that are open in the editor
        /// </summary>
        public IList<string> OpenedDocuments
        {
            get { return openedDocuments; }
        }

        /// <summary>
        /// Key of the selected document
        /// </summary>
        public string CurrentDocumentKey
        {
            get { return currentDocument; }
            set { currentDocument = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Resets the information stored in the ui state object
        /// </summary>
        public void Reset()
        {
            // The dictionary and list instances are cleared rather than replaced, because the
            // properties hand out these same instances to callers.
            expandedStates.Clear();
            openedDocuments.Clear();
            currentDocument = null;
        }

        #endregion

        #region IXmlSerializable Members

        XmlSchema IXmlSerializable.GetSchema()
        {
            // Not supported; this type is only read and written through ReadXml and WriteXml.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Reads an instance of WFScriptEditorUIState from Xml.
        /// </summary>
        /// <param name="reader">The XmlReader.</param>
        public void ReadXml(XmlReader reader)
        {
            // nodes in tree view
            if (reader.IsStartElement("ExpandedStates"))
            {
                // not an empty element, so element contains data
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("ExpandedStates");

                    while (reader.IsStartElement("ExpandedState"))
                    {
                        // we already know the node name, dont need to store
                        string nodeKey = reader.GetAttribute("Key");
                        // The Expanded attribute is written with bool.ToString, so "True" and
                        // "False" are what bool.Parse receives here.
                        bool expanded = bool.Parse(reader.GetAttribute("Expanded"));
                        reader.Read();
                        // Add throws on a repeated key, so a duplicate node key in the XML stops
                        // loading.
                        expandedStates.Add(nodeKey, expanded);
                    }

                    // done reading ExpandedStates
                    reader.ReadEndElement();
                }
                // empty element, skip and continue reading
                else
                {
                    reader.Read();
                }
            }

            // opened documents
            if (reader.IsStartElement("OpenedDocuments"))
            {
                // not an empty element, so element contains data
                if (!reader.IsEmptyElement)
                {
                    reader.ReadStartElement("OpenedDocuments");

                    while (reader.IsStartElement("OpenedDocument"))
                    {
                        OpenedDocuments.Add(reader.ReadElementString("OpenedDocument"));
                    }

                    // done reading OpenedDocuments
                    reader.ReadEndElement();
                }
                // empty element, skip and continue reading
                else
                {
                    reader.Read();
                }
            }

            // active document
            if (reader.IsStartElement("CurrentDocument"))
            {
                // The reader is left just past CurrentDocument; the caller reads the enclosing end
                // element.
                CurrentDocumentKey = reader.ReadElementString("CurrentDocument");
            }
        }

        /// <summary>
        /// Writes the WFScriptEditorUIState object into Xml.
        /// </summary>
        /// <param name="writer">The XmlWriter.</param>
        public void WriteXml(XmlWriter writer)
        {
            // nodes in tree view
            writer.WriteStartElement("ExpandedStates");
            foreach (KeyValuePair<string, bool> item in ExpandedStates)
            {
                writer.WriteStartElement("ExpandedState");

                // we already know the node name, dont really need to store
                writer.WriteAttributeString("Key", item.Key);
                writer.WriteAttributeString("Expanded", item.Value.ToString());
                writer.WriteEndElement(); // ExpandedState
            }
            writer.WriteEndElement(); // ExpandedStates

            // opened documents
            writer.WriteStartElement("OpenedDocuments");
            foreach (String item in OpenedDocuments)
            {
                writer.WriteElementString("OpenedDocument", item);
            }
            writer.WriteEndElement();

            // selected document
            writer.WriteElementString("CurrentDocument", CurrentDocumentKey);
        }

        #endregion
    }
}
