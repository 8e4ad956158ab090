/*
 * Shows the workflow category tree in the rule manager and extends its inherited context menu with
 * workflow commands and global commands. Clicks, double-clicks and the Delete key are turned into
 * CommandIssued events carrying a Command and, for the workflow commands, the selected node's
 * referenced workflow. The tree does not view, export or delete anything itself; that work is left
 * to subscribers. When reading the selected node throws, the exception is reported through
 * OnNotify as an error instead of being rethrown. The visibility of the special folders and the
 * delete prompts both depend on WFSettings.Current, and the delete prompt writes the user's "show
 * again" choice back to those settings.
 */
using System;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;
using System.Drawing;
using System.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Project.Feedback;
using WorkflowResources = Obnevio.Workflow.Resources;

namespace Obnevio.Workflow.UI
{
    public class RuleManagerTree : WorkflowCategoryTree
    {

        /// <summary>
        /// Event data pairing a Command with an optional object; the pairing is done by the
        /// NotificationEventArgs base.
        /// </summary>
        public class CommandIssuedEventArgs : Obnevio.NotificationEventArgs<Command>
        {
            public CommandIssuedEventArgs(Command command, object data)
                : base(command, data) { }
        }

        public event EventHandler<CommandIssuedEventArgs> CommandIssued;

        /// <summary>
        /// ViewWorkflow, ExportWorkflow and DeleteWorkflow carry the referenced workflow as their
        /// data. The two create commands, ShowOptions and ShowHelp carry null.
        /// </summary>
        public enum Command
        {
            ViewWorkflow,
            DeleteWorkflow,
            CreateNewConditionRule,
            CreateNewScheduleRule,
            ShowOptions,
            ShowHelp,
            ExportWorkflow
        }

        private ToolStripMenuItem uxExportWorkflow;
        private ToolStripMenuItem uxViewWorkflow;
        private ToolStripMenuItem uxDeleteWorkflow;
        private ToolStripMenuItem uxCreateNewConditionRule;
        private ToolStripMenuItem uxCreateNewScheduleRule;
        private ToolStripSeparator uxCreateSeparator;
        private ToolStripSeparator uxGlobalActionsSeparator;
        private ToolStripMenuItem uxOptions;
        private ToolStripMenuItem uxHelp;

        public RuleManagerTree()
        {
            InitializeComponent();
            // Each icon is loaded at 16x16 and copied into a bitmap. The icon itself is disposed
            // right away, and the bitmap stays as the menu image.
            using (Icon icon = new Icon(WorkflowResources.Download, 16, 16))
                this.uxViewWorkflow.Image = icon.ToBitmap();
            using (Icon icon = new Icon(WorkflowResources.ExportWorkflow, 16, 16))
                this.uxExportWorkflow.Image = icon.ToBitmap();
            using (Icon icon = new Icon(WorkflowResources.DeleteWorkflow, 16, 16))
                this.uxDeleteWorkflow.Image = icon.ToBitmap();
            using (Icon icon = new Icon(WorkflowResources.Rule, 16, 16))
                this.uxCreateNewConditionRule.Image = icon.ToBitmap();
            using (Icon icon = new Icon(WorkflowResources.Schedule, 16, 16))
                this.uxCreateNewScheduleRule.Image = icon.ToBitmap();
            using (Icon icon = new Icon(WorkflowResources.HelpIcon, 16, 16))
                this.uxHelp.Image = icon.ToBitmap();

            // View, export and delete go at the very top of the menu. The create items and their
            // separator go right after the inherited "uxActionsSeparator". Options and help go at
            // the end. If that key is missing, IndexOfKey returns -1, so the create items are
            // inserted at index 0, above view.
            int insertIndex = 0;

            this.ContextMenu.Items.Insert(insertIndex++, this.uxViewWorkflow);
            this.ContextMenu.Items.Insert(insertIndex++, this.uxExportWorkflow);
            this.ContextMenu.Items.Insert(insertIndex++, this.uxDeleteWorkflow);

            // add actions
            insertIndex = this.ContextMenu.Items.IndexOfKey("uxActionsSeparator") + 1;
            this.ContextMenu.Items.Insert(insertIndex++, this.uxCreateNewConditionRule);
            this.ContextMenu.Items.Insert(insertIndex++, this.uxCreateNewScheduleRule);
            this.ContextMenu.Items.Insert(insertIndex++, this.uxCreateSeparator);

            // add global options
            this.ContextMenu.Items.Add(this.uxGlobalActionsSeparator);
            this.ContextMenu.Items.Add(this.uxOptions);
            this.ContextMenu.Items.Add(this.uxHelp);
        }

