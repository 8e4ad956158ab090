using System;
using System.Workflow.Runtime;
using Obnevio.Workflow.Configuration;

namespace Obnevio.Workflow.Runtime.Systems.Delegator
{
    /// <summary>
    /// Runs one kind of work the runtime delegates (such as the tasks of one task service), and
    /// supplies the workflow services that hand it that work.
    /// </summary>
    public interface IExecutor
    {
        void Initialize(IRuntime runtime, TaskExecutorElement configuration);

        IResult Execute(object options, SubsystemContextBase statusContext);

        /// <summary>
        /// Adds the service a workflow asked for and did not find, if this executor supplies it;
        /// true when it did.
        /// </summary>
        bool HandleMissingTaskService(WorkflowRuntime runtime, Type taskServiceType);

        void NotifyWorkflowRuntimeAdded(WorkflowRuntime runtime);

        void NotifyWorkflowRuntimeDeleted(WorkflowRuntime runtime);

        void PerformMaintenance(SubsystemContextBase subsystemContext, GCContext collectionContext);
    }
}
