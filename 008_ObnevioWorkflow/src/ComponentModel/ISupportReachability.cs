/*
 * Reports child execution style and guaranteed-to-run status, with an event when that status
 * changes.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportReachability
    {
        event EventHandler IsGuaranteedToRunChanged;

        ChildrenExecutionStyle ExecutionStyle { get; }

        bool IsGuaranteedToRun { get; }
    }
}