        /// <summary>
        /// Each item's Name is also the key that ApplyResources uses to load its text and other
        /// localized properties.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuleManagerTree));
            this.uxViewWorkflow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxExportWorkflow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDeleteWorkflow = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCreateNewConditionRule = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCreateNewScheduleRule = new System.Windows.Forms.ToolStripMenuItem();
            this.uxCreateSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxGlobalActionsSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.uxHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // uxViewWorkflow
            // 
            this.uxViewWorkflow.Name = "uxViewWorkflow";
            resources.ApplyResources(this.uxViewWorkflow, "uxViewWorkflow");
            // 
            // uxExportWorkflow
            // 
            this.uxExportWorkflow.Name = "uxExportWorkflow";
            resources.ApplyResources(this.uxExportWorkflow, "uxExportWorkflow");
            // 
            // uxDeleteWorkflow
            // 
            this.uxDeleteWorkflow.Name = "uxDeleteWorkflow";
            resources.ApplyResources(this.uxDeleteWorkflow, "uxDeleteWorkflow");
            // 
            // uxCreateNewConditionRule
            // 
            this.uxCreateNewConditionRule.Name = "uxCreateNewConditionRule";
            resources.ApplyResources(this.uxCreateNewConditionRule, "uxCreateNewConditionRule");
            // 
            // uxCreateNewScheduleRule
            // 
            this.uxCreateNewScheduleRule.Name = "uxCreateNewScheduleRule";
            resources.ApplyResources(this.uxCreateNewScheduleRule, "uxCreateNewScheduleRule");
            // 
            // uxCreateSeparator
            // 
            this.uxCreateSeparator.Name = "uxCreateSeparator";
            resources.ApplyResources(this.uxCreateSeparator, "uxCreateSeparator");
            // 
            // uxGlobalActionsSeparator
            // 
            this.uxGlobalActionsSeparator.Name = "uxGlobalActionsSeparator";
            resources.ApplyResources(this.uxGlobalActionsSeparator, "uxGlobalActionsSeparator");
            // 
            // uxOptions
            // 
            this.uxOptions.Name = "uxOptions";
            resources.ApplyResources(this.uxOptions, "uxOptions");
            // 
            // uxHelp
            // 
            this.uxHelp.Name = "uxHelp";
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Workflow commands are shown and enabled only when the selected node is a WorkflowNode.
        /// Folders and empty selections hide them. Options and help are always available.
        /// </summary>
        protected override bool OnContextMenuOpening()
        {
            bool wkflowSelected = this.SelectedNode is WorkflowNode;

            uxViewWorkflow.Visible = wkflowSelected;
            uxViewWorkflow.Enabled = wkflowSelected;
            uxExportWorkflow.Visible = wkflowSelected;
            uxExportWorkflow.Enabled = wkflowSelected;
            uxDeleteWorkflow.Visible = wkflowSelected;
            uxDeleteWorkflow.Enabled = wkflowSelected;

            uxCreateNewConditionRule.Visible = wkflowSelected;
            uxCreateNewConditionRule.Enabled = wkflowSelected;
            uxCreateNewScheduleRule.Visible = wkflowSelected;
            uxCreateNewScheduleRule.Enabled = wkflowSelected;
            // Only visibility is set for the separator, since separators are not clickable.
            uxCreateSeparator.Visible = wkflowSelected;

            uxOptions.Visible = true;
            uxOptions.Enabled = true;
            uxHelp.Visible = true;
            uxHelp.Enabled = true;

            // Whatever the base returns is passed on unchanged.
            return base.OnContextMenuOpening();
        }

