/*
 * Exposes a workflow instance's id, type and status, with a validity flag and a refresh call.
 */
using Obnevio.Workflow.Objects.Instances;
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IContainWorkflowInstance
    {
        bool IsValid { get; }

        Guid InstanceId { get; }

        string WorkflowType { get; }

        WorkflowInstanceStatus CurrentStatus { get; }

        void RefreshInstance();
    }
}
