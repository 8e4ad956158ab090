namespace Obnevio.Workflow.UI.Parameters
{
    partial class ParametersEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersEditControl));
            this.uxViewParameters = new Obnevio.UI.LfLinkLabel();
            this.uxInputLabel = new System.Windows.Forms.Label();
            this.uxOutputLabel = new System.Windows.Forms.Label();
            this.uxInputParameters = new System.Windows.Forms.Label();
            this.uxOutputParameters = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // uxViewParameters
            // 
            resources.ApplyResources(this.uxViewParameters, "uxViewParameters");
            this.uxViewParameters.AutoEllipsis = true;
            this.uxViewParameters.LookStupidLikeStandardLinkLabel = true;
            this.uxViewParameters.Name = "uxViewParameters";
            this.uxViewParameters.SpaceClicksLink = true;
            this.uxViewParameters.TabStop = true;
            this.uxViewParameters.UseSystemPainting = true;
            this.uxViewParameters.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleViewWorkflowParameters);
            // 
            // uxInputLabel
            // 
            resources.ApplyResources(this.uxInputLabel, "uxInputLabel");
            this.uxInputLabel.Name = "uxInputLabel";
            // 
            // uxOutputLabel
            // 
            resources.ApplyResources(this.uxOutputLabel, "uxOutputLabel");
            this.uxOutputLabel.Name = "uxOutputLabel";
            // 
            // uxInputParameters
            // 
            resources.ApplyResources(this.uxInputParameters, "uxInputParameters");
            this.uxInputParameters.AutoEllipsis = true;
            this.uxInputParameters.Name = "uxInputParameters";
            // 
            // uxOutputParameters
            // 
            resources.ApplyResources(this.uxOutputParameters, "uxOutputParameters");
            this.uxOutputParameters.AutoEllipsis = true;
            this.uxOutputParameters.Name = "uxOutputParameters";
            // 
            // ParametersEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxOutputParameters);
            this.Controls.Add(this.uxInputParameters);
            this.Controls.Add(this.uxOutputLabel);
            this.Controls.Add(this.uxInputLabel);
            this.Controls.Add(this.uxViewParameters);
            this.Name = "ParametersEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Obnevio.UI.LfLinkLabel uxViewParameters;
        private System.Windows.Forms.Label uxInputLabel;
        private System.Windows.Forms.Label uxOutputLabel;
        private System.Windows.Forms.Label uxInputParameters;
        private System.Windows.Forms.Label uxOutputParameters;
    }
}
