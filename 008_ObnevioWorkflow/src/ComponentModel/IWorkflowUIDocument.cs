/*
 * A disposable backend document that wraps a workflow, its UI and its control, with a file path,
 * an autosave path, and recovered, modified and published flags.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowUIDocument : Obnevio.UI.IBackendItem, IDisposable
    {
        IWorkflowUIControl WorkflowUIControl { get; }

        IWorkflowUI WorkflowUI { get; }

        IWorkflow Workflow { get; }

        string Name { get; }

        string FilePath { get; set; }

        string AutoSaveFilePath { get; set; }

        bool Recovered { get; set; }

        bool Modified { get; }

        bool HasBeenPublished { get; set; }
    }
}
