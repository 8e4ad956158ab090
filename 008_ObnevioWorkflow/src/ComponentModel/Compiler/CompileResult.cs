using System;
using System.Collections.Generic;
using Obnevio.Serialization;
using System.IO;
using System.Xml;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Workflow.ComponentModel;
using System.Xml.Serialization;
using System.Workflow.ComponentModel.Compiler;
using System.ComponentModel.Design;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;

namespace Obnevio.Workflow.ComponentModel.Compiler
{
    /// <summary>
    /// A struct that wraps the output of the "compile" operation, which is used to determine if a 
    /// business process design has any problems.
    /// </summary>
    public class CompileResult
    {
        public const string CompileResultElement = "CompileResult";

        #region Member variables
        private bool success;
        /// <summary>
        /// WorkflowId and Version are not written by Save or read by Load, so they are lost when a
        /// result goes through XML.
        /// </summary>
        private int workflowId;
        private int version;
        private string name = string.Empty;
        private string description = string.Empty;
        private string outputFile = string.Empty; // the output file from compilation
        private string sourceCode = string.Empty;
        private string csharpScriptAsm = string.Empty;
        private string visualBasicScriptAssembly = string.Empty;
        private List<Exception> exceptions = new List<Exception>();
        private List<Exception> warnings = new List<Exception>();
        private List<LinkedProperty> linkedProperties = new List<LinkedProperty>() ;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="CompileResult"/> class.
        /// </summary>
        public CompileResult()
        {
        }
        #endregion

        #region Public properties
        /// <summary>
        /// Indicates whether compilation was successful 
        /// </summary>
        public bool Success
        {
            get
            {
                return success;
            }
            set
            {
                success = value;
            }
        }

