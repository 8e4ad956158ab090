using Obnevio.ComponentModel;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// A class for storing options used to specify how to generate a workflow script at design-time.
    /// </summary>
    public class WFScriptGeneratorOptions
    {
        private Type baseClass;
        private ScriptLanguage language;
        private string baseClassName;
        private HashSet<string> namespaceImports = new HashSet<string>();
        private List<string> classComments = new List<string>();
        private string classNamespace = String.Empty;
        private string className = String.Empty;
        private string documentName = String.Empty;
        private List<CodeTypeMember> membersToAdd = new List<CodeTypeMember>();
        private List<string> classAttributes = new List<string>();

        /// <summary>
        /// Creates a new instance of <see cref="WFScriptGeneratorOptions"/>.
        /// </summary>
        public WFScriptGeneratorOptions()
        {
            // Default usings for every generated script; the HashSet ignores a caller adding one
            // of these again.
            namespaceImports.Add("System");
            namespaceImports.Add("System.Collections.Generic");
            namespaceImports.Add("System.ComponentModel");
            namespaceImports.Add("System.Data");
            namespaceImports.Add("System.Data.SqlClient");
            namespaceImports.Add("System.Text");
            // Starts with one default comment; callers may add to or clear the list.
            classComments.Add(Resources.Scripting_ClassComment);
        }

        /// <summary>
        /// Gets the current class namespace.
        /// </summary>
        public string Namespace { get => classNamespace; set => classNamespace = value; }

        /// <summary>
        /// Gets the current class name.
        /// </summary>
        public string ClassName { get => className; set => className = value; }

        /// <summary>
        /// Gets or sets the document name.
        /// </summary>
        public string DocumentName { get => documentName; set => documentName = value; }

        /// <summary>
        /// Gets or sets the current language for the script.
        /// </summary>
        public ScriptLanguage Language { get => language; set => language = value; }

        /// <summary>
        /// Gets the current collection of namespaces to import.
        /// </summary>
        public HashSet<string> NamespaceImports => namespaceImports;

        /// <summary>
        /// Gets the current collection of class attributes.
        /// </summary>
        public List<string> ClassAttributes => classAttributes;

        /// <summary>
        /// Gets the base class if specified.
        /// </summary>
        public Type BaseClass { get => baseClass; set => baseClass = value; }

        /// <summary>
        /// Gets or sets the class name of the base class.
        /// </summary>
        public string BaseClassName { get => baseClassName; set => baseClassName = value; }

        /// <summary>
        /// Gets the class comments.
        /// </summary>
        public List<string> ClassComments => classComments;

        /// <summary>
        /// Gets the list of code members to generate.
        /// </summary>
        public List<CodeTypeMember> Members => membersToAdd;

        /// <summary>
        /// Creates an instance of <see cref="WFScriptGeneratorOptions"/>.
        /// </summary>
        /// <param name="documentName">Document name.</param>
        /// <param name="folderName">Folder name.</param>
        /// <param name="baseClass">Base class type.</param>
        /// <param name="language">Script language.</param>
        public static WFScriptGeneratorOptions Create(string documentName, string folderName, Type baseClass, ScriptLanguage language)
        {
            WFScriptGeneratorOptions result = Create(documentName, folderName, language);
            result.BaseClass = baseClass;
            return result;
        }

        /// <summary>
        /// Creates an instance of <see cref="WFScriptGeneratorOptions"/>.
        /// </summary>
        /// <param name="documentName">Document name.</param>
        /// <param name="folderName">Folder name.</param>
        /// <param name="baseClassName">Base class type name.</param>
        /// <param name="language">Script language.</param>
        public static WFScriptGeneratorOptions Create(string documentName, string folderName, string baseClassName, ScriptLanguage language)
        {
            WFScriptGeneratorOptions result = Create(documentName, folderName, language);
            result.BaseClassName = baseClassName;
            return result;
        }

        private static WFScriptGeneratorOptions Create(string documentName, string folderName, ScriptLanguage language)
        {
            WFScriptGeneratorOptions result = new WFScriptGeneratorOptions();
            result.DocumentName = documentName;
            // The common folder maps to the root scripting namespace. Any other folder becomes a
            // child namespace, so "Orders" gives "WorkflowActivity.Scripting.Orders". The folder
            // name is not checked to be a valid identifier.
            if (folderName == Resources.ScriptCommonFolder)
            {
                result.Namespace = "WorkflowActivity.Scripting";
            }
            else
            {
                result.Namespace = string.Format("WorkflowActivity.Scripting.{0}", folderName);
            }
            result.Language = language;
            return result;
        }

        /// <summary>
        /// Adds a code member to <see cref="Members" />.
        /// </summary>
        /// <param name="code">Code string.</param>
        public CodeTypeMember AddMemberSnippet(string code)
        {
            CodeSnippetTypeMember result = new CodeSnippetTypeMember(code);
            membersToAdd.Add(result);
            return result;
        }

        /// <summary>
        /// Adds attribute to the <see cref="CodeTypeMember"/>.
        /// </summary>
        /// <param name="member">Code member.</param>
        /// <param name="attribute">Attribute to add.</param>
        public void AddAttribute(CodeTypeMember member, string attribute)
        {
            member.CustomAttributes.Add(new CodeAttributeDeclaration(attribute));
        }

        /// <summary>
        /// Creates a <see cref="CodeDomProvider"/> for generating the script document.
        /// </summary>
        public virtual CodeDomProvider CreateProvider()
        {
            // Every language other than CSharp falls back to Visual Basic.
            if (language != ScriptLanguage.CSharp)
            {
                return new VBCodeProvider();
            }
            return new CSharpCodeProvider();
        }

        /// <summary>
        /// Generates the class name using a source document name.
        /// </summary>
        /// <param name="provider">Code DOM provider.</param>
        public virtual string CreateClassName(CodeDomProvider provider)
        {
            // An explicit ClassName always wins. Otherwise the name is derived once from the
            // document name and cached, so later calls ignore a changed DocumentName.
            if (String.IsNullOrEmpty(this.className) && !String.IsNullOrEmpty(this.documentName))
            {
                // CreateValidIdentifier only escapes reserved keywords. Spaces are removed by the
                // next line, so "My Script.cs" gives "MyScript".
                this.className = provider.CreateValidIdentifier(Path.GetFileNameWithoutExtension(this.documentName));
                this.className = this.className.Replace(" ", String.Empty);
            }
            return this.className;
        }

        internal string CreateBaseClassName(CodeDomProvider provider)
        {
            // An explicit BaseClassName takes precedence over BaseClass; the derived name is
            // cached in baseClassName on first use.
            if (String.IsNullOrEmpty(this.baseClassName) && this.baseClass != null)
            {
                string baseClassNamespace = this.baseClass.Namespace;
                bool baseClassNamespaceIsImported = false;
                foreach (string imported in this.namespaceImports)
                {
                    // Ordinal, case-sensitive match, the same as the namespace names compiled code
                    // uses.
                    if (string.Equals(imported, baseClassNamespace))
                    {
                        baseClassNamespaceIsImported = true;
                    }
                }
                // The short name is used only when its namespace is already imported; otherwise
                // the full name keeps the generated code compilable. A nested type's FullName
                // contains '+', which is not valid source syntax.
                if (baseClassNamespaceIsImported)
                {
                    this.baseClassName = this.baseClass.Name;
                }
                else
                {
                    this.baseClassName = this.baseClass.FullName;
                }
            }
            return this.baseClassName;
        }
    }
}
