/*
 * Base activity that starts a task through a task service and completes when the results come
 * back. The results arrive either inline from the start call or later as an item on a workflow
 * queue. Execute runs a pre-check, subscribes to the queue, then calls the subclass's ExecuteTask.
 * OnEvent sends events for that queue to ProcessTaskQueueEvent. Both result paths fill a
 * TaskResults and let ProcessResults adjust its flags. They then throw or track any critical
 * error, cancel the task, unsubscribe and close, each as the flags direct. The queue name and the
 * task token live in a lazily created TaskRuntimeData.
 */
using System;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using System.Collections;
using System.Collections.Generic;

using Obnevio.Workflow.Runtime;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    public abstract class TaskActivityBase : ActivityBase, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        public TaskActivityBase() { }

        #region Protected Members

        protected abstract ITaskServiceBase GetTaskService(ActivityExecutionContext context);

        protected abstract ActivityExecutionStatus ExecuteTask(ActivityExecutionContext executionContext);

        #endregion

        #region Public Members

        public TaskRuntimeData TaskRuntimeData
        {
            get
            {
                // Created on first read and stored back, so later reads share the same instance. A
                // read after OnClosed has removed it creates a fresh, empty one.
                TaskRuntimeData value = (TaskRuntimeData)GetValue(TaskRuntimeData.TaskRuntimeDataProperty);
                if (value == null)
                {
                    value = new TaskRuntimeData();
                    TaskRuntimeData = value;
                }
                return value;
            }
            set
            {
                SetValue(TaskRuntimeData.TaskRuntimeDataProperty, value);
            }
        }

        #endregion Public Members

        #region IEventActivity Members

        IComparable IEventActivity.QueueName
        {
            // The workflow runtime matches queue events by this name, which is taken from
            // TaskRuntimeData.
            get { return Queue; }
        }

        #endregion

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

        protected virtual bool IsLongRunning { get { return true; } }

        #region IActivityEventListener<QueueEventArgs> Members

        public virtual void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            WorkflowQueue queue = ActivityUtils.GetWorkflowQueue(parentContext, Queue);

            // Registers this activity, under its qualified name, to be told when items arrive on
            // its queue.
            queue.RegisterForQueueItemAvailable(this, this.QualifiedName);
        }

        public virtual void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            ActivityUtils.DeleteWorkflowQueue(parentContext, Queue, this);
        }

        public virtual void OnEvent(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext context = sender as ActivityExecutionContext;
            // Ignores an event whose sender is not an execution context or that belongs to another
            // queue.
            if (context != null && e.QueueName.CompareTo(Queue) == 0)
            {
                ProcessTaskQueueEvent(context);
            }
        }

        #endregion

        #region Protected EventDrivenActivity Overrides

        protected virtual ExecuteTaskOptions CreateExecuteOptions(ActivityExecutionContext context)
        {
            ExecuteTaskOptions options = new ExecuteTaskOptions(context.Activity, Queue);
            // Long-running activities set NeverExecuteDirectly. Priority is the workflow
            // instance's UTC start time in ticks.
            options.NeverExecuteDirectly = this.IsLongRunning;
            options.Priority = ActivityUtils.GetInstanceStartTimeUTC(context).Ticks;

            return options;
        }

        protected virtual ActivityExecutionStatus ProcessTaskDirectlyExecutedEvent(ActivityExecutionContext context, ActivityQueueItemCollection itemCollection)
        {
            TaskResults results = new TaskResults();
            // By default an inline result deletes the queue and closes the activity but does not
            // cancel the task. ProcessResults may change any of these flags.
            results.DeleteTask = false;
            results.DeleteQueue = true;
            results.CloseActivity = true;

            results.ProcessWorkflowQueue(itemCollection, context);

            // A critical error is set to be thrown by default. ProcessResults can clear
            // ThrowCriticalError so the error is only tracked.
            results.ThrowCriticalError = results.CriticalError != null;

            ProcessResults(context, results);

            if (results.CriticalError != null)
            {
                if (results.ThrowCriticalError)
                {
                    WriteDiagnosticDataToException(results.CriticalError, context);
                    ThrowCriticalError(results.CriticalError);
                    // Rethrows the original exception, whereas the queue path wraps it in a new
                    // Exception. The ThrowCriticalError hook runs first.
                    throw results.CriticalError;
                }
                else
                    TrackError(results.CriticalError);
            }

            if (results.DeleteTask) 
                CancelTask(context);
            if (results.DeleteQueue) 
                Unsubscribe(context, this);
            if (results.CloseActivity) 
                return ActivityExecutionStatus.Closed;
            else 
                return ActivityExecutionStatus.Executing;
        }

        protected virtual void ProcessTaskQueueEvent(ActivityExecutionContext context)
        {
            WorkflowQueue queue = ActivityUtils.GetWorkflowQueue(context, Queue);

            TaskResults results = new TaskResults();
            // Queue results also cancel the task by default, unlike the inline path.
            results.DeleteTask = true;
            results.DeleteQueue = true;
            results.CloseActivity = true;

            results.ProcessWorkflowQueue(queue, context);

            results.ThrowCriticalError = results.CriticalError != null;

            ProcessResults(context, results);

            Exception error = results.CriticalError;
            if (error != null)
            {
                if (results.ThrowCriticalError)
                {
                    WriteDiagnosticDataToException(error, context);
                    ThrowCriticalError(error);
                    throw new Exception(error.Message, error);
                }
                else
                    TrackError(error);
            }

            if (results.DeleteTask)
                CancelTask(context);
            if (results.DeleteQueue)
                Unsubscribe(context, this);

            // Closes through the context because this runs from a queue event, not from Execute's
            // return value.
            if (results.CloseActivity)
                context.CloseActivity();
        }

        /// <summary>
        /// Hook that runs just before a critical error is thrown; it is empty by default.
        /// </summary>
        protected virtual void ThrowCriticalError(Exception error) { }

        #endregion

        #region Virtual Methods

        protected virtual bool OnBeforeExecuteTask(ActivityExecutionContext executionContext) { return true; }

        /// <summary>
        /// Called on both result paths. It may change the flags that decide throwing, cancelling,
        /// unsubscribing and closing.
        /// </summary>
        protected virtual void ProcessResults(ActivityExecutionContext executionContext, TaskResults results) { }

        #endregion

        #region Protected Activity Overrides

        /// <summary>
        /// If the context-based pre-check fails, the activity closes without subscribing. Otherwise
        /// it subscribes to its queue before calling ExecuteTask, so the listener is in place
        /// before results can be posted.
        /// </summary>
        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            //Hey, can I even execute?
            if (OnBeforeExecuteTask(executionContext))
            {
                //Create a tie in.
                this.Subscribe(executionContext, this);

                //Do the execution.
                return ExecuteTask(executionContext);
            }

            return ActivityExecutionStatus.Closed;
        }

        /// <summary>
        /// Only a long-running activity cancels its service task here. The queue subscription is
        /// always removed.
        /// </summary>
        protected override ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            //Is the job being done?
            if (this.IsLongRunning)
                CancelTask(executionContext);

            Unsubscribe(executionContext, this);

            return base.Cancel(executionContext);
        }

        protected override ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            // A fault always cancels the task, whether or not the activity is long-running.
            CancelTask(executionContext);

            //Remove the tie in.
            Unsubscribe(executionContext, this);

            return base.HandleFault(executionContext, exception);
        }

        protected virtual void CancelTask(ActivityExecutionContext context)
        {
            var service = GetTaskService(context);

            // Does nothing when no service is available or no token was ever stored.
            if (service == null || string.IsNullOrEmpty(TaskToken))
                return;

            service.Cancel(TaskToken);
        }

        protected override void OnClosed(IServiceProvider provider)
        {
            // Removes the runtime data, so the queue name and token are not kept after the
            // activity closes.
            RemoveProperty(TaskRuntimeData.TaskRuntimeDataProperty);

            base.OnClosed(provider);
        }

        #endregion        
    }
}
