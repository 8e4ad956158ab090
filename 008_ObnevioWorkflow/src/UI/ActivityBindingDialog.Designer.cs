namespace Obnevio.Workflow.UI
{
    partial class ActivityBindingDialog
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
            Project.LfHelpProvider.UnregisterControl(this);

            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivityBindingDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelpButton = new System.Windows.Forms.Button();
            this.uxActivityBindingControl = new Obnevio.Workflow.UI.ActivityBindingControl();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelpButton
            // 
            resources.ApplyResources(this.uxHelpButton, "uxHelpButton");
            this.uxHelpButton.Name = "uxHelpButton";
            this.uxHelpButton.UseVisualStyleBackColor = true;
            this.uxHelpButton.Click += new System.EventHandler(this.HandleHelpButtonClicked);
            // 
            // uxActivityBindingControl
            // 
            resources.ApplyResources(this.uxActivityBindingControl, "uxActivityBindingControl");
            this.uxActivityBindingControl.Name = "uxActivityBindingControl";
            this.uxActivityBindingControl.ReadOnly = false;
            this.uxActivityBindingControl.RightToLeftLayout = false;
            // 
            // ActivityBindingDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxHelpButton);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxActivityBindingControl);
            this.HelpButton = this.uxHelpButton;
            this.Name = "ActivityBindingDialog";
            this.ResumeLayout(false);

        }

        #endregion
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private Obnevio.Workflow.UI.ActivityBindingControl uxActivityBindingControl;
        private System.Windows.Forms.Button uxHelpButton;
    }
}
