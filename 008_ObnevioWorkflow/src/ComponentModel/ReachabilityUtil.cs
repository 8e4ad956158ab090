/*
 * Builds a tree of the activities whose data is reachable from a given activity in a workflow,
 * with each node holding data items of type T. GetReachablilityTree first records the activity's
 * ancestors, each with the child position leading down to it, then walks the whole workflow from
 * its root. IsAtOrBeforeProxy uses those positions to decide which branches precede the activity.
 * The static ConstructNode and ResolveData events let callers supply node objects and the data for
 * each reachable activity. Only nodes that carry data, or lead to nodes that do, are kept.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using Obnevio;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Utility class for dealing with an activities reachibility tree.
    /// </summary>
    public static class ReachabilityUtil<T>
    {
        public class ConstructNodeEventArgs : RequestEventArgs<ActivityNode, IActivityProxyEx>
        {
            public ConstructNodeEventArgs(IActivityProxyEx activity)
                : base(null, activity)
            {
            }
        }

        /// <summary>
        /// Handlers fill Data for Activity, narrowed by Filter; setting Data also marks the event
        /// handled.
        /// </summary>
        public class ResolveDataEventArgs : HandledEventArgs
        {
            private IActivityProxyEx activity;
            private object filter;
            private IList<T> data;

            public ResolveDataEventArgs(IActivityProxyEx activity)
                : this(activity, null)
            {
            }

            public ResolveDataEventArgs(IActivityProxyEx activity, object filter)
            {
                this.activity = activity;
                this.filter = filter;
            }

           public IActivityProxyEx Activity
            {
                get { return activity; }
            }

           public Object Filter
            {
                get { return filter; }
            }

            public IList<T> Data
            {
                get { return data; }
                set
                {
                    data = value;
                    Handled = true;
                }
            }
        }

        public class ActivityNode
        {
           /// <summary>
           /// Weak so the tree does not keep activities alive; Activity reads null once the target
           /// is collected.
           /// </summary>
           private WeakReference activity;
            private List<ActivityNode> children = new List<ActivityNode>();
            private List<T> data = new List<T>();

            public ActivityNode(IActivityProxyEx activity)
            {
                this.activity = new WeakReference(activity);
            }

            public IActivityProxyEx Activity
            {
                get { return (activity != null && activity.IsAlive) ? (activity.Target as IActivityProxyEx) : null; }
            }

            public IList<ActivityNode> Children
            {
                get { return children; }
            }

            public IList<T> Data
            {
                get { return data; }
            }
        }

        public static event EventHandler<ResolveDataEventArgs> ResolveData;

        public static event EventHandler<ConstructNodeEventArgs> ConstructNode;

        public static ActivityNode GetReachablilityTree(IActivityProxyEx activity, Object filter)
        {
            // Maps each ancestor to the index of the child on the path down to activity. For
            // example, an activity at index 2 in P, with P at index 0 in root R, gives {P: 2, R:
            // 0}.
            Dictionary<IActivityProxyEx, int> ancestors = new Dictionary<IActivityProxyEx, int>();

            ICompositeActivityProxyEx parentActivity = activity.Parent;
            int childIndex;
            if (parentActivity != null)
            {
                childIndex = parentActivity.Children.IndexOf(activity);
                while (parentActivity != null)
                {
                    ancestors.Add(parentActivity, childIndex);
                    // The -1 arises only for the topmost ancestor and is never stored, since the
                    // loop ends right after.
                    childIndex = (parentActivity.Parent != null) ? parentActivity.Parent.Children.IndexOf(parentActivity) : -1;
                    parentActivity = parentActivity.Parent;
                }
            }
            else
            {
                // A root activity has no parents, so it records itself at the highest index and its
                // own subtree counts as reachable.
                ancestors.Add(activity, int.MaxValue);
            }

            // A placeholder node with no activity receives the workflow root's node as its only
            // possible child. Returning that child, or null when nothing reachable was found,
            // drops the placeholder.
            ActivityNode root = OnConstructNode(null);

            ProcessActivityForReachabilityTree(activity.RootActivity, root, activity, filter, ancestors);

            return (root.Children.Count > 0) ? root.Children[0] : null;
        }

        private static ActivityNode OnConstructNode(IActivityProxyEx activity)
        {
            // A handler may supply its own ActivityNode by marking the request handled; otherwise
            // a plain node is created. The sender is null because the event is static.
            if (ConstructNode != null)
            {
                ConstructNodeEventArgs eventArgs = new ConstructNodeEventArgs(activity);
                ConstructNode(null, eventArgs);
                if (eventArgs.Handled)
                    return eventArgs.Value;
            }
            return new ActivityNode(activity);
        }

        private static bool ProcessActivityForReachabilityTree(IActivityProxyEx activityToProcess, ActivityNode parentNode, IActivityProxyEx activity, object filter, Dictionary<IActivityProxyEx, int> ancestors)
        {
            ActivityNode node = OnConstructNode(activityToProcess);

            bool addNode = false;
            bool constructData = false;

            // Only activities that IsAtOrBeforeProxy accepts get data or are descended into.
            bool propagated = IsAtOrBeforeProxy(activityToProcess, ancestors);
            ISupportAdvancedReachability supportAdvancedReachability = activity as ISupportAdvancedReachability;
            if (propagated && ResolveData != null)
            {
                // With no filter, ResolveData is not raised; the node is kept but gets no data.
                if (filter == null)
                {
                    constructData = true;        
                }
                else
                {
                    ResolveDataEventArgs eventArgs = new ResolveDataEventArgs(activityToProcess, filter);
                    ResolveData(null, eventArgs);
                    if (eventArgs.Handled && eventArgs.Data != null)
                    {
                        foreach (T obj in eventArgs.Data)
                        {
                            bool addObj = true;
                            if (obj is ISupportAdvancedReachability)
                            {
                                ISupportAdvancedReachability objSAR = (ISupportAdvancedReachability)obj;
                                // Items visible to children only are kept only when the activity
                                // being processed is one of the ancestors, that is, when activity
                                // lies inside it.
                                if (objSAR.VisibleToChildrenOnly == true)
                                {
                                    addObj = false;
                                    foreach (IActivityProxyEx ancestor in ancestors.Keys)
                                    {
                                        addObj |= ancestor == activityToProcess;
                                    }
                                }
                            }
                            if (addObj == true)
                            {
                                constructData = true;
                                node.Data.Add(obj);
                            }
                        }
                    }
                }
            }

            if ((propagated == true) && (activityToProcess is ICompositeActivityProxyEx))
            {
                ChildrenExecutionStyle executionStyle = ((ICompositeActivityProxyEx)activityToProcess).ExecutionStyle;

                bool recurse = true;
                // Loop and Event composites are entered only when they contain activity; the
                // Unknown style is never entered.
                if (executionStyle == ChildrenExecutionStyle.Loop || executionStyle == ChildrenExecutionStyle.Event)
                {
                    recurse = false;
                    
                    foreach (IActivityProxyEx ancestor in ancestors.Keys)
                    {
                        recurse |= (ancestor == activityToProcess);
                    }
                }

                if ((recurse == true) && (executionStyle != ChildrenExecutionStyle.Unknown))
                {
                    foreach (IActivityProxyEx childActivity in ((ICompositeActivityProxyEx)activityToProcess).Children)
                    {
                        // activity itself is skipped unless it implements
                        // ISupportAdvancedReachability with VisibleToSelf set.
                        if((childActivity != activity) || (supportAdvancedReachability != null && supportAdvancedReachability.VisibleToSelf == true))
                            addNode |= ProcessActivityForReachabilityTree(childActivity, node, activity, filter, ancestors);
                    }
                }
            }

            // A node is kept when it received data or when any child branch was kept, so empty
            // branches are pruned.
            if (addNode || constructData)
                parentNode.Children.Add(node);

            // Equivalent to addNode || constructData.
            return (addNode == true) ? addNode : constructData;
        }

        /// <summary>
        /// Ancestors are reachable directly. For any other activity, the walk climbs until it meets
        /// an ancestor or the top, keeping the index of the child through which it arrived. The
        /// result is true when the top lies outside the root scope, or the ancestor found is the
        /// root activity recorded with int.MaxValue, so its whole subtree counts. It is also true
        /// when that ancestor runs its children in Sequential, Unknown, Loop or Event style and the
        /// arrival index is at most the recorded one. With {P: 2}, a sibling at index 1 is
        /// reachable and one at index 3 is not.
        /// </summary>
        private static bool IsAtOrBeforeProxy(IActivityProxyEx activityToProcess, Dictionary<IActivityProxyEx, int> ancestors)
        {
            if (ancestors.ContainsKey(activityToProcess) == true)
                return true;

            int index = 0;
            while ((activityToProcess != null) && (activityToProcess.Parent != null) && (ancestors.ContainsKey(activityToProcess) == false))
            {
                index = activityToProcess.Parent.Children.IndexOf(activityToProcess);
                activityToProcess = activityToProcess.Parent;
            }

            bool outsideRootScope = ((activityToProcess.Parent == null) && (activityToProcess.DynamicRootActivity != null));

            return ((activityToProcess == null) || (outsideRootScope == true) ||
                (ancestors.ContainsKey(activityToProcess) && ancestors[activityToProcess] == int.MaxValue) ||
                ((((activityToProcess.ExecutionStyle == ChildrenExecutionStyle.Sequential) ||
                (activityToProcess.ExecutionStyle == ChildrenExecutionStyle.Unknown) ||
                (activityToProcess.ExecutionStyle == ChildrenExecutionStyle.Loop) ||
                (activityToProcess.ExecutionStyle == ChildrenExecutionStyle.Event)) &&
                (index <= ancestors[activityToProcess]))));
        }
    }
}
