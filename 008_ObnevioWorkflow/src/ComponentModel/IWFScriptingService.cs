/*
 * Opens a script editor for an activity at a document key, returning compiler messages through an
 * out parameter.
 */
using Obnevio.Project.Script.Runtime;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWFScriptingService
    {
        void ShowEditor(IWFScriptActivity activity, string documentToOpenKey, out ScriptCompilerMessage[] compilerMessages);
    }
}
