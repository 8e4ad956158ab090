using System;
using System.Collections.Generic;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.Runtime.Systems.Tasks
{
    /// <summary>
    /// The runtime's task system: it queues tasks (or runs them at once), runs them with the
    /// executor of their type and posts their results to the activity's workflow queue.
    /// </summary>
    public interface ITaskRuntime : IRuntime
    {
        ExecuteTaskResult ExecuteTask(string taskType, ExecuteTaskOptions executeOptions, object taskOptions);

        void CancelTask(string taskToken);

        void SendTaskData(string taskToken, string requestId, object data);
    }

    /// <summary>
    /// A workflow service that hands the tasks of one type to the task runtime.
    /// </summary>
    public abstract class TaskRuntimeServiceBase : ITaskServiceBase
    {
        private readonly ITaskRuntime runtime;

        protected TaskRuntimeServiceBase(ITaskRuntime runtime)
        {
            this.runtime = runtime;
        }

        /// <summary>
        /// The type of the tasks this service hands on; the runtime picks their executor by it.
        /// </summary>
        protected abstract string TaskType { get; }

        public ExecuteTaskResult Execute(ExecuteTaskOptions executeOptions, object taskOptions)
        {
            executeOptions.TaskType = this.TaskType;
            return this.runtime.ExecuteTask(this.TaskType, executeOptions, taskOptions);
        }

        public void Cancel(string taskToken)
        {
            this.runtime.CancelTask(taskToken);
        }

        public void SendTaskData(string taskToken, string requestId, object data)
        {
            this.runtime.SendTaskData(taskToken, requestId, data);
        }
    }

    /// <summary>
    /// The outcome of one task run: its results, warnings and messages, the error that ended it,
    /// and whether and when to run it again.
    /// </summary>
    public class TaskResult : IResult
    {
        private readonly List<object> warnings = new List<object>();
        private readonly List<string> messages = new List<string>();

        public object[] Results { get; private set; }

        public IList<object> Warnings
        {
            get { return this.warnings; }
        }

        public IList<string> Messages
        {
            get { return this.messages; }
        }

        public Exception CriticalError { get; set; }

        public bool Retry { get; set; }

        /// <summary>
        /// How long to wait before the next attempt; null for the runtime's default.
        /// </summary>
        public TimeSpan? NextRetryAttempt { get; set; }

        public int MaxRetryCount { get; set; }

        public void SetResult(object[] results)
        {
            this.Results = results;
        }

        public void AddWarning(object warning)
        {
            this.warnings.Add(warning);
        }

        public void AddMessage(string message)
        {
            this.messages.Add(message);
        }
    }
}
