namespace Obnevio.Workflow.Designer.Options
{
    partial class ConfirmationOptions
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfirmationOptions));
            this.uxConfirmReset = new System.Windows.Forms.CheckBox();
            this.uxConfirmDelete = new System.Windows.Forms.CheckBox();
            this.uxConfirmDeleteCategory = new System.Windows.Forms.CheckBox();
            this.uxConfirmDeleteWorkflow = new System.Windows.Forms.CheckBox();
            this.uxConfirmationLabel = new System.Windows.Forms.Label();
            this.uxConfirmSwitchModes = new System.Windows.Forms.CheckBox();
            this.uxConfirmDeleteFolder = new System.Windows.Forms.CheckBox();
            this.uxConfirmDeleteRule = new System.Windows.Forms.CheckBox();
            this.uxConfirmDeleteWorkflowReference = new System.Windows.Forms.CheckBox();
            this.uxConfirmWorkflowUpdate = new System.Windows.Forms.CheckBox();
            this.uxShowNoRulesPromptForUpdatedWorkflows = new System.Windows.Forms.CheckBox();
            this.uxShowNoRulesPromptForNewWorkflows = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxConfirmCancel = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxConfirmReset
            // 
            resources.ApplyResources(this.uxConfirmReset, "uxConfirmReset");
            this.uxConfirmReset.Name = "uxConfirmReset";
            this.uxConfirmReset.UseVisualStyleBackColor = true;
            this.uxConfirmReset.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDelete
            // 
            resources.ApplyResources(this.uxConfirmDelete, "uxConfirmDelete");
            this.uxConfirmDelete.Name = "uxConfirmDelete";
            this.uxConfirmDelete.UseVisualStyleBackColor = true;
            this.uxConfirmDelete.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDeleteCategory
            // 
            resources.ApplyResources(this.uxConfirmDeleteCategory, "uxConfirmDeleteCategory");
            this.uxConfirmDeleteCategory.Name = "uxConfirmDeleteCategory";
            this.uxConfirmDeleteCategory.UseVisualStyleBackColor = true;
            this.uxConfirmDeleteCategory.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDeleteWorkflow
            // 
            resources.ApplyResources(this.uxConfirmDeleteWorkflow, "uxConfirmDeleteWorkflow");
            this.uxConfirmDeleteWorkflow.Checked = true;
            this.uxConfirmDeleteWorkflow.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmDeleteWorkflow.Name = "uxConfirmDeleteWorkflow";
            this.uxConfirmDeleteWorkflow.UseVisualStyleBackColor = true;
            this.uxConfirmDeleteWorkflow.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmationLabel
            // 
            resources.ApplyResources(this.uxConfirmationLabel, "uxConfirmationLabel");
            this.uxConfirmationLabel.Name = "uxConfirmationLabel";
            // 
            // uxConfirmSwitchModes
            // 
            resources.ApplyResources(this.uxConfirmSwitchModes, "uxConfirmSwitchModes");
            this.uxConfirmSwitchModes.Checked = true;
            this.uxConfirmSwitchModes.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmSwitchModes.Name = "uxConfirmSwitchModes";
            this.uxConfirmSwitchModes.UseVisualStyleBackColor = true;
            this.uxConfirmSwitchModes.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDeleteFolder
            // 
            resources.ApplyResources(this.uxConfirmDeleteFolder, "uxConfirmDeleteFolder");
            this.uxConfirmDeleteFolder.Checked = true;
            this.uxConfirmDeleteFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmDeleteFolder.Name = "uxConfirmDeleteFolder";
            this.uxConfirmDeleteFolder.UseVisualStyleBackColor = true;
            this.uxConfirmDeleteFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDeleteRule
            // 
            resources.ApplyResources(this.uxConfirmDeleteRule, "uxConfirmDeleteRule");
            this.uxConfirmDeleteRule.Checked = true;
            this.uxConfirmDeleteRule.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmDeleteRule.Name = "uxConfirmDeleteRule";
            this.uxConfirmDeleteRule.UseVisualStyleBackColor = true;
            this.uxConfirmDeleteRule.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmDeleteWorkflowReference
            // 
            resources.ApplyResources(this.uxConfirmDeleteWorkflowReference, "uxConfirmDeleteWorkflowReference");
            this.uxConfirmDeleteWorkflowReference.Checked = true;
            this.uxConfirmDeleteWorkflowReference.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmDeleteWorkflowReference.Name = "uxConfirmDeleteWorkflowReference";
            this.uxConfirmDeleteWorkflowReference.UseVisualStyleBackColor = true;
            this.uxConfirmDeleteWorkflowReference.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxConfirmWorkflowUpdate
            // 
            resources.ApplyResources(this.uxConfirmWorkflowUpdate, "uxConfirmWorkflowUpdate");
            this.uxConfirmWorkflowUpdate.Name = "uxConfirmWorkflowUpdate";
            this.uxConfirmWorkflowUpdate.UseVisualStyleBackColor = true;
            this.uxConfirmWorkflowUpdate.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowNoRulesPromptForUpdatedWorkflows
            // 
            resources.ApplyResources(this.uxShowNoRulesPromptForUpdatedWorkflows, "uxShowNoRulesPromptForUpdatedWorkflows");
            this.uxShowNoRulesPromptForUpdatedWorkflows.Checked = true;
            this.uxShowNoRulesPromptForUpdatedWorkflows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowNoRulesPromptForUpdatedWorkflows.Name = "uxShowNoRulesPromptForUpdatedWorkflows";
            this.uxShowNoRulesPromptForUpdatedWorkflows.UseVisualStyleBackColor = true;
            this.uxShowNoRulesPromptForUpdatedWorkflows.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowNoRulesPromptForNewWorkflows
            // 
            resources.ApplyResources(this.uxShowNoRulesPromptForNewWorkflows, "uxShowNoRulesPromptForNewWorkflows");
            this.uxShowNoRulesPromptForNewWorkflows.Checked = true;
            this.uxShowNoRulesPromptForNewWorkflows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowNoRulesPromptForNewWorkflows.Name = "uxShowNoRulesPromptForNewWorkflows";
            this.uxShowNoRulesPromptForNewWorkflows.UseVisualStyleBackColor = true;
            this.uxShowNoRulesPromptForNewWorkflows.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxConfirmCancel
            // 
            resources.ApplyResources(this.uxConfirmCancel, "uxConfirmCancel");
            this.uxConfirmCancel.Checked = true;
            this.uxConfirmCancel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxConfirmCancel.Name = "uxConfirmCancel";
            this.uxConfirmCancel.UseVisualStyleBackColor = true;
            this.uxConfirmCancel.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // ConfirmationOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.uxConfirmCancel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxShowNoRulesPromptForUpdatedWorkflows);
            this.Controls.Add(this.uxShowNoRulesPromptForNewWorkflows);
            this.Controls.Add(this.uxConfirmWorkflowUpdate);
            this.Controls.Add(this.uxConfirmDeleteWorkflow);
            this.Controls.Add(this.uxConfirmationLabel);
            this.Controls.Add(this.uxConfirmSwitchModes);
            this.Controls.Add(this.uxConfirmDeleteFolder);
            this.Controls.Add(this.uxConfirmDeleteRule);
            this.Controls.Add(this.uxConfirmDeleteWorkflowReference);
            this.Controls.Add(this.uxConfirmDeleteCategory);
            this.Controls.Add(this.uxConfirmReset);
            this.Controls.Add(this.uxConfirmDelete);
            this.Name = "ConfirmationOptions";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox uxConfirmReset;
        private System.Windows.Forms.CheckBox uxConfirmDelete;
        private System.Windows.Forms.CheckBox uxConfirmDeleteCategory;
        private System.Windows.Forms.CheckBox uxConfirmDeleteWorkflow;
        private System.Windows.Forms.Label uxConfirmationLabel;
        private System.Windows.Forms.CheckBox uxConfirmSwitchModes;
        private System.Windows.Forms.CheckBox uxConfirmDeleteFolder;
        private System.Windows.Forms.CheckBox uxConfirmDeleteRule;
        private System.Windows.Forms.CheckBox uxConfirmDeleteWorkflowReference;
        private System.Windows.Forms.CheckBox uxConfirmWorkflowUpdate;
        private System.Windows.Forms.CheckBox uxShowNoRulesPromptForUpdatedWorkflows;
        private System.Windows.Forms.CheckBox uxShowNoRulesPromptForNewWorkflows;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox uxConfirmCancel;
        private System.Windows.Forms.Label label2;
    }
}
