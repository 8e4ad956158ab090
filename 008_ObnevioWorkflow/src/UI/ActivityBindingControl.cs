#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Conditions;
using Obnevio.ComponentModel;

#endregion Using directives

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Activity Binding Control
    /// </summary>
    public class ActivityBindingControl : Obnevio.UI.RtlUserControl
    {
        #region Field
        /// <summary>
        /// Whethe the ActivityBindingControl is readonly
        /// set to true means user cannot change the binding of the property
        /// </summary>
        private bool readOnly = false;
        private IContainer components;
        private ImageList uxImageList;
        private TreeView uxBindingSites;
        private static string propertyImageKey = "property";
        private Label uxNoBindingSitesLabel;
        /// <summary>
        /// Whether an activity without a parent is treated as no binding.
        /// </summary>
        private bool checkActivityParentForNull = true;
        #endregion Field

        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public ActivityBindingControl()
        {
            InitializeComponent();
            this.uxBindingSites.ShowRootLines = false;
            this.uxBindingSites.BeforeCollapse += new TreeViewCancelEventHandler(HandleBindingSiteCollapsed);

            // The icon is only needed to produce the bitmap; the image added to the list comes
            // from ToBitmap.
            using (Icon smallIcon = new Icon(global::Obnevio.Workflow.Resources.SelectionIndicator, new Size(16, 16)))
            {
                Image img = smallIcon.ToBitmap();
                this.uxImageList.Images.Add(ActivityBindingControl.propertyImageKey, img);
            }
        }

        #endregion Constructors

        #region Events
        
        /// <summary>
        /// Event that is triggered when binding site is selected
        /// </summary>
        public event EventHandler ActivitySelectedChanged;

        /// <summary>
        /// Event that is triggered when binding site is double clicked
        /// </summary>
        public event EventHandler ItemDoubleClicked;
        #endregion Events

        #region Properties

        /// <summary>
        /// Whether a selected activity without a parent is treated as no binding.
        /// </summary>
        [Browsable(false)]
        public bool CheckActivityParentForNull
        {
            get
            {
                return this.checkActivityParentForNull;
            }
            set
            {
                this.checkActivityParentForNull = value;
            }
        }

        /// <summary>
        /// To tell whether this control is readonly
        /// true means you cannot change the activity it binded to
        /// </summary>
        [Browsable(false)]
        public bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
            set
            {
                this.readOnly = value;
            }
        }

        /// <summary>
        /// Whether a valid binding is selected
        /// </summary>
        [
        Browsable(false),
        ]
        public bool IsValidBindingSelected
        {
            get
            {
                TreeNode selectedNode = this.uxBindingSites.SelectedNode;
                ActivityBindingUtil.BindablePropertyInfo propInfo = null;

                if (selectedNode != null)
                {
                    propInfo = selectedNode.Tag as ActivityBindingUtil.BindablePropertyInfo;
                }

                // A valid binding is a property node (its Tag is a BindablePropertyInfo) sitting
                // directly under an activity node. Selecting an activity node by itself never
                // counts.
                return (
                    selectedNode != null &&
                    propInfo != null &&
                    selectedNode.Parent != null &&
                    selectedNode.Parent.Tag is IActivityProxyEx
                    );
            }
        }

        /// <summary>
        /// The binding activity
        /// </summary>
        [
        Browsable(false),
        ]
        public IActivityProxyEx BindingActivity
        {
            get
            {
                if (!IsValidBindingSelected)
                {
                    return null;
                }

                IActivityProxyEx proxy = (IActivityProxyEx)this.uxBindingSites.SelectedNode.Parent.Tag;

                // While CheckActivityParentForNull is set, an activity with no parent (the root)
                // is rejected, so its own properties cannot be bound. Clear the flag to allow
                // them.
                if (proxy == null
                   || (proxy.Parent == null && this.CheckActivityParentForNull)
                   )
                {
                    return null;
                }

                return (IActivityProxyEx)this.uxBindingSites.SelectedNode.Parent.Tag;
            }
        }

        /// <summary>
        /// The binding property on the selected activity
        /// </summary>
        [
        Browsable(false),
        ]
        public string BindingProperty
        {
            get
            {
                if (!IsValidBindingSelected)
                {
                    return null;
                }

                IActivityProxyEx proxy = (IActivityProxyEx)this.uxBindingSites.SelectedNode.Parent.Tag;

                if (proxy == null
                   || (proxy.Parent == null && this.CheckActivityParentForNull)
                   )
                {
                    return null;
                }

                // A property node's Name holds the real property name, never the displayed text,
                // which may be the override.
                return this.uxBindingSites.SelectedNode.Name;
            }
        }

        /// <summary>
        /// Text to show when there's no bindings available.
        /// </summary>
        [
        Localizable(true),
        ]
        public string NoBindingsText
        {
            get { return this.uxNoBindingSitesLabel.Text; }
            set
            {
                // Null or empty values are ignored, keeping the previous text.
                if (!string.IsNullOrEmpty(value))
                {
                    this.uxNoBindingSitesLabel.Text = value;
                }
            }
        }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Selects the node that matches the binding
        /// </summary>
        /// <param name="binding">binding</param>
        public void SetBinding(ActivityBindingProxy binding)
        {
            if (binding != null)
            {
                TreeNode node = this.FindNode(this.uxBindingSites.Nodes, binding.BoundActivity, binding.BoundProperty);

                if (node != null)
                {
                    this.uxBindingSites.SelectedNode = node;
                    return;
                }
            }

            // This fallback also runs for a null binding or one with no match. It selects the
            // root's first child node, or the root itself when it has no children. With an empty
            // tree the selection is left unchanged.
            if (this.uxBindingSites.Nodes.Count > 0)
            {
                if (this.uxBindingSites.Nodes[0].Nodes.Count > 0)
                {
                    this.uxBindingSites.SelectedNode = this.uxBindingSites.Nodes[0].Nodes[0];
                }
                else
                {
                    this.uxBindingSites.SelectedNode = this.uxBindingSites.Nodes[0];
                }
            }
        }

        /// <summary>
        /// Initialize the activity tree
        /// </summary>
        /// <param name="proxy">
        /// Which activities is this property located
        /// </param>
        /// <param name="bindingTypes">
        /// which types of field to searching for binding
        /// </param>
        public void InitActivitiesTree(IActivityProxyEx proxy, Type[] bindingTypes)
        {
            this.InitActivitiesTree(proxy, (string)null, bindingTypes);
        }

        /// <summary>
        /// This method takes an additional parameter to allow you to overried the name of the target bindable
        /// property. For a particular task, you could override the property name with a more task-specific
        /// name of the property that is displayed in the binding tree. For example, the AssignTask task has
        /// a property named AssignedToList that you can bind to. In this case, the override would be "To" so
        /// the node would appear as "To" in the tree instead of "AssignedToList".
        /// </summary>
        /// <param name="proxy"></param>
        /// <param name="bindingTargetPropertyNameOverride"></param>
        /// <param name="bindingTypes"></param>
        public void InitActivitiesTree(IActivityProxyEx proxy, string bindingTargetPropertyNameOverride, Type[] bindingTypes)
        {
            ActivityBindingUtil.ActivityBindingNode rootNode = Obnevio.Workflow.ComponentModel.ActivityBindingUtil.GetActivityBindingTree(proxy, bindingTypes);

            // The old tree is cleared even when no root node comes back, so a failed lookup shows
            // the empty-tree label.
            this.uxBindingSites.Nodes.Clear();

            if (rootNode != null)
            {
                this.uxBindingSites.SuspendLayout();
                this.AddProxyNode(rootNode, bindingTargetPropertyNameOverride, null);
                this.uxBindingSites.ResumeLayout();

                // GetNodeCount(true) counts every node at every depth, activities and property
                // nodes alike. For example, a root with 3 child activities holding 5 properties
                // each is 1 + 3 + 15 = 19 nodes, so the tree starts collapsed. At 18 or fewer it
                // opens fully.
                if (this.uxBindingSites.GetNodeCount(true) > 18)
                {
                    this.uxBindingSites.CollapseAll();
                }
                else
                {
                    this.uxBindingSites.ExpandAll();
                }
            }

            if (this.uxBindingSites.Nodes.Count == 0)
            {
                this.uxNoBindingSitesLabel.Visible = true;
                // The label is brought in front of the tree so it shows in place of the empty
                // list.
                this.uxNoBindingSitesLabel.BringToFront();
            }
            else
            {
                this.uxNoBindingSitesLabel.Visible = false;
            }
        }

        /// <summary>
        /// AddProxyNode Method
        /// </summary>
        /// <param name="activityNode">activity node</param>
        /// <param name="bindingTargetPropertyNameOverride">bindingTargetPropertyNameOverride</param>
        /// <param name="parentTreeNode">parent node</param>
        private void AddProxyNode(Obnevio.Workflow.ComponentModel.ActivityBindingUtil.ActivityBindingNode activityNode, string bindingTargetPropertyNameOverride, TreeNode parentTreeNode)
        {
            IActivityProxyEx proxy = activityNode.Activity;

            // A null activity skips its properties and its whole subtree of children.
            if (proxy != null)
            {
                // An activity is greyed out when it or any ancestor is disabled, and its property
                // nodes get the same grey.
                bool isDisabled = !proxy.Enabled || proxy.IsAncestorDisabled;

                string imageKey = this.GetImageKey(proxy, isDisabled);

                TreeNode newtNode = new TreeNode(proxy.DisplayName);
                newtNode.ImageKey = imageKey;
                newtNode.SelectedImageKey = imageKey;
                newtNode.Name = proxy.SafeName;
                newtNode.Tag = proxy;
                newtNode.ForeColor = (isDisabled ? Color.Gray : this.uxBindingSites.ForeColor);

                if (parentTreeNode != null)
                {
                    parentTreeNode.Nodes.Add(newtNode);
                }
                else
                {
                    // Only a top-level node is expanded as it is added; deeper nodes wait for the
                    // expand or collapse step after the build.
                    newtNode.Expand();
                    this.uxBindingSites.Nodes.Add(newtNode);
                }

                foreach (ActivityBindingUtil.BindablePropertyInfo bpinfo in activityNode.Data)
                {
                    // The override replaces the display text of every property at every level of
                    // the tree. Name keeps the real property name, so BindingProperty and FindNode
                    // are unaffected.
                    string friendlyName = string.IsNullOrEmpty(bindingTargetPropertyNameOverride) ? bpinfo.DisplayName : bindingTargetPropertyNameOverride;

                    TreeNode propNode = new TreeNode(friendlyName);
                    propNode.Name = bpinfo.PropertyName;
                    propNode.Tag = bpinfo;
                    propNode.ImageKey = ActivityBindingControl.propertyImageKey;
                    propNode.SelectedImageKey = ActivityBindingControl.propertyImageKey;
                    propNode.ForeColor = (isDisabled ? Color.Gray : this.uxBindingSites.ForeColor);
                    propNode.ToolTipText = bpinfo.Description;
                    newtNode.Nodes.Add(propNode);
                }

                foreach (ActivityBindingUtil.ActivityBindingNode childActivityNode in activityNode.Children)
                {
                    this.AddProxyNode(childActivityNode, bindingTargetPropertyNameOverride, newtNode);
                }
            }
        }


        /// <summary>
        /// GetImageKey Method
        /// </summary>
        /// <param name="proxy">proxy</param>
        /// <param name="disabled">disabled</param>
        /// <returns>string</returns>
        private string GetImageKey(IActivityProxyEx proxy, bool disabled)
        {
            Type type = proxy.GetType();

            // Images are cached per proxy type, with a separate key for the disabled look, so each
            // image is built once per control.
            string key = (disabled ? "[Disabled] " + type.AssemblyQualifiedName : type.AssemblyQualifiedName);

            if (!this.uxImageList.Images.ContainsKey(key))
            {
                Image image = ActivityUIFactory.GetActivityImage(proxy, 1.0m, disabled);

                if (image != null)
                {
                    this.uxImageList.Images.Add(key, image);
                }
                else
                {
                    // No image means no cache entry and a null key, so a later call for the same
                    // type tries again.
                    return null;
                }
            }

            return key;
        }

        /// <summary>
        /// HandleBindingSiteCollapsed method
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">TreeViewCancelEventArgs</param>
        void HandleBindingSiteCollapsed(object sender, TreeViewCancelEventArgs e)
        {
            // Only the first root node refuses to collapse, so the top activity stays open even
            // after CollapseAll. Every other node collapses normally.
            e.Cancel = e.Node == this.uxBindingSites.Nodes[0];
        }

        /// <summary>
        /// Triggers the internal ActivitySelectedChanged event when the node selection changes.
        /// </summary>
        /// <param name="sender">
        /// Event sender
        /// </param>
        /// <param name="e">
        /// Event args
        /// </param>
        void HandleNodeSelected(object sender, TreeViewEventArgs e)
        {
            if (this.ActivitySelectedChanged != null)
            {
                // The sender passed is null, not this control.
                this.ActivitySelectedChanged(null, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Find TreeNode based on name
        /// </summary>
        /// <param name="nodes">node collection</param>
        /// <param name="activity">activity name</param>
        /// <param name="property">property name</param>
        /// <returns>target tree node</returns>
        private TreeNode FindNode(TreeNodeCollection nodes, string activity, string property)
        {
            foreach (TreeNode node in nodes)
            {
                // The activity is matched against the displayed text case-insensitively, while the
                // property is matched against Name with an exact, case-sensitive comparison.
                if (string.Equals(node.Text, activity, StringComparison.OrdinalIgnoreCase))
                {
                    // Once an activity's text matches, only its direct property nodes are checked
                    // and its child activities are not searched. If the property is missing there,
                    // the search moves on to the sibling nodes.
                    foreach (TreeNode propNode in node.Nodes)
                    {
                        if (propNode.Name == property)
                        {
                            return propNode;
                        }
                    }
                }
                else if (node.Nodes.Count > 0)
                {
                    TreeNode found = this.FindNode(node.Nodes, activity, property);

                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return null;
        }

        private void uxBindingSites_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            // Read-only only blocks changing an existing selection, so the first selection made by
            // SetBinding still goes through.
            if (this.uxBindingSites.SelectedNode != null)
            {
                e.Cancel = ReadOnly;
            }
        }
        
        private void uxBindingSites_DoubleClick(object sender, EventArgs e)
        {
            if (ItemDoubleClicked != null)
            {
                ItemDoubleClicked(this, e);
            }
        }

        #endregion Methods

        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// whether to cleanup both managed and unmanaged resources
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ActivityBindingControl));
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxBindingSites = new System.Windows.Forms.TreeView();
            this.uxNoBindingSitesLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxBindingSites
            // 
            resources.ApplyResources(this.uxBindingSites, "uxBindingSites");
            this.uxBindingSites.HideSelection = false;
            this.uxBindingSites.ImageList = this.uxImageList;
            this.uxBindingSites.Name = "uxBindingSites";
            this.uxBindingSites.ShowNodeToolTips = true;
            this.uxBindingSites.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.uxBindingSites_BeforeSelect);
            this.uxBindingSites.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.HandleNodeSelected);
            this.uxBindingSites.DoubleClick += new System.EventHandler(this.uxBindingSites_DoubleClick);
            // 
            // uxNoBindingSitesLabel
            // 
            resources.ApplyResources(this.uxNoBindingSitesLabel, "uxNoBindingSitesLabel");
            this.uxNoBindingSitesLabel.BackColor = System.Drawing.SystemColors.Window;
            this.uxNoBindingSitesLabel.Name = "uxNoBindingSitesLabel";
            // 
            // ActivityBindingControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNoBindingSitesLabel);
            this.Controls.Add(this.uxBindingSites);
            this.Name = "ActivityBindingControl";
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #endregion Designer
    }
}
