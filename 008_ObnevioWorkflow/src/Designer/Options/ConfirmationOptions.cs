/*
 * Shows the designer's confirmation-prompt settings as checkboxes on an options page, with each
 * box bound one-to-one to a flag on WFSettings.Current. OnBeforeShow copies the settings into the
 * boxes once, OnApplyChanges copies the boxes back, and OnCancelChanges reloads them from the
 * settings. Every checkbox's CheckedChanged event goes to HandleItemChanged. Because
 * HandleItemChanged reads the valuesLoaded flag, the page is marked dirty only by changes made
 * after that first load.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Obnevio.UI;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Designer.Options
{
    [OptionRank(40)]
    [SROptionGroup("OptionGroup_Designer", "WFdesigner")]
    public partial class ConfirmationOptions : OptionsPageBase
    {

        /// <summary>
        /// Stays false until the first SetValuesToUI has finished. While it is false, checkbox
        /// changes do not mark the page dirty.
        /// </summary>
        private bool valuesLoaded = false;

        #region "constructor and controls"

        public ConfirmationOptions()
        {
            InitializeComponent();
            HelpTopic = "Prompts";
            // The Icon is asked for its 16x16 image and is disposed once ToBitmap has run, while
            // Image keeps the separate bitmap.
            using (Icon wfIcon = new Icon(Resources.Prompts, 16, 16))
                Image = wfIcon.ToBitmap();
        }

        #endregion

        #region "override methods"
        protected override void OnBeforeShow()
        {
            if (!valuesLoaded)
            {
                // The load must run before valuesLoaded is set. The designer starts several boxes
                // checked, so if ConfirmDelete is false, unchecking uxConfirmDeleteWorkflow here
                // raises CheckedChanged. With the flag still false, HandleItemChanged skips
                // SetDirty.
                SetValuesToUI();
                valuesLoaded = true;
            }
            base.OnBeforeShow();
        }

        protected override void OnCancelChanges()
        {
            // Reloads every box from WFSettings.Current, so edits that were not applied are
            // discarded.
            this.SetValuesToUI();
            base.OnCancelChanges();
        }

        #endregion

        #region "get and set from and to UI"
        protected override void OnApplyChanges()
        {
            this.GetValuesFromUI();
            base.OnApplyChanges();            
        }
        
        /// <summary>
        /// The pairings do not follow the names one-for-one. uxConfirmDeleteWorkflowReference maps
        /// to RuleManagerConfirmDeleteWorkflow, uxConfirmDeleteWorkflow maps to ConfirmDelete, and
        /// uxConfirmDelete maps to ToolboxConfirmDeleteItems.
        /// </summary>
        private void SetValuesToUI() 
        {
            this.uxConfirmCancel.Checked = WFSettings.Current.ConfirmDialogCancel;
            this.uxConfirmDeleteWorkflowReference.Checked = WFSettings.Current.RuleManagerConfirmDeleteWorkflow;
            this.uxConfirmDeleteFolder.Checked = WFSettings.Current.RuleManagerConfirmDeleteFolder;
            this.uxConfirmDeleteRule.Checked = WFSettings.Current.RuleManagerConfirmDeleteRule;
            this.uxConfirmDeleteWorkflow.Checked = WFSettings.Current.ConfirmDelete;
            this.uxConfirmSwitchModes.Checked = WFSettings.Current.RuleManagerConfirmSwitchModes;
            this.uxConfirmWorkflowUpdate.Checked = WFSettings.Current.ConfirmUpdateWorkflow;
            this.uxShowNoRulesPromptForNewWorkflows.Checked = WFSettings.Current.ShowNoRulesPromptForNewWorkflows;
            this.uxShowNoRulesPromptForUpdatedWorkflows.Checked = WFSettings.Current.ShowNoRulesPromptForUpdatedWorkflows;

            this.uxConfirmDelete.Checked = WFSettings.Current.ToolboxConfirmDeleteItems;
            this.uxConfirmDeleteCategory.Checked = WFSettings.Current.ToolboxConfirmDeleteCategories;
            this.uxConfirmReset.Checked = WFSettings.Current.ToolboxConfirmResetItems;
        }

        /// <summary>
        /// Writes the same twelve settings that SetValuesToUI reads, each from the same checkbox,
        /// in a different order. A load followed by an apply with no edits therefore leaves every
        /// setting unchanged.
        /// </summary>
        private void GetValuesFromUI()
        {
            WFSettings.Current.ConfirmDialogCancel = this.uxConfirmCancel.Checked;
            WFSettings.Current.RuleManagerConfirmDeleteWorkflow = this.uxConfirmDeleteWorkflowReference.Checked;
            WFSettings.Current.RuleManagerConfirmDeleteFolder = this.uxConfirmDeleteFolder.Checked;
            WFSettings.Current.RuleManagerConfirmDeleteRule = this.uxConfirmDeleteRule.Checked;
            WFSettings.Current.ConfirmDelete = this.uxConfirmDeleteWorkflow.Checked;
            WFSettings.Current.RuleManagerConfirmSwitchModes = this.uxConfirmSwitchModes.Checked;

            WFSettings.Current.ToolboxConfirmDeleteItems = this.uxConfirmDelete.Checked;
            WFSettings.Current.ToolboxConfirmResetItems = this.uxConfirmReset.Checked;
            WFSettings.Current.ToolboxConfirmDeleteCategories = this.uxConfirmDeleteCategory.Checked;

            WFSettings.Current.ShowNoRulesPromptForNewWorkflows = this.uxShowNoRulesPromptForNewWorkflows.Checked;
            WFSettings.Current.ConfirmUpdateWorkflow = this.uxConfirmWorkflowUpdate.Checked;
            WFSettings.Current.ShowNoRulesPromptForUpdatedWorkflows = this.uxShowNoRulesPromptForUpdatedWorkflows.Checked;
        }
        #endregion

        #region "control events"

        /// <summary>
        /// Internal so it can be wired to all twelve checkboxes from the designer file.
        /// </summary>
        internal void HandleItemChanged(object sender, EventArgs e)
        {
            if (this.valuesLoaded)
            {
                this.SetDirty();
            }
        }
        #endregion

    }
}