        /// <summary>
        /// Each item handled here records the command for feedback, closes the menu and raises
        /// CommandIssued, then returns true. Items not handled here go to the base.
        /// </summary>
        protected override bool OnContextMenuItemClicked(ToolStripItem clickedItem)
        {
            // feedback
            if (clickedItem == this.uxViewWorkflow)
            {
                CommandTracker.RecordCommand("RuleManagerTree.ViewWorkflow", "ContextMenu");
                // ViewWorkflow
                ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                // The cast throws if the selected node is not a WorkflowNode, for example if the
                // selection changed after the menu opened. The exception is reported as an error
                // rather than thrown.
                try
                {
                    WorkflowReference workflowRef = ((WorkflowNode)SelectedNode).Workflow;
                    this.OnCommandIssued(Command.ViewWorkflow, workflowRef.ReferencedWorkflow);
                }
                catch (Exception ex)
                {
                    this.OnNotify(Notification.Error, ex);
                }

                return true;
            }
            else if (clickedItem == this.uxExportWorkflow)
            {
                CommandTracker.RecordCommand("RuleManagerTree.ExportWorkflow", "ContextMenu");
                // ExportWorkflow
                ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                try
                {
                    WorkflowReference workflowRef = ((WorkflowNode)SelectedNode).Workflow;
                    this.OnCommandIssued(Command.ExportWorkflow, workflowRef.ReferencedWorkflow);
                }
                catch (Exception ex)
                {
                    this.OnNotify(Notification.Error, ex);
                }

                return true;
            }
            else if (clickedItem == this.uxDeleteWorkflow)
            {
                CommandTracker.RecordCommand("RuleManagerTree.DeleteWorkflow", "ContextMenu");
                // DeleteWorkflow
                DeleteSelectedWorkflow();
                return true;
            }
            else if (clickedItem == this.uxCreateNewConditionRule)
            {
                CommandTracker.RecordCommand("RuleManagerTree.NewCondition", "ContextMenu");
                // Create New Starting Rule
                this.ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                try
                {
                    var workflow = ((WorkflowNode)SelectedNode).Workflow.ReferencedWorkflow;
                    // The event carries no data here. The cast in the previous line still means a
                    // selection that is not a workflow ends in the error notification.
                    this.OnCommandIssued(Command.CreateNewConditionRule, null);
                }
                catch (Exception ex)
                {
                    this.OnNotify(Notification.Error, ex);
                }

                return true;
            }
            else if (clickedItem == this.uxCreateNewScheduleRule)
            {
                CommandTracker.RecordCommand("RuleManagerTree.NewSchedule", "ContextMenu");
                // Create New Starting Rule
                this.ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                try
                {
                    var workflow = ((WorkflowNode)SelectedNode).Workflow.ReferencedWorkflow;
                    this.OnCommandIssued(Command.CreateNewScheduleRule, null);
                }
                catch (Exception ex)
                {
                    this.OnNotify(Notification.Error, ex);
                }

                return true;
            }
            else if (clickedItem == this.uxOptions)
            {
                // Options and help do not depend on the selection, so they need no try block.
                CommandTracker.RecordCommand("RuleManagerTree.Options", "ContextMenu");
                this.ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                this.OnCommandIssued(Command.ShowOptions, null);
                return true;
            }
            else if (clickedItem == this.uxHelp)
            {
                CommandTracker.RecordCommand("RuleManagerTree.Help", "ContextMenu");
                this.ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                this.OnCommandIssued(Command.ShowHelp, null);
                return true;
            }

            return base.OnContextMenuItemClicked(clickedItem);
        }

        /// <summary>
        /// Shared by the menu item and the Delete key. A failure while reading the selected node is
        /// reported through OnNotify.
        /// </summary>
        private void DeleteSelectedWorkflow()
        {
            this.ContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
            try
            {
                WorkflowReference workflowRef = ((WorkflowNode)SelectedNode).Workflow;
                this.OnCommandIssued(Command.DeleteWorkflow, workflowRef.ReferencedWorkflow);
            }
            catch (Exception ex)
            {
                this.OnNotify(Notification.Error, ex);
            }
        }

