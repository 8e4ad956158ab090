using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Runtime
{
    /// <summary>
    /// Interface that must be implemented by operation services..
    /// </summary>
    internal interface ICustomTaskService : ITaskServiceBase
    {
        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="executeOptions">The execution options which do not vary across operation services.</param>
        /// <param name="taskOptions">The task-specific options.</param>
        /// <returns>Indicates whether or not the operation was successful, as well as additional context about the operation.</returns>
        ExecuteTaskResult ExecuteTask(ExecuteTaskOptions executeOptions, CustomTaskOptionsInternal taskOptions);
    }    
}
