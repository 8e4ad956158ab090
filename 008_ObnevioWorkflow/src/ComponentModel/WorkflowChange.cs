/*
 * Kinds of workflow change, valued implicitly from 0 for Added to 5.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum WorkflowChange
    {
        Added,
        Removed,
        Moved,
        EnabledChanged,
        SchedulableChanged,
        AvailableBindingsChanged
    }
}
