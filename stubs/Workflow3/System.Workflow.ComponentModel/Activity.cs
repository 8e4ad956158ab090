// Stands in for WF3's Activity, CompositeActivity, ActivityCollection, ActivityExecutionContext, the
// handler activities and the queue event types (System.Workflow.ComponentModel.dll, empty on Mono).
// Activity trees can be built, named, searched and serialized; nothing schedules or runs them, so the
// members only a running workflow runtime serves throw NotSupportedException.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace System.Workflow.ComponentModel
{
    internal static class NoRuntime
    {
        internal static NotSupportedException Error(string member)
        {
            return new NotSupportedException(member + " needs a running WF3 workflow runtime, which this stand-in does not have.");
        }
    }

    public enum ActivityExecutionStatus : byte
    {
        Initialized,
        Executing,
        Canceling,
        Closed,
        Compensating,
        Faulting
    }

    public interface IActivityEventListener<T> where T : EventArgs
    {
        void OnEvent(object sender, T e);
    }

    [Serializable]
    public class QueueEventArgs : EventArgs
    {
        internal QueueEventArgs(IComparable queueName)
        {
            QueueName = queueName;
        }

        public IComparable QueueName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PersistOnCloseAttribute : Attribute
    {
    }

    public class Activity : DependencyObject
    {
        private string name = string.Empty;

        public Activity()
        {
            Enabled = true;
        }

        [DefaultValue("")]
        public string Name
        {
            get { return name; }
            set { name = value ?? string.Empty; }
        }

        [DefaultValue(true)]
        public bool Enabled { get; set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public CompositeActivity Parent { get; internal set; }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string QualifiedName { get { return Name; } }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivityExecutionStatus ExecutionStatus { get; internal set; }

        protected Guid WorkflowInstanceId
        {
            get { throw NoRuntime.Error("Activity.WorkflowInstanceId"); }
        }

        public Activity GetActivityByName(string activityQualifiedName)
        {
            return GetActivityByName(activityQualifiedName, false);
        }

        /// <summary>
        /// Searches this activity's subtree, or the whole workflow from its root.
        /// </summary>
        public Activity GetActivityByName(string activityQualifiedName, bool withinThisActivityOnly)
        {
            if (activityQualifiedName == null) throw new ArgumentNullException("activityQualifiedName");
            Activity start = this;
            while (!withinThisActivityOnly && start.Parent != null)
            {
                start = start.Parent;
            }
            return Find(start, activityQualifiedName);
        }

        private static Activity Find(Activity activity, string qualifiedName)
        {
            if (activity.QualifiedName == qualifiedName) return activity;
            CompositeActivity composite = activity as CompositeActivity;
            if (composite == null) return null;
            foreach (Activity child in composite.Activities)
            {
                Activity found = Find(child, qualifiedName);
                if (found != null) return found;
            }
            return null;
        }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual ActivityExecutionStatus Cancel(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual ActivityExecutionStatus HandleFault(ActivityExecutionContext executionContext, Exception exception)
        {
            return ActivityExecutionStatus.Closed;
        }

        protected internal virtual void OnActivityExecutionContextUnload(IServiceProvider provider)
        {
        }

        protected virtual void OnClosed(IServiceProvider provider)
        {
        }

        protected void TrackData(object userData)
        {
            throw NoRuntime.Error("Activity.TrackData");
        }

        protected void TrackData(string userDataKey, object userData)
        {
            throw NoRuntime.Error("Activity.TrackData");
        }

        public override string ToString()
        {
            return QualifiedName + " [" + GetType().FullName + "]";
        }
    }

    public class CompositeActivity : Activity
    {
        public CompositeActivity()
        {
            Activities = new ActivityCollection(this);
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivityCollection Activities { get; private set; }

        /// <summary>
        /// The enabled children, without the fault, cancellation and compensation handlers.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<Activity> EnabledActivities
        {
            get
            {
                return Activities.Where(a => a.Enabled && !(a is FaultHandlersActivity || a is CancellationHandlerActivity || a is CompensationHandlerActivity))
                    .ToList().AsReadOnly();
            }
        }

        /// <summary>Set by generated InitializeComponent code around changes to <see cref="Activities"/>.</summary>
        protected internal bool CanModifyActivities { get; set; }

        protected Activity[] GetDynamicActivities(Activity activity)
        {
            throw NoRuntime.Error("CompositeActivity.GetDynamicActivities");
        }
    }

    /// <summary>
    /// The children of a composite activity; adding a child makes the owner its parent.
    /// </summary>
    public sealed class ActivityCollection : Collection<Activity>
    {
        private readonly CompositeActivity owner;

        public ActivityCollection(Activity owner)
        {
            this.owner = owner as CompositeActivity;
            if (this.owner == null) throw new ArgumentException("The owner must be a CompositeActivity.", "owner");
        }

        /// <summary>
        /// Any change is accepted here, whatever the owner's CanModifyActivities holds. WF3 throws
        /// InvalidOperationException when activities are added or removed while it is false.
        /// </summary>
        protected override void InsertItem(int index, Activity item)
        {
            if (item == null) throw new ArgumentNullException("item");
            base.InsertItem(index, item);
            item.Parent = owner;
        }

        protected override void SetItem(int index, Activity item)
        {
            if (item == null) throw new ArgumentNullException("item");
            this[index].Parent = null;
            base.SetItem(index, item);
            item.Parent = owner;
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (Activity item in this) item.Parent = null;
            base.ClearItems();
        }
    }

    /// <summary>
    /// The context an activity executes in. Only a workflow runtime creates one; the internal
    /// constructor lets code outside a runtime call an activity's Execute directly.
    /// </summary>
    public sealed class ActivityExecutionContext : IServiceProvider, IDisposable
    {
        internal ActivityExecutionContext(Activity activity)
        {
            if (activity == null) throw new ArgumentNullException("activity");
            Activity = activity;
            ContextGuid = Guid.NewGuid();
        }

        public Activity Activity { get; private set; }

        public Guid ContextGuid { get; private set; }

        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        public object GetService(Type serviceType)
        {
            throw NoRuntime.Error("ActivityExecutionContext.GetService");
        }

        public void CloseActivity()
        {
            Activity.ExecutionStatus = ActivityExecutionStatus.Closed;
        }

        public void TrackData(object userData)
        {
            throw NoRuntime.Error("ActivityExecutionContext.TrackData");
        }

        public void TrackData(string userDataKey, object userData)
        {
            throw NoRuntime.Error("ActivityExecutionContext.TrackData");
        }

        void IDisposable.Dispose()
        {
        }
    }

    public sealed class FaultHandlerActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw NoRuntime.Error("FaultHandlerActivity.Execute");
        }
    }

    public sealed class FaultHandlersActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw NoRuntime.Error("FaultHandlersActivity.Execute");
        }
    }

    public sealed class CancellationHandlerActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw NoRuntime.Error("CancellationHandlerActivity.Execute");
        }
    }

    public sealed class CompensationHandlerActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            throw NoRuntime.Error("CompensationHandlerActivity.Execute");
        }
    }
}
