using System.IO;
using System.Text;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Writes XML for .lfwf files.
    /// </summary>
    public class WorkflowXmlWriter : XmlTextWriter
    {
        #region constructor
        /// <summary>
        /// Constructs the Xml workflow writer.
        /// </summary>
        /// <param name="stream">Stream to write workflow to.</param>
        public WorkflowXmlWriter(Stream stream, string filePath, SaveType saveType)
            : base(stream, Encoding.UTF8)
        {
            FilePath = filePath;
            SaveType = saveType;
        }

        /// <summary>
        /// Constructs the Xml workflow writer.
        /// </summary>
        /// <param name="writer">Destination writer.</param>
        public WorkflowXmlWriter(TextWriter writer, string filePath, SaveType saveType)
            : base(writer)
        {
            FilePath = filePath;
            SaveType = saveType;
        }

        /// <summary>
        /// Constructs the Xml workflow writer.
        /// </summary>
        /// <param name="filePath">Path to the file being saved</param>
        public WorkflowXmlWriter(string filePath, SaveType saveType)
            : base(filePath, Encoding.UTF8)
        {
            FilePath = filePath;
            SaveType = saveType;

            // Only the file path constructor turns on indentation; the stream and TextWriter
            // constructors keep the base default of no formatting.
            Formatting = Formatting.Indented;
            Indentation = 4;
        }
        #endregion

        /// <summary>
        /// Holds the path to the file being saved.
        /// </summary>
        public string FilePath { get; set; }

        /// <summary>
        /// Holds the type of save being used.
        /// </summary>
        public SaveType SaveType { get; set; }
    }
}
