namespace Obnevio.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// An XmlTextReader that collects the errors met while reading, so that a document can be
    /// read as far as possible and its errors reported afterwards (see XmlUtility.AddError).
    /// </summary>
    public class LfXmlTextReader : XmlTextReader
    {
        private readonly List<SerializationError> errors = new List<SerializationError>();

        public LfXmlTextReader(TextReader input)
            : base(input)
        {
        }

        public LfXmlTextReader(Stream input)
            : base(input)
        {
        }

        /// <summary>
        /// The errors recorded so far, in the order they happened.
        /// </summary>
        public List<SerializationError> Errors
        {
            get { return this.errors; }
        }
    }

    /// <summary>
    /// One error recorded while reading XML, with the place it happened.
    /// </summary>
    public class SerializationError
    {
        public SerializationError(Exception exception, bool isFatal, int lineNumber, int linePosition)
        {
            this.Exception = exception;
            this.IsFatal = isFatal;
            this.LineNumber = lineNumber;
            this.LinePosition = linePosition;
        }

        public Exception Exception { get; private set; }

        /// <summary>
        /// True when the document cannot be used after this error.
        /// </summary>
        public bool IsFatal { get; private set; }

        public int LineNumber { get; private set; }

        public int LinePosition { get; private set; }

        /// <summary>
        /// Appends one line describing the error: "Line 3, position 7: message".
        /// </summary>
        public void GenerateErrorReport(StringBuilder report)
        {
            report.AppendFormat("Line {0}, position {1}: {2}", this.LineNumber, this.LinePosition,
                this.Exception != null ? this.Exception.Message : string.Empty);
            report.AppendLine();
        }
    }
}
