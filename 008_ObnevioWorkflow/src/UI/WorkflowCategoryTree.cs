/*
 * Builds a Windows Forms tree of a server's published workflows: a root node for the server, one
 * folder per shown category under it, and a folder for the last search. Each category folder is
 * filled with the workflows that WorkflowCategory.Contains accepts. RefreshAll reads every
 * published workflow into one list and BuildTree creates the folder nodes. FillCategory then
 * filters that list into each folder, either at once or, when folders load lazily, on first expand
 * behind a placeholder child. Later changes (AddWorkflow, RemoveWorkflows, renames) update the
 * list and the nodes of loaded folders together, and a RefreshStateInfo, which round-trips through
 * XML, captures the open folders and selection and reapplies them after each rebuild.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A folder of the workflow tree. The server has no folders of its own, so every folder is a
    /// special category whose workflows are chosen by a rule on the published workflow (see
    /// <see cref="Contains"/>), plus the root (the server) and the folder of the last search.
    /// </summary>
    public class WorkflowCategory
    {
        /// <summary>
        /// Workflows published within this many days count as recently published.
        /// </summary>
        public const int RecentDays = 7;

        /// <summary>
        /// The folders of the tree. Several names stand for the same folder: the rule manager's
        /// names (RuleManager_*), the designer's (WorkflowStudio_*) and the ones that say what a
        /// workflow has (Has*, Recent).
        /// </summary>
        public enum SpecialCategory
        {
            /// <summary>
            /// None is the category of the root: IsSpecialCategory is false only for it, Contains
            /// gives false for it, and GetDisplayName falls back to the enum name.
            /// </summary>
            None = 0,
            AllWorkflows = 1,
            ActiveRules = 2,
            InactiveRules = 3,
            ExecutingRules = 4,
            IdleRules = 5,
            RecentlyPublished = 6,
            MyRecentlyPublished = 7,
            MyWorkflows = 8,
            BusinessProcesses = 9,
            /// <summary>
            /// SearchResults is not in ShownCategories, so BuildTree adds it apart from the others,
            /// NodeSorter puts it after them and ShowSpecialCategory never creates it. Contains
            /// gives false for it, because FillCategory takes its members from the stored search
            /// instead.
            /// </summary>
            SearchResults = 10,

            /// <summary>
            /// The business processes as the business process views list them (always shown
            /// there).
            /// </summary>
            BusinessProcesses_Bp = 11,

            /// <summary>
            /// From here on, each member reuses the number of a member above (HasActiveRules is 2,
            /// like ActiveRules). Contains, Key and the node names therefore treat them as one
            /// folder, and ToString on such a value may give either name.
            /// </summary>
            HasActiveRules = ActiveRules,
            HasInactiveRules = InactiveRules,
            Recent = RecentlyPublished,
            RuleManager_ActiveRules = ActiveRules,
            RuleManager_InactiveRules = InactiveRules,
            RuleManager_ExecutingRules = ExecutingRules,
            RuleManager_IdleRules = IdleRules,
            RuleManager_RecentlyPublished = RecentlyPublished,
            RuleManager_MyRecentlyPublished = MyRecentlyPublished,
            RuleManager_MyWorkflows = MyWorkflows,
            WorkflowStudio_BusinessProcesses = BusinessProcesses,
        }

        /// <summary>
        /// The folders under the root, in the order they are shown.
        /// </summary>
        public static readonly SpecialCategory[] ShownCategories = new SpecialCategory[]
        {
            SpecialCategory.AllWorkflows,
            SpecialCategory.RecentlyPublished,
            SpecialCategory.MyRecentlyPublished,
            SpecialCategory.MyWorkflows,
            SpecialCategory.ActiveRules,
            SpecialCategory.InactiveRules,
            SpecialCategory.ExecutingRules,
            SpecialCategory.IdleRules,
            SpecialCategory.BusinessProcesses,
        };

        // The workflows published from this designer, by server: "mine" for the My* folders.
        private static readonly HashSet<string> publishedHere = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Display text of the folder; for the root it is the server name.
        /// </summary>
        private readonly string name;
        private readonly SpecialCategory special;
        private readonly bool isRoot;

        /// <summary>
        /// No check ties the flags together: BuildTree creates the root with None and true, and
        /// AddCategoryNode creates every other folder with its category and false.
        /// </summary>
        public WorkflowCategory(string name, SpecialCategory special, bool isRoot)
        {
            this.name = name;
            this.special = special;
            this.isRoot = isRoot;
        }

        public string Name
        {
            get { return name; }
        }

        public SpecialCategory Special
        {
            get { return special; }
        }

        public bool IsRootCategory
        {
            get { return isRoot; }
        }

        /// <summary>
        /// True for every folder but the root, which BuildTree creates with None.
        /// </summary>
        public bool IsSpecialCategory
        {
            get { return special != SpecialCategory.None; }
        }

        /// <summary>
        /// The text a folder is shown with.
        /// </summary>
        public static string GetDisplayName(SpecialCategory category)
        {
            // Each shown folder and the search folder has a resource string, and
            // BusinessProcesses_Bp shares the business-process text. None and any unnamed number
            // fall back to the enum name, so None gives "None".
            switch (category)
            {
                case SpecialCategory.AllWorkflows:
                    return DesignerStrings.GetString("Category_AllWorkflows");
                case SpecialCategory.ActiveRules:
                    return DesignerStrings.GetString("Category_ActiveRules");
                case SpecialCategory.InactiveRules:
                    return DesignerStrings.GetString("Category_InactiveRules");
                case SpecialCategory.ExecutingRules:
                    return DesignerStrings.GetString("Category_ExecutingRules");
                case SpecialCategory.IdleRules:
                    return DesignerStrings.GetString("Category_IdleRules");
                case SpecialCategory.RecentlyPublished:
                    return DesignerStrings.GetString("Category_RecentlyPublished");
                case SpecialCategory.MyRecentlyPublished:
                    return DesignerStrings.GetString("Category_MyRecentlyPublished");
                case SpecialCategory.MyWorkflows:
                    return DesignerStrings.GetString("Category_MyWorkflows");
                case SpecialCategory.BusinessProcesses:
                case SpecialCategory.BusinessProcesses_Bp:
                    return DesignerStrings.GetString("Category_BusinessProcesses");
                case SpecialCategory.SearchResults:
                    return DesignerStrings.GetString("Category_SearchResults");
                default:
                    return category.ToString();
            }
        }

        /// <summary>
        /// Notes that this designer published the workflow, which puts it in the My* folders.
        /// </summary>
        public static void NotePublishedHere(PublishedWorkflow workflow)
        {
            // A null workflow is ignored. The key combines the server id and the workflow id, so
            // the same id on another server is a separate entry.
            if (workflow != null)
            {
                // The set is static, shared by every tree and thread of the process, so each
                // access takes its lock. Nothing removes entries, so a workflow counts as
                // published here for the life of the process.
                lock (publishedHere)
                {
                    publishedHere.Add(Key(workflow));
                }
            }
        }

        public static bool IsPublishedHere(PublishedWorkflow workflow)
        {
            lock (publishedHere)
            {
                // A null workflow counts as not published here.
                return workflow != null && publishedHere.Contains(Key(workflow));
            }
        }

        /// <summary>
        /// Whether the workflow belongs in the folder:
        /// all workflows; those with an active starting rule (ActiveRules) or without one
        /// (InactiveRules); those an active condition or schedule rule starts by itself
        /// (ExecutingRules); those without any starting rule (IdleRules); those published in the
        /// last <see cref="RecentDays"/> days (RecentlyPublished, and MyRecentlyPublished when
        /// this designer published them); those this designer published (MyWorkflows); the
        /// business processes. The search folder holds what the search found and no rule.
        /// </summary>
        public static bool Contains(SpecialCategory category, PublishedWorkflow workflow)
        {
            // Every branch except AllWorkflows and the default reads the workflow, so a null
            // workflow throws there; the calls in this class pass non-null workflows.
            switch (category)
            {
                case SpecialCategory.AllWorkflows:
                    return true;
                case SpecialCategory.ActiveRules:
                    return workflow.HasActiveRules;
                case SpecialCategory.InactiveRules:
                    // InactiveRules is the plain complement of ActiveRules, so a workflow with no
                    // starting rule at all falls in both InactiveRules and IdleRules.
                    return !workflow.HasActiveRules;
                case SpecialCategory.ExecutingRules:
                    // One rule must be both active and of the Condition or Schedule type: an
                    // active rule of another type, or an inactive schedule rule, does not count.
                    return workflow.StartingRules.Any(r => r.IsActive && (r.RuleType == StartingRuleType.Condition || r.RuleType == StartingRuleType.Schedule));
                case SpecialCategory.IdleRules:
                    // IdleRules looks only at whether any starting rule exists, active or not.
                    return !workflow.StartingRules.Any();
                case SpecialCategory.RecentlyPublished:
                    return IsRecent(workflow);
                case SpecialCategory.MyRecentlyPublished:
                    // Both tests must hold: published within RecentDays and noted by
                    // NotePublishedHere in this process.
                    return IsRecent(workflow) && IsPublishedHere(workflow);
                case SpecialCategory.MyWorkflows:
                    return IsPublishedHere(workflow);
                case SpecialCategory.BusinessProcesses:
                case SpecialCategory.BusinessProcesses_Bp:
                    return workflow.WorkflowType == PublishedWorkflowType.BusinessProcess;
                default:
                    // None, SearchResults and any undefined number hold nothing by rule.
                    return false;
            }
        }

        public override string ToString()
        {
            return name;
        }

        private static bool IsRecent(PublishedWorkflow workflow)
        {
            // The bound is inclusive and is taken from the current UTC time. With RecentDays 7, a
            // workflow updated 6 days 23 hours ago is recent, and one updated 7 days 1 hour ago is
            // not.
            return workflow.LastUpdatedUTC >= DateTime.UtcNow.AddDays(-RecentDays);
        }

        private static string Key(PublishedWorkflow workflow)
        {
            // A workflow without a connection gets an empty server part, so id 42 gives "|42". The
            // separator keeps the two ids apart, and the set compares keys ignoring case.
            return (workflow.Connection != null ? workflow.Connection.ServerId : string.Empty) + "|" + workflow.Id;
        }
    }

    /// <summary>
    /// A workflow as a folder of the tree lists it.
    /// </summary>
    public class WorkflowReference
    {
        public WorkflowReference(PublishedWorkflow workflow, WorkflowCategory category)
        {
            // A workflow listed in several folders gets one reference per folder, so Category
            // tells which folder a node belongs to.
            this.ReferencedWorkflow = workflow;
            this.Category = category;
        }

        public PublishedWorkflow ReferencedWorkflow { get; private set; }

        public WorkflowCategory Category { get; private set; }

        public string Name
        {
            // Reads the workflow's current name. Node text is fixed when the node is made, so
            // renames set it separately.
            get { return ReferencedWorkflow.Name; }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The node of a folder.
    /// </summary>
    public class WorkflowCategoryNode : TreeNode
    {
        public WorkflowCategoryNode(WorkflowCategory category)
            : base(category.Name)
        {
            this.Category = category;
            // Node names are "Root" or "Category" plus the category number, such as "Category6"
            // for RecentlyPublished, so they do not depend on the language of the display text.
            this.Name = category.IsRootCategory ? "Root" : "Category" + ((int)category.Special).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public WorkflowCategory Category { get; private set; }

        /// <summary>
        /// Gets or sets whether the workflows of the folder are in the node (folders fill when
        /// they are first expanded).
        /// </summary>
        public bool IsLoaded { get; set; }
    }

    /// <summary>
    /// The node of a workflow.
    /// </summary>
    public class WorkflowNode : TreeNode
    {
        public WorkflowNode(WorkflowReference workflow)
            : base(workflow.Name)
        {
            this.Workflow = workflow;
            // The node name is the workflow id in invariant digits, such as "42". The same
            // workflow has a node with that name in each folder that lists it.
            this.Name = workflow.ReferencedWorkflow.Id.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The description becomes the tooltip, which the tree's constructor enables through
            // ShowNodeToolTips.
            this.ToolTipText = workflow.ReferencedWorkflow.Description;
        }

        public WorkflowReference Workflow { get; private set; }
    }

    /// <summary>
    /// The tree of the published workflows of a server: the server as root, the folders of
    /// <see cref="WorkflowCategory.ShownCategories"/> (those <see cref="ShouldSpecialCategoryBeVisible"/>
    /// allows), and the folder of the last search. Workflows can be renamed in place. What the
    /// user selects or the server reports is raised as <see cref="Notify"/>.
    /// </summary>
    public class WorkflowCategoryTree : TreeView
    {
        /// <summary>
        /// The failure kinds carry the exception as data, and OnNotify shows it unless a handler
        /// sets Handled. The selection kinds carry the WorkflowCategory or the WorkflowReference.
        /// </summary>
        public enum Notification
        {
            ObjectSelected,
            CategorySelected,
            RootFolderSelected,
            RefreshCommandIssued,
            ServerOperationFailed,
            ServerConnectionFailed,
            AddSearchResultsFailed,
            Error
        }

        public class NotificationEventArgs : Obnevio.NotificationEventArgs<Notification>
        {
            public NotificationEventArgs(Notification notification, object data)
                : base(notification, data)
            {
            }
        }

        /// <summary>
        /// What the tree showed: the open folders and the selected node, kept between sessions.
        /// </summary>
        public class RefreshStateInfo
        {
            /// <summary>
            /// The name WriteXml writes and the name ReadXml requires after reading the attributes.
            /// </summary>
            public const string XmlElementName = "TreeRefreshState";

            /// <summary>
            /// Category keys as Key gives them: the SpecialCategory number as a string, such as "2"
            /// for ActiveRules.
            /// </summary>
            private readonly List<string> expandedCategories = new List<string>();

            public List<string> ExpandedCategories
            {
                get { return expandedCategories; }
            }

            public bool RootExpanded { get; set; }

            /// <summary>
            /// Gets or sets the folder of the selected node (its SpecialCategory number), or null.
            /// </summary>
            public string SelectedCategory { get; set; }

            /// <summary>
            /// Gets or sets the id of the selected workflow, or 0 when a folder is selected.
            /// </summary>
            public int SelectedWorkflowId { get; set; }

            /// <summary>
            /// The attributes are read first, because ReadStartElement moves the reader past them.
            /// </summary>
            public void ReadXml(XmlReader reader)
            {
                reader.MoveToContent();
                // A missing RootExpanded attribute means true, matching what ApplyState does for a
                // null state.
                RootExpanded = XmlConvert.ToBoolean(reader.GetAttribute("RootExpanded") ?? "true");
                SelectedCategory = reader.GetAttribute("SelectedCategory");
                string id = reader.GetAttribute("SelectedWorkflowId");
                // A missing or empty id gives 0, the same as no selected workflow, which WriteXml
                // leaves out.
                SelectedWorkflowId = string.IsNullOrEmpty(id) ? 0 : XmlConvert.ToInt32(id);
                // When no folder was open, WriteXml writes no children and the element closes
                // itself. It has no end tag for ReadEndElement, so Read steps past it instead.
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                    return;
                }
                // Throws an XmlException when the element has another name.
                reader.ReadStartElement(XmlElementName);
                reader.MoveToContent();
                // Each Expanded child's text is appended to the list, which is not cleared first.
                while (reader.IsStartElement("Expanded"))
                {
                    expandedCategories.Add(reader.ReadElementContentAsString());
                    reader.MoveToContent();
                }
                // Consumes the end tag, leaving the reader after the element.
                reader.ReadEndElement();
            }

            /// <summary>
            /// For example, it writes a TreeRefreshState element with RootExpanded true,
            /// SelectedCategory 2 and SelectedWorkflowId 15, plus an Expanded child holding 2. A
            /// null category and an id of 0 are left out, and ReadXml restores exactly those
            /// defaults.
            /// </summary>
            public void WriteXml(XmlWriter writer)
            {
                writer.WriteStartElement(XmlElementName);
                writer.WriteAttributeString("RootExpanded", XmlConvert.ToString(RootExpanded));
                if (SelectedCategory != null)
                {
                    writer.WriteAttributeString("SelectedCategory", SelectedCategory);
                }
                if (SelectedWorkflowId != 0)
                {
                    writer.WriteAttributeString("SelectedWorkflowId", XmlConvert.ToString(SelectedWorkflowId));
                }
                foreach (string category in expandedCategories)
                {
                    writer.WriteElementString("Expanded", category);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Orders folders as <see cref="WorkflowCategory.ShownCategories"/> lists them (the
        /// search folder last) and workflows by name.
        /// </summary>
        private sealed class NodeSorter : IComparer
        {
            /// <summary>
            /// Folders compare by their index in ShownCategories. RecentlyPublished is at index 1
            /// and ActiveRules at index 4, so RecentlyPublished sorts first.
            /// </summary>
            public int Compare(object x, object y)
            {
                WorkflowCategoryNode cx = x as WorkflowCategoryNode;
                WorkflowCategoryNode cy = y as WorkflowCategoryNode;
                if (cx != null && cy != null)
                {
                    return Order(cx.Category.Special).CompareTo(Order(cy.Category.Special));
                }
                if (cx != null || cy != null)
                {
                    // A folder sorts before any other node.
                    return cx != null ? -1 : 1;
                }
                // Workflow nodes, and the empty placeholder that sorts first by its empty text, go
                // by text, culture-aware and ignoring case.
                return string.Compare(((TreeNode)x).Text, ((TreeNode)y).Text, StringComparison.CurrentCultureIgnoreCase);
            }

            private static int Order(WorkflowCategory.SpecialCategory category)
            {
                int index = Array.IndexOf(WorkflowCategory.ShownCategories, category);
                // SearchResults and BusinessProcesses_Bp are not in the list, so both get
                // int.MaxValue and sort after every shown folder.
                return index < 0 ? int.MaxValue : index;
            }
        }

        private readonly ContextMenuStrip contextMenu = new ContextMenuStrip();
        private readonly ToolStripMenuItem uxRefresh = new ToolStripMenuItem();
        private readonly ToolStripMenuItem uxRename = new ToolStripMenuItem();
        private readonly ToolStripMenuItem uxRemoveSearchResults = new ToolStripMenuItem();
        private readonly ToolStripSeparator uxActionsSeparator = new ToolStripSeparator();
        /// <summary>
        /// Categories the owner hid. The set survives rebuilds, so BuildTree skips them until
        /// ShowSpecialCategory is called.
        /// </summary>
        private readonly HashSet<WorkflowCategory.SpecialCategory> hiddenCategories = new HashSet<WorkflowCategory.SpecialCategory>();
        /// <summary>
        /// Every published workflow from the last read. The rule folders are filtered from it, and
        /// changing the connection resets it.
        /// </summary>
        private List<PublishedWorkflow> workflows = new List<PublishedWorkflow>();
        /// <summary>
        /// The last search's workflows. Null means there is no search folder; an empty list means a
        /// search that found nothing.
        /// </summary>
        private List<PublishedWorkflow> searchResults;
        private WorkflowConnection connection;
        /// <summary>
        /// Null until the first successful RefreshAll and again after the connection changes;
        /// CategoryNodes is then empty, so most methods find no folders.
        /// </summary>
        private WorkflowCategoryNode rootNode;
        /// <summary>
        /// Set after the first rebuild, so InitialState is used only once. Changing the connection
        /// does not reset it.
        /// </summary>
        private bool initialStateApplied;

        public WorkflowCategoryTree()
        {
            // With a sorter set, TreeView places nodes in order as they are added, so folders and
            // workflows need no ordered insertion.
            this.TreeViewNodeSorter = new NodeSorter();
            this.ShowNodeToolTips = true;

            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.Text = DesignerStrings.GetString("Menu_Refresh");
            this.uxRename.Name = "uxRename";
            this.uxRename.Text = DesignerStrings.GetString("Menu_Rename");
            this.uxRemoveSearchResults.Name = "uxRemoveSearchResults";
            this.uxRemoveSearchResults.Text = DesignerStrings.GetString("Menu_RemoveSearchResults");
            this.uxActionsSeparator.Name = "uxActionsSeparator";
            // Items that depend on the selected node go before the separator. Refresh, which is
            // always shown, goes after it.
            this.contextMenu.Items.AddRange(new ToolStripItem[] { this.uxRename, this.uxRemoveSearchResults, this.uxActionsSeparator, this.uxRefresh });
            this.contextMenu.Opening += this.HandleContextMenuOpening;
            this.contextMenu.ItemClicked += this.HandleContextMenuItemClicked;
            // Attached as ContextMenuStrip so the control opens it on right-click; the ContextMenu
            // property below only exposes the same menu.
            base.ContextMenuStrip = this.contextMenu;
        }

        public event EventHandler<NotificationEventArgs> Notify;

        /// <summary>
        /// Gets the menu of the tree. Subclasses add their items; the item named
        /// "uxActionsSeparator" ends the part for the selected node.
        /// </summary>
        [Browsable(false)]
        public new ContextMenuStrip ContextMenu
        {
            get { return this.contextMenu; }
        }

        /// <summary>
        /// Gets or sets the connection whose workflows are shown; a new one empties the tree
        /// until <see cref="RefreshAll"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowConnection Connection
        {
            get { return connection; }
            set
            {
                // Assigning the same connection changes nothing. A different one drops the list,
                // the search and all nodes, and the null rootNode leaves the tree empty until
                // RefreshAll.
                if (connection != value)
                {
                    connection = value;
                    this.workflows = new List<PublishedWorkflow>();
                    this.searchResults = null;
                    this.Nodes.Clear();
                    this.rootNode = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets the state applied after the first refresh (the one saved last session).
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public RefreshStateInfo InitialState { get; set; }

        /// <summary>
        /// Gets or sets whether folders are filled only when they are first opened.
        /// </summary>
        [DefaultValue(false)]
        public bool LoadWorkflowsAsychronously { get; set; }

        /// <summary>
        /// Gets or sets whether opening a folder closes the other folders.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoCollapseMode { get; set; }

        /// <summary>
        /// Gets the selected workflow, or null when a folder (or nothing) is selected.
        /// </summary>
        [Browsable(false)]
        public WorkflowReference SelectedWorkflow
        {
            get
            {
                // The placeholder of an unloaded folder is neither kind of node, so it gives null
                // here and in SelectedCategory.
                WorkflowNode node = this.SelectedNode as WorkflowNode;
                return node != null ? node.Workflow : null;
            }
        }

        /// <summary>
        /// Gets the selected folder, or null when a workflow (or nothing) is selected.
        /// </summary>
        [Browsable(false)]
        public WorkflowCategory SelectedCategory
        {
            get
            {
                WorkflowCategoryNode node = this.SelectedNode as WorkflowCategoryNode;
                return node != null ? node.Category : null;
            }
        }

        /// <summary>
        /// Reads the workflows of the server again and rebuilds the tree, keeping the open folders
        /// and the selection. Returns false (after raising ServerConnectionFailed) when the server
        /// cannot be read.
        /// </summary>
        public bool RefreshAll()
        {
            // The saved state wins only on the first refresh; later refreshes capture the current
            // tree. Before any tree exists that capture is null, and ApplyState then expands and
            // selects the root.
            RefreshStateInfo state = !initialStateApplied && InitialState != null ? InitialState : GetRefreshState();
            try
            {
                if (connection == null)
                {
                    // A missing connection is replaced by the default one, which is kept for later
                    // refreshes.
                    connection = WorkflowConnection.CreateDefaultConnection();
                }
                this.workflows = new List<PublishedWorkflow>(connection.Database.GetAllPublishedWorkflows());
            }
            catch (Exception ex)
            {
                // A failed read leaves the old list and tree as they were. initialStateApplied is
                // unchanged too, so InitialState is still applied on the next successful try.
                this.OnNotify(Notification.ServerConnectionFailed, ex);
                return false;
            }
            // BeginUpdate stops repainting while every node is rebuilt, and finally makes
            // EndUpdate run even if the rebuild throws.
            this.BeginUpdate();
            try
            {
                this.BuildTree();
                this.ApplyState(state);
                initialStateApplied = true;
            }
            finally
            {
                this.EndUpdate();
            }
            return true;
        }

        /// <summary>
        /// Fills the folder of the node again (all folders for the root or a workflow's root).
        /// </summary>
        public void Refresh(TreeNode node)
        {
            // A workflow node, the placeholder, the root or null all lead to a full refresh; only
            // a folder gets the lighter path.
            WorkflowCategoryNode categoryNode = node as WorkflowCategoryNode;
            if (categoryNode == null || categoryNode.Category.IsRootCategory)
            {
                this.RefreshAll();
                return;
            }
            try
            {
                // Reads the whole list again but refills only this folder, so other loaded folders
                // keep their nodes. Any error is reported as ServerOperationFailed instead of
                // propagating.
                this.workflows = new List<PublishedWorkflow>(connection.Database.GetAllPublishedWorkflows());
                this.FillCategory(categoryNode);
            }
            catch (Exception ex)
            {
                this.OnNotify(Notification.ServerOperationFailed, ex);
            }
        }

        public RefreshStateInfo GetRefreshState()
        {
            // Null before the first build. ApplyState treats null as: expand and select the root.
            if (rootNode == null)
            {
                return null;
            }
            RefreshStateInfo state = new RefreshStateInfo();
            state.RootExpanded = rootNode.IsExpanded;
            foreach (WorkflowCategoryNode node in rootNode.Nodes.OfType<WorkflowCategoryNode>())
            {
                if (node.IsExpanded)
                {
                    // Only folders directly under the root are recorded, keyed by category number,
                    // so the state still applies after a rebuild creates new node objects.
                    state.ExpandedCategories.Add(Key(node.Category.Special));
                }
            }
            TreeNode selected = this.SelectedNode;
            WorkflowNode workflowNode = selected as WorkflowNode;
            // For a selected workflow, its parent folder is recorded. With the root or nothing
            // selected, SelectedCategory stays null.
            WorkflowCategoryNode selectedCategory = (workflowNode != null ? workflowNode.Parent : selected) as WorkflowCategoryNode;
            if (selectedCategory != null && !selectedCategory.Category.IsRootCategory)
            {
                state.SelectedCategory = Key(selectedCategory.Category.Special);
            }
            if (workflowNode != null)
            {
                state.SelectedWorkflowId = workflowNode.Workflow.ReferencedWorkflow.Id;
            }
            return state;
        }

        /// <summary>
        /// Adds a new workflow to every folder it belongs in.
        /// </summary>
        public void AddWorkflow(PublishedWorkflow workflow)
        {
            if (workflow == null)
            {
                return;
            }
            // The check keeps a workflow that was already read from the server from being listed
            // twice.
            if (!this.workflows.Contains(workflow))
            {
                this.workflows.Add(workflow);
            }
            foreach (WorkflowCategoryNode node in this.CategoryNodes())
            {
                // The search folder is skipped, since it holds only what a search returned. Loaded
                // folders whose rule accepts the workflow get a node now, and unloaded ones pick
                // it up from the list when filled.
                if (node.Category.Special != WorkflowCategory.SpecialCategory.SearchResults && WorkflowCategory.Contains(node.Category.Special, workflow))
                {
                    this.AddWorkflowNode(node, workflow);
                }
            }
        }

        /// <summary>
        /// Adds the workflow to the folder; returns the new node, or null when the folder is not
        /// shown (or not filled yet) or already lists the workflow.
        /// </summary>
        public TreeNode AddWorkflow(PublishedWorkflow workflow, WorkflowCategory.SpecialCategory category)
        {
            // This overload checks neither the folder's rule nor the list, so the node is added
            // even where Contains would reject it. A later fill of the folder rebuilds its nodes
            // from the list and rule.
            WorkflowCategoryNode node = this.FindCategoryNode(category);
            if (workflow == null || node == null)
            {
                return null;
            }
            return this.AddWorkflowNode(node, workflow);
        }

        /// <summary>
        /// Takes the workflow out of the folder; returns whether the folder listed it.
        /// </summary>
        public bool RemoveWorkflow(PublishedWorkflow workflow, WorkflowCategory.SpecialCategory category)
        {
            // Only this folder's node is removed. The workflow stays in the list, so refilling the
            // folder brings it back while its rule accepts it.
            WorkflowCategoryNode node = this.FindCategoryNode(category);
            if (workflow == null || node == null)
            {
                return false;
            }
            WorkflowNode workflowNode = FindWorkflowNode(node, workflow);
            if (workflowNode == null)
            {
                return false;
            }
            workflowNode.Remove();
            return true;
        }

        /// <summary>
        /// Takes the (deleted) workflows out of the tree.
        /// </summary>
        public void RemoveWorkflows(IEnumerable<PublishedWorkflow> removed)
        {
            if (removed == null)
            {
                return;
            }
            // Materialized once, so the repeated Contains checks below do not enumerate the
            // caller's sequence again.
            List<PublishedWorkflow> gone = removed.ToList();
            // The list and the stored search drop the workflows first, so later fills do not bring
            // them back.
            this.workflows.RemoveAll(w => gone.Contains(w));
            if (searchResults != null)
            {
                searchResults.RemoveAll(w => gone.Contains(w));
            }
            this.BeginUpdate();
            try
            {
                foreach (WorkflowCategoryNode node in this.CategoryNodes())
                {
                    // ToList takes a snapshot before removing, because removing nodes while
                    // enumerating the same collection would fail.
                    foreach (WorkflowNode workflowNode in node.Nodes.OfType<WorkflowNode>().Where(n => gone.Contains(n.Workflow.ReferencedWorkflow)).ToList())
                    {
                        workflowNode.Remove();
                    }
                }
            }
            finally
            {
                this.EndUpdate();
            }
        }

        /// <summary>
        /// Shows the folder (if hidden), opens it and selects the workflow in it.
        /// </summary>
        public void SelectWorkflow(PublishedWorkflow workflow, WorkflowCategory.SpecialCategory category)
        {
            if (workflow == null)
            {
                return;
            }
            // Showing the folder first recreates a hidden one before the lookup. SearchResults is
            // never created this way, so selecting in it works only while a search folder exists.
            this.ShowSpecialCategory(category);
            WorkflowCategoryNode node = this.FindCategoryNode(category);
            if (node == null)
            {
                return;
            }
            this.EnsureLoaded(node);
            // The folder is filled at this point and FindWorkflowNode found no node, so
            // AddWorkflowNode returns a node and the cast result is not null.
            WorkflowNode workflowNode = FindWorkflowNode(node, workflow) ?? (WorkflowNode)this.AddWorkflowNode(node, workflow);
            // Expanding before selecting lets the node be shown, and EnsureVisible then scrolls to
            // it.
            node.Expand();
            this.SelectedNode = workflowNode;
            workflowNode.EnsureVisible();
        }

        /// <summary>
        /// Shows the found workflows in the search folder (replacing the last search) and selects
        /// it.
        /// </summary>
        public void AddSearchResults(WorkflowDefinitionSearchResults results)
        {
            try
            {
                // Stored before any refresh, so a BuildTree run by RefreshAll already creates the
                // search folder. Null results give an empty folder.
                this.searchResults = results == null ? new List<PublishedWorkflow>() : new List<PublishedWorkflow>(results.Workflows);
                // With no tree yet, a full refresh runs first. If the server cannot be read, that
                // failure has already been reported, so nothing more is done.
                if (rootNode == null && !this.RefreshAll())
                {
                    return;
                }
                WorkflowCategoryNode node = this.FindCategoryNode(WorkflowCategory.SpecialCategory.SearchResults);
                if (node == null)
                {
                    // Reached only when a tree existed without a search folder; otherwise
                    // BuildTree made it.
                    node = this.AddCategoryNode(WorkflowCategory.SpecialCategory.SearchResults);
                }
                // The format string's first placeholder takes the count, so three results put 3 in
                // the folder text.
                node.Text = string.Format(DesignerStrings.GetString("Category_SearchResultsCount"), this.searchResults.Count);
                // Refilled directly rather than through EnsureLoaded, so the results of an earlier
                // search are replaced even in a loaded folder.
                this.FillCategory(node);
                node.Expand();
                this.SelectedNode = node;
            }
            catch (Exception ex)
            {
                this.OnNotify(Notification.AddSearchResultsFailed, ex);
            }
        }

        public void ShowSpecialCategory(WorkflowCategory.SpecialCategory category)
        {
            // Taken out of the hidden set even when no node can be made now, so the next BuildTree
            // shows it.
            this.hiddenCategories.Remove(category);
            // A node is made only when a tree exists, the folder is not there yet, the category is
            // one of ShownCategories and the subclass allows it. The sorter puts the node in
            // place.
            if (rootNode != null && this.FindCategoryNode(category) == null && Array.IndexOf(WorkflowCategory.ShownCategories, category) >= 0 && this.ShouldSpecialCategoryBeVisible(category))
            {
                this.AddCategoryNode(category);
            }
        }

        public void HideSpecialCategory(WorkflowCategory.SpecialCategory category)
        {
            // Kept in the set so rebuilds leave the folder out. Removing the node also removes its
            // workflow nodes.
            this.hiddenCategories.Add(category);
            WorkflowCategoryNode node = this.FindCategoryNode(category);
            if (node != null)
            {
                node.Remove();
            }
        }

        public void ExpandSpecialCategory(WorkflowCategory.SpecialCategory category)
        {
            WorkflowCategoryNode node = this.FindCategoryNode(category);
            if (node != null)
            {
                // Expanding runs OnBeforeExpand, which fills an unloaded folder first.
                node.Expand();
            }
        }

        /// <summary>
        /// The width the tree needs to show its nodes without a horizontal scroll bar (only the
        /// nodes shown now unless includeCollapsedNodes).
        /// </summary>
        public Size GetPreferredSize(bool includeCollapsedNodes)
        {
            int width = 0;
            using (Graphics g = this.CreateGraphics())
            {
                foreach (TreeNode node in AllNodes(this.Nodes))
                {
                    // A node counts when collapsed nodes are wanted, when TreeView reports it
                    // visible, when it is top-level, or when its direct parent is expanded. Only
                    // the direct parent is tested.
                    if (includeCollapsedNodes || node.IsVisible || node.Parent == null || node.Parent.IsExpanded)
                    {
                        // One Indent step per level, plus one. With Indent 19, a workflow node at
                        // level 2 starts at 57 pixels before its text width is added.
                        int indent = (node.Level + 1) * this.Indent;
                        Font font = node.NodeFont ?? this.Font;
                        width = Math.Max(width, indent + TextRenderer.MeasureText(g, node.Text, font).Width);
                    }
                }
            }
            // Only the width is computed; the height is the control's current height.
            return new Size(width, this.Height);
        }

        /// <summary>
        /// Whether a folder is shown (the hidden ones stay hidden all the same).
        /// </summary>
        protected virtual bool ShouldSpecialCategoryBeVisible(WorkflowCategory.SpecialCategory category)
        {
            // Subclasses override this to drop folders; BuildTree and ShowSpecialCategory both ask
            // it.
            return true;
        }

        /// <summary>
        /// Asks before something is removed; true removes it.
        /// </summary>
        protected virtual bool ConfirmDelete(string message, string caption, bool isFolder)
        {
            // Yes/No with No as the default button, so pressing Enter keeps the item. The base
            // version ignores isFolder and leaves it to overrides.
            return RtlMessageBoxShow(message, caption) == DialogResult.Yes;
        }

        /// <summary>
        /// Called before the menu opens with the node under the mouse selected; false keeps it
        /// closed.
        /// </summary>
        protected virtual bool OnContextMenuOpening()
        {
            bool workflowSelected = this.SelectedNode is WorkflowNode;
            WorkflowCategory category = this.SelectedCategory;
            this.uxRename.Visible = workflowSelected;
            // Rename appears for any workflow node but works only while LabelEdit is on.
            this.uxRename.Enabled = workflowSelected && this.LabelEdit;
            this.uxRemoveSearchResults.Visible = category != null && category.Special == WorkflowCategory.SpecialCategory.SearchResults;
            // The separator shows only when an item is above it; Refresh below it is always there.
            this.uxActionsSeparator.Visible = workflowSelected || this.uxRemoveSearchResults.Visible;
            // Overrides can set their own items after calling this, or return false to keep the
            // menu closed.
            return true;
        }

        /// <summary>
        /// Carries out a menu item; true when it was handled.
        /// </summary>
        protected virtual bool OnContextMenuItemClicked(ToolStripItem clickedItem)
        {
            if (clickedItem == this.uxRefresh)
            {
                // Each handled item closes the menu before acting, so the menu is not left open
                // during the refresh, label edit or confirmation.
                this.contextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                this.OnNotify(Notification.RefreshCommandIssued, null);
                this.RefreshAll();
                return true;
            }
            if (clickedItem == this.uxRename)
            {
                this.contextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                if (this.SelectedNode != null)
                {
                    this.SelectedNode.BeginEdit();
                }
                return true;
            }
            if (clickedItem == this.uxRemoveSearchResults)
            {
                this.contextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                this.RemoveSearchResults();
                return true;
            }
            // False lets an override handle its own items after calling this.
            return false;
        }

        /// <summary>
        /// Raises <see cref="Notify"/>; an unhandled error is shown to the user.
        /// </summary>
        protected virtual void OnNotify(Notification notification, object data)
        {
            // Handlers can set Handled to take over the error display.
            NotificationEventArgs args = new NotificationEventArgs(notification, data);
            if (Notify != null)
            {
                Notify(this, args);
            }
            // The dialog appears only for the four failure kinds and only when the data is an
            // exception; selection and refresh notices never show one.
            if (!args.Handled && data is Exception &&
                (notification == Notification.Error || notification == Notification.ServerOperationFailed || notification == Notification.ServerConnectionFailed || notification == Notification.AddSearchResultsFailed))
            {
                ShortErrorDialog.ShowDialog((Exception)data, this);
            }
        }

        /// <summary>
        /// The owner of the tree may draw the text of its nodes (clearing DrawDefault); the tree
        /// draws them otherwise, a selected one highlighted (Mono leaves the text of a selected
        /// node undrawn when its owner draws the texts).
        /// </summary>
        protected override void OnDrawNode(DrawTreeNodeEventArgs e)
        {
            // Set before base raises DrawNode, so the owner's handler sees true and clears it only
            // when it draws the node itself.
            e.DrawDefault = true;
            base.OnDrawNode(e);
            // Runs only when the owner leaves drawing to the tree, and a node with empty bounds is
            // skipped.
            if (e.DrawDefault && e.Node != null && !e.Bounds.IsEmpty)
            {
                // Highlighted only while the tree has focus or HideSelection is off, as the
                // control itself does.
                bool highlighted = (e.State & TreeNodeStates.Selected) != 0 && (this.Focused || !this.HideSelection);
                Font font = e.Node.NodeFont ?? this.Font;
                // The background covers the text width plus 2 pixels, not the whole row.
                Rectangle bounds = new Rectangle(e.Bounds.Location, new Size(TextRenderer.MeasureText(e.Graphics, e.Node.Text, font).Width + 2, e.Bounds.Height));
                using (Brush back = new SolidBrush(highlighted ? SystemColors.Highlight : this.BackColor))
                {
                    e.Graphics.FillRectangle(back, bounds);
                }
                // NoPrefix keeps an ampersand in a workflow name from turning into a mnemonic
                // underline.
                TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, highlighted ? SystemColors.HighlightText : (e.Node.ForeColor.IsEmpty ? this.ForeColor : e.Node.ForeColor),
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                // Cleared so the control does not draw the text a second time over this.
                e.DrawDefault = false;
            }
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            WorkflowCategoryNode categoryNode = e.Node as WorkflowCategoryNode;
            if (categoryNode != null)
            {
                // The root raises RootFolderSelected and other folders raise CategorySelected,
                // both with their WorkflowCategory; the placeholder raises nothing.
                this.OnNotify(categoryNode.Category.IsRootCategory ? Notification.RootFolderSelected : Notification.CategorySelected, categoryNode.Category);
            }
            else if (e.Node is WorkflowNode)
            {
                this.OnNotify(Notification.ObjectSelected, ((WorkflowNode)e.Node).Workflow);
            }
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            WorkflowCategoryNode node = e.Node as WorkflowCategoryNode;
            // The root is skipped: its children are folders, not workflows, and it is never
            // filled.
            if (node != null && !node.Category.IsRootCategory)
            {
                // Filling before the expansion replaces the placeholder, so the empty child never
                // appears opened.
                this.EnsureLoaded(node);
                if (this.AutoCollapseMode && node.Parent != null)
                {
                    // Siblings include the search folder; they collapse before this folder opens.
                    foreach (TreeNode sibling in node.Parent.Nodes)
                    {
                        if (sibling != node)
                        {
                            sibling.Collapse();
                        }
                    }
                }
            }
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // A right-click selects the node, so the context menu and its items act on the
                // clicked node.
                this.SelectedNode = e.Node;
            }
            base.OnNodeMouseClick(e);
        }

        protected override void OnBeforeLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnBeforeLabelEdit(e);
            // Only workflow nodes can be renamed; folders, the root and the placeholder cannot.
            if (!(e.Node is WorkflowNode))
            {
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// Renames the workflow on the server, then in every folder.
        /// </summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            WorkflowNode node = e.Node as WorkflowNode;
            // Label is null when the edit was cancelled or left unchanged. An empty label or the
            // same text needs no server call.
            if (e.CancelEdit || node == null || string.IsNullOrEmpty(e.Label) || e.Label == node.Text)
            {
                return;
            }
            // Trimming comes before the check, so a label of only spaces raises the empty-name
            // error. The catch turns that into a cancelled edit and a ServerOperationFailed
            // dialog.
            string newName = e.Label.Trim();
            try
            {
                if (newName.Length == 0)
                {
                    throw new ArgumentException(DesignerStrings.GetString("Error_EmptyWorkflowName"));
                }
                PublishedWorkflow workflow = node.Workflow.ReferencedWorkflow;
                // The server is renamed first, and the nodes change only when that succeeds.
                workflow.Rename(newName);
                foreach (WorkflowCategoryNode categoryNode in this.CategoryNodes())
                {
                    WorkflowNode other = FindWorkflowNode(categoryNode, workflow);
                    // The edited node is skipped, because TreeView applies e.Label to it after
                    // this handler unless the edit is cancelled.
                    if (other != null && other != node)
                    {
                        other.Text = newName;
                    }
                }
                // When trimming changed the label (" Orders " becomes "Orders"), the edit is
                // cancelled so the untrimmed text is not applied, and the trimmed name is set by
                // hand.
                if (newName != e.Label)
                {
                    e.CancelEdit = true;
                    node.Text = newName;
                }
            }
            catch (Exception ex)
            {
                // Cancelling keeps the old name on the node after a failed rename.
                e.CancelEdit = true;
                this.OnNotify(Notification.ServerOperationFailed, ex);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            WorkflowCategory category = this.SelectedCategory;
            // Delete on the search folder asks before removing it; on any other node the key goes
            // to the base handling.
            if (keyData == Keys.Delete && category != null && category.Special == WorkflowCategory.SpecialCategory.SearchResults)
            {
                this.RemoveSearchResults();
                return true;
            }
            // keyData includes modifiers, so only a bare F5 matches; Shift+F5 does not.
            if (keyData == Keys.F5)
            {
                this.OnNotify(Notification.RefreshCommandIssued, null);
                this.RefreshAll();
                return true;
            }
            // Returning true marks the key as handled so the base handling does not process it
            // too.
            if (keyData == Keys.F2 && this.SelectedNode is WorkflowNode && this.LabelEdit)
            {
                this.SelectedNode.BeginEdit();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The menu is created here and held in no components container, so the tree
                // disposes it.
                this.contextMenu.Dispose();
            }
            base.Dispose(disposing);
        }

        private static string Key(WorkflowCategory.SpecialCategory category)
        {
            // Invariant digits keep keys saved under one culture matching under another;
            // SearchResults always gives "10".
            return ((int)category).ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
        {
            // Depth-first with each node before its children, including collapsed branches.
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in AllNodes(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private static WorkflowNode FindWorkflowNode(WorkflowCategoryNode node, PublishedWorkflow workflow)
        {
            // Matches by Equals on the PublishedWorkflow, not by node name, and the first match in
            // the folder wins.
            return node.Nodes.OfType<WorkflowNode>().FirstOrDefault(n => n.Workflow.ReferencedWorkflow.Equals(workflow));
        }

        private DialogResult RtlMessageBoxShow(string message, string caption)
        {
            // A right-to-left control gets a right-aligned box that reads right to left; otherwise
            // no options are passed.
            MessageBoxOptions options = this.RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0;
            return MessageBox.Show(this, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2, options);
        }

        private void RemoveSearchResults()
        {
            // Nothing happens without a search folder. The folder text, with its count, becomes
            // the dialog caption.
            WorkflowCategoryNode node = this.FindCategoryNode(WorkflowCategory.SpecialCategory.SearchResults);
            if (node != null && this.ConfirmDelete(DesignerStrings.GetString("Confirm_RemoveSearchResults"), node.Text, true))
            {
                // Clearing the results stops BuildTree from bringing the folder back.
                this.searchResults = null;
                node.Remove();
            }
        }

        private IEnumerable<WorkflowCategoryNode> CategoryNodes()
        {
            // A list snapshot, so callers can add or remove nodes under the root while iterating.
            // It is empty when there is no tree.
            return rootNode == null ? Enumerable.Empty<WorkflowCategoryNode>() : rootNode.Nodes.OfType<WorkflowCategoryNode>().ToList();
        }

        private WorkflowCategoryNode FindCategoryNode(WorkflowCategory.SpecialCategory category)
        {
            return this.CategoryNodes().FirstOrDefault(n => n.Category.Special == category);
        }

        private void BuildTree()
        {
            // Drops every node, so all folders are rebuilt from the current list and any old
            // placeholders are gone.
            this.Nodes.Clear();
            string serverName = connection.ServerName;
            // The root shows the server name and has None as its category.
            rootNode = new WorkflowCategoryNode(new WorkflowCategory(serverName, WorkflowCategory.SpecialCategory.None, true));
            this.Nodes.Add(rootNode);
            foreach (WorkflowCategory.SpecialCategory category in WorkflowCategory.ShownCategories)
            {
                // A folder is added only when the owner has not hidden it and the subclass allows
                // it.
                if (!this.hiddenCategories.Contains(category) && this.ShouldSpecialCategoryBeVisible(category))
                {
                    this.AddCategoryNode(category);
                }
            }
            if (searchResults != null)
            {
                // The search folder comes back after every rebuild while results are stored, with
                // its count in the text.
                WorkflowCategoryNode search = this.AddCategoryNode(WorkflowCategory.SpecialCategory.SearchResults);
                search.Text = string.Format(DesignerStrings.GetString("Category_SearchResultsCount"), searchResults.Count);
            }
        }

        private WorkflowCategoryNode AddCategoryNode(WorkflowCategory.SpecialCategory category)
        {
            WorkflowCategoryNode node = new WorkflowCategoryNode(new WorkflowCategory(WorkflowCategory.GetDisplayName(category), category, false));
            rootNode.Nodes.Add(node);
            if (this.LoadWorkflowsAsychronously)
            {
                // A placeholder child shows the expand button until the folder is filled.
                node.Nodes.Add(new TreeNode(string.Empty));
            }
            else
            {
                // Filling at once uses the list from the latest read.
                this.FillCategory(node);
            }
            return node;
        }

        private void EnsureLoaded(WorkflowCategoryNode node)
        {
            // Fills only once. Refresh and AddSearchResults call FillCategory directly when they
            // must refill.
            if (!node.IsLoaded)
            {
                this.FillCategory(node);
            }
        }

        private void FillCategory(WorkflowCategoryNode node)
        {
            // The search folder takes the stored results as they are; every other folder filters
            // the list through its rule.
            IEnumerable<PublishedWorkflow> members = node.Category.Special == WorkflowCategory.SpecialCategory.SearchResults
                ? (IEnumerable<PublishedWorkflow>)(searchResults ?? new List<PublishedWorkflow>())
                : this.workflows.Where(w => WorkflowCategory.Contains(node.Category.Special, w));
            // Clearing first removes the placeholder and any old nodes, so refilling never
            // duplicates.
            node.Nodes.Clear();
            foreach (PublishedWorkflow workflow in members)
            {
                node.Nodes.Add(new WorkflowNode(new WorkflowReference(workflow, node.Category)));
            }
            node.IsLoaded = true;
        }

        private TreeNode AddWorkflowNode(WorkflowCategoryNode node, PublishedWorkflow workflow)
        {
            // Null for an unloaded folder, whose nodes come at fill time, and for a workflow the
            // folder already lists.
            if (!node.IsLoaded || FindWorkflowNode(node, workflow) != null)
            {
                return null;
            }
            WorkflowNode workflowNode = new WorkflowNode(new WorkflowReference(workflow, node.Category));
            node.Nodes.Add(workflowNode);
            return workflowNode;
        }

        private void ApplyState(RefreshStateInfo state)
        {
            if (rootNode == null)
            {
                return;
            }
            // A null state, or one with RootExpanded, opens the root.
            if (state == null || state.RootExpanded)
            {
                rootNode.Expand();
            }
            if (state == null)
            {
                this.SelectedNode = rootNode;
                return;
            }
            // Expanding a folder fills it through OnBeforeExpand.
            foreach (WorkflowCategoryNode node in this.CategoryNodes())
            {
                if (state.ExpandedCategories.Contains(Key(node.Category.Special)))
                {
                    node.Expand();
                }
            }
            // A null SelectedCategory matches no folder, and the selection then stays as the
            // rebuild left it.
            WorkflowCategoryNode selectedCategory = this.CategoryNodes().FirstOrDefault(n => Key(n.Category.Special) == state.SelectedCategory);
            TreeNode selected = selectedCategory;
            if (selectedCategory != null && state.SelectedWorkflowId != 0)
            {
                this.EnsureLoaded(selectedCategory);
                // A workflow no longer in the folder, such as one deleted since the state was
                // saved, falls back to selecting the folder.
                selected = selectedCategory.Nodes.OfType<WorkflowNode>().FirstOrDefault(n => n.Workflow.ReferencedWorkflow.Id == state.SelectedWorkflowId) ?? (TreeNode)selectedCategory;
            }
            if (selected != null)
            {
                this.SelectedNode = selected;
            }
        }

        private void HandleContextMenuOpening(object sender, CancelEventArgs e)
        {
            // False from the virtual method cancels the opening.
            e.Cancel = !this.OnContextMenuOpening();
        }

        private void HandleContextMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // An error in a menu command becomes an Error notification, shown as a dialog unless a
            // handler sets Handled.
            try
            {
                this.OnContextMenuItemClicked(e.ClickedItem);
            }
            catch (Exception ex)
            {
                this.OnNotify(Notification.Error, ex);
            }
        }
    }
}
