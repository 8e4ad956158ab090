using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel.Design.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Project.Script;
using Obnevio.Project.Script.ComponentModel;
using System.ComponentModel;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Base class for Workflow Projects that implement IScriptProject.
    /// </summary>
    public abstract class WFScriptProject : ScriptProject
    {
        /// <summary>
        /// Initializes a new instance of the WFScriptProject class.
        /// </summary>
        /// <param name="name">
        /// Name of the project.  Cannot be null.
        /// </param>
        /// <param name="language">
        /// The type of language that this project supports.
        /// </param>
        public WFScriptProject(string name, ScriptLanguage language)
            : base(name, language)
        {
        }

        /// <summary>
        /// Initializes a new instance of the WFScriptProject class.
        /// </summary>
        /// <param name="name">
        /// Name of the project.  Cannot be null.
        /// </param>
        /// <param name="language">
        /// The type of language that this project supports.
        /// </param>
        /// <param name="key">Key to the template used to create this project.</param>
        public WFScriptProject(string name, ScriptLanguage language, string key)
            : base(name, language, key)
        {
        }

        /// <summary>
        /// Gets the common folder for this project.
        /// </summary>
        public WFScriptCommonFolder CommonFolder
        {
            get
            {
                // Scans Folders on every read with no caching. If more than one
                // WFScriptCommonFolder exists, only the earliest in enumeration order is ever
                // returned.
                foreach (IScriptFolder folder in Folders)
                {
                    if (folder is WFScriptCommonFolder)
                    {
                        return (WFScriptCommonFolder)folder;
                    }
                }
                // Callers must handle null. A project with no folders, or none of type
                // WFScriptCommonFolder, ends up here.
                return null;
            }
        }

        ///////////////////////////////////////////////////////////////////////////
        // APIs For Internal Use
        ///////////////////////////////////////////////////////////////////////////
        
        /// <summary>
        /// Creates an instance of IScriptReferencesFolder to hold references for this project.
        /// </summary>
        /// <returns>instance of WFScriptReferencesFolder</returns>
        protected override IScriptReferencesFolder CreateReferencesFolder()
        {
            // Each call returns a new WFScriptReferencesFolder instance rather than a shared one.
            return new WFScriptReferencesFolder();
        }
    }
}
