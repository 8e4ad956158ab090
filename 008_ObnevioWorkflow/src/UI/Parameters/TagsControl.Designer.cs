using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.UI.Parameters
{
    public partial class TagsControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Label uxInstructions;
        private TokenTagsControl uxTokenTags;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TagsControl));
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxTokenTags = new TokenTagsControl();
            this.SuspendLayout();
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // uxTokenTags
            // 
            resources.ApplyResources(this.uxTokenTags, "uxTokenTags");
            this.uxTokenTags.MetaTypes = TokenMetaTypes.Multivalued;
            this.uxTokenTags.Name = "uxTokenTags";
            this.uxTokenTags.ReadOnly = false;
            this.uxTokenTags.RightToLeftLayout = false;
            // 
            // TagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTokenTags);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxInstructions);
            this.Name = "TagsControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