        /// <summary>
        /// Gets or sets the version.
        /// </summary>
        /// <value>The version.</value>
        public int Version
        {
            get
            {
                return version;
            }
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// The name of the business process, <see cref="Obnevio.Workflow.Activity.IWorkflowDefinitionInfo.Name"/>
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// The description of the business process
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        /// <summary>
        /// Gets or sets the workflow id.
        /// </summary>
        /// <value>The workflow id.</value>
        public int WorkflowId
        {
            get
            {
                return workflowId;
            }
            set
            {
                workflowId = value;
            }
        }

        /// <summary>
        /// The output file path
        /// </summary>
        public string OutputFile
        {
            get
            {
                return outputFile;
            }
            set
            {
                outputFile = value;
            }
        }

        /// <summary>
        /// Any errors encountered on compile
        /// </summary>
        public List<Exception> Exceptions
        {
            get
            {
                return this.exceptions;
            }
        }

        /// <summary>
        /// Gets the properties.
        /// </summary>
        /// <value>The properties.</value>
        public List<LinkedProperty> Properties
        {
            get
            {
                return this.linkedProperties;
            }
        }

        /// <summary>
        /// Gets or sets the source code.
        /// </summary>
        /// <value>The source code.</value>
        public string SourceCode
        {
            get
            {
                return this.sourceCode;
            }
            set
            {
                this.sourceCode = value;
            }
        }

        /// <summary>
        /// Gets or sets the C# script assembly.
        /// </summary>
        /// <value>The C# script assembly.</value>
        public string CSharpScriptAssembly
        {
            get
            {
                return csharpScriptAsm;
            }
            set
            {
                csharpScriptAsm = value;
            }
        }

        /// <summary>
        /// Gets or sets the VB script assembly.
        /// </summary>
        /// <value>The VB script assembly.</value>
        public string VBScriptAssembly
        {
            get
            {
                return visualBasicScriptAssembly;
            }
            set
            {
                visualBasicScriptAssembly = value;
            }
        }

        /// <summary>
        /// Gets the warnings.
        /// </summary>
        /// <value>The warnings.</value>
        public List<Exception> Warnings
        {
            get
            {
                return this.warnings;
            }
        }
        #endregion

        /// <summary>
        /// Saves the specified writer.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void Save(XmlWriter writer)
        {
            // Load reads the child elements by position, so the order written here must match the
            // order read there: Name, Description, OutputFile, CSharpFile, VBFile, Exceptions,
            // Warnings, LinkedProperties.
            writer.WriteStartElement(CompileResultElement);
            XmlUtility.WriteAttributeString(writer, "Success", this.success);
            writer.WriteElementString("Name", this.name);
            writer.WriteElementString("Description", this.description);
            writer.WriteElementString("OutputFile", this.outputFile);
            writer.WriteElementString("CSharpFile", this.csharpScriptAsm);
            writer.WriteElementString("VBFile", this.visualBasicScriptAssembly);
            
            // save the Exceptions
            writer.WriteStartElement("Exceptions");
            foreach (Exception exception in this.exceptions)
            {
                this.WriteException(writer, exception);
            }
            writer.WriteEndElement();

            // save the Warnings
            writer.WriteStartElement("Warnings");
            foreach (Exception exception in this.warnings)
            {
                this.WriteException(writer, exception);
            }
            writer.WriteEndElement();

            // save the linked property types
            writer.WriteStartElement("LinkedProperties");
            foreach (LinkedProperty property in this.linkedProperties)
            {
                writer.WriteStartElement("Property");
                XmlUtility.WriteAttributeString(writer,"Id", property.Id);
                XmlUtility.WriteAttributeString(writer, "Type", property.PropertyTypeId);
                // The UUID is written as a plain string, while Id and Type go through XmlUtility
                // and are read back as Int32 by Load.
                writer.WriteAttributeString("UUID", property.InternalId);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Loads from the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void Load(XmlReader reader)
        {
            if (reader.Name == CompileResultElement)
            {
                // When the Success attribute is missing, the result loads as successful.
                this.success = XmlUtility.GetAttributeAsBoolean(reader, "Success", true);
                // This moves from the CompileResult start tag to its first child; each
                // ReadElementContentAsString below consumes one element and stops on the next
                // sibling.
                reader.Read();
                this.name = reader.ReadElementContentAsString();
                this.description = reader.ReadElementContentAsString();
                this.outputFile = reader.ReadElementContentAsString();
                this.csharpScriptAsm = reader.ReadElementContentAsString();
                this.visualBasicScriptAssembly = reader.ReadElementContentAsString();
                // read in the Exceptions
                bool isEmpty = reader.IsEmptyElement;
                reader.Read(); // Exceptions
                if (!isEmpty)
                {
                    // Each ReadException call consumes one Item element; the loop ends when the
                    // reader reaches the closing Exceptions tag.
                    do
                    {
                        Exception exception = this.ReadException(reader, true);
                        if (exception != null)
                        {
                            this.exceptions.Add(exception);
                        }
                    } while (reader.Name != "Exceptions");
                    // This consumes the closing Exceptions tag. An empty Exceptions element was
                    // already passed by the Read above, so there is no closing tag to consume.
                    reader.ReadEndElement();
                }
                // read in the Warnings
                isEmpty = reader.IsEmptyElement;
                reader.Read(); // Warnings
                if (!isEmpty)
                {
                    do
                    {
                        Exception warning = this.ReadException(reader, false);
                        if (warning != null)
                        {
                            this.warnings.Add(warning);
                        }
                    } while (reader.Name != "Warnings");
                    reader.ReadEndElement();
                }
                // read in the linked properties
                if (reader.Name == "LinkedProperties")
                {
                    isEmpty = reader.IsEmptyElement;
                    reader.Read();
                    if (!isEmpty)
                    {
                        // Property elements have no content, so one Read moves past each; the loop
                        // stops on the first node that is not named Property.
                        do
                        {
                            int id = XmlUtility.GetAttributeAsInt32(reader, "Id");
                            int type = XmlUtility.GetAttributeAsInt32(reader, "Type");
                            string uuid = reader.GetAttribute("UUID");
                            this.linkedProperties.Add(new LinkedProperty(id, type, uuid));
                            // no content for these elements, let's just go on
                            reader.Read();
                        } while (reader.Name == "Property");
                        reader.ReadEndElement();
                    }
                }
                // This consumes the closing CompileResult tag, leaving the reader positioned after
                // this result.
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Cleanup this instance. Delete any runtime file.
        /// </summary>
        public void Cleanup()
        {
            // delete the output files
            this.DeleteFile(this.outputFile);
            this.DeleteFile(this.csharpScriptAsm);
            this.DeleteFile(this.visualBasicScriptAssembly);
        }

        /// <summary>
        /// Adds the linked property.
        /// </summary>
        /// <param name="property">The property.</param>
        public void AddLinkedProperty(ILinkedProperty property)
        {
            this.linkedProperties.Add(new LinkedProperty(property));
        }

        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="file">The file.</param>
        private void DeleteFile(string file)
        {
            try
            {
                // Null or empty paths are skipped, so a result that never produced a given file
                // deletes nothing for it.
                if (!String.IsNullOrEmpty(file) && File.Exists(file))
                {
                    File.Delete(file);
                }
            }
            catch (Exception e)
            {
                // A delete failure is passed to the diagnostic handler and not rethrown, so
                // Cleanup always returns normally.
                ExceptionHandler.DiagnosticException(e);
            }
        }

        /// <summary>
        /// Writes the exception.
        /// </summary>
        /// <param name="writer">The writer.</param>
        /// <param name="exception">The exception.</param>
        private void WriteException(XmlWriter writer, Exception exception)
        {
            writer.WriteStartElement("Item");
            writer.WriteElementString("Message", exception.Message);
            writer.WriteElementString("Trace", exception.StackTrace);
            // The Type element is written but ReadException does not turn it back into a type;
            // loaded items are always CompileError or CompileWarning.
            XmlUtility.WriteElementString(writer, "Type", exception.GetType());
            // The Inner element is always written, empty when there is no inner exception, because
            // ReadException expects it to be present.
            writer.WriteStartElement("Inner");
            if (exception.InnerException != null)
            {
                this.WriteException(writer, exception.InnerException);
            }
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the exception.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="isError">if set to <c>true</c> [is error].</param>
        /// <returns></returns>
        private Exception ReadException(XmlReader reader, bool isError)
        {
            if (reader.Name == "Item")
            {
                // This reads past the Item start tag; the next three calls consume Message, Trace
                // and Type in the order WriteException wrote them.
                reader.Read();
                string message = reader.ReadElementContentAsString();
                string stackTrace = reader.ReadElementContentAsString();
                string type = reader.ReadElementContentAsString();
                Exception inner = null;
                bool isEmpty = reader.IsEmptyElement;
                reader.Read();
                if (!isEmpty)
                {
                    // The inner exception is read with the same isError flag, so a nested item is
                    // an error or a warning exactly when its outer item is.
                    inner = this.ReadException(reader, isError);
                    // This consumes the closing Inner tag; an empty Inner has no closing tag and
                    // was already passed by the Read above.
                    reader.ReadEndElement();
                }
                reader.ReadEndElement();
                if (!isError)
                {
                    return new CompileWarning(message, stackTrace, inner);
                }
                return new CompileError(message, stackTrace, inner);
            }
            // A node that is not Item returns null, and the callers skip null results without
            // adding them.
            return null;
        }

        #region Nested Classes
        /// <summary>
        /// Compile errors
        /// </summary>
        [Serializable]
        public class CompileError : Exception
        {
            /// <summary>
            /// The stored trace is the text loaded from XML; it replaces the trace the base
            /// Exception would otherwise report.
            /// </summary>
            private string stackTrace;

            /// <summary>
            /// Initializes a new instance of the <see cref="CompileError"/> class.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <param name="stackTrace">The stack trace.</param>
            /// <param name="innerError">The inner error.</param>
            public CompileError(string message, string stackTrace, Exception innerError)
                : base(message, innerError)
            {
                // The trace from XML is stored here because the base Exception's own trace is set
                // only when an exception is thrown.
                this.stackTrace = stackTrace;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CompileError"/> class.
            /// </summary>
            /// <param name="info">The info.</param>
            /// <param name="context">The context.</param>
            protected CompileError(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// Gets a string representation of the immediate frames on the call stack.
            /// </summary>
            /// <value>The stack trace.</value>
            public override string StackTrace
            {
                get
                {
                    return this.stackTrace;
                }
            }
        }

        /// <summary>
        /// Compile warnings
        /// </summary>
        public class CompileWarning : Exception
        {
            /// <summary>
            /// Unlike CompileError, this class has no Serializable attribute, even though it
            /// declares a serialization constructor.
            /// </summary>
            private string stackTrace;

            /// <summary>
            /// Initializes a new instance of the <see cref="CompileWarning"/> class.
            /// </summary>
            /// <param name="message">The message.</param>
            /// <param name="stackTrace">The stack trace.</param>
            /// <param name="innerError">The inner error.</param>
            public CompileWarning(string message, string stackTrace, Exception innerError)
                : base(message, innerError)
            {
                this.stackTrace = stackTrace;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="CompileWarning"/> class.
            /// </summary>
            /// <param name="info">The info.</param>
            /// <param name="context">The context.</param>
            protected CompileWarning(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            /// <summary>
            /// Gets a string representation of the immediate frames on the call stack.
            /// </summary>
            /// <value>The stack trace.</value>
            public override string StackTrace
            {
                get
                {
                    return this.stackTrace;
                }
            }
        }
        #endregion
    }
}
