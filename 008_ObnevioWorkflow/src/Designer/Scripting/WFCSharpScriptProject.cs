/*
 * Ties a script project to the C# language by passing ScriptLanguage.CSharp to the base
 * constructor, with or without a key, and attaches WFCSharpScriptProjectDesigner as its
 * IScriptItemDesigner through the Designer attribute.
 */
namespace Obnevio.Workflow.Designer.Scripting
{
    using Obnevio.ComponentModel;
    using Obnevio.Project.Script.ComponentModel.Design;
    using System.ComponentModel;
    using System.Windows.Forms.Design;

    [Designer(typeof(WFCSharpScriptProjectDesigner), typeof(IScriptItemDesigner))]
    public class WFCSharpScriptProject : WFScriptProject
    {
        public WFCSharpScriptProject(string name) : base(name, ScriptLanguage.CSharp)
        {
        }

        public WFCSharpScriptProject(string name, string key) : base(name, ScriptLanguage.CSharp, key)
        {
        }
    }
}
