namespace Obnevio.Workflow.Activities {

    /// <summary>
    /// The workflow runtime data, includes the queue name and task token, for the current task activity
    /// </summary>
    [System.Serializable]
    public class TaskRuntimeData {

        /// <summary>
        /// The name of the TaskRuntimeDataProperty
        /// </summary>
        public const string PropertyName = "TaskRuntimeData";

        /// <summary>
        /// The dependancy property backing the TaskRuntimeData property
        /// </summary>
        public static System.Workflow.ComponentModel.DependencyProperty TaskRuntimeDataProperty = System.Workflow.ComponentModel.DependencyProperty.RegisterAttached(Obnevio.Workflow.Activities.TaskRuntimeData.PropertyName, typeof(Obnevio.Workflow.Activities.TaskRuntimeData), typeof(Obnevio.Workflow.Activities.TaskRuntimeData));

        /// <summary>
        /// The queue name to use with this task 
        /// </summary>
        private Obnevio.Workflow.Runtime.QueueName queueName;

        /// <summary>
        /// The task id to use with the task service
        /// </summary>
        private string taskToken;

        /// <summary>
        /// Each instance starts with its own queue name from QueueName.NewQueueName, and TaskToken
        /// stays null until assigned. The type is registered as an attached property, so it can be
        /// stored on any activity.
        /// </summary>
        public TaskRuntimeData() {
            this.queueName = Obnevio.Workflow.Runtime.QueueName.NewQueueName();
        }

        /// <summary>
        /// Gets or sets The queue name to use with this task
        /// </summary>
        public Obnevio.Workflow.Runtime.QueueName Queue {
            get {
                return queueName;
            }
            set {
                queueName = value;
            }
        }

        /// <summary>
        /// Gets or sets the task id to use with the task service
        /// </summary>
        public string TaskToken {
            get {
                return taskToken;
            }
            set {
                taskToken = value;
            }
        }
    }
}
