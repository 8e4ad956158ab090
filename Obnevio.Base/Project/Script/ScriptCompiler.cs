namespace Obnevio.Project.Script.Runtime
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using Obnevio.ComponentModel;
    using Obnevio.Project.Script.ComponentModel;

    /// <summary>
    /// An error or warning of a script project's build, with the script and place it is in.
    /// </summary>
    public class ScriptCompilerMessage
    {
        public const string XmlElementName = "CompilerMessage";

        public ScriptCompilerMessage()
        {
        }

        public ScriptCompilerMessage(CompilerError error, IScriptDocument document)
        {
            this.DocumentKey = document != null ? document.Key : null;
            this.DocumentName = document != null ? document.Name : error.FileName;
            this.Line = error.Line;
            this.Column = error.Column;
            this.ErrorNumber = error.ErrorNumber;
            this.ErrorText = error.ErrorText;
            this.IsWarning = error.IsWarning;
        }

        /// <summary>
        /// Gets or sets the key of the script; null when the message is about no script.
        /// </summary>
        public string DocumentKey { get; set; }

        public string DocumentName { get; set; }

        public int Line { get; set; }

        public int Column { get; set; }

        public string ErrorNumber { get; set; }

        public string ErrorText { get; set; }

        public bool IsWarning { get; set; }

        /// <summary>
        /// Reads one message element and moves past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            reader.MoveToContent();
            DocumentKey = reader.GetAttribute("DocumentKey");
            DocumentName = reader.GetAttribute("DocumentName");
            Line = XmlConvert.ToInt32(reader.GetAttribute("Line") ?? "0");
            Column = XmlConvert.ToInt32(reader.GetAttribute("Column") ?? "0");
            ErrorNumber = reader.GetAttribute("ErrorNumber");
            IsWarning = XmlConvert.ToBoolean(reader.GetAttribute("IsWarning") ?? "false");
            ErrorText = reader.IsEmptyElement ? string.Empty : null;
            if (ErrorText == null)
            {
                ErrorText = reader.ReadElementContentAsString();
            }
            else
            {
                reader.Read();
            }
            reader.MoveToContent();
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlElementName);
            if (DocumentKey != null)
            {
                writer.WriteAttributeString("DocumentKey", DocumentKey);
            }
            if (DocumentName != null)
            {
                writer.WriteAttributeString("DocumentName", DocumentName);
            }
            writer.WriteAttributeString("Line", XmlConvert.ToString(Line));
            writer.WriteAttributeString("Column", XmlConvert.ToString(Column));
            if (ErrorNumber != null)
            {
                writer.WriteAttributeString("ErrorNumber", ErrorNumber);
            }
            writer.WriteAttributeString("IsWarning", XmlConvert.ToString(IsWarning));
            writer.WriteString(ErrorText ?? string.Empty);
            writer.WriteEndElement();
        }

        public override string ToString()
        {
            return string.Format("{0}({1},{2}): {3} {4}: {5}", DocumentName, Line, Column, IsWarning ? "warning" : "error", ErrorNumber, ErrorText);
        }
    }

    /// <summary>
    /// Builds a script project into an assembly: each script is written to a file named after
    /// its key in the project's folder under <see cref="BaseDirectory"/>, and compiled with the
    /// project's references.
    /// </summary>
    public static class ScriptCompiler
    {
        private static string baseDirectory = "Scripts";

        /// <summary>
        /// Gets or sets the folder the builds are made in: a path, or a folder in the temporary
        /// folder.
        /// </summary>
        public static string BaseDirectory
        {
            get { return baseDirectory; }
            set { baseDirectory = string.IsNullOrEmpty(value) ? "Scripts" : value; }
        }

        /// <summary>
        /// Compiles the scripts of the project; the results name the assembly made and the errors.
        /// </summary>
        public static CompilerResults Compile(IScriptProject project)
        {
            if (project == null)
            {
                throw new ArgumentNullException("project");
            }
            string folder = ProjectFolder(project);
            Directory.CreateDirectory(folder);
            List<string> files = new List<string>();
            string extension = project.Language == ScriptLanguage.CSharp ? ".cs" : ".vb";
            foreach (IScriptDocument document in ScriptFolder.AllDocuments(project))
            {
                string file = Path.Combine(folder, document.Key + extension);
                File.WriteAllText(file, document.Code ?? string.Empty, Encoding.UTF8);
                files.Add(file);
            }

            CompilerParameters parameters = new CompilerParameters();
            parameters.GenerateInMemory = false;
            parameters.GenerateExecutable = false;
            parameters.IncludeDebugInformation = true;
            parameters.OutputAssembly = Path.Combine(folder, string.Format("{0}.{1:yyyyMMddHHmmssfff}.dll", SafeName(project.Name), DateTime.UtcNow));
            parameters.ReferencedAssemblies.Add("System.dll");
            foreach (IScriptReference reference in project.ReferencesFolder.References)
            {
                string assembly = !string.IsNullOrEmpty(reference.Path) && File.Exists(reference.Path) ? reference.Path : reference.Name + ".dll";
                if (!parameters.ReferencedAssemblies.Contains(assembly))
                {
                    parameters.ReferencedAssemblies.Add(assembly);
                }
            }
            using (CodeDomProvider provider = CodeDomProvider.CreateProvider(project.Language == ScriptLanguage.CSharp ? "CSharp" : "VisualBasic"))
            {
                return provider.CompileAssemblyFromFile(parameters, files.ToArray());
            }
        }

        /// <summary>
        /// The errors and warnings of a build of the project, each with its script.
        /// </summary>
        public static ScriptCompilerMessage[] GetMessages(IScriptProject project, CompilerResults results)
        {
            Dictionary<string, IScriptDocument> documents = new Dictionary<string, IScriptDocument>(StringComparer.OrdinalIgnoreCase);
            foreach (IScriptDocument document in ScriptFolder.AllDocuments(project))
            {
                documents[document.Key] = document;
            }
            List<ScriptCompilerMessage> messages = new List<ScriptCompilerMessage>();
            foreach (CompilerError error in results.Errors)
            {
                IScriptDocument document;
                string key = string.IsNullOrEmpty(error.FileName) ? string.Empty : Path.GetFileNameWithoutExtension(error.FileName);
                documents.TryGetValue(key, out document);
                messages.Add(new ScriptCompilerMessage(error, document));
            }
            return messages.ToArray();
        }

        private static string ProjectFolder(IScriptProject project)
        {
            string folder = BaseDirectory.Replace('\\', Path.DirectorySeparatorChar);
            if (!Path.IsPathRooted(folder))
            {
                folder = Path.Combine(Path.GetTempPath(), folder);
            }
            return Path.Combine(folder, SafeName(project.Key));
        }

        private static string SafeName(string name)
        {
            StringBuilder safe = new StringBuilder(string.IsNullOrEmpty(name) ? "Scripts" : name);
            foreach (char invalid in Path.GetInvalidFileNameChars())
            {
                safe.Replace(invalid, '_');
            }
            return safe.ToString();
        }
    }
}

namespace Obnevio.Project.Script.UI
{
    using Obnevio.Collections;
    using Obnevio.UI;

    /// <summary>
    /// The script editor that is open: its documents and tool windows.
    /// </summary>
    public class ScriptManager : IBackend
    {
        private readonly NoisyList<IBackendItem> items = new NoisyList<IBackendItem>();

        /// <summary>
        /// Gets or sets the script editor open; null when none is.
        /// </summary>
        public static ScriptManager Instance { get; set; }

        /// <summary>
        /// Gets whether a script editor is open.
        /// </summary>
        public static bool Exists
        {
            get { return Instance != null; }
        }

        public NoisyList<IBackendItem> Items
        {
            get { return items; }
        }

        public virtual bool ItemCanClose(IBackendItem item)
        {
            return true;
        }
    }
}
