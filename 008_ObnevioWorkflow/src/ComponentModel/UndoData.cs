using System.Collections.Generic;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Undo data that also carries the UI state (expansion, selection) of the activity's subtree,
    /// filled in by the views when the action is recorded and restored after it is undone.
    /// </summary>
    public class UndoDataWithUIStateInfo
    {
        public UndoDataWithUIStateInfo(IActivityProxyEx activity)
        {
            this.Activity = activity;
        }

        public IActivityProxyEx Activity { get; private set; }

        public IDictionary<IActivityProxyEx, ActivityUIStateInfo> ActivityUIStateInfo { get; set; }
    }

    public class UndoDataForAdded
    {
        public UndoDataForAdded(IActivityProxyEx activity)
        {
            this.Activity = activity;
        }

        public IActivityProxyEx Activity { get; private set; }
    }

    /// <summary>
    /// Index is the position that moves the activity back within its parent.
    /// </summary>
    public class UndoDataForMoved : UndoDataWithUIStateInfo
    {
        public UndoDataForMoved(IActivityProxyEx activity, int index)
            : base(activity)
        {
            this.Index = index;
        }

        public int Index { get; private set; }
    }

    public class UndoDataForRemoved : UndoDataWithUIStateInfo
    {
        public UndoDataForRemoved(IActivityProxyEx activity, ICompositeActivityProxyEx parent, int index)
            : base(activity)
        {
            this.Parent = parent;
            this.Index = index;
        }

        public ICompositeActivityProxyEx Parent { get; private set; }

        public int Index { get; private set; }
    }

    /// <summary>
    /// Value is the property's value before the change.
    /// </summary>
    public class UndoDataForPropertyChanged
    {
        public UndoDataForPropertyChanged(IActivityProxyEx activity, string property, object value)
        {
            this.Activity = activity;
            this.Property = property;
            this.Value = value;
        }

        public IActivityProxyEx Activity { get; private set; }

        public string Property { get; private set; }

        public object Value { get; private set; }
    }

    /// <summary>
    /// Records the expanded state the activity was put into; undo inverts it.
    /// </summary>
    public class UndoDataForExpandedChanged
    {
        public UndoDataForExpandedChanged(ICompositeActivityProxyEx activity, bool activityWasExpanded)
        {
            this.Activity = activity;
            this.ActivityWasExpanded = activityWasExpanded;
        }

        public ICompositeActivityProxyEx Activity { get; private set; }

        public bool ActivityWasExpanded { get; private set; }
    }
}
