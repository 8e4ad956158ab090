/*
 * Defines a workflow script item fixed to C#: its constructors hand the name and optional code to
 * WFScript, and its attribute ties it to WFCSharpScriptDesigner.
 */
using Obnevio.Project.Script;
using Obnevio.Project;
using Obnevio.Project.Script.ComponentModel.Design;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.Designer.Scripting
{
    [System.ComponentModel.Designer(typeof(WFCSharpScriptDesigner), typeof(IScriptItemDesigner))]
    public class WFCSharpScript:WFScript
    {
        public WFCSharpScript(string name)
            : base(name)
        {
        }
        public WFCSharpScript(string name, string code)
            : base(name, code)
        {
        }
        /// <summary>
        /// Returns a constant, so this script reports CSharp whatever its name or code.
        /// </summary>
        protected override ScriptLanguage LanguageInternal
        {
            get
            {
                return ScriptLanguage.CSharp;
            }
        }
    }
}
