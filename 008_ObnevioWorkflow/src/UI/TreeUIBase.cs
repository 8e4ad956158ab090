/*
 * Shows a workflow's activities as a single-selection tree and keeps the tree in step with the
 * workflow model. The constructor subscribes to workflow notifications, builds the root node,
 * expands everything, registers node images and hooks the undo manager. The OnActivity*
 * notification handlers find nodes through the breadth-first GetActivityUI, add, move, remove or
 * update them, then drop the cached flat node list. Three undo hooks run as a set: before an
 * action is recorded they snapshot node UI state, after each undone action they gather activities
 * and snapshots, and after the whole transaction they restore that state and reset. Dispose
 * removes every hook the constructor added.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Resources;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;
using static Obnevio.UI.ToolTipEx;
using Obnevio.Workflow.ComponentModel;
using System.Windows.Forms.VisualStyles;

namespace Obnevio.Workflow.UI
{
    public class TreeUIBase: RtlTreeView, IWorkflowUI, IXmlSerializable, ICustomCommandHandler, IReadOnlyService, ISupportUndoPeeking, IActivitySelector
    {
        #region Fields

        /// <summary>
        /// A fresh GUID string for each instance, exposed unchanged through InstanceKey.
        /// </summary>
        private string key = Guid.NewGuid().ToString();
        private IWorkflow workflow;
        private IWorkflowUIControl container;

        /// <summary>
        /// Flat list of every node, built lazily by GetAllActivitiesInternal; null means stale, and
        /// MarkActivitiesCacheDirty sets it back to null after structural changes.
        /// </summary>
        private List<IActivityUI> cachedActivitiesList;
        /// <summary>
        /// Captured in OnBeforeSelect so that OnAfterSelect can notify the node that is losing the
        /// selection.
        /// </summary>
        private IActivityUI prevSelectedNode;
        private bool readOnly;

        private CompositeActivityTreeNode rootNode;

        /// <summary>
        /// This field and the next gather data across the undo actions of one transaction; both are
        /// null between transactions and are created on first use.
        /// </summary>
        private List<IActivityProxyEx> activitiesInvolvedInUndo;
        private Dictionary<IActivityProxyEx, ActivityUIStateInfo> activitiesUIStateInfos;

        #endregion

        #region Constructors

        /// <summary>
        /// Steps run in order: subscribe, build and add the root node, expand all, then register an
        /// image for each node found under the root.
        /// </summary>
        public TreeUIBase(IWorkflow workflow)
        {
            BorderStyle = BorderStyle.None;
            Dock = DockStyle.Fill;

            this.workflow = workflow;
            this.workflow.SubscribeToNotifications(this);
            this.rootNode = new RootActivityTreeNode(this, workflow.RootActivity);
            Nodes.Add(this.rootNode);
            ExpandAll();

            // Walking all nodes here also fills cachedActivitiesList, so the cache starts out
            // populated.
            foreach (IActivityUI activityUI in GetAllActivitiesInternal())
            {
                ProcessNodeImage(activityUI);
            }

            // The undo manager is optional; ExpandedChanged handling is registered on any manager,
            // but the three event hooks need the concrete UndoSystem<UndoOperation>.
            if (this.workflow.UndoManager != null)
            {
                this.workflow.UndoManager.Register<UndoDataForExpandedChanged>(
                    UndoOperation.ExpandedChanged, UndoExpandedChanged);

                if (this.workflow.UndoManager is UndoSystem<UndoOperation>)
                {
                    ((UndoSystem<UndoOperation>)this.workflow.UndoManager).BeforeAddingUndoAction += HandleBeforeAddingUndoAction;
                    ((UndoSystem<UndoOperation>)this.workflow.UndoManager).AfterPerformingUndoAction += HandleAfterPerformingUndoAction;
                    ((UndoSystem<UndoOperation>)this.workflow.UndoManager).AfterPerformingUndoTransaction += HandleAfterPerformingUndoTransaction;
                }
            }
        }

        #endregion

        #region IWorkflowUI Members

        public event EventHandler ReadOnlyChanged;

        public event EventHandler SelectionFocusChanged;

        public event EventHandler SelectedActivitiesChanged;

        /// <summary>
        /// Returns the entry at index 0 of UndoTransactions only when the manager implements
        /// IMultiUndo and CanUndo() is true; in every other case, including a null Workflow, it
        /// returns null.
        /// </summary>
        public string NextUndoTransaction
        {
            get
            {
                if (Workflow != null && Workflow.UndoManager is IMultiUndo && Workflow.UndoManager.CanUndo())
                {
                    return ((IMultiUndo)Workflow.UndoManager).UndoTransactions[0];
                }

                return null;
            }
        }

        /// <summary>
        /// Same as NextUndoTransaction, but reads RedoTransactions and is gated by CanRedo().
        /// </summary>
        public string NextRedoTransaction
        {
            get
            {
                if (Workflow != null && Workflow.UndoManager is IMultiUndo && Workflow.UndoManager.CanRedo())
                {
                    return ((IMultiUndo)Workflow.UndoManager).RedoTransactions[0];
                }

                return null;
            }
        }

        public IWorkflow Workflow
        {
            get { return workflow; }
        }

        public IWorkflowUIControl Container
        {
            get
            {
                return container;
            }
            // Setting the same instance again does nothing; a new non-null container receives the
            // static CanvasUIBase.ShowToolTips value, while null is stored without copying
            // anything.
            set
            {
                if (container != value)
                {
                    container = value;

                    if (container != null)
                    {
                        container.ShowToolTips = CanvasUIBase.ShowToolTips;
                    }
                }
            }
        }

        public string InstanceKey
        {
            get { return key; }
        }

        public virtual IPropertySelector PropertySelector
        {
            get { return null; }
        }

        public virtual IActivitySelector SelectionManager
        {
            get { return this; }
        }

        public ICompositeActivityUI RootActivityUI
        {
            get { return rootNode; }
        }

        public bool NeedsContainerScrollBars
        {
            get { return false; }
        }

        public WorkflowUIDisplayStyle Style
        {
            get { return WorkflowUIDisplayStyle.Tree; }
        }

        public bool ReadOnly
        {
            get { return this.readOnly; }
            // ReadOnlyChanged is raised only when the value actually changes, so setting the
            // current value again raises nothing.
            set
            {
                if (this.readOnly != value)
                {
                    this.readOnly = value;

                    if (ReadOnlyChanged != null)
                    {
                        ReadOnlyChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Maps RightToLeft.Yes to true and both No and Inherit to false; the setter ignores its
        /// value, so the interface cannot change direction.
        /// </summary>
        bool IWorkflowUI.RightToLeft
        {
            get { return RightToLeft == RightToLeft.Yes; }
            set { }
        }

        /// <summary>
        /// The tip starts cancelled and is re-enabled only when the point lies inside the node's
        /// Bounds; the bounds also become MouseMoveBounds, and the title and text come from the
        /// activity's display name and description.
        /// </summary>
        public virtual void OnShowingToolTip(ShowingToolTipEventArgs e)
        {
            e.Cancel = true;

            IActivityUI activityUI = GetNodeAt(e.Position) as IActivityUI;
            if (activityUI != null)
            {
                if (activityUI.Bounds.Contains(e.Position))
                {
                    e.MouseMoveBounds = activityUI.Bounds;
                    e.ToolTipTitle = activityUI.Activity.DisplayName;
                    e.ToolTipText = activityUI.Activity.Description.Description;
                    e.Cancel = false;
                }
            }
        }

        /// <summary>
        /// Breadth-first search from the root that compares activities by reference and returns
        /// null when no node matches; its cost grows with the number of nodes visited, and each
        /// notification handler calls it once or more.
        /// </summary>
        public IActivityUI GetActivityUI(IActivityProxyEx activity)
        {
            Queue<IActivityUI> queue = new Queue<IActivityUI>();
            queue.Enqueue(RootActivityUI);

            while (queue.Count > 0)
            {
                IActivityUI current = queue.Dequeue();

                if (current.Activity == activity)
                {
                    return current;
                }

                if (current is ICompositeActivityUI)
                {
                    foreach (IActivityUI child in ((ICompositeActivityUI)current).Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Wraps the cached list. MarkActivitiesCacheDirty replaces the field instead of changing
        /// the list, so a collection returned earlier keeps its old snapshot after later edits.
        /// </summary>
        public ReadOnlyCollection<IActivityUI> GetAllActivities()
        {
            return GetAllActivitiesInternal().AsReadOnly();
        }

        public bool CanPaste(Point point)
        {
            return false;
        }

        public void Paste(Point point)
        {
        }

        public void Draw(Graphics g)
        {
        }

        public void UpdateLayout()
        {
        }

        public void SuspendLayout(bool allActivities)
        {
        }

        public void ResumeLayout(bool allActivities, bool updateLayout)
        {
        }

        /// <summary>
        /// The IsExpanded change happens between BeginTransaction and EndTransaction, so any undo
        /// actions it records are grouped under one description built from the expanded or
        /// collapsed resource and the display name. Workflow.UndoManager must be non-null here.
        /// </summary>
        public void ExpandCollapseActivity(ICompositeActivityUI activity, bool expand)
        {
            this.Workflow.UndoManager.BeginTransaction();

            activity.IsExpanded = expand;

            string undoTransactionDescription = string.Format(
                expand ? Resources.UndoTransaction_ActivityExpanded : Resources.UndoTransaction_ActivityCollapsed, activity.Activity.DisplayName);

            this.Workflow.UndoManager.EndTransaction(undoTransactionDescription);
        }

        /// <summary>
        /// A single item goes through ExpandCollapseActivity so it gets the singular description.
        /// An empty collection takes the else branch and opens and closes a transaction with no
        /// changes.
        /// </summary>
        public void ExpandCollapseActivities(ReadOnlyCollection<ICompositeActivityUI> activities, bool expand)
        {
            if (activities.Count == 1)
            {
                ExpandCollapseActivity(activities[0], expand);
            }
            else
            {
                this.Workflow.UndoManager.BeginTransaction();

                foreach (ICompositeActivityUI activity in activities)
                {
                    activity.IsExpanded = expand;
                }

                string undoTransactionDescription = string.Format(
                    expand ? Resources.UndoTransaction_ActivitiesExpanded : Resources.UndoTransaction_ActivitiesCollapsed, WorkflowUIUtil.ActivitiesToString(activities));

                this.Workflow.UndoManager.EndTransaction(undoTransactionDescription);
            }
        }

        /// <summary>
        /// With single selection, the focus and the selected set are both SelectedNode.
        /// </summary>
        public IActivityUI SelectionFocus
        {
            get { return (IActivityUI)SelectedNode; }
        }

        /// <summary>
        /// Holds zero or one element, depending on whether a node is selected.
        /// </summary>
        public ReadOnlyCollection<IActivityUI> SelectedActivities
        {
            get
            {
                List<IActivityUI> result = new List<IActivityUI>();

                if (SelectedNode != null)
                {
                    result.Add((IActivityUI)SelectedNode);
                }

                return result.AsReadOnly();
            }
        }

        /// <summary>
        /// Passing the tree control itself maps to the root node; deselectOthers has no effect
        /// because the TreeView holds only one selection, and passing null clears the selection.
        /// </summary>
        public void SelectActivity(IActivityUI activityToSelect, bool deselectOthers)
        {
            if (activityToSelect == this)
            {
                activityToSelect = rootNode;
            }

            SelectedNode = (TreeNode)activityToSelect;
        }

        public void SelectActivity(IActivityProxyEx activityToSelect, bool deselectOthers)
        {
            // An activity without a node makes GetActivityUI return null, which clears the
            // selection.
            SelectedNode = (TreeNode)GetActivityUI(activityToSelect);
        }

        public void SelectActivities(ReadOnlyCollection<IActivityProxyEx> activitiesToSelect, IActivityProxyEx activityToGetFocus)
        {
            // Multi-selection requests throw, because the tree keeps only SelectedNode.
            throw new NotSupportedException();
        }

        public void SelectActivities(ReadOnlyCollection<IActivityUI> activitiesToSelect, IActivityUI activityToGetFocus)
        {
            throw new NotSupportedException();
        }

        public void SelectAllActivities()
        {
            throw new NotSupportedException();
        }

        public void DeselectActivity(IActivityUI activity)
        {
            // Clears the selection only when the given node is the current one; any other node is
            // ignored.
            if (SelectedNode == activity)
            {
                SelectedNode = null;
            }
        }

        public void DeselectAllActivities()
        {
            SelectedNode = null;
        }

        public void SuspendChangedEvents()
        {
        }

        public void ResumeChangedEvents()
        {
        }

        /// <summary>
        /// The model already contains the activity, so its index in Parent.Children is the insert
        /// position: with children [A, B, C] after adding B, index is 1 and the node goes between
        /// A's and C's nodes.
        /// </summary>
        public void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {
            ICompositeActivityUI parentUI = (ICompositeActivityUI)GetActivityUI(activity.Parent);
            int index = activity.Parent.Children.IndexOf(activity);
            IActivityUI activityUI = CreateActivityUI(activity);

            // The image is registered before the node joins the tree, so its ImageKey is already
            // in ImageList when the node is shown.
            if (parentUI != null && activityUI != null)
            {
                ProcessNodeImage(activityUI);
                parentUI.AddChild(activityUI, index);
                ((TreeNode)activityUI).ExpandAll();
            }

            // The cache is cleared even when the parent node was not found and nothing was added.
            MarkActivitiesCacheDirty();
        }

        /// <summary>
        /// The index is read from the model after the move. Within the same parent, the existing
        /// node only changes position. Across parents, a new node is built and the old one is
        /// removed by position.
        /// </summary>
        public void OnActivityMoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            ICompositeActivityUI parentUI = (ICompositeActivityUI)GetActivityUI(activity.Parent);
            int index = activity.Parent.Children.IndexOf(activity);

            if (previousParent == activity.Parent) // move within the same parent
            {
                IActivityUI activityUI = GetActivityUI(activity);

                if (parentUI != null && activityUI != null)
                {
                    parentUI.MoveChild(activityUI, index);
                    parentUI.UpdateLayout();
                }
            }
            else // move to a different parent
            {
                IActivityUI newActivityUI = CreateActivityUI(activity);

                if (parentUI != null && newActivityUI != null)
                {
                    ICompositeActivityUI previousParentUI = (ICompositeActivityUI)GetActivityUI(previousParent);

                    if (previousParentUI != null)
                    {
                        // The old node is picked by previousIndex because the previous parent's
                        // nodes still mirror the order before the move: a move from index 2 of P
                        // to index 0 of Q removes P's node at 2 and adds the new node at Q's index
                        // 0.
                        IActivityUI child = previousParentUI.Children[previousIndex];
                        previousParentUI.RemoveChild(child);
                        child.Dispose();
                    }

                    // Unlike OnActivityAdded, ExpandAll is not called on the recreated node.
                    ProcessNodeImage(newActivityUI);                    
                    parentUI.AddChild(newActivityUI, index);
                }
            }

            MarkActivitiesCacheDirty();
        }

        public void OnActivityRemoved(IWorkflow workflow, IActivityProxyEx activity, ICompositeActivityProxyEx previousParent, int previousIndex)
        {
            ICompositeActivityUI previousParentUI = (ICompositeActivityUI)GetActivityUI(previousParent);
            IActivityUI activityUI = GetActivityUI(activity);

            if (previousParentUI != null && activityUI != null)
            {
                // When the removed node has the focus, the next sibling gets it; otherwise the
                // parent does. With children [A, B, C], removing B (index 1) selects C, while
                // removing C (index 2, the last one) selects the parent.
                if (activityUI.IsSelectionFocus)
                {
                    // select the next child in the previous parent

                    ReadOnlyCollection<IActivityUI> children = previousParentUI.Children;
                    int index = previousParentUI.Children.IndexOf(activityUI);

                    if (children.Count > 1 && index < children.Count - 1)
                    {
                        SelectActivity(children[index + 1], true);
                    }
                    else
                    {
                        SelectActivity(previousParentUI, true);
                    }
                }

                // Selection moves before RemoveChild, so the removed node gets its deselection
                // notifications through OnAfterSelect while it is still in the tree.
                previousParentUI.RemoveChild(activityUI);
                activityUI.Dispose();
            }

            MarkActivitiesCacheDirty();
        }

        public void OnActivityCopied(IWorkflow workflow, IActivityProxyEx source, IActivityProxyEx copy)
        {
            // A copy is shown just like a newly added activity; the source is not used.
            OnActivityAdded(workflow, copy);
        }

        public void OnActivityUpdated(IWorkflow workflow, IActivityProxyEx activity, string reason)
        {
            IActivityUI activityUI = GetActivityUI(activity);

            if (activityUI != null)
            {
                // Passes the reason to the existing node; the tree structure is unchanged, so the
                // cache is left alone.
                activityUI.Update(reason);
            }
        }

        #endregion

        #region ICustomCommandHandler Implementation

        /// <summary>
        /// Returns false while read-only even when undo history exists; CanRedo below follows the
        /// same rule.
        /// </summary>
        public bool CanUndo()
        {
            return Workflow != null &&
                Workflow.UndoManager != null &&
                Workflow.UndoManager.CanUndo() &&
                !this.ReadOnly;
        }

        public bool CanRedo()
        {
            return Workflow != null &&
                Workflow.UndoManager != null &&
                Workflow.UndoManager.CanRedo() &&
                !this.ReadOnly;
        }

        public bool CanCut()
        {
            // Cut is offered only when both copy and delete would be allowed.
            return CanCopy() && CanDelete();
        }

        public bool CanCopy()
        {
            return SelectionFocus != null;
        }

        public bool CanPaste()
        {
            return SelectionFocus != null && !ReadOnly;
        }

        /// <summary>
        /// Deletion is refused while read-only, with no focus, when the parent node is read-only,
        /// when the parent requires this activity, or when removing it would take the parent below
        /// MinimumChildCount; for example, a parent with minimum 1 and one child refuses. An
        /// activity with no parent skips these checks and returns true.
        /// </summary>
        public bool CanDelete()
        {
            if (!ReadOnly)
            {
                if (SelectionFocus != null)
                {
                    if (SelectionFocus.Activity != null &&
                        SelectionFocus.Activity.Parent != null)
                    {
                        // check if the parent is read-only

                        if (SelectionFocus.Parent.ReadOnly)
                        {
                            return false;
                        }

                        // check if the activity itself is required

                        if (SelectionFocus.Activity.IsRequiredByParent)
                        {
                            return false;
                        }

                        // check if this activity can be deleted from its parent

                        if (SelectionFocus.Activity.Parent.Children.Count == SelectionFocus.Activity.Parent.MinimumChildCount)
                        {
                            return false;
                        }
                    }
 
                    return true;
                }
            }

            return false;
        }

        public bool CanSelectAll()
        {
            return false;
        }

        /// <summary>
        /// No null check on UndoManager here; callers are expected to check CanUndo first, and Redo
        /// below works the same way.
        /// </summary>
        public void Undo()
        {
            this.Workflow.UndoManager.Undo();
        }

        public void Redo()
        {
            this.Workflow.UndoManager.Redo();
        }

        public void Cut()
        {
            // nothing to be done
        }

        public void Copy()
        {
            // nothing to be done
        }

        public void Paste()
        {
            // nothing to be done
        }

        public void Delete()
        {
            // nothing to be done
        }

        public void SelectAll()
        {
            // nothing to be done
        }

        #endregion

        #region IServiceProvider Implementation

        /// <summary>
        /// Lookup order is the three services this class answers itself (IReadOnlyService is this
        /// instance), then the workflow's services, then the base control.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IWorkflow))
            {
                return Workflow;
            }
            else if (serviceType == typeof(IWorkflowUIControl))
            {
                return Container;
            }
            else if (serviceType == typeof(IReadOnlyService))
            {
                return this;
            }

            if (Workflow != null)
            {
                object serviceObject = Workflow.GetService(serviceType);

                if (serviceObject != null)
                {
                    return serviceObject;
                }
            }

            return base.GetService(serviceType);
        }

        #endregion

        #region ICustomCommandHandler Implementation

        public bool HandleCommandKeyPress(ref Message msg, Keys key)
        {
            return false;
        }

        public bool HandleDialogKeyPress(Keys key)
        {
            return false;
        }

        public void HandleKeyUp(Keys key)
        {
        }

        public void HandleContextMenuOpening(ContextMenuStrip contextMenu, IActivityUI target, CancelEventArgs e)
        {
        }

        public bool HandleContextMenuItemClicked(ContextMenuStrip contextMenu, IActivityUI target, ToolStripItem item)
        {
            return false;
        }

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// The tree has no XML schema; ReadXml and WriteXml below read and write nothing.
        /// </summary>
        public XmlSchema GetSchema()
        {
            throw new NotSupportedException();
        }

        public void ReadXml(XmlReader reader)
        {
        }

        public void WriteXml(XmlWriter writer)
        {
        }

        #endregion

        #region Protected Members

        /// <summary>
        /// The base control is disposed first, then every undo hook and the notification
        /// subscription from the constructor are removed. Clearing workflow makes later
        /// Workflow-based checks return false and makes a second Dispose skip this block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing && workflow != null)
            {
                if (this.workflow.UndoManager != null)
                {
                    this.workflow.UndoManager.Unregister<UndoDataForExpandedChanged>(
                        UndoOperation.ExpandedChanged, UndoExpandedChanged);

                    if (this.workflow.UndoManager is UndoSystem<UndoOperation>)
                    {
                        ((UndoSystem<UndoOperation>)this.workflow.UndoManager).BeforeAddingUndoAction -= HandleBeforeAddingUndoAction;
                        ((UndoSystem<UndoOperation>)this.workflow.UndoManager).AfterPerformingUndoAction -= HandleAfterPerformingUndoAction;
                        ((UndoSystem<UndoOperation>)this.workflow.UndoManager).AfterPerformingUndoTransaction -= HandleAfterPerformingUndoTransaction;
                    }
                }

                workflow.UnsubscribeFromNotifications(this);
                workflow = null;
                container = null;
            }
        }

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            base.OnBeforeSelect(e);

            // Records the outgoing node before the TreeView changes SelectedNode.
            prevSelectedNode = (IActivityUI)SelectedNode;
        }

        /// <summary>
        /// When the node really changes, the old node is notified first, then the new one, then
        /// both selection events are raised; reselecting the same node raises nothing.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);

            if (prevSelectedNode != e.Node)
            {
                if (prevSelectedNode != null)
                {
                    prevSelectedNode.OnIsSelectionFocusChanged();
                    prevSelectedNode.OnSelectedChanged();
                    prevSelectedNode = null;
                }

                if (e.Node != null)
                {
                    ((IActivityUI)e.Node).OnIsSelectionFocusChanged();
                    ((IActivityUI)e.Node).OnSelectedChanged();
                }

                if (SelectionFocusChanged != null)
                {
                    SelectionFocusChanged(this, EventArgs.Empty);
                }

                if (SelectedActivitiesChanged != null)
                {
                    SelectedActivitiesChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The node gets the first chance to handle the click. An unhandled right-click with a
        /// context menu selects the node, hides the tooltip, puts the node in the menu's Tag and
        /// shows the menu at the click point; any other unhandled click goes to the base class.
        /// </summary>
        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (!((IActivityUI)e.Node).HandleClick(e.Location, e.Button))
            {
                if (e.Button == MouseButtons.Right && Container != null && Container.ContextMenu != null)
                {
                    SelectActivity((IActivityUI)e.Node, true);
                    
                    Container.HideToolTip();

                    Container.ContextMenu.Tag = e.Node;
                    Container.ContextMenu.Show(this, e.Location);
                }
                else
                {
                    base.OnNodeMouseClick(e);
                }
            }
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            if (!((IActivityUI)e.Node).HandleDoubleClick(e.Location, e.Button))
            {
                base.OnNodeMouseDoubleClick(e);
            }
        }

        /// <summary>
        /// A right-click on empty space, where GetNodeAt finds no node, opens the context menu with
        /// the root node as its Tag; clicks on nodes are handled in OnNodeMouseClick.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Right && Container != null && Container.ContextMenu != null)
            {
                TreeNode node = this.GetNodeAt(e.Location);
                if (node == null)
                {
                    Container.HideToolTip();
                    Container.ContextMenu.Tag = rootNode;
                    Container.ContextMenu.Show(this, e.Location);
                }
            }
        }

        /// <summary>
        /// This override and the ones down to CopyTreeNode only forward to RtlTreeView, so drag,
        /// drop, add, move and copy of nodes behave as the base class defines.
        /// </summary>
        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
        }

        protected override bool CanDrag(TreeNode node)
        {
            return base.CanDrag(node);
        }

        protected override bool IsDragCopyAllowed(TreeNode source, TreeNode target)
        {
            return base.IsDragCopyAllowed(source, target);
        }

        protected override bool IsDragMoveAllowed(TreeNode source, TreeNode target)
        {
            return base.IsDragMoveAllowed(source, target);
        }

        protected override bool IsComposite(TreeNode node)
        {
            return base.IsComposite(node);
        }

        protected override void AddTreeNode(TreeNode node, TreeNode parent, int index)
        {
            base.AddTreeNode(node, parent, index);
        }

        protected override void DeleteTreeNode(TreeNode node)
        {
            base.DeleteTreeNode(node);
        }

        protected override void MoveTreeNode(TreeNode node, TreeNode parent, int index)
        {
            base.MoveTreeNode(node, parent, index);
        }

        protected override void CopyTreeNode(TreeNode sourceNode, TreeNode parent, int index)
        {
            base.CopyTreeNode(sourceNode, parent, index);
        }

        /// <summary>
        /// Composite proxies get a CompositeActivityTreeNode and all others get an
        /// ActivityTreeNode, so this version never returns null, although callers still check for
        /// null.
        /// </summary>
        protected virtual IActivityUI CreateActivityUI(IActivityProxyEx activity)
        {
            IActivityUI result = (activity is ICompositeActivityProxyEx) ?
                (IActivityUI)new CompositeActivityTreeNode((ICompositeActivityProxyEx)activity) :
                (IActivityUI)new ActivityTreeNode(activity);
            return result;
        }

        #endregion

        #region Internal Methods

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            return base.ProcessDialogKey(keyData);
        }

        #endregion

        #region Private Members

        /// <summary>
        /// The next GetAllActivitiesInternal call rebuilds the list from the current tree.
        /// </summary>
        protected void MarkActivitiesCacheDirty()
        {
            cachedActivitiesList = null;
        }

        /// <summary>
        /// Runs before an undo action is stored: a removal or move snapshots the UI state of that
        /// activity's node, and a workflow property change snapshots the root. If the node is not
        /// found, the data is left unchanged.
        /// </summary>
        protected virtual void HandleBeforeAddingUndoAction(object sender, UndoSystem<UndoOperation>.BeforeAddingUndoActionArgs<UndoOperation> e)
        {
            if (e.Data is UndoDataWithUIStateInfo &&
                (e.Operation == UndoOperation.ActivityRemoved || e.Operation == UndoOperation.ActivityMoved))
            {
                IActivityUI activityUI = GetActivityUI(((UndoDataWithUIStateInfo)e.Data).Activity);

                if (activityUI != null)
                {
                    ((UndoDataWithUIStateInfo)e.Data).ActivityUIStateInfo = WorkflowUIUtil.GetStateInfo(activityUI);
                }
            }
            else if (e.Data is UndoDataWithUIStateInfo && e.Operation == UndoOperation.WorkflowPropertyChanged)
            {
                ((UndoDataWithUIStateInfo)e.Data).ActivityUIStateInfo = WorkflowUIUtil.GetStateInfo(RootActivityUI);
            }        
        }

        /// <summary>
        /// Each undone removal, move or property change adds its activity (the root for property
        /// changes) and its saved state to the accumulators, so that a multi-action transaction is
        /// restored all at once afterwards.
        /// </summary>
        protected virtual void HandleAfterPerformingUndoAction(object sender, UndoSystem<UndoOperation>.AfterPerformingUndoActionArgs<UndoOperation> e)
        {
            if (e.Data is UndoDataWithUIStateInfo &&
                (e.Operation == UndoOperation.ActivityRemoved || e.Operation == UndoOperation.ActivityMoved))
            {
                if (activitiesInvolvedInUndo == null)
                {
                    activitiesInvolvedInUndo = new List<IActivityProxyEx>();
                }

                if (activitiesUIStateInfos == null)
                {
                    activitiesUIStateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
                }

                UndoDataWithUIStateInfo data = (UndoDataWithUIStateInfo)e.Data;
                activitiesInvolvedInUndo.Add(data.Activity);
                activitiesUIStateInfos.AddRange(data.ActivityUIStateInfo);
            }
            else if (e.Data is UndoDataWithUIStateInfo && e.Operation == UndoOperation.WorkflowPropertyChanged)
            {
                if (activitiesInvolvedInUndo == null)
                {
                    activitiesInvolvedInUndo = new List<IActivityProxyEx>();
                }

                if (activitiesUIStateInfos == null)
                {
                    activitiesUIStateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
                }

                UndoDataWithUIStateInfo data = (UndoDataWithUIStateInfo)e.Data;
                activitiesInvolvedInUndo.Add(Workflow.RootActivity);
                activitiesUIStateInfos.AddRange(data.ActivityUIStateInfo);
            }
        }

        /// <summary>
        /// After the transaction, the gathered state is applied in one SetStateInfo call and both
        /// accumulators are reset to null; if no qualifying action ran, nothing happens.
        /// </summary>
        protected virtual void HandleAfterPerformingUndoTransaction(object sender, EventArgs<string> e)
        {
            if (activitiesInvolvedInUndo != null && activitiesUIStateInfos != null)
            {
                WorkflowUIUtil.SetStateInfo(
                    this, activitiesInvolvedInUndo.AsReadOnly(), activitiesUIStateInfos,
                    null, // no activity mapping
                    SetStateInfoReason.UndoRedo);

                activitiesInvolvedInUndo = null;
                activitiesUIStateInfos = null;
            }
        }

        /// <summary>
        /// Toggles instead of restoring a stored value, so the same handler serves undo and redo;
        /// for example, expanded true becomes false. An activity with no composite node is ignored.
        /// </summary>
        protected virtual void UndoExpandedChanged(UndoDataForExpandedChanged e)
        {
            ICompositeActivityUI undoDrawing = GetActivityUI(e.Activity) as ICompositeActivityUI;

            if (undoDrawing != null)
            {
                undoDrawing.IsExpanded = !undoDrawing.IsExpanded;
            }
        }

        /// <summary>
        /// Depth-first walk with a stack, then a reversal. For root R with children A and B, where
        /// A has child A1, the pops give [R, B, A, A1], and after reversing the list is [A1, A, B,
        /// R]: children come before their parents and the root comes last.
        /// </summary>
        private List<IActivityUI> GetAllActivitiesInternal()
        {
            if (cachedActivitiesList == null)
            {
                List<IActivityUI> list = new List<IActivityUI>();
                Stack<IActivityUI> stack = new Stack<IActivityUI>();

                stack.Push(RootActivityUI);
                while (stack.Count > 0)
                {
                    IActivityUI current = stack.Pop();
                    list.Add(current);

                    if (current is ICompositeActivityUI)
                    {
                        foreach (IActivityUI child in ((ICompositeActivityUI)current).Children)
                        {
                            stack.Push(child);
                        }
                    }
                }

                // list should have all the elements, but they are in the order that is opposite of what's we want
                list.Reverse();
                cachedActivitiesList = list;
            }

            return cachedActivitiesList;
        }

        /// <summary>
        /// Uses the node's ImageKey, or the root's key when the item is not a TreeNode. The image
        /// is fetched only when the key is missing, so nodes sharing a key load it once; a null
        /// image is not added, so a later call tries again. ImageList must be set.
        /// </summary>
        private void ProcessNodeImage(IActivityUI activityUI)
        {
            string imageKey = (activityUI is TreeNode) ?
                ((TreeNode)activityUI).ImageKey : rootNode.ImageKey;

            if (!ImageList.Images.ContainsKey(imageKey))
            {
                // retrieve the image here, because otherwise 
                //   it will be fetched many times and delay the execution

                Image icon = ActivityUIFactory.GetActivityImage(activityUI.Activity, 1.0m, false);
                if (icon != null)
                {
                    ImageList.Images.Add(imageKey, icon);
                }
            }
        }

        #endregion

        #region IWorkflowUI Etc Members

        /// <summary>
        /// These explicit interface members forward to the control's own position and size; Height
        /// and Width are read-only through the interface.
        /// </summary>
        int IWorkflowUI.Left
        {
            get { return Left; }
            set { Left = value; }
        }

        int IWorkflowUI.Top
        {
            get { return Top; }
            set { Top = value; }
        }

        int IWorkflowUI.Height
        {
            get { return Height; }
        }

        int IWorkflowUI.Width
        {
            get { return Width; }
        }

        #endregion
    }
}
