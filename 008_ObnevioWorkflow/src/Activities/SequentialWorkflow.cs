using System.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// The root activity of a published workflow (the runtime type of
    /// <see cref="Proxies.LfSequentialWorkflowProxy"/>). The publisher assigns the workflow's
    /// parameters to <see cref="UserDefinedParameters"/>.
    /// </summary>
    public class SequentialWorkflow : SequentialWorkflowActivity, IWorkflowUserParameters
    {
        private WorkflowUserParameters userDefinedParameters = new WorkflowUserParameters();

        public WorkflowUserParameters UserDefinedParameters
        {
            get { return userDefinedParameters; }
            set { userDefinedParameters = value ?? new WorkflowUserParameters(); }
        }
    }
}
