using System.ComponentModel.Design;
using Obnevio.Project.Script.ComponentModel;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.Workflow.Designer.Scripting;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.Designer.Scripting
{
    /// <summary>
    /// Provides a Workflow script which supports VB scripting.
    /// </summary>
    [System.ComponentModel.Designer(typeof(WFVBScriptDesigner), typeof(IScriptItemDesigner))]
    public class WFVBScript : WFScript
    {
        /// <summary>
        /// Initializes an instance of the WFVBScript class.
        /// </summary>
        /// <param name="name">Name of the script.</param>
        public WFVBScript(string name) : base(name) { }

        /// <summary>
        /// Initializes an instance of the WFVBScript class.
        /// </summary>
        /// <param name="name">Name of the script.</param>
        /// <param name="code">Source code of the script.</param>
        public WFVBScript(string name, string code) : base(name, code) { }

        /// <summary>
        /// Gets the scripting language for the script.
        /// </summary>
        protected override ScriptLanguage LanguageInternal
        {
            // Every instance reports VB whatever its name or code. The Designer attribute on this
            // class pairs it with WFVBScriptDesigner, so a new language needs its own subclass
            // rather than a change here.
            get { return ScriptLanguage.VB; }
        }
    }
}
