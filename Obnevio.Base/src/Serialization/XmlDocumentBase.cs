namespace Obnevio.Serialization
{
    using System.Xml;

    /// <summary>
    /// A class kept as an XML document: subclasses build the document from their state and read
    /// their state back from a document.
    /// </summary>
    public abstract class XmlDocumentBase
    {
        /// <summary>
        /// Fills the empty document from this object.
        /// </summary>
        protected abstract void ConstructXmlDocument(XmlDocument document);

        /// <summary>
        /// Reads this object from a loaded document.
        /// </summary>
        protected abstract void ParseDocument(XmlDocument document);

        /// <summary>
        /// Builds the document and returns it.
        /// </summary>
        public XmlDocument CreateXmlDocument()
        {
            XmlDocument document = new XmlDocument();
            this.ConstructXmlDocument(document);
            return document;
        }

        /// <summary>
        /// Builds the document and returns its text.
        /// </summary>
        public string GetXml()
        {
            return this.CreateXmlDocument().OuterXml;
        }

        /// <summary>
        /// Loads the text as a document and reads this object from it.
        /// </summary>
        public void LoadXml(string xml)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(xml);
            this.ParseDocument(document);
        }
    }
}
