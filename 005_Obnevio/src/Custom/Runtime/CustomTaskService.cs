/*
 * Runs custom tasks on the shared task runtime. The constructor hands the runtime to
 * TaskRuntimeServiceBase, and TaskType names this service "Custom". ExecuteTask passes the
 * execution options and the custom task options straight to the base Execute.
 */
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Runtime;
using Obnevio.Workflow.Runtime.Systems.Tasks;

namespace Obnevio.Custom.Runtime
{
    /// <summary>
    /// Task runtime service that executes custom tasks.
    /// </summary>
    internal class CustomTaskService : TaskRuntimeServiceBase, ICustomTaskService, ITaskServiceBase
    {

        internal CustomTaskService(ITaskRuntime runtime) : base(runtime) { }

        protected override string TaskType
        {
            get { return "Custom"; }
        }

        public ExecuteTaskResult ExecuteTask(ExecuteTaskOptions executeOptions, CustomTaskOptionsInternal taskOptions)
        {
            return Execute(executeOptions, taskOptions);
        }
    }
}
