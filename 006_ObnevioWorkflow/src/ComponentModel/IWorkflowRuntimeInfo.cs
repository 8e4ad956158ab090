/*
 * Declares the read-only runtime identity of a workflow: an int id and two names.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowRuntimeInfo
    {
        int WorkflowId { get; }
        string DisplayName { get; }
        string SafeName { get; }
    }
}
