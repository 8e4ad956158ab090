namespace Obnevio.Workflow.Designer.Options
{
    partial class PropertiesPaneOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertiesPaneOptions));
            this.uxDisableCategories = new System.Windows.Forms.CheckBox();
            this.uxHideConnectionProfiles = new System.Windows.Forms.CheckBox();
            this.uxResolveEmails = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxDisableCategories
            // 
            resources.ApplyResources(this.uxDisableCategories, "uxDisableCategories");
            this.uxDisableCategories.AutoEllipsis = true;
            this.uxDisableCategories.Checked = true;
            this.uxDisableCategories.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxDisableCategories.Name = "uxDisableCategories";
            this.uxDisableCategories.UseVisualStyleBackColor = true;
            this.uxDisableCategories.CheckedChanged += new System.EventHandler(this.OptionCheckedChanged);
            // 
            // uxHideConnectionProfiles
            // 
            resources.ApplyResources(this.uxHideConnectionProfiles, "uxHideConnectionProfiles");
            this.uxHideConnectionProfiles.AutoEllipsis = true;
            this.uxHideConnectionProfiles.Checked = true;
            this.uxHideConnectionProfiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.uxHideConnectionProfiles.Name = "uxHideConnectionProfiles";
            this.uxHideConnectionProfiles.UseVisualStyleBackColor = true;
            this.uxHideConnectionProfiles.CheckedChanged += new System.EventHandler(this.OptionCheckedChanged);
            // 
            // uxResolveEmails
            // 
            resources.ApplyResources(this.uxResolveEmails, "uxResolveEmails");
            this.uxResolveEmails.AutoEllipsis = true;
            this.uxResolveEmails.Name = "uxResolveEmails";
            this.uxResolveEmails.UseVisualStyleBackColor = true;
            this.uxResolveEmails.CheckedChanged += new System.EventHandler(this.OptionCheckedChanged);
            // 
            // PropertiesPaneOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxResolveEmails);
            this.Controls.Add(this.uxHideConnectionProfiles);
            this.Controls.Add(this.uxDisableCategories);
            this.Name = "PropertiesPaneOptions";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.CheckBox uxDisableCategories;
        private System.Windows.Forms.CheckBox uxHideConnectionProfiles;
        private System.Windows.Forms.CheckBox uxResolveEmails;
    }
}
