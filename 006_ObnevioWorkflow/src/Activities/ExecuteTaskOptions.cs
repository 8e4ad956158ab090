using System;
using Obnevio.Workflow.Runtime;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    public class ExecuteTaskOptions
    {
        private bool isInCancelationActivity;
        public ExecuteTaskOptions(Activity contextActivity, QueueName queueName)
        {
            this.ContextActivity = contextActivity;
            this.QueueName = queueName;
            // Defaults to queuing. Callers must clear this flag explicitly to allow direct
            // execution.
            this.NeverExecuteDirectly = true;
            // Defaults to the creation time in UTC ticks, so options created later get a larger
            // value unless the caller overrides it.
            this.Priority = System.DateTime.UtcNow.Ticks;
            this.ReturnDirectlyExecutedCriticalErrors = false;

            // Computed once here from the constructor argument. Assigning ContextActivity later
            // does not update IsInCancelationActivity. A null activity leaves it false.
            if (contextActivity != null)
                isInCancelationActivity = DetectIfInCancelationActivity(contextActivity);
        }

        /// <summary>
        /// The walk starts at the activity itself, so a CancellationHandlerActivity passed directly
        /// counts as being inside one.
        /// </summary>
        private bool DetectIfInCancelationActivity(Activity contextActivity)
        {
            for (Activity act = contextActivity; act != null; act = act.Parent)
            {
                if (act is CancellationHandlerActivity)
                    return true;
            }
            return false;
        }

        //
        // Summary:
        //     Gets or sets the ID of the workflow instance that a user task should be executed
        //     in context of. This is required.
        //
        // Returns:
        //     A value of type System.Guid that represents the instance ID (GUID) of the workflow
        //     instance that the user task should be executed in context of.
        public Guid InstanceId { get; set; }

        //
        // Summary:
        //     Gets or sets an identifier for the type of task being created. This value is required
        //     for creating user tasks that are non-temporary.
        //
        // Returns:
        //     A value of type System.String that is an identifier for the task being created.
        public string TaskType { get; set; }


        // Summary:
        //     Gets or sets a value indicating whether the activities should be executed directly
        //     or should be queued.
        //
        // Returns:
        //     A value of type System.Boolean that specifies whether the activities should be
        //     always queued.
        public bool NeverExecuteDirectly { get; set; }

        public long Priority { get; set; }

        //
        // Summary:
        //     Gets or sets the name of the queue that the user task should belong to.
        //
        // Returns:
        //     A value of type QueueName that represents the name of the queue that the user
        //     task should belong to.
        public QueueName QueueName { get; set; }

        public Activity ContextActivity { get; set; }

        public bool ShouldNeverRetry { get; set; }

        public Action<Exception> BeforeRetryErrorCallback { get; set; }

        
        public bool ReturnDirectlyExecutedCriticalErrors { get; set; }

        public bool IsInCancelationActivity { get { return isInCancelationActivity; } }
    }
}
