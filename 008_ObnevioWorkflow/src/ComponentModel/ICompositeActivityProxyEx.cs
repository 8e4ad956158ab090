/*
 * Extends the activity proxy with an ordered list of children, rules for which child types are
 * allowed, and add, remove and move operations with ChildAdded and ChildRemoved events.
 * WorkflowValidator recurses through Children to validate the whole tree. FaultHandlers exposes a
 * further composite proxy.
 */
using System;
using System.Collections.ObjectModel;

using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ICompositeActivityProxyEx : IActivityProxyEx
    {
        #region Events

        event EventHandler<EventArgs<IActivityProxyEx>> ChildAdded;
        event EventHandler<EventArgs<IActivityProxyEx>> ChildRemoved;

        #endregion

        #region Properties

        ReadOnlyCollection<IActivityProxyEx> Children { get; }

        Type DefaultChildType { get; }

        ReadOnlyCollection<Type> AllowedChildTypes { get; }

        /// <remarks>
        /// When adding any other ICompositeActivityProxyEx as a parent, the collection returned by AllowedChildTypes must be
        /// checked to ensure support of children of that composite activity.
        /// </remarks>
        ReadOnlyCollection<Pair<Type, int>> InitialChildActivities { get; }

        int MinimumChildCount { get; }

        bool SupportsChildren { get; }

        /// <summary>
        /// This property allows us to distinguish between Parallel, Barrier Bricks
        /// </summary>
        bool AtLeastOneChildWillRun { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The two CanAddChild overloads differ only in their out value: an optional index of an
        /// existing child versus a flag for adding a default child.
        /// </summary>
        bool CanAddChild(IActivityProxyEx child, int index, bool addingCopy, out int? needsToBeAddedToExistingChild);

        bool CanAddChild(IActivityProxyEx child, int index, bool addingCopy, out bool needsDefaultChildAdded);

        /// <summary>
        /// Batch forms of CanAddChild for several proxies inserted at one index.
        /// </summary>
        bool CanAddChildren(ReadOnlyCollection<IActivityProxyEx> children, int index, bool addingCopies, out int? needsToBeAddedToExistingChild);

        bool CanAddChildren(ReadOnlyCollection<IActivityProxyEx> children, int index, bool addingCopies, out bool needsDefaultChildAdded);

        void AddChild(IActivityProxyEx child);

        void AddChild(IActivityProxyEx child, int index);

        void RemoveChild(IActivityProxyEx child);

        void MoveChild(IActivityProxyEx child, int newIndex);

        /// <summary>
        /// Lookups by SafeName or by Name, as declared on IActivityProxyEx.
        /// </summary>
        IActivityProxyEx GetActivityBySafeName(string safeName);

        IActivityProxyEx GetActivityByName(string name);

        #endregion
        
        #region Other

        ICompositeActivityProxyEx FaultHandlers { get; }

        #endregion
    }
}
