/*
 * Keeps the per-task state needed while a custom task runs: the queue the task listens on and its
 * task token. The static constructor registers an attached dependency property named
 * TaskRuntimeData, typed and owned by this class, so that an instance can be attached to an
 * activity. Each new instance starts with its own queue name from QueueName.NewQueueName.
 */
using System;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Runtime;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Runtime
{
    /// <summary>
    /// The data needed while a custom task is executing.
    /// </summary>
    [Serializable]
    internal class CustomTaskRuntimeData
    {
        public const string PropertyName = "TaskRuntimeData";

        private QueueName queueName;
        private string taskToken;

        static CustomTaskRuntimeData()
        {
            TaskRuntimeDataProperty = DependencyProperty.RegisterAttached(CustomTaskRuntimeData.PropertyName, typeof(CustomTaskRuntimeData), typeof(CustomTaskRuntimeData));
        }

        public CustomTaskRuntimeData()
        {
            queueName = QueueName.NewQueueName();
        }

        public static DependencyProperty TaskRuntimeDataProperty;


        public QueueName Queue
        {
            get { return queueName; }
            set { queueName = value; }
        }

        public string TaskToken
        {
            get { return taskToken; }
            set { taskToken = value; }
        }
    }
}
