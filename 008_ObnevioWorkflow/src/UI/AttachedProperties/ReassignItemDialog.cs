using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.UI.AttachedProperties
{
    /// <summary>
    /// This control is typically used in two situations: 1) If the attached property collection designer is removing a property, it will use this 
    /// control to let the user select another to replace it with in all the activities that reference it. 2) If the user has asked to rename a 
    /// property, and an other property already has that name, this control will be used to allow the user to select which of the two to use.
    /// </summary>
    public class ReassignItemDialog : Form
    {
        private AttachedPropertyCollectionDesigner designer = null;
        private IAttachedProperty property = null;

        private string helpTopic = "ReassignObject";

        /// <summary>
        /// Initialized the ReassignItemDialog
        /// </summary>
        public ReassignItemDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The attached property collection designer whose collection the property being replaced belongs to.
        /// </summary>
        public AttachedPropertyCollectionDesigner Designer
        {
            get
            {
                return designer;
            }

            set
            {
                designer = value;
            }
        }

        /// <summary>
        /// The attached property being replaced by another
        /// </summary>
        public IAttachedProperty ItemNameBeingReassigned
        {
            get
            {
                return property;
            }

            set
            {
                property = value;
                // Dereferences the value, so it must not be null; the label shows the property's
                // ToString text.
                uxName.Text = value.ToString();
            }
        }

        /// <summary>
        /// The attached property selected in the combo box by the user
        /// </summary>
        public IAttachedProperty SelectedProperty
        {
            get
            {
                // Items are wrapped in Display<IAttachedProperty> by SetEligibleProperties, so
                // anything else in the list (or no selection) yields null.
                Display<IAttachedProperty> d = uxNewObject.SelectedItem as Display<IAttachedProperty>;

                if (d != null)
                {
                    return d.Value;
                }

                return null;
            }
        }

        /// <summary>
        /// The names of the selected activities the user wants to replace the given property's usage in. A null value means all activities
        /// are selected. An empty set of names means no activities are selected.
        /// </summary>
        public HashSet<string> TargetedActivities
        {
            get
            {
                // if all references are selected, there is no need for a name list since all of them are to be reassigned
                if (uxAllReferences.Checked)
                {
                    return null;
                }

                HashSet<string> set = new HashSet<string>();

                // The tree is empty when no activity uses the property, so there is no root to
                // walk.
                if (uxActivityTree.Nodes.Count > 0)
                {
                    this.BuildCheckTree(uxActivityTree.Nodes[0], set);
                }

                return set;
            }
        }

        /// <summary>
        /// Sets what properties the user will be allowed to reassign the target property to. This should be every property of the target property's type,
        /// besides that same property itself.
        /// </summary>
        /// <param name="properties">The properties available</param>
        /// <param name="filterProperty">A single property to remove from the list (typically the target property to replace)</param>
        public void SetEligibleProperties(IAttachedPropertyCollection properties, IAttachedProperty filterProperty = null)
        {
            // Clearing first lets this be called again without duplicating entries.
            uxNewObject.Items.Clear();

            foreach (IAttachedProperty ap in properties)
            {
                // Reference comparison, so only that same instance is filtered out; null entries
                // are skipped so the combo never holds an empty item.
                if (ap != filterProperty && ap != null)
                {
                    Display<IAttachedProperty> d = new Display<IAttachedProperty>(ap);

                    uxNewObject.Items.Add(d);
                }
            }

            // With no eligible property nothing is selected, SelectedProperty stays null and OK is
            // disabled.
            if (uxNewObject.Items.Count > 0)
            {
                uxNewObject.SelectedIndex = 0;
            }

            uxOK.Enabled = this.SelectedProperty != null;
        }

        /// <summary>
        /// Builds the activity tree of all activities that use the selected property, excluding the ones that don't use it.
        /// </summary>
        /// <param name="rootActivity">The root activity to start with</param>
        public void BuildActivityTree(ICompositeActivityProxyEx rootActivity)
        {
            // The root node is always created, but it is only added to the tree when some
            // descendant or the root itself uses the property.
            TreeNode node = CreateActivityNode(rootActivity);

            if (ProcessComposite(rootActivity, node))
            {
                node.ExpandAll();
                uxActivityTree.Nodes.Add(node);
                uxNoActivitiesLabel.Visible = false;
            }
            else
            {
                uxNoActivitiesLabel.Visible = true;
            }
        }

        /// <summary>
        /// Creates a tree node from an activity proxy (representing an activity in the design tree coreresponding to the proxy) so that it
        /// can be inserted into the activity tree users use to select eligible activities to reassign to
        /// </summary>
        /// <param name="activityProxy">The proxy to create the node from</param>
        /// <returns>TreeNode for the activity tree</returns>
        public TreeNode CreateActivityNode(IActivityProxyEx activityProxy)
        {
            TreeNode tn = new TreeNode();
            tn.Name = activityProxy.SafeName;
            tn.Text = activityProxy.DisplayName;
            Type t = activityProxy.GetType();
            // Images are keyed by proxy type, so each activity type loads its icon once and later
            // nodes of that type reuse it.
            String iconKey = t.AssemblyQualifiedName;
            if (!this.uxImageList.Images.ContainsKey(iconKey))
            {
                Image icon = ActivityUIFactory.GetActivityImage(activityProxy, 1.0M, false);
                // When no image is available the key is still assigned; the node simply shows no
                // matching image.
                if (icon != null)
                {
                    this.uxImageList.Images.Add(iconKey, icon);
                }
            }

            tn.ImageKey = iconKey;
            tn.SelectedImageKey = tn.ImageKey;

            // Nodes start checked so that switching to selected references initially targets every
            // listed activity.
            tn.Checked = true;
            return tn;
        }

        /// <summary>
        /// Recursively adds activities from the design tree to the activity tree used to select the eligible activities to reassign to. 
        /// A composite activity proxy will be added to the tree as long as one or more of its children are added.
        /// </summary>
        /// <param name="parentActivity">ICompositeActivityProxy of an activity in the designer tree being examined.</param>
        /// <param name="parentNode">The activity node being added to based on the selected attached property.</param>
        /// <returns>bool indicating whether any nodes have been added from the design tree.</returns>
        public bool ProcessComposite(ICompositeActivityProxyEx parentActivity, TreeNode parentNode)
        {
            // Relies on Designer and ItemNameBeingReassigned having been set before the tree is
            // built.
            bool expanded = false;

            // add the root activity first, if it uses the property (the property reference meant the attached property collection)
            if (designer.IsPropertyUsed(parentActivity, this.property))
            {
                expanded = true;
            }

            foreach (IActivityProxyEx activity in parentActivity.Children)
            {
                TreeNode childNode = null;
                bool nodeIsPopulated = false;

                // add the activity if it uses the property (the property reference meant the attached property collection)
                if (designer.IsPropertyUsed(activity, this.property))
                {
                    expanded = true;
                    childNode = CreateActivityNode(activity);
                    parentNode.Nodes.Add(childNode);
                    nodeIsPopulated = true;
                }

                if (activity is ICompositeActivityProxyEx)
                {
                    // A composite that does not use the property still needs a node to hold its
                    // descendants; it is only attached below if one of them is added.
                    if (childNode == null)
                    {
                        childNode = CreateActivityNode(activity);
                    }

                    // The recursive call runs before the check, so an already attached composite
                    // still gets its own children filled in; the extra add is skipped to avoid
                    // inserting it twice.
                    if (ProcessComposite((ICompositeActivityProxyEx)activity, childNode) && !nodeIsPopulated)
                    {
                        childNode.Expand();
                        expanded = true;
                        parentNode.Nodes.Add(childNode);
                    }
                }
            }

            return expanded;
        }

        private void HandleSelectedItemChanged(object sender, EventArgs e)
        {
            uxOK.Enabled = this.SelectedProperty != null;
        }

        /// <summary>
        /// Called when help is requested
        /// </summary>
        /// <param name="hevent">The help event arguments</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Marking the event handled before showing help keeps the base class from also
            // processing the request.
            hevent.Handled = true;

            this.ShowHelp(false);

            base.OnHelpRequested(hevent);
        }

        private void HandleHelpClicked(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        private void ShowHelp(bool fromButton)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, this.helpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.Keyboard, null);
        }

        private void HandleSelectedReferencesCheckChanged(object sender, EventArgs e)
        {
            uxActivityTree.Enabled = uxSelectedReferences.Checked;
        }

        /// <summary>
        /// Walks the whole subtree, so a checked child is collected even when its parent is
        /// unchecked; duplicate names collapse in the set.
        /// </summary>
        private void BuildCheckTree(TreeNode node, HashSet<string> names)
        {
            if (node.Checked)
            {
                names.Add(node.Name);
            }

            foreach (TreeNode child in node.Nodes)
            {
                BuildCheckTree(child, names);
            }
        }

        private void HandleActivityNodeChecked(object sender, TreeViewEventArgs e)
        {
            // Only direct children are set here, but each assignment raises AfterCheck again, so
            // the change cascades down the whole subtree.
            this.CheckChildren(e.Node.Nodes, e.Node.Checked);
        }

        private void CheckChildren(TreeNodeCollection treeNodeCollection, bool isChecked)
        {
            foreach (TreeNode node in treeNodeCollection)
            {
                node.Checked = isChecked;
            }
        }

        #region Windows Forms Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Runs whether or not disposing is true, so the help registration is removed on both
            // paths.
            LfHelpProvider.UnregisterControl(this);

            // let the base class dispose as well
            base.Dispose(disposing);
        }

        

        /// <summary>
        /// This method is necessary to support the Visual Studio Designer
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReassignItemDialog));
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxNewObjectLabel = new System.Windows.Forms.Label();
            this.uxNewObject = new System.Windows.Forms.ComboBox();
            this.uxName = new System.Windows.Forms.Label();
            this.uxAllReferences = new System.Windows.Forms.RadioButton();
            this.uxSelectedReferences = new System.Windows.Forms.RadioButton();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxActivityTree = new System.Windows.Forms.TreeView();
            this.uxImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxNoActivitiesLabel = new System.Windows.Forms.Label();
            this.uxContainer = new Obnevio.UI.FlowPanelWithLabels();
            this.uxContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxNameLabel
            // 
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.Name = "uxNameLabel";
            // 
            // uxNewObjectLabel
            // 
            resources.ApplyResources(this.uxNewObjectLabel, "uxNewObjectLabel");
            this.uxNewObjectLabel.Name = "uxNewObjectLabel";
            // 
            // uxNewObject
            // 
            resources.ApplyResources(this.uxNewObject, "uxNewObject");
            this.uxNewObject.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxNewObject.FormattingEnabled = true;
            this.uxNewObject.Name = "uxNewObject";
            this.uxNewObject.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedItemChanged);
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.AutoEllipsis = true;
            this.uxName.Name = "uxName";
            // 
            // uxAllReferences
            // 
            resources.ApplyResources(this.uxAllReferences, "uxAllReferences");
            this.uxAllReferences.Checked = true;
            this.uxAllReferences.Name = "uxAllReferences";
            this.uxAllReferences.TabStop = true;
            this.uxAllReferences.UseVisualStyleBackColor = true;
            // 
            // uxSelectedReferences
            // 
            resources.ApplyResources(this.uxSelectedReferences, "uxSelectedReferences");
            this.uxSelectedReferences.Name = "uxSelectedReferences";
            this.uxSelectedReferences.UseVisualStyleBackColor = true;
            this.uxSelectedReferences.CheckedChanged += new System.EventHandler(this.HandleSelectedReferencesCheckChanged);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxActivityTree
            // 
            resources.ApplyResources(this.uxActivityTree, "uxActivityTree");
            this.uxActivityTree.CheckBoxes = true;
            this.uxActivityTree.FullRowSelect = true;
            this.uxActivityTree.HideSelection = false;
            this.uxActivityTree.ImageList = this.uxImageList;
            this.uxActivityTree.Name = "uxActivityTree";
            this.uxActivityTree.ShowRootLines = false;
            this.uxActivityTree.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.HandleActivityNodeChecked);
            // 
            // uxImageList
            // 
            this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.uxImageList, "uxImageList");
            this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
            // 
            // uxNoActivitiesLabel
            // 
            resources.ApplyResources(this.uxNoActivitiesLabel, "uxNoActivitiesLabel");
            this.uxNoActivitiesLabel.BackColor = System.Drawing.SystemColors.Window;
            this.uxNoActivitiesLabel.Name = "uxNoActivitiesLabel";
            // 
            // uxContainer
            // 
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Control1 = this.uxName;
            this.uxContainer.Control2 = this.uxNewObject;
            this.uxContainer.Controls.Add(this.uxName);
            this.uxContainer.Controls.Add(this.uxNameLabel);
            this.uxContainer.Controls.Add(this.uxNewObject);
            this.uxContainer.Controls.Add(this.uxNewObjectLabel);
            this.uxContainer.Label1 = this.uxNameLabel;
            this.uxContainer.Label2 = this.uxNewObjectLabel;
            this.uxContainer.MinimumControlWidth = 0;
            this.uxContainer.Name = "uxContainer";
            // 
            // ReassignItemDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNoActivitiesLabel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxActivityTree);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxSelectedReferences);
            this.Controls.Add(this.uxAllReferences);
            this.Controls.Add(this.uxContainer);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReassignItemDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxContainer.ResumeLayout(false);
            this.uxContainer.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region Controls

        private System.ComponentModel.IContainer components;
        private Label uxNameLabel;
        private Label uxNewObjectLabel;
        private ComboBox uxNewObject;
        private Label uxName;
        private RadioButton uxAllReferences;
        private RadioButton uxSelectedReferences;
        private Button uxOK;
        private TreeView uxActivityTree;
        private Button uxCancel;
        private Button uxHelp;
        private ImageList uxImageList;
        private Label uxNoActivitiesLabel;
        private Obnevio.UI.FlowPanelWithLabels uxContainer;

        #endregion
    }
}
