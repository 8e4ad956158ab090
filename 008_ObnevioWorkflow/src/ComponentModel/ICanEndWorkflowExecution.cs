using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Implemented by activities that should cause the workflow to end.
    /// </summary>
    public interface ICanEndWorkflowExecution
    {
        /// <summary>
        /// Raised when WillEndWorkflowExecution changes, so the designer can redraw the flow after
        /// this activity.
        /// </summary>
        event EventHandler WillEndWorkflowExecutionChanged;

        bool WillEndWorkflowExecution { get; }
    }
}
