/*
 * A disposable backend item that shows a WorkflowInstance, with a theme chosen by index.
 */
using System;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISearchDetails : Obnevio.UI.IBackendItem, IDisposable
    {
        WorkflowInstance Details { get; }

        void SetTheme(int themeIndex);
    }
}
