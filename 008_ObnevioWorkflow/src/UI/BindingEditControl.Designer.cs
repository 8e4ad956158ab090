namespace Obnevio.Workflow.UI
{
    partial class BindingEditControl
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BindingEditControl));
            this.uxBinding = new BindingControl();
            this.SuspendLayout();
            // 
            // uxBinding
            // 
            resources.ApplyResources(this.uxBinding, "uxBinding");
            this.uxBinding.AutoSizeHeight = true;
            this.uxBinding.Context = null;
            this.uxBinding.HandleNullBindingAsStartingEntry = false;
            this.uxBinding.Name = "uxBinding";
            this.uxBinding.ReadOnly = false;
            this.uxBinding.ValueChanged += new System.EventHandler(this.uxBinding_ValueChanged);
            // 
            // BindingEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxBinding);
            this.Name = "BindingEditControl";
            this.ResumeLayout(false);
        }

        #endregion

        private BindingControl uxBinding;
    }
}
