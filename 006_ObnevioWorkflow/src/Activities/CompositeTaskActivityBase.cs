/*
 * Runs a task service of type T for a composite activity and resumes when the task's results
 * arrive on a workflow queue. ExecuteTask finds the service, subscribes to the activity's queue,
 * asks the subclass for options and submits them. A pending result stores the task token and
 * leaves the activity Executing, while a direct result is handled at once by
 * ProcessTaskDirectlyExecutedEvent. A later queue item reaches OnEvent and then
 * ProcessTaskQueueEvent, which lets ProcessResults adjust the result flags before errors, task
 * cancellation, queue removal and closing are applied. The queue name and task token are shared
 * through a TaskRuntimeData dependency property that OnClosed removes.
 */
using System;
using System.Collections.Generic;
using Obnevio.Workflow.Runtime;

using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

using Obnevio;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Represents a composite activity that asynchronously executes a task.
    /// </summary>
    /// <typeparam name="T">Type of task service to execute.</typeparam>
    /// <typeparam name="Y">Type of options that are serelized.</typeparam>
    public abstract class CompositeTaskActivityBase<T, Y> : CompositeActivityBase, IActivityEventListener<QueueEventArgs>, IEventActivity where  T : ITaskServiceBase where Y : ITaskOptionsSerialize
    {

        #region Abstract Methods

        /// <summary>
        /// Gets the options used to execute the task.
        /// </summary>
        /// <param name="context">The activity execution context.</param>
        /// <returns>The task options.</returns>
        protected abstract Y GetTaskOptions(ActivityExecutionContext context);

        /// <summary>
        /// Processes the results from the task.
        /// </summary>
        /// <param name="executionContext">The activity execution context.</param>
        /// <param name="context">The context that has the results from the task.</param>
        protected abstract void ProcessResults(ActivityExecutionContext executionContext, TaskResults context);

        #endregion Abstract Methods

        public TaskRuntimeData TaskRuntimeData
        {
            get
            {
                // The runtime data is created on first read and stored back, so every later read
                // returns the same object rather than a new empty one.
                TaskRuntimeData requestData = (TaskRuntimeData) GetValue(TaskRuntimeData.TaskRuntimeDataProperty);
                if (requestData == null)
                {
                    requestData = new TaskRuntimeData();
                    TaskRuntimeData = requestData;
                }
                return requestData;
            }
            set { SetValue(TaskRuntimeData.TaskRuntimeDataProperty, value); }
        }

        /// <summary>
        /// Gives the same queue name that Subscribe, Unsubscribe and the processing methods use.
        /// </summary>
        IComparable IEventActivity.QueueName
        {
            get { return Queue; }
        }

        protected virtual QueueName Queue
        {
            get
            {
                return TaskRuntimeData.Queue;
            }
        }

        protected virtual string TaskToken
        {
            get
            {
                return TaskRuntimeData.TaskToken;
            }
            set 
            {
                TaskRuntimeData.TaskToken = value;
            }
        }
        /// <summary>
        /// True by default, which sets NeverExecuteDirectly. A subclass returning false lets the
        /// service run the task directly, which leads to ProcessTaskDirectlyExecutedEvent.
        /// </summary>
        protected virtual bool IsLongRunning { get { return true; } }

        #region IActivityEventListener<QueueEventArgs>

        public virtual void OnEvent(object sender, QueueEventArgs e)
        {
            // Only an ActivityExecutionContext sender is handled; any other sender is ignored.
            ActivityExecutionContext context = sender as ActivityExecutionContext;
            if (context != null)
            {
                ProcessTaskQueueEvent(context);
            }
        }

        public virtual void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            WorkflowQueue queue = ActivityUtils.GetWorkflowQueue(parentContext, Queue);
            // Registers this activity, under its qualified name, to be notified when a task result
            // is placed on the queue.
            queue.RegisterForQueueItemAvailable(this, this.QualifiedName);
        }

        public virtual void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            // Deletes the queue outright rather than just unregistering, so no further results can
            // arrive for this activity.
            ActivityUtils.DeleteWorkflowQueue(parentContext, Queue, this);
        }
        #endregion

        /// <summary>
        /// Write the exception's diagnostics data to the Exception data bucket.
        /// </summary>
        /// <param name="error">Exception that was thrown.</param>
        /// <param name="context">Activity execution context that encountered the exception.</param>
        protected virtual void WriteDiagnosticDataToException(Exception error, ActivityExecutionContext context)
        {
            ActivityBase.WriteStandardDiagnosticData(error, context.Activity, context);
        }

        /// <summary>
        /// Throws this activity's critical error.
        /// </summary>
        /// <param name="error">Critical error</param>
        protected virtual void ThrowCriticalError(Exception error)
        {
        }

        /// <summary>
        /// Handles a task result that arrives later on the queue, after ExecuteTask returned
        /// Executing.
        /// </summary>
        protected virtual void ProcessTaskQueueEvent(ActivityExecutionContext context)
        {
            // Set default actions
            WorkflowQueue queue = ActivityUtils.GetWorkflowQueue(context, Queue);
            TaskRuntimeData request = TaskRuntimeData;

            // Process the workflow queue
            TaskResults results = new TaskResults();
            // Defaults are to delete the task and the queue and to keep the activity open;
            // ProcessResults may change any of them.
            results.DirectlyExecuted = false;
            results.DeleteTask = true;
            results.DeleteQueue = true;
            results.CloseActivity = false;
            results.ProcessWorkflowQueue(queue, context);
            // A recorded error is raised by default; a subclass can clear this flag in
            // ProcessResults so the error is only tracked.
            results.ThrowCriticalError = (results.CriticalError != null);

            // Process the activity within the scope of the parent
            ProcessResults(context, results);

            // Handles critical error
            Exception criticalError = results.CriticalError;

            if (criticalError != null && results.ThrowCriticalError)
            {
                // Log the error
                WriteDiagnosticDataToException(criticalError, context);
                ThrowCriticalError(criticalError);
                // The original error is kept as the inner exception of the new one, with the same
                // message.
                throw new Exception(criticalError.Message, criticalError);
            }
            else if (criticalError != null)
            {
                // When the subclass has cleared ThrowCriticalError, the error is logged and the
                // cleanup steps below still run.
                TrackError(criticalError);
            }
            // Handle task completion results
            if (results.DeleteTask)
            {
                CancelTask(context);
            }
            if (results.DeleteQueue)
            {
                Unsubscribe(context, this);
            }
            if (results.CloseActivity)
            {
                // Closing must be requested by ProcessResults; with the default false the activity
                // stays Executing after the event.
                context.CloseActivity();
            }
        }


        /// <summary>
        /// Handles results that Execute returned directly. Unlike the queue path it rethrows the
        /// original error unwrapped and returns a status instead of closing the context.
        /// </summary>
        protected virtual ActivityExecutionStatus ProcessTaskDirectlyExecutedEvent(ActivityExecutionContext context, ActivityQueueItemCollection itemCollection)
        {
            // Set default actions
            ActivityUtils.GetWorkflowQueue(context, Queue);
            TaskRuntimeData request = TaskRuntimeData;

            // Process the workflow queue
            TaskResults results = new TaskResults();
            results.DirectlyExecuted = true;
            results.DeleteTask = true;
            results.DeleteQueue = true;
            results.CloseActivity = false;
            // Stays Executing unless ProcessResults sets another status, such as Closed, to finish
            // in this same call.
            results.ExecutionStatus = ActivityExecutionStatus.Executing;
            results.ProcessWorkflowQueue(itemCollection, context);
            results.ThrowCriticalError = (results.CriticalError != null);

            // Process the activity within the scope of the parent
            ProcessResults(context, results);

            // Handle critical error
            if (results.CriticalError != null && results.ThrowCriticalError)
            {
                throw results.CriticalError;
            }

            // Handle task completion results
            if (results.DeleteTask)
            {
                CancelTask(context);
            }
            if (results.DeleteQueue)
            {
                Unsubscribe(context, this);
            }
            return results.ExecutionStatus;
        }

        #region Protected Methods

        protected virtual ActivityExecutionStatus ExecuteTask(ActivityExecutionContext executionContext)
        {
            ITaskServiceBase taskService = GetTaskService(executionContext);
            if (taskService != null)
            {
                // Subscribe to the task queue
                Subscribe(executionContext, this);

                // Get the handler options
                object taskOptions = GetTaskOptions(executionContext);
                // If the subclass gives no options, the queue just created is removed and the
                // activity closes without running any task.
                if (taskOptions == null)
                {
                    Unsubscribe(executionContext, this);
                    return ActivityExecutionStatus.Closed;
                }

                ExecuteTaskOptions options = CreateExecuteOptions(executionContext);
                // Set again after CreateExecuteOptions so that an override of that method cannot
                // change this choice.
                options.NeverExecuteDirectly = IsLongRunning;
                ExecuteTaskResult results = taskService.Execute(options, taskOptions);

                // Process the state results
                if (results.Status == ExecuteTaskStatus.PendingExecute)
                {
                    // The token is kept so that CancelTask can cancel the pending task later.
                    TaskToken = results.TaskToken;
                    return ActivityExecutionStatus.Executing;
                }
                else
                {
                    // Handle  directly executed request
                    return ProcessTaskDirectlyExecutedEvent(executionContext, results.DirectExecuteResults);
                }
            }
            else
            {
                // With no service available, a warning is tracked and the activity closes at once;
                // no queue was subscribed in this case.
                TrackWarning(WER.NewInvalidOperationException(512, typeof(T).Name));
                return ActivityExecutionStatus.Closed;
            }
        }

        protected virtual ExecuteTaskOptions CreateExecuteOptions(ActivityExecutionContext context)
        {
            ExecuteTaskOptions options = new ExecuteTaskOptions(context.Activity, Queue);
            options.NeverExecuteDirectly = IsLongRunning;
            // Uses the workflow instance's start time in UTC ticks. Since a tick is 100
            // nanoseconds, an instance started one second earlier gets a value 10,000,000 lower.
            options.Priority = ActivityUtils.GetInstanceStartTimeUTC(context).Ticks;
            return options;
        }

        protected virtual ITaskServiceBase GetTaskService(ActivityExecutionContext context)
        {
            return ActivityUtils.GetTaskService<T>(context);
        }

        protected virtual TaskResults ConstructTaskResults()
        {
            return new TaskResults();
        }

        protected virtual void CancelTask(ActivityExecutionContext context)
        {
            ITaskServiceBase taskService = GetTaskService(context);
            // Nothing is cancelled when there is no service or no stored token, as after a direct
            // execution, which never stores one.
            if (taskService != null && !string.IsNullOrEmpty(TaskToken))
            {
                taskService.Cancel(TaskToken);
            }
        }

        /// <summary>
        /// Cancels the running task first, then removes the queue, and only then does the base
        /// cancellation.
        /// </summary>
        protected override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            CancelTask(executionContext);

            Unsubscribe(executionContext, this);
            return base.Cancel(executionContext);
        }

        protected virtual ActivityExecutionStatus CancelCompositeBase(ActivityExecutionContext executionContext)
        {
            // Reaches the base Cancel directly, skipping this class's override, so the task is not
            // cancelled and the queue is not removed.
            return base.Cancel(executionContext);
        }

        protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            // A fault gets the same cleanup as cancellation before the base fault handling runs.
            CancelTask(executionContext);

            Unsubscribe(executionContext, this);
            return base.HandleFault(executionContext, exception);
        }

        protected override void OnClosed(IServiceProvider provider)
        {
            // Drops the stored token and queue name; a later read of TaskRuntimeData would create
            // a new empty object.
            RemoveProperty(TaskRuntimeData.TaskRuntimeDataProperty);
            base.OnClosed(provider);
        }
        #endregion
    }
}
