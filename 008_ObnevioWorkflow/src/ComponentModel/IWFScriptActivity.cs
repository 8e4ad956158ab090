/*
 * A script activity proxy with a script language, per-language script folders and editor UI
 * states, script tokens, recording of compiler errors, and a factory for script runners.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWFScriptActivity : IActivityProxyEx, IXmlSerializable, INameValidationService, Obnevio.ComponentModel.INameValidation, ISupportReachability
    {
        Obnevio.ComponentModel.ScriptLanguage Language { get; }

        Obnevio.Workflow.Designer.Scripting.LanguageSet<Obnevio.Project.Script.IScriptFolder> ScriptFolders { get; }

        Obnevio.Workflow.Designer.Scripting.LanguageSet<Obnevio.Workflow.Designer.Scripting.WFScriptEditorUIState> ScriptFoldersUIStates { get; set; }

        IEnumerable<ScriptToken> ScriptTokens { get; set; }

        /// <summary>
        /// Takes ScriptCompilerMessage[], the same type that IWFScriptingService.ShowEditor returns
        /// through its out parameter.
        /// </summary>
        void RecordCompilerValidationErrors(Obnevio.Project.Script.Runtime.ScriptCompilerMessage[] errors);

        /// <summary>
        /// The returned runner is IDisposable.
        /// </summary>
        IWFScriptRunner CreateScriptRunner();
    }
}
