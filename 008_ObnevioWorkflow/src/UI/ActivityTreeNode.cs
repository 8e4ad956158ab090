using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;
using static Obnevio.UI.ToolTipEx;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// An activity as a node of the <see cref="TreeUIBase"/>: its name, its icon (by the
    /// activity's type), grey when it is disabled. The tree lays it out, so the canvas-only
    /// parts of <see cref="IActivityUI"/> (drawing, zoom, adornments, layout suspension) do
    /// nothing here.
    /// </summary>
    public class ActivityTreeNode : TreeNode, IActivityUI
    {
        /// <summary>
        /// These empty collections are shared by every node, because a tree node has no adornments,
        /// parts or layout constants.
        /// </summary>
        private static readonly ReadOnlyCollection<IActivityUIAdornment> NoAdornments = new ReadOnlyCollection<IActivityUIAdornment>(new IActivityUIAdornment[0]);
        private static readonly Obnevio.Collections.ReadOnlyDictionary<string, Rectangle> NoComponentBounds = new Obnevio.Collections.ReadOnlyDictionary<string, Rectangle>(new Dictionary<string, Rectangle>());
        private static readonly Obnevio.Collections.ReadOnlyDictionary<string, int> NoLayoutConstants = new Obnevio.Collections.ReadOnlyDictionary<string, int>(new Dictionary<string, int>());

        private readonly IActivityProxyEx activity;
        private ExecutionState executionState;
        private bool readOnly;

        public ActivityTreeNode(IActivityProxyEx activity)
        {
            if (activity == null)
            {
                throw new ArgumentNullException("activity");
            }
            this.activity = activity;
            // The tree's image list is looked up by the proxy's full type name. The selected image
            // uses the same key, so the icon does not change on selection.
            this.ImageKey = activity.GetType().FullName;
            this.SelectedImageKey = this.ImageKey;
            // The node's Name is its key in TreeNodeCollection lookups such as Find and
            // ContainsKey.
            this.Name = activity.SafeName;
            this.UpdateText();
        }

        public IActivityProxyEx Activity
        {
            get { return activity; }
        }

        /// <summary>
        /// Gets the composite node above; the tree keeps it (setting does nothing).
        /// </summary>
        ICompositeActivityUI IActivityUI.Parent
        {
            get { return base.Parent as ICompositeActivityUI; }
            // The TreeView decides which node is the parent, so this setter does nothing.
            set { }
        }

        public int Left
        {
            // The position comes from the tree's layout of the node's label. The setters below do
            // nothing.
            get { return this.Bounds.Left; }
            set { }
        }

        public int Top
        {
            get { return this.Bounds.Top; }
            set { }
        }

        public int Height
        {
            get { return this.Bounds.Height; }
        }

        public int Width
        {
            get { return this.Bounds.Width; }
        }

        public bool IsSelectionFocus
        {
            get { return this.IsSelected; }
        }

        public bool IsLayoutSuspended
        {
            get { return false; }
        }

        public ExecutionState ExecutionState
        {
            get { return executionState; }
            // The state is only stored. Nothing here redraws the node when it changes.
            set { executionState = value; }
        }

        public bool IsHot { get; set; }

        /// <summary>
        /// Gets or sets whether the activity is cut to the clipboard (shown grey).
        /// </summary>
        public bool IsCut
        {
            get { return this.isCut; }
            set
            {
                // The node is grey when its activity is disabled or when the node is cut.
                this.isCut = value;
                this.UpdateColor();
            }
        }

        public bool Enabled
        {
            get { return activity.Enabled; }
        }

        public bool ReadOnly
        {
            // A node is read-only when its own flag is set or when its parent node is read-only.
            // Each parent asks its own parent, so the rule reaches the root.
            get { return readOnly || (base.Parent is IActivityUI && ((IActivityUI)base.Parent).ReadOnly); }
            set { readOnly = value; }
        }

        public bool RightToLeft
        {
            // This is false until the node is in a tree.
            get { return this.TreeView != null && this.TreeView.RightToLeft == System.Windows.Forms.RightToLeft.Yes; }
            set { }
        }

        public decimal ZoomLevel
        {
            get { return 1.0m; }
            set { }
        }

        public bool IsAncestorDisabled
        {
            get
            {
                // The walk uses tree nodes, not the activity, and skips nodes that are not
                // activities.
                for (TreeNode node = base.Parent; node != null; node = node.Parent)
                {
                    IActivityUI ui = node as IActivityUI;
                    if (ui != null && !ui.Enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsAncestorCollapsed
        {
            get
            {
                // Any collapsed node above counts, including nodes that are not activities.
                for (TreeNode node = base.Parent; node != null; node = node.Parent)
                {
                    if (!node.IsExpanded)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public Padding Padding
        {
            get { return Padding.Empty; }
        }

        public bool SuppressPropertyChangedNotifications { get; set; }

        public ReadOnlyCollection<IActivityUIAdornment> Adornments
        {
            get { return NoAdornments; }
        }

        public Obnevio.Collections.ReadOnlyDictionary<string, Rectangle> ComponentBounds
        {
            get { return NoComponentBounds; }
        }

        public Obnevio.Collections.ReadOnlyDictionary<string, int> LayoutConstants
        {
            get { return NoLayoutConstants; }
        }

        public bool ShowDescription
        {
            get { return false; }
        }

        public bool ShowSummary
        {
            get { return false; }
        }

        private bool isCut;

        public void Invalidate(int? previousLeft = null, int? previousTop = null)
        {
            // The old position does not matter, because the tree places the row. Only the current
            // row is repainted.
            this.Invalidate(false);
        }

        public void Invalidate(bool forceImmediateRedraw = false)
        {
            TreeView tree = this.TreeView;
            // A tree without a handle has nothing on screen yet, so there is nothing to repaint.
            if (tree != null && tree.IsHandleCreated)
            {
                // The whole row is repainted across the client width. This covers the icon and
                // indent that lie outside the label's bounds.
                tree.Invalidate(new Rectangle(0, this.Bounds.Top, tree.ClientSize.Width, this.Bounds.Height));
                if (forceImmediateRedraw)
                {
                    // Update paints the invalidated area now instead of waiting for the next paint
                    // message.
                    tree.Update();
                }
            }
        }

        public virtual bool HandleClick(Point location, MouseButtons button)
        {
            return false;
        }

        public virtual bool HandleDoubleClick(Point location, MouseButtons button)
        {
            return false;
        }

        public void OnBeforeShowingToolTip(ShowingToolTipEventArgs e, bool includeDescription, bool includeSummary)
        {
            e.ToolTipTitle = activity.DisplayName;
            List<string> parts = new List<string>();
            if (includeDescription && activity.Description != null && !string.IsNullOrEmpty(activity.Description.Description))
            {
                parts.Add(activity.Description.Description);
            }
            if (includeSummary && activity.Description != null && !string.IsNullOrEmpty(activity.Description.Summary))
            {
                parts.Add(activity.Description.Summary);
            }
            // The description and the summary are separated by a blank line. When neither is
            // shown, the text is empty.
            e.ToolTipText = string.Join(Environment.NewLine + Environment.NewLine, parts);
        }

        public void Draw(Graphics g)
        {
        }

        /// <summary>
        /// Shows the activity's name and state again after it changed.
        /// </summary>
        public virtual void Update(string reason)
        {
            // The reason is ignored, and both the text and the colour are refreshed every time.
            this.UpdateText();
            this.UpdateColor();
        }

        public virtual void OnIsSelectionFocusChanged()
        {
        }

        public virtual void OnSelectedChanged()
        {
        }

        public IWorkflowUI GetWorkflowUI()
        {
            return this.TreeView as IWorkflowUI;
        }

        public bool IsPointWithinBounds(Point point)
        {
            return this.Bounds.Contains(point);
        }

        public void SuspendLayout()
        {
        }

        public void ResumeLayout(bool updateLayout)
        {
        }

        public virtual void Dispose()
        {
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public virtual void ReadXml(XmlReader reader)
        {
        }

        public virtual void WriteXml(XmlWriter writer)
        {
        }

        private void UpdateText()
        {
            this.Text = activity.DisplayName;
            this.ToolTipText = activity.Description != null ? activity.Description.Description : null;
        }

        private void UpdateColor()
        {
            // Color.Empty lets the TreeView's own ForeColor apply. Only the activity's own Enabled
            // counts here, not its ancestors'.
            this.ForeColor = (!activity.Enabled || this.isCut) ? SystemColors.GrayText : Color.Empty;
        }
    }

    /// <summary>
    /// A composite activity as a node: its children are the nodes of its child activities.
    /// Expanding or collapsing it through <see cref="IsExpanded"/> is recorded for undo.
    /// </summary>
    public class CompositeActivityTreeNode : ActivityTreeNode, ICompositeActivityUI
    {
        private static readonly ReadOnlyCollection<IDropZone> NoDropZones = new ReadOnlyCollection<IDropZone>(new IDropZone[0]);

        public CompositeActivityTreeNode(ICompositeActivityProxyEx activity)
            : base(activity)
        {
            // CreateChildNode is virtual and runs here, before a derived class's constructor body.
            // An override must not rely on fields set in that constructor.
            foreach (IActivityProxyEx child in activity.Children)
            {
                this.Nodes.Add(this.CreateChildNode(child));
            }
        }

        public ReadOnlyCollection<IActivityUI> Children
        {
            // Each call builds a new list and skips nodes that are not activities. Later changes
            // to Nodes do not show up in a list already returned.
            get { return this.Nodes.Cast<TreeNode>().OfType<IActivityUI>().ToList().AsReadOnly(); }
        }

        public ReadOnlyCollection<IDropZone> DropZones
        {
            get { return NoDropZones; }
        }

        public Orientation Orientation
        {
            get { return Orientation.Vertical; }
            set { }
        }

        /// <summary>
        /// Gets or sets whether the children are shown; a change is recorded for undo (unless
        /// notifications are suppressed).
        /// </summary>
        public new bool IsExpanded
        {
            get { return base.IsExpanded; }
            set
            {
                // Setting the current value returns early, so no undo entry is recorded for a
                // non-change.
                if (base.IsExpanded == value)
                {
                    return;
                }
                if (value)
                {
                    this.Expand();
                }
                else
                {
                    this.Collapse();
                }
                IWorkflowUI workflowUI = this.GetWorkflowUI();
                // Only changes made through this property are recorded. Expand or Collapse called
                // directly, or through the base TreeNode, bypass it.
                if (!this.SuppressPropertyChangedNotifications && workflowUI != null && workflowUI.Workflow != null && workflowUI.Workflow.UndoManager != null)
                {
                    workflowUI.Workflow.UndoManager.Add(UndoOperation.ExpandedChanged, new UndoDataForExpandedChanged((ICompositeActivityProxyEx)this.Activity, value));
                }
            }
        }

        public void AddChild(IActivityUI child, int index)
        {
            TreeNode node = (TreeNode)child;
            // A negative index or one past the end appends instead of throwing. A child that is
            // not a TreeNode makes the cast throw.
            if (index < 0 || index > this.Nodes.Count)
            {
                this.Nodes.Add(node);
            }
            else
            {
                this.Nodes.Insert(index, node);
            }
        }

        public void RemoveChild(IActivityUI child)
        {
            this.Nodes.Remove((TreeNode)child);
        }

        public void MoveChild(IActivityUI child, int newIndex)
        {
            TreeNode node = (TreeNode)child;
            // Removing the node clears its selection, so it is selected again after it is put
            // back. newIndex counts the children after the removal.
            bool selected = node.IsSelected;
            this.Nodes.Remove(node);
            this.AddChild(child, newIndex);
            if (selected && node.TreeView != null)
            {
                node.TreeView.SelectedNode = node;
            }
        }

        public void UpdateLayout()
        {
        }

        /// <summary>
        /// The index a drop at the point inserts at: before the first child whose row is below
        /// it.
        /// </summary>
        public int GetInsertIndex(Point point)
        {
            ReadOnlyCollection<IActivityUI> children = this.Children;
            for (int i = 0; i < children.Count; i++)
            {
                // The point belongs before a child when it is above that child's middle. For a
                // child with Top 40 and Height 20, Y 49 returns that child's index, while Y 50
                // moves on to the next child.
                if (point.Y < children[i].Bounds.Top + (children[i].Bounds.Height / 2))
                {
                    return i;
                }
            }
            return children.Count;
        }

        public override void ReadXml(XmlReader reader)
        {
            base.ReadXml(reader);
            // Notifications are suppressed so that restoring the expansion adds no undo entries.
            // The old flag is restored even if reading throws.
            bool suppress = this.SuppressPropertyChangedNotifications;
            this.SuppressPropertyChangedNotifications = true;
            try
            {
                if (reader.IsStartElement("Expanded"))
                {
                    // bool.Parse reads the "True" or "False" that WriteXml writes. Any other text
                    // throws FormatException.
                    this.IsExpanded = bool.Parse(reader.ReadElementString("Expanded"));
                }
                while (reader.IsStartElement("Activity"))
                {
                    string key = reader.GetAttribute("Key");
                    string name = reader.GetAttribute("Name");
                    // A child is matched by Key when the saved Key is not blank, otherwise by
                    // display name. The first match wins, so saved entries with the same name all
                    // go to the same child.
                    IActivityUI child = this.Children.FirstOrDefault(c => !string.IsNullOrWhiteSpace(key) ? c.Activity.Key == key : c.Activity.DisplayName == name);
                    // An empty element, or one for an activity that no longer exists, is skipped
                    // whole.
                    if (reader.IsEmptyElement || child == null)
                    {
                        reader.Skip();
                        continue;
                    }
                    reader.ReadStartElement("Activity");
                    child.ReadXml(reader);
                    // Whatever child.ReadXml left unread is skipped, so ReadEndElement finds this
                    // Activity's end tag. The None check stops the loop at the end of the input.
                    while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
                    {
                        reader.Skip();
                    }
                    reader.ReadEndElement();
                }
            }
            finally
            {
                this.SuppressPropertyChangedNotifications = suppress;
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            writer.WriteElementString("Expanded", this.IsExpanded.ToString());
            foreach (IActivityUI child in this.Children)
            {
                writer.WriteStartElement("Activity");
                writer.WriteAttributeString("Name", child.Activity.DisplayName);
                // A null Key is written as an empty string, and ReadXml then matches that entry by
                // name.
                writer.WriteAttributeString("Key", child.Activity.Key ?? string.Empty);
                child.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// The node of a child activity: composite for a composite activity.
        /// </summary>
        protected virtual TreeNode CreateChildNode(IActivityProxyEx child)
        {
            ICompositeActivityProxyEx composite = child as ICompositeActivityProxyEx;
            // Composite proxies get composite nodes, so the whole subtree is built from the root.
            return composite != null ? (TreeNode)new CompositeActivityTreeNode(composite) : new ActivityTreeNode(child);
        }

        public override void Dispose()
        {
            // Children are disposed first. The nodes stay in Nodes.
            foreach (IActivityUI child in this.Children)
            {
                child.Dispose();
            }
            base.Dispose();
        }
    }

    /// <summary>
    /// The node of the workflow's root activity; it knows the tree it is in before it is added.
    /// </summary>
    public class RootActivityTreeNode : CompositeActivityTreeNode, IRootActivityTreeNode
    {
        private readonly IWorkflowUI workflowUI;

        public RootActivityTreeNode(IWorkflowUI workflowUI, ICompositeActivityProxyEx activity)
            : base(activity)
        {
            // The view is stored as given, null included. GetWorkflowUI still answers from the
            // TreeView.
            this.workflowUI = workflowUI;
        }

        public IWorkflowUI WorkflowUI
        {
            get { return workflowUI; }
        }
    }
}
