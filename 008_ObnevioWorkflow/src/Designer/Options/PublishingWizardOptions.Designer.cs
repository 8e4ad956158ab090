namespace Obnevio.Workflow.Designer.Options
{
    partial class PublishingWizardOptions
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PublishingWizardOptions));
            this.label1 = new System.Windows.Forms.Label();
            this.uxAutoSelectUpdatedWorkflow = new System.Windows.Forms.CheckBox();
            this.uxAutoSelectPublishedWorkflow = new System.Windows.Forms.CheckBox();
            this.uxValidateMetadata = new System.Windows.Forms.CheckBox();
            this.uxNavigateSummary = new System.Windows.Forms.CheckBox();
            this.uxValidateDesignByDefault = new System.Windows.Forms.CheckBox();
            this.uxAutoSubscribeToWorkflows = new System.Windows.Forms.CheckBox();
            this.uxEmailFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxEmailLabel = new System.Windows.Forms.Label();
            this.uxEmail = new Obnevio.Workflow.UI.NameWithValidationTextBox();
            this.uxEmailFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxAutoSelectUpdatedWorkflow
            // 
            resources.ApplyResources(this.uxAutoSelectUpdatedWorkflow, "uxAutoSelectUpdatedWorkflow");
            this.uxAutoSelectUpdatedWorkflow.Name = "uxAutoSelectUpdatedWorkflow";
            this.uxAutoSelectUpdatedWorkflow.UseVisualStyleBackColor = true;
            this.uxAutoSelectUpdatedWorkflow.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxAutoSelectPublishedWorkflow
            // 
            resources.ApplyResources(this.uxAutoSelectPublishedWorkflow, "uxAutoSelectPublishedWorkflow");
            this.uxAutoSelectPublishedWorkflow.Name = "uxAutoSelectPublishedWorkflow";
            this.uxAutoSelectPublishedWorkflow.UseVisualStyleBackColor = true;
            this.uxAutoSelectPublishedWorkflow.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxValidateMetadata
            // 
            resources.ApplyResources(this.uxValidateMetadata, "uxValidateMetadata");
            this.uxValidateMetadata.Name = "uxValidateMetadata";
            this.uxValidateMetadata.UseVisualStyleBackColor = true;
            this.uxValidateMetadata.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxNavigateSummary
            // 
            resources.ApplyResources(this.uxNavigateSummary, "uxNavigateSummary");
            this.uxNavigateSummary.Name = "uxNavigateSummary";
            this.uxNavigateSummary.UseVisualStyleBackColor = true;
            this.uxNavigateSummary.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxValidateDesignByDefault
            // 
            resources.ApplyResources(this.uxValidateDesignByDefault, "uxValidateDesignByDefault");
            this.uxValidateDesignByDefault.Name = "uxValidateDesignByDefault";
            this.uxValidateDesignByDefault.UseVisualStyleBackColor = true;
            this.uxValidateDesignByDefault.CheckedChanged += new System.EventHandler(this.HandleItemChanged);
            // 
            // uxAutoSubscribeToWorkflows
            // 
            resources.ApplyResources(this.uxAutoSubscribeToWorkflows, "uxAutoSubscribeToWorkflows");
            this.uxAutoSubscribeToWorkflows.Name = "uxAutoSubscribeToWorkflows";
            this.uxAutoSubscribeToWorkflows.UseVisualStyleBackColor = true;
            this.uxAutoSubscribeToWorkflows.CheckedChanged += new System.EventHandler(this.uxAutoSubscribeToWorkflows_CheckedChanged);
            // 
            // uxEmailFlowPanel
            // 
            resources.ApplyResources(this.uxEmailFlowPanel, "uxEmailFlowPanel");
            this.uxEmailFlowPanel.ArrangeByTabOrder = true;
            this.uxEmailFlowPanel.Controls.Add(this.uxEmail);
            this.uxEmailFlowPanel.Controls.Add(this.uxEmailLabel);
            this.uxEmailFlowPanel.Name = "uxEmailFlowPanel";
            // 
            // uxEmailLabel
            // 
            resources.ApplyResources(this.uxEmailLabel, "uxEmailLabel");
            this.uxEmailLabel.Name = "uxEmailLabel";
            // 
            // uxEmail
            // 
            this.uxEmail.AllowDrop = true;
            resources.ApplyResources(this.uxEmail, "uxEmail");
            this.uxEmail.CaptionText = null;
            this.uxEmail.Name = "uxEmail";
            this.uxEmail.UseInternalContextMenu = true;
            this.uxEmail.Validator = null;
            this.uxEmail.TextChanged += new System.EventHandler(this.uxEmail_TextChanged);
            // 
            // PublishingWizardOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxEmailFlowPanel);
            this.Controls.Add(this.uxAutoSubscribeToWorkflows);
            this.Controls.Add(this.uxValidateDesignByDefault);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.uxAutoSelectUpdatedWorkflow);
            this.Controls.Add(this.uxAutoSelectPublishedWorkflow);
            this.Controls.Add(this.uxValidateMetadata);
            this.Controls.Add(this.uxNavigateSummary);
            this.Name = "PublishingWizardOptions";
            this.uxEmailFlowPanel.ResumeLayout(false);
            this.uxEmailFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox uxAutoSelectUpdatedWorkflow;
        private System.Windows.Forms.CheckBox uxAutoSelectPublishedWorkflow;
        private System.Windows.Forms.CheckBox uxValidateMetadata;
        private System.Windows.Forms.CheckBox uxNavigateSummary;
        private System.Windows.Forms.CheckBox uxValidateDesignByDefault;
        private System.Windows.Forms.CheckBox uxAutoSubscribeToWorkflows;
        private Obnevio.UI.FlowPanel uxEmailFlowPanel;
        private Obnevio.Workflow.UI.NameWithValidationTextBox uxEmail;
        private System.Windows.Forms.Label uxEmailLabel;


    }
}
