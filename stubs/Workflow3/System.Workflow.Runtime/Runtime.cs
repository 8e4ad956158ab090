// Stands in for WF3's System.Workflow.Runtime types (System.Workflow.Runtime.dll, empty on Mono):
// workflow queues and timer subscriptions kept in memory, a runtime that only holds services, and the
// tracking event names. Nothing schedules or runs workflows, so what only a running workflow serves
// (the current instance id) throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime
{
    public static class WorkflowEnvironment
    {
        /// <summary>The id of the workflow instance running on this thread; none runs here.</summary>
        public static Guid WorkflowInstanceId
        {
            get { throw new NotSupportedException("WorkflowEnvironment.WorkflowInstanceId needs a running WF3 workflow runtime, which this stand-in does not have."); }
        }
    }

    /// <summary>
    /// Holds the services added to it; it starts no workflows.
    /// </summary>
    public class WorkflowRuntime : IServiceProvider
    {
        private readonly List<object> services = new List<object>();

        public WorkflowRuntime()
        {
            Name = string.Empty;
        }

        public string Name { get; set; }

        public void AddService(object service)
        {
            if (service == null) throw new ArgumentNullException("service");
            if (services.Contains(service)) throw new InvalidOperationException("The service is already added.");
            services.Add(service);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == null) throw new ArgumentNullException("serviceType");
            return services.FirstOrDefault(serviceType.IsInstanceOfType);
        }
    }

    public class WorkflowQueuingService
    {
        private readonly Dictionary<IComparable, WorkflowQueue> queues = new Dictionary<IComparable, WorkflowQueue>();

        internal WorkflowQueuingService() { }

        public WorkflowQueue CreateWorkflowQueue(IComparable queueName, bool transactional)
        {
            if (queueName == null) throw new ArgumentNullException("queueName");
            if (queues.ContainsKey(queueName)) throw new InvalidOperationException(string.Format("The queue '{0}' already exists.", queueName));
            var queue = new WorkflowQueue(queueName);
            queues.Add(queueName, queue);
            return queue;
        }

        public bool Exists(IComparable queueName)
        {
            if (queueName == null) throw new ArgumentNullException("queueName");
            return queues.ContainsKey(queueName);
        }

        public WorkflowQueue GetWorkflowQueue(IComparable queueName)
        {
            if (queueName == null) throw new ArgumentNullException("queueName");
            WorkflowQueue queue;
            if (!queues.TryGetValue(queueName, out queue)) throw new InvalidOperationException(string.Format("The queue '{0}' does not exist.", queueName));
            return queue;
        }

        public void DeleteWorkflowQueue(IComparable queueName)
        {
            if (queueName == null) throw new ArgumentNullException("queueName");
            if (!queues.Remove(queueName)) throw new InvalidOperationException(string.Format("The queue '{0}' does not exist.", queueName));
        }
    }

    public class WorkflowQueue
    {
        private readonly Queue<object> items = new Queue<object>();
        private readonly List<IActivityEventListener<QueueEventArgs>> listeners = new List<IActivityEventListener<QueueEventArgs>>();

        private readonly IComparable queueName;

        internal WorkflowQueue(IComparable queueName)
        {
            this.queueName = queueName;
        }

        /// <summary>The items delivered to the queue; only a running workflow runtime delivers any.</summary>
        public int Count { get { return items.Count; } }

        public object Dequeue()
        {
            if (items.Count == 0) throw new InvalidOperationException(string.Format("The queue '{0}' is empty.", queueName));
            return items.Dequeue();
        }

        /// <summary>Records the listener; only a running workflow would deliver the events.</summary>
        public void RegisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener, string subscriberQualifiedName)
        {
            if (eventListener == null) throw new ArgumentNullException("eventListener");
            listeners.Add(eventListener);
        }

        public void UnregisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener)
        {
            if (eventListener == null) throw new ArgumentNullException("eventListener");
            listeners.Remove(eventListener);
        }
    }

    [Serializable]
    public class TimerEventSubscription
    {
        /// <summary>Only a running workflow runtime fires the timer at expiresAt.</summary>
        public TimerEventSubscription(Guid timerId, Guid workflowInstanceId, DateTime expiresAt)
        {
            SubscriptionId = timerId;
        }

        public virtual Guid SubscriptionId { get; private set; }
    }

    /// <summary>
    /// The timers of a workflow instance, held by its root activity in <see cref="TimerCollectionProperty"/>.
    /// </summary>
    [Serializable]
    public class TimerEventSubscriptionCollection
    {
        public static readonly DependencyProperty TimerCollectionProperty =
            DependencyProperty.RegisterAttached("TimerCollection", typeof(TimerEventSubscriptionCollection), typeof(TimerEventSubscriptionCollection));

        private readonly List<TimerEventSubscription> items = new List<TimerEventSubscription>();

        internal TimerEventSubscriptionCollection() { }

        public void Add(TimerEventSubscription item)
        {
            if (item == null) throw new ArgumentNullException("item");
            items.Add(item);
        }

        public void Remove(TimerEventSubscription item)
        {
            if (item == null) throw new ArgumentNullException("item");
            items.Remove(item);
        }

        public void Remove(Guid timerSubscriptionId)
        {
            items.RemoveAll(t => t.SubscriptionId == timerSubscriptionId);
        }
    }
}

namespace System.Workflow.Runtime.Tracking
{
    [Serializable]
    public enum TrackingWorkflowEvent
    {
        Created,
        Completed,
        Idle,
        Suspended,
        Resumed,
        Persisted,
        Unloaded,
        Loaded,
        Exception,
        Terminated,
        Aborted,
        Changed,
        Started
    }
}
