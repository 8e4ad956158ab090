using System.Xml;
using System.Collections.Specialized;

namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// Represents a required reference used in a script.
    /// </summary>
    public class AssemblyList
    {
        /// <summary>
        /// XmlElementName
        /// </summary>
        public const string XmlElementName = @"Assemblies";
        /// <summary>
        /// XmlElementToAdd
        /// </summary>
        public const string XmlElementAdd = @"Add";

        /// <summary>
        /// These are the assemblies to add
        /// </summary>
        public StringCollection Assemblies
        {
            get
            {
                return assemblies;
            }

            set
            {
                assemblies = value;
            }
        }

        /// <summary>
        /// Load Xml.
        /// </summary>
        /// <param name="reader">xml reader</param>
        public void Load(XmlReader reader)
        {
            // If the reader is not on the Assemblies element, nothing is read and the reader is
            // left where it was.
            if (reader.Name == XmlElementName)
            {
                ReadCustomAttributes(reader);

                // IsEmptyElement must be read before Read() moves the reader off the start
                // element.
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();

                if (!isEmpty)
                {
                    while (true)
                    {
                        // The child element names are not checked, so any child element is taken
                        // as an assembly entry, not only Add. An element without children still
                        // has its text read here, so content is required in the non-empty form.
                        assemblies.Add(reader.ReadElementContentAsString());

                        // Loop while the next node is another child element; on the closing
                        // Assemblies tag, consume it and stop.
                        if (reader.Name != XmlElementName && reader.NodeType == XmlNodeType.Element)
                            continue;

                        reader.ReadEndElement();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Save Xml.
        /// </summary>
        /// <param name="writer">xml writer</param>
        public void Save(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            WriteCustomAttributes(writer);

            // Each assembly becomes <Add>name</Add> inside <Assemblies>, the shape that Load reads
            // back.
            foreach (var assembly in assemblies)
            {
                writer.WriteElementString(XmlElementAdd, assembly);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Virtual function for the derived classes to write some custom xml attributes
        /// </summary>
        /// <param name="writer">xml writer</param>
        protected virtual void WriteCustomAttributes(XmlWriter writer)
        {
        }

        /// <summary>
        /// Virtual function for the derived classes to read some custom xml attributes
        /// </summary>
        /// <param name="reader">xml reader</param>
        protected virtual void ReadCustomAttributes(XmlReader reader)
        {
        }

        StringCollection assemblies = new StringCollection();
    }
}
