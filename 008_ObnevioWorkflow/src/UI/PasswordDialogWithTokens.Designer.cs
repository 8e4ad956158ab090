namespace Obnevio.Workflow.UI
{
    partial class PasswordDialogWithTokens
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PasswordDialogWithTokens));
            this.uxEnterPasswordLabel = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxConfirmLabel = new System.Windows.Forms.Label();
            this.uxConfirmPassword = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.uxPassword = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
            this.SuspendLayout();
            // 
            // uxEnterPasswordLabel
            // 
            resources.ApplyResources(this.uxEnterPasswordLabel, "uxEnterPasswordLabel");
            this.uxEnterPasswordLabel.AutoEllipsis = true;
            this.uxEnterPasswordLabel.Name = "uxEnterPasswordLabel";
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
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxConfirmLabel
            // 
            this.uxConfirmLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxConfirmLabel, "uxConfirmLabel");
            this.uxConfirmLabel.Name = "uxConfirmLabel";
            // 
            // uxConfirmPassword
            // 
            resources.ApplyResources(this.uxConfirmPassword, "uxConfirmPassword");
            this.uxConfirmPassword.BackColor = System.Drawing.Color.Transparent;
            this.uxConfirmPassword.CacheTokensForTextBox = false;
            this.uxConfirmPassword.HandlesPasswordWithTokens = true;
            this.uxConfirmPassword.IsValidationWarning = false;
            this.uxConfirmPassword.LoadChildrentActivityTokens = false;
            this.uxConfirmPassword.Name = "uxConfirmPassword";
            this.uxConfirmPassword.RightToLeftLayout = false;
            this.uxConfirmPassword.SupportsGoToDefinition = false;
            this.uxConfirmPassword.SupportsTokenEditor = true;
            this.uxConfirmPassword.TokenMenuModifier = null;
            this.uxConfirmPassword.ValidationError = TrackingResources.StatusSearchHelpText;
            this.uxConfirmPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uxConfirmPassword_KeyDown);
            this.uxConfirmPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.uxConfirmPassword_KeyUp);
            // 
            // uxPassword
            // 
            resources.ApplyResources(this.uxPassword, "uxPassword");
            this.uxPassword.BackColor = System.Drawing.Color.Transparent;
            this.uxPassword.CacheTokensForTextBox = false;
            this.uxPassword.HandlesPasswordWithTokens = true;
            this.uxPassword.IsValidationWarning = false;
            this.uxPassword.LoadChildrentActivityTokens = false;
            this.uxPassword.Name = "uxPassword";
            this.uxPassword.RightToLeftLayout = false;
            this.uxPassword.SupportsGoToDefinition = false;
            this.uxPassword.SupportsTokenEditor = true;
            this.uxPassword.TokenMenuModifier = null;
            this.uxPassword.ValidationError = TrackingResources.StatusSearchHelpText;
            this.uxPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.uxPassword_KeyDown);
            this.uxPassword.KeyUp += new System.Windows.Forms.KeyEventHandler(this.uxPassword_KeyUp);
            // 
            // PasswordDialogWithTokens
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxConfirmPassword);
            this.Controls.Add(this.uxPassword);
            this.Controls.Add(this.uxConfirmLabel);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxEnterPasswordLabel);
            this.Controls.Add(this.uxHelp);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordDialogWithTokens";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label uxEnterPasswordLabel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label uxConfirmLabel;
        private Obnevio.Workflow.UI.TokenTextboxWithMenu uxPassword;
        private Obnevio.Workflow.UI.TokenTextboxWithMenu uxConfirmPassword;
    }
}
