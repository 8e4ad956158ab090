using Obnevio.UI;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.UI.Parameters
{
    public partial class ValueControl
    {
        private System.ComponentModel.IContainer components = null;
        private TokenTextboxWithMenu uxValue;
        private System.Windows.Forms.Label uxInstructions;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private MultivaluedTokenControl uxValues;
        private ValidationButton uxError;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValueControl));
            this.uxValue = new TokenTextboxWithMenu();
            this.uxInstructions = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxValues = new MultivaluedTokenControl();
            this.uxError = new ValidationButton();
            this.SuspendLayout();
            // 
            // uxValue
            // 
            resources.ApplyResources(this.uxValue, "uxValue");
            this.uxValue.BackColor = System.Drawing.Color.Transparent;
            this.uxValue.CacheTokensForTextBox = false;
            this.uxValue.LoadChildrentActivityTokens = false;
            this.uxValue.Name = "uxValue";
            this.uxValue.RightToLeftLayout = false;
            this.uxValue.ShowTokenDialogItem = true;
            this.uxValue.SupportsGoToDefinition = false;
            this.uxValue.SupportsTokenEditor = true;
            // 
            // uxInstructions
            // 
            resources.ApplyResources(this.uxInstructions, "uxInstructions");
            this.uxInstructions.Name = "uxInstructions";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxValues
            // 
            this.uxValues.Activity = null;
            this.uxValues.AdditionalExcludeFilters = TokenMetaTypes.ByteArray | TokenMetaTypes.Multivalued;
            this.uxValues.AllowReordering = true;
            this.uxValues.AlwaysIncludeFilter = TokenMetaTypes.None;
            resources.ApplyResources(this.uxValues, "uxValues");
            this.uxValues.AutoSizeHeight = true;
            this.uxValues.DisableFeatures = false;
            this.uxValues.IncludeActivityTokens = false;
            this.uxValues.Name = "uxValues";
            this.uxValues.ReadOnly = false;
            this.uxValues.RightToLeftLayout = false;
            this.uxValues.ShowTokenButton = true;
            this.uxValues.ShowTokenDialogItem = true;
            this.uxValues.WrapEnterKeyNavigation = false;
            // 
            // uxError
            // 
            resources.ApplyResources(this.uxError, "uxError");
            this.uxError.BorderColor = System.Drawing.Color.Black;
            this.uxError.DisabledAlpha = 200;
            this.uxError.DisabledImage = null;
            this.uxError.DisabledStyle = FlatButton.DisabledDrawStyle.Alpha;
            this.uxError.DrawBorder = true;
            this.uxError.HotColor = System.Drawing.SystemColors.ControlDark;
            this.uxError.Image = (System.Drawing.Image)resources.GetObject("uxError.Image");
            this.uxError.Name = "uxError";
            this.uxError.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
            this.uxError.RightToLeftLayout = false;
            this.uxError.StretchImage = false;
            this.uxError.TreatDoubleClicksAsTwoSingleClicks = true;
            // 
            // ValueControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxError);
            this.Controls.Add(this.uxValues);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxInstructions);
            this.Controls.Add(this.uxValue);
            this.Name = "ValueControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