        protected virtual void OnCommandIssued(Command command, object data)
        {
            if (CommandIssued != null)
                this.CommandIssued(this, new CommandIssuedEventArgs(command, data));
        }

        /// <summary>
        /// The node passed in the event args is used rather than SelectedNode.
        /// </summary>
        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            // The clicked node is checked and used, whether or not the base call has selected it.
            base.OnNodeMouseDoubleClick(e);
            // Double-clicking a folder or another node type does only what the base does.
            if (e.Node is WorkflowNode)
            {
                CommandTracker.RecordCommand("RuleManagerTree.DownloadWorkflow", "DoubleClick");
                WorkflowReference workflowRef = ((WorkflowNode)e.Node).Workflow;
                this.OnCommandIssued(Command.ViewWorkflow, workflowRef.ReferencedWorkflow);
            }
        }

        /// <summary>
        /// BusinessProcesses_Bp and any category not listed here are always shown. Each other rule
        /// manager folder follows its own WFSettings flag.
        /// </summary>
        protected override bool ShouldSpecialCategoryBeVisible(WorkflowCategory.SpecialCategory category)
        {
            switch (category)
            {
                case WorkflowCategory.SpecialCategory.BusinessProcesses_Bp:
                    return true;
                case WorkflowCategory.SpecialCategory.RuleManager_ActiveRules:
                    return WFSettings.Current.RuleManagerShowActiveRulesFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_InactiveRules:
                    return WFSettings.Current.RuleManagerShowInactiveRulesFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_ExecutingRules:
                    return WFSettings.Current.RuleManagerShowExecutingRulesFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_IdleRules:
                    return WFSettings.Current.RuleManagerShowIdleRulesFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_MyRecentlyPublished:
                    return WFSettings.Current.RuleManagerShowMyRecentlyPublishedFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_RecentlyPublished:
                    return WFSettings.Current.RuleManagerShowRecentlyPublishedFolder;
                case WorkflowCategory.SpecialCategory.RuleManager_MyWorkflows:
                    return WFSettings.Current.RuleManagerShowMyWorkflowsFolder;
                case WorkflowCategory.SpecialCategory.WorkflowStudio_BusinessProcesses:
                    return WFSettings.Current.RuleManagerShowBusinessProcessesFolder;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Prompts only when the setting for this kind of item is on; otherwise it returns true
        /// without asking. For example, deleting a folder with RuleManagerConfirmDeleteFolder false
        /// returns true straight away.
        /// </summary>
        protected override bool ConfirmDelete(string message, string caption, bool isFolder)
        {
            bool confirmDelete = (isFolder && WFSettings.Current.RuleManagerConfirmDeleteFolder) || (!isFolder && WFSettings.Current.RuleManagerConfirmDeleteWorkflow);
            if (confirmDelete)
            {
                using (Obnevio.UI.MessagePromptDialog dlg =
                    new Obnevio.UI.MessagePromptDialog(message, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
                {
                    dlg.Text = caption;
                    dlg.AllowKeyboardCancel = true;
                    System.Windows.Forms.DialogResult result = dlg.ShowDialogRtl(this);
                    // On Yes, the dialog's ShowAgain choice is saved to the setting, so clearing
                    // it stops future prompts for that kind of item. Any other result, such as No
                    // or a keyboard cancel, returns false and cancels the delete.
                    if (result == System.Windows.Forms.DialogResult.Yes)
                    {
                        if (isFolder)
                            WFSettings.Current.RuleManagerConfirmDeleteFolder = dlg.ShowAgain;
                        else
                            WFSettings.Current.RuleManagerConfirmDeleteWorkflow = dlg.ShowAgain;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Delete raises DeleteWorkflow only when a workflow is selected. The key is still
            // passed to the base in every case, so any Delete handling in the base runs as well.
            if (keyData == Keys.Delete)
            {
                if (this.SelectedWorkflow != null)
                {
                    CommandTracker.RecordCommand("RuleManagerTree.DeleteWorkflow", "CommandKey");
                    this.DeleteSelectedWorkflow();
                }
            }

            return base.ProcessDialogKey(keyData);
        }
    }
}
