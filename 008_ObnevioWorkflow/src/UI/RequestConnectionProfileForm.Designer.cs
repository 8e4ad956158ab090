namespace Obnevio.Workflow.UI
{
    partial class RequestConnectionProfileForm
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            Project.LfHelpProvider.UnregisterControl(this);

            if (disposing && (components != null))
            {
                components.Dispose();
            }            
            if (this.pictureBox1 != null)
            {
                if (this.pictureBox1.Image != null)
                {
                    this.pictureBox1.Image.Dispose();
                    this.pictureBox1.Image = null;
                }
                this.pictureBox1.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RequestConnectionProfileForm));
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxRepInfo = new Obnevio.Workflow.UI.RepositoryInfo();
            this.uxDoNotShowAgain = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxOK
            // 
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.uxCancel, "uxCancel");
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
            // uxRepInfo
            // 
            this.uxRepInfo.AllowWindowsAuthentication = false;
            this.uxRepInfo.HasBeenValidated = false;
            this.uxRepInfo.HasNecessaryInfo = false;
            this.uxRepInfo.Loading = false;
            resources.ApplyResources(this.uxRepInfo, "uxRepInfo");
            this.uxRepInfo.MinimumSize = new System.Drawing.Size(165, 200);
            this.uxRepInfo.Name = "uxRepInfo";
            this.uxRepInfo.RightToLeftLayout = false;
            this.uxRepInfo.ValidateOnPressingEnter = false;
            // 
            // uxDoNotShowAgain
            // 
            resources.ApplyResources(this.uxDoNotShowAgain, "uxDoNotShowAgain");
            this.uxDoNotShowAgain.Name = "uxDoNotShowAgain";
            this.uxDoNotShowAgain.UseVisualStyleBackColor = true;
            // 
            // RequestConnectionProfileForm
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxDoNotShowAgain);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxRepInfo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RequestConnectionProfileForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region private fields
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label1;
        private RepositoryInfo uxRepInfo;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.CheckBox uxDoNotShowAgain;
        #endregion
        private string helpTopic = "Creating a Default Connection Profile";
    }
}
