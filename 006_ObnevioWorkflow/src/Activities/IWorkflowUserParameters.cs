/*
 * Declares one read-only property exposing a WorkflowUserParameters object.
 */
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    public interface IWorkflowUserParameters
    {
        WorkflowUserParameters UserDefinedParameters { get; }
    }
}
