/*
 * A backend window holding script tokens, set from a script activity and the available tokens,
 * with an automatic detection step.
 */
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IScriptTokensWindow : Obnevio.UI.IBackendItem
    {
        IEnumerable<ScriptToken> Tokens { get; set; }

        void SetContext(IWFScriptActivity currentProxy, IEnumerable<Token> availableTokens);

        void AutoDetectTokens();
    }
}
