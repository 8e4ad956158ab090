using System;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.ComponentModel;
using System.ComponentModel.Design;
using System.CodeDom.Compiler;
using System.CodeDom;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Base class for Workflow scripts.
    /// </summary>
    public abstract class WFScript : ScriptDocument
    {
        /// <summary>
        /// Intializes a new instance of the WFScript class.
        /// </summary>
        /// <param name="name">Name of the script.</param>
        public WFScript(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Intializes a new instance of the WFScript class.
        /// </summary>
        /// <param name="name">Name of the script.</param>
        /// <param name="code">Source code of the script.</param>
        public WFScript(string name, string code)
            : base(name, code)
        {
        }

        /// <summary>
        /// Gets the script language.
        /// </summary>
        public ScriptLanguage Language
        {
            // Public and non-virtual, so derived scripts choose their language only by overriding
            // LanguageInternal.
            get { return LanguageInternal; }
        }

        /// <summary>
        /// Gets the scripting language for the script.
        /// </summary>
        protected abstract ScriptLanguage LanguageInternal
        {
            get;
        }

        /// <summary>
        /// Generates the default code for this script.
        /// </summary>
        /// <param name="documentName">
        /// Name of the document that will use the code that is generated.
        /// </param>
        /// <param name="folderName">
        /// Name of the folder that the document that will use the code is in.
        /// </param>
        /// <param name="baseClass">
        /// Name of the base class which will be derived from.  The form of this should follow whatever is appropriate
        /// for the language being used.
        /// </param>
        /// <param name="language">
        /// Type of language to generate the default code for.
        /// </param>
        /// <returns>
        /// The default code for this script.
        /// </returns>
        public static string GenerateDefaultCode(string documentName, string folderName, string baseClass, ScriptLanguage language)
        {
            // An empty name is rejected just like null and also raises ArgumentNullException.
            // baseClass is not checked here.
            if (string.IsNullOrEmpty(documentName))
            {
                throw new ArgumentNullException("documentName");
            }
            if (string.IsNullOrEmpty(folderName))
            {
                throw new ArgumentNullException("folderName");
            }
            WFScriptGeneratorOptions scriptOptions = WFScriptGeneratorOptions.Create(documentName, folderName, baseClass, language);
            return GenerateDefaultCode(scriptOptions);
        }

        /// <summary>
        /// Generates the default code for this script.
        /// </summary>
        /// <param name="scriptOptions">
        /// The options which specify how the code should be generated.
        /// </param>
        /// <returns>
        /// The default code for this script.
        /// </returns>
        public static string GenerateDefaultCode(WFScriptGeneratorOptions scriptOptions)
        {
            if (scriptOptions == null)
            {
                throw WER.NewArgumentNullException("scriptOptions");
            }

            // The same provider forms the class name and base class name and writes the output, so
            // both names follow the rules of the language it generates.
            CodeDomProvider provider = scriptOptions.CreateProvider();

            //create a namespace
            CodeNamespace ns = new CodeNamespace(scriptOptions.Namespace);
            foreach (string importedNamespace in scriptOptions.NamespaceImports)
            {
                ns.Imports.Add(new CodeNamespaceImport(importedNamespace));
            }

            //create a class
            string className = scriptOptions.CreateClassName(provider);
            CodeTypeDeclaration classDeclaration = new CodeTypeDeclaration(className);
            classDeclaration.Attributes = MemberAttributes.Public;
            classDeclaration.IsClass = true;

            //add all of the attributes to the class
            foreach (string attribute in scriptOptions.ClassAttributes)
            {
                classDeclaration.CustomAttributes.Add(new CodeAttributeDeclaration(attribute));
            }

            //add the comments to the class
            classDeclaration.Comments.Add(new CodeCommentStatement("<summary>", true));
            foreach (string comment in scriptOptions.ClassComments)
            {
                classDeclaration.Comments.Add(new CodeCommentStatement(comment, true));
            }
            classDeclaration.Comments.Add(new CodeCommentStatement("</summary>", true));

            //inherit from the base class
            string baseClassName = scriptOptions.CreateBaseClassName(provider);
            // When no base class name comes back, the class is emitted with no explicit base type.
            if (!string.IsNullOrEmpty(baseClassName))
            {
                classDeclaration.BaseTypes.Add(baseClassName);
            }

            //add all of the members to the class
            foreach (CodeTypeMember member in scriptOptions.Members)
            {
                classDeclaration.Members.Add(member);
            }

            //add the class to the namespace
            ns.Types.Add(classDeclaration);

            StringBuilder codeBuilder = new StringBuilder();

            CodeGeneratorOptions options = new CodeGeneratorOptions();
            {
                options.BlankLinesBetweenMembers = false;
                options.BracingStyle = "C";
                options.IndentString = "    ";
                // Keeps members in the order they were added instead of letting the generator
                // regroup them by kind. "C" bracing puts each brace on its own line.
                options.VerbatimOrder = true;
            }

            using (TextWriter writer = new StringWriter(codeBuilder))
            {
                provider.GenerateCodeFromNamespace(ns, writer, options);
                // The text is read before the writer is disposed, and disposing a StringWriter
                // does not clear the builder.
                return codeBuilder.ToString();
            }            
        }
    }
}
