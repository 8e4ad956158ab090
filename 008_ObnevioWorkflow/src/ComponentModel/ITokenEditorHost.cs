/*
 * Exposes an event carrying ShowTokenEditorArgs for showing a token editor.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenEditorHost
    {
        event EventHandler<ShowTokenEditorArgs> ShowTokenEditor;
    }
}
