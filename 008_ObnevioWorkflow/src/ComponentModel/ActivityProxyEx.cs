using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Xml;
using Obnevio.Collections;
using Obnevio.Workflow.Activities.Proxies;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Base of every proxy for a single (non-composite) activity.
    /// </summary>
    public abstract class ActivityProxyEx : ActivityProxyBase
    {
    }

    /// <summary>
    /// Base of every proxy for an activity that holds child activities. The children are kept in
    /// order, saved under an Activities element and published into the activity (or into a child
    /// container) in that order.
    /// </summary>
    [Obnevio.Workflow.UI.ActivityUI(typeof(Obnevio.Workflow.UI.CompositeActivityUI))]
    public abstract class CompositeActivityProxyEx : ActivityProxyBase, ICompositeActivityProxyEx
    {
        private List<IActivityProxyEx> children = new List<IActivityProxyEx>();
        private List<Type> allowedChildTypes = new List<Type>();
        private List<Pair<Type, int>> initialChildActivities = new List<Pair<Type, int>>();
        private Type defaultChildType;
        private int minimumChildCount;

        public event EventHandler<EventArgs<IActivityProxyEx>> ChildAdded;

        public event EventHandler<EventArgs<IActivityProxyEx>> ChildRemoved;

        [Browsable(false)]
        public ReadOnlyCollection<IActivityProxyEx> Children
        {
            get { return this.children.AsReadOnly(); }
        }

        /// <summary>
        /// The type created as a new branch when an activity that only fits inside such a child is
        /// added; null when the composite has no branches.
        /// </summary>
        [Browsable(false)]
        public Type DefaultChildType
        {
            get { return this.defaultChildType; }
            protected set { this.defaultChildType = value; }
        }

        /// <summary>
        /// An empty list allows every activity type.
        /// </summary>
        [Browsable(false)]
        public ReadOnlyCollection<Type> AllowedChildTypes
        {
            get { return this.allowedChildTypes.AsReadOnly(); }
        }

        [Browsable(false)]
        public ReadOnlyCollection<Pair<Type, int>> InitialChildActivities
        {
            get { return this.initialChildActivities.AsReadOnly(); }
        }

        [Browsable(false)]
        public int MinimumChildCount
        {
            get { return this.minimumChildCount; }
            protected set { this.minimumChildCount = value; }
        }

        [Browsable(false)]
        public virtual bool SupportsChildren
        {
            get { return true; }
        }

        /// <summary>
        /// Sequential and parallel composites run their children; conditional, looping and event
        /// composites may run none of them.
        /// </summary>
        [Browsable(false)]
        public virtual bool AtLeastOneChildWillRun
        {
            get { return this.ExecutionStyle == ChildrenExecutionStyle.Sequential || this.ExecutionStyle == ChildrenExecutionStyle.Parallel; }
        }

        [Browsable(false)]
        public override ChildrenExecutionStyle ExecutionStyle
        {
            get { return ChildrenExecutionStyle.Sequential; }
        }

        [Browsable(false)]
        public ICompositeActivityProxyEx FaultHandlers
        {
            get
            {
                foreach (IActivityProxyEx child in this.children)
                {
                    if (child is FaultHandlersActivityProxy)
                    {
                        return (ICompositeActivityProxyEx)child;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// True publishes the children inside a container made by CreateChildContainer; false or
        /// null adds them to the activity itself.
        /// </summary>
        protected bool? PublishChildContainer { get; set; }

        #region Children

        public bool CanAddChild(IActivityProxyEx child, int index, bool addingCopy, out int? needsToBeAddedToExistingChild)
        {
            return this.CanAddChildren(new List<IActivityProxyEx> { child }.AsReadOnly(), index, addingCopy, out needsToBeAddedToExistingChild);
        }

        public bool CanAddChild(IActivityProxyEx child, int index, bool addingCopy, out bool needsDefaultChildAdded)
        {
            return this.CanAddChildren(new List<IActivityProxyEx> { child }.AsReadOnly(), index, addingCopy, out needsDefaultChildAdded);
        }

        /// <summary>
        /// Activities that don't fit here but fit the default child type go into the existing
        /// branch at the index (or the last one).
        /// </summary>
        public bool CanAddChildren(ReadOnlyCollection<IActivityProxyEx> children, int index, bool addingCopies, out int? needsToBeAddedToExistingChild)
        {
            needsToBeAddedToExistingChild = null;
            bool intoDefaultChild;
            if (!this.CanAddChildren(children, addingCopies, out intoDefaultChild))
            {
                return false;
            }
            if (intoDefaultChild)
            {
                if (this.children.Count == 0)
                {
                    return false;
                }
                needsToBeAddedToExistingChild = (index < 0 || index >= this.children.Count) ? this.children.Count - 1 : index;
            }
            return true;
        }

        public bool CanAddChildren(ReadOnlyCollection<IActivityProxyEx> children, int index, bool addingCopies, out bool needsDefaultChildAdded)
        {
            return this.CanAddChildren(children, addingCopies, out needsDefaultChildAdded);
        }

        public void AddChild(IActivityProxyEx child)
        {
            this.AddChild(child, -1);
        }

        /// <summary>
        /// Index -1 (or past the end) appends.
        /// </summary>
        public virtual void AddChild(IActivityProxyEx child, int index)
        {
            if (child == null)
            {
                throw WER.NewArgumentNullException("child");
            }

            if (index < 0 || index > this.children.Count)
            {
                index = this.children.Count;
            }
            this.children.Insert(index, child);
            child.Parent = this;
            this.OnChildAdded(child);
        }

        public virtual void RemoveChild(IActivityProxyEx child)
        {
            if (this.children.Remove(child))
            {
                child.Parent = null;
                this.OnChildRemoved(child);
            }
        }

        /// <summary>
        /// The new index counts the child at its old place, as a drop position between the
        /// current children: moving from 1 to 4 puts the child before the one now at 4.
        /// </summary>
        public virtual void MoveChild(IActivityProxyEx child, int newIndex)
        {
            int oldIndex = this.children.IndexOf(child);
            if (oldIndex < 0)
            {
                throw WER.NewArgumentOutOfRangeException("child", child);
            }

            this.children.RemoveAt(oldIndex);
            if (newIndex < 0 || newIndex > this.children.Count + 1)
            {
                newIndex = this.children.Count + 1;
            }
            if (oldIndex < newIndex)
            {
                newIndex--;
            }
            this.children.Insert(newIndex, child);
        }

        public IActivityProxyEx GetActivityBySafeName(string safeName)
        {
            return this.FindDescendant(delegate(IActivityProxyEx activity) { return activity.SafeName == safeName; });
        }

        public IActivityProxyEx GetActivityByName(string name)
        {
            return this.FindDescendant(delegate(IActivityProxyEx activity) { return activity.DisplayName == name; });
        }

        /// <summary>
        /// False when an activity is required by its parent, is the root, or its parent would be
        /// left with fewer than MinimumChildCount children.
        /// </summary>
        public static bool CanRemoveChildren(ReadOnlyCollection<IActivityProxyEx> activities)
        {
            Dictionary<ICompositeActivityProxyEx, int> removedPerParent = new Dictionary<ICompositeActivityProxyEx, int>();
            foreach (IActivityProxyEx activity in activities)
            {
                if (activity.Parent == null || activity.IsRequiredByParent)
                {
                    return false;
                }

                int removed;
                removedPerParent.TryGetValue(activity.Parent, out removed);
                removedPerParent[activity.Parent] = removed + 1;
            }

            foreach (KeyValuePair<ICompositeActivityProxyEx, int> pair in removedPerParent)
            {
                if (pair.Key.Children.Count - pair.Value < pair.Key.MinimumChildCount)
                {
                    return false;
                }
            }
            return true;
        }

        #endregion

        #region Publishing and XML

        /// <summary>
        /// Publishes the activity, then each child with this activity (or its child container) as
        /// the parent expression.
        /// </summary>
        public override void Publish(IWorkflowProxyPublisher publisher)
        {
            base.Publish(publisher);

            IDesignerSerializationManager manager = publisher;
            bool containerPushed = false;
            if (this.PublishChildContainer == true)
            {
                CompositeActivityProxyEx container = this.CreateChildContainer();
                container.SuspendValidation();
                container.InitializeDynamicActivity(this.RootActivity, container.DisplayName);
                manager.Context.Push(GetActivityContext(container));
                container.Publish(publisher);
                container.ResumeValidation();

                if (this.PublishChildContainerChildren(container))
                {
                    // the container's context stays on the stack as the parent of the children
                    containerPushed = true;
                }
                else
                {
                    manager.Context.Pop();
                }
            }

            foreach (IActivityProxyEx child in this.children)
            {
                manager.Context.Push(GetActivityContext(child));
                child.Publish(publisher);
                manager.Context.Pop();
            }

            if (containerPushed)
            {
                manager.Context.Pop();
            }
        }

        /// <summary>
        /// The container that holds the children when PublishChildContainer is true.
        /// </summary>
        protected virtual CompositeActivityProxyEx CreateChildContainer()
        {
            return new SequenceActivityProxy() { DisplayName = this.DisplayName + "__Sequence" };
        }

        /// <summary>
        /// False keeps the children on the activity itself even though a container is published.
        /// </summary>
        protected virtual bool PublishChildContainerChildren(ICompositeActivityProxyEx childContainer)
        {
            return true;
        }

        protected override void ReadCustomXmlElements(XmlReader reader)
        {
            base.ReadCustomXmlElements(reader);

            if (reader.IsStartElement(SR.Activities))
            {
                bool isEmpty = reader.IsEmptyElement;
                reader.ReadStartElement();
                if (!isEmpty)
                {
                    while (reader.IsStartElement(SR.Activity))
                    {
                        IActivityProxyEx child = CreateChildFromXml(reader);
                        child.ReadXml(reader);
                        this.AddChild(child, -1);
                    }
                    reader.ReadEndElement();
                }
            }
        }

        protected override void WriteCustomXmlElements(XmlWriter writer)
        {
            base.WriteCustomXmlElements(writer);

            writer.WriteStartElement(SR.Activities);
            foreach (IActivityProxyEx child in this.children)
            {
                writer.WriteStartElement(SR.Activity);
                child.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Protected Methods

        protected void AddAllowedChildType(Type childType)
        {
            if (!this.allowedChildTypes.Contains(childType))
            {
                this.allowedChildTypes.Add(childType);
            }
        }

        protected void RemoveAllowedChildType(Type childType)
        {
            this.allowedChildTypes.Remove(childType);
        }

        /// <summary>
        /// A new composite made by the workflow starts with count children of this type.
        /// </summary>
        protected void AddInitialChildActivity(Type childType, int count)
        {
            this.initialChildActivities.Add(new Pair<Type, int>(childType, count));
            if (this.defaultChildType == null)
            {
                this.defaultChildType = childType;
            }
        }

        protected virtual void OnChildAdded(IActivityProxyEx child)
        {
            if (this.ChildAdded != null)
            {
                this.ChildAdded(this, new EventArgs<IActivityProxyEx>(child));
            }
        }

        protected virtual void OnChildRemoved(IActivityProxyEx child)
        {
            if (this.ChildRemoved != null)
            {
                this.ChildRemoved(this, new EventArgs<IActivityProxyEx>(child));
            }
        }

        /// <summary>
        /// Whether this composite takes an activity of the given type as a direct child.
        /// </summary>
        protected virtual bool IsChildAllowed(IActivityProxyEx child)
        {
            return IsTypeAllowed(child.GetType(), this.allowedChildTypes.AsReadOnly()) && IsTypeAllowed(this.GetType(), child.AllowedParentTypes);
        }

        #endregion

        #region Private Methods

        private bool CanAddChildren(ReadOnlyCollection<IActivityProxyEx> newChildren, bool addingCopies, out bool intoDefaultChild)
        {
            intoDefaultChild = false;
            if (!this.SupportsChildren || newChildren.Count == 0)
            {
                return false;
            }

            bool allFitHere = true;
            bool allFitDefaultChild = this.defaultChildType != null;
            foreach (IActivityProxyEx child in newChildren)
            {
                // an activity can't be moved into itself or below itself
                if (!addingCopies && this.IsSelfOrDescendantOf(child))
                {
                    return false;
                }

                allFitHere &= this.IsChildAllowed(child);
                allFitDefaultChild &= this.defaultChildType != null && IsTypeAllowed(this.defaultChildType, child.AllowedParentTypes);
            }

            if (allFitHere)
            {
                return true;
            }
            intoDefaultChild = allFitDefaultChild;
            return allFitDefaultChild;
        }

        private bool IsSelfOrDescendantOf(IActivityProxyEx activity)
        {
            for (ICompositeActivityProxyEx current = this; current != null; current = current.Parent)
            {
                if (current == activity)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool IsTypeAllowed(Type type, ReadOnlyCollection<Type> allowedTypes)
        {
            if (allowedTypes.Count == 0)
            {
                return true;
            }
            foreach (Type allowed in allowedTypes)
            {
                if (allowed.IsAssignableFrom(type))
                {
                    return true;
                }
            }
            return false;
        }

        private IActivityProxyEx FindDescendant(Predicate<IActivityProxyEx> match)
        {
            if (match(this))
            {
                return this;
            }
            foreach (IActivityProxyEx child in this.children)
            {
                IActivityProxyEx found = (child is CompositeActivityProxyEx) ? ((CompositeActivityProxyEx)child).FindDescendant(match) : (match(child) ? child : null);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// A child whose type can't be loaded is read into a stub that keeps its XML.
        /// </summary>
        private static IActivityProxyEx CreateChildFromXml(XmlReader reader)
        {
            Type type = TypeGetter.GetType(reader.GetAttribute(SR.Type));
            if (type != null && typeof(IActivityProxyEx).IsAssignableFrom(type))
            {
                try
                {
                    return (IActivityProxyEx)Activator.CreateInstance(type);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.DiagnosticException(ex);
                }
            }
            return new ActivityProxyStub();
        }

        private static ExpressionContext GetActivityContext(IActivityProxyEx proxy)
        {
            CodeFieldReferenceExpression expression = new CodeFieldReferenceExpression(new CodeThisReferenceExpression(), proxy.SafeName);
            return new ExpressionContext(expression, expression.GetType(), proxy);
        }

        #endregion
    }
}
