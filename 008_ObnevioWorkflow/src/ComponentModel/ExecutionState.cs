/*
 * States an activity can be in during a run, from unexecuted to a finished outcome.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum ExecutionState
    {
        Unexecuted,
        Executing,
        Completed,
        Error,
        Warning,
        Cancelled
    }
}
