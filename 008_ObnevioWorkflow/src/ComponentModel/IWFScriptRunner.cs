/*
 * Describes a disposable script runner: the method's return type and parameters, entry points
 * filtered from a script type, test argument values for an entry point, a timeout, and hooks that
 * run before and after the script.
 */
using System;
using Obnevio.Project.Script;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWFScriptRunner : IDisposable
    {
        Type ScriptMethodReturnType { get; }

        ScriptParameter[] ScriptMethodParameters { get; }

        ScriptEntryPoint[] FilterType(IScriptDocument document, Obnevio.Project.Script.ComponentModel.Dom.IScriptType scriptType);

        object[] GetParameterTestValues(ScriptEntryPoint entryPoint);

        void NotifyScriptRan();

        /// <summary>
        /// BeforeScriptRuns returns a bool, while NotifyScriptRan returns nothing.
        /// </summary>
        bool BeforeScriptRuns();

        TimeSpan Timeout { get; }
    }
}
