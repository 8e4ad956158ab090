using System.Workflow.Runtime;

using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Entry point for runtime storage of profiles that are injected into workflows by Obnevio
    /// Task Server.
    /// </summary>
    public sealed class WorkflowProfileManager
    {
        /// <summary>
        /// Creates a WorkflowProfileManager object.
        /// </summary>
        public WorkflowProfileManager()
        {
        }
    }
}
