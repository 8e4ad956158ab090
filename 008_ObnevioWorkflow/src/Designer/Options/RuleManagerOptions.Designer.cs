namespace Obnevio.Workflow.Designer.Options
{
	partial class RuleManagerOptions
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuleManagerOptions));
            this.uxShowAllWorkflowsFolder = new System.Windows.Forms.CheckBox();
            this.uxShowMyRecentlyPublishedFolder = new System.Windows.Forms.CheckBox();
            this.uxShowIdleRulesFolder = new System.Windows.Forms.CheckBox();
            this.uxShowExecutingRulesFolder = new System.Windows.Forms.CheckBox();
            this.uxShowInactiveRulesFolder = new System.Windows.Forms.CheckBox();
            this.uxShowActiveRulesFolder = new System.Windows.Forms.CheckBox();
            this.uxSpecialFoldersLabel = new System.Windows.Forms.Label();
            this.uxExpandAllWorkflowsFolder = new System.Windows.Forms.CheckBox();
            this.uxShowMyWorkflows = new System.Windows.Forms.CheckBox();
            this.uxShowAllRecentWorkflows = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxShowAllWorkflowsFolder
            // 
            resources.ApplyResources(this.uxShowAllWorkflowsFolder, "uxShowAllWorkflowsFolder");
            this.uxShowAllWorkflowsFolder.Checked = true;
            this.uxShowAllWorkflowsFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowAllWorkflowsFolder.Name = "uxShowAllWorkflowsFolder";
            this.uxShowAllWorkflowsFolder.UseVisualStyleBackColor = true;
            this.uxShowAllWorkflowsFolder.CheckedChanged += new System.EventHandler(this.ShowAllWorkflowsFolder_CheckedChanged);
            // 
            // uxShowMyRecentlyPublishedFolder
            // 
            resources.ApplyResources(this.uxShowMyRecentlyPublishedFolder, "uxShowMyRecentlyPublishedFolder");
            this.uxShowMyRecentlyPublishedFolder.Checked = true;
            this.uxShowMyRecentlyPublishedFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowMyRecentlyPublishedFolder.Name = "uxShowMyRecentlyPublishedFolder";
            this.uxShowMyRecentlyPublishedFolder.UseVisualStyleBackColor = true;
            this.uxShowMyRecentlyPublishedFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowIdleRulesFolder
            // 
            resources.ApplyResources(this.uxShowIdleRulesFolder, "uxShowIdleRulesFolder");
            this.uxShowIdleRulesFolder.Name = "uxShowIdleRulesFolder";
            this.uxShowIdleRulesFolder.UseVisualStyleBackColor = true;
            this.uxShowIdleRulesFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowExecutingRulesFolder
            // 
            resources.ApplyResources(this.uxShowExecutingRulesFolder, "uxShowExecutingRulesFolder");
            this.uxShowExecutingRulesFolder.Name = "uxShowExecutingRulesFolder";
            this.uxShowExecutingRulesFolder.UseVisualStyleBackColor = true;
            this.uxShowExecutingRulesFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowInactiveRulesFolder
            // 
            resources.ApplyResources(this.uxShowInactiveRulesFolder, "uxShowInactiveRulesFolder");
            this.uxShowInactiveRulesFolder.Checked = true;
            this.uxShowInactiveRulesFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowInactiveRulesFolder.Name = "uxShowInactiveRulesFolder";
            this.uxShowInactiveRulesFolder.UseVisualStyleBackColor = true;
            this.uxShowInactiveRulesFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowActiveRulesFolder
            // 
            resources.ApplyResources(this.uxShowActiveRulesFolder, "uxShowActiveRulesFolder");
            this.uxShowActiveRulesFolder.Checked = true;
            this.uxShowActiveRulesFolder.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowActiveRulesFolder.Name = "uxShowActiveRulesFolder";
            this.uxShowActiveRulesFolder.UseVisualStyleBackColor = true;
            this.uxShowActiveRulesFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxSpecialFoldersLabel
            // 
            resources.ApplyResources(this.uxSpecialFoldersLabel, "uxSpecialFoldersLabel");
            this.uxSpecialFoldersLabel.Name = "uxSpecialFoldersLabel";
            // 
            // uxExpandAllWorkflowsFolder
            // 
            resources.ApplyResources(this.uxExpandAllWorkflowsFolder, "uxExpandAllWorkflowsFolder");
            this.uxExpandAllWorkflowsFolder.Name = "uxExpandAllWorkflowsFolder";
            this.uxExpandAllWorkflowsFolder.UseVisualStyleBackColor = true;
            this.uxExpandAllWorkflowsFolder.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowMyWorkflows
            // 
            resources.ApplyResources(this.uxShowMyWorkflows, "uxShowMyWorkflows");
            this.uxShowMyWorkflows.Checked = true;
            this.uxShowMyWorkflows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowMyWorkflows.Name = "uxShowMyWorkflows";
            this.uxShowMyWorkflows.UseVisualStyleBackColor = true;
            this.uxShowMyWorkflows.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxShowAllRecentWorkflows
            // 
            resources.ApplyResources(this.uxShowAllRecentWorkflows, "uxShowAllRecentWorkflows");
            this.uxShowAllRecentWorkflows.Checked = true;
            this.uxShowAllRecentWorkflows.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxShowAllRecentWorkflows.Name = "uxShowAllRecentWorkflows";
            this.uxShowAllRecentWorkflows.UseVisualStyleBackColor = true;
            this.uxShowAllRecentWorkflows.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // RuleManagerOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxShowAllRecentWorkflows);
            this.Controls.Add(this.uxShowMyWorkflows);
            this.Controls.Add(this.uxShowAllWorkflowsFolder);
            this.Controls.Add(this.uxShowMyRecentlyPublishedFolder);
            this.Controls.Add(this.uxShowIdleRulesFolder);
            this.Controls.Add(this.uxShowExecutingRulesFolder);
            this.Controls.Add(this.uxShowInactiveRulesFolder);
            this.Controls.Add(this.uxShowActiveRulesFolder);
            this.Controls.Add(this.uxSpecialFoldersLabel);
            this.Controls.Add(this.uxExpandAllWorkflowsFolder);
            this.Name = "RuleManagerOptions";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.CheckBox uxShowAllWorkflowsFolder;
        private System.Windows.Forms.CheckBox uxShowMyRecentlyPublishedFolder;
        private System.Windows.Forms.CheckBox uxShowIdleRulesFolder;
        private System.Windows.Forms.CheckBox uxShowExecutingRulesFolder;
        private System.Windows.Forms.CheckBox uxShowInactiveRulesFolder;
        private System.Windows.Forms.CheckBox uxShowActiveRulesFolder;
        private System.Windows.Forms.Label uxSpecialFoldersLabel;
        private System.Windows.Forms.CheckBox uxExpandAllWorkflowsFolder;
        private System.Windows.Forms.CheckBox uxShowMyWorkflows;
        private System.Windows.Forms.CheckBox uxShowAllRecentWorkflows;

    }
}
