/*
 * A backend window that is given the current proxy and the available tokens.
 */
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IScriptTokenPickerWindow : Obnevio.UI.IBackendItem
    {
        void SetContext(IActivityProxyEx currentProxy, IEnumerable<Token> availableTokens);
    }
}
