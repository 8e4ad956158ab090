namespace Obnevio.Workflow.Designer.Options
{
    partial class HelpOptions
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HelpOptions));
            this.uxCheckConnection = new System.Windows.Forms.CheckBox();
            this.uxUseOnline = new System.Windows.Forms.CheckBox();
            this.uxUseLFSO = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // uxCheckConnection
            // 
            resources.ApplyResources(this.uxCheckConnection, "uxCheckConnection");
            this.uxCheckConnection.Name = "uxCheckConnection";
            this.uxCheckConnection.UseVisualStyleBackColor = true;
            this.uxCheckConnection.CheckedChanged += new System.EventHandler(this.OptionCheckedChanged);
            // 
            // uxUseOnline
            // 
            resources.ApplyResources(this.uxUseOnline, "uxUseOnline");
            this.uxUseOnline.Name = "uxUseOnline";
            this.uxUseOnline.UseVisualStyleBackColor = true;
            this.uxUseOnline.CheckedChanged += new System.EventHandler(this.OptionCheckedChanged);
            // 
            // uxUseLFSO
            // 
            resources.ApplyResources(this.uxUseLFSO, "uxUseLFSO");
            this.uxUseLFSO.Name = "uxUseLFSO";
            this.uxUseLFSO.UseVisualStyleBackColor = true;
            this.uxUseLFSO.CheckedChanged += new System.EventHandler(this.uxUseLFSO_CheckedChanged);
            // 
            // HelpOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxUseLFSO);
            this.Controls.Add(this.uxCheckConnection);
            this.Controls.Add(this.uxUseOnline);
            this.Name = "HelpOptions";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.CheckBox uxCheckConnection;
        private System.Windows.Forms.CheckBox uxUseOnline;
        private System.Windows.Forms.CheckBox uxUseLFSO;
    }
}
