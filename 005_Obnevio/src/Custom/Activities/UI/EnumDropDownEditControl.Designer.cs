namespace Obnevio.Custom.Activities.UI
{
    partial class EnumDropDownEditControl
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

        private void InitializeComponent()
        {
            this.uxValue = new Obnevio.Custom.Activities.UI.EnumDropDown();
            this.uxValueForFlagsEnum = new Obnevio.Custom.Activities.UI.FlagsEnumControl();
            this.SuspendLayout();
            // 
            // uxValue
            // 
            this.uxValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxValue.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxValue.EnumType = typeof(Obnevio.ComponentModel.FieldType);
            this.uxValue.FormattingEnabled = true;
            this.uxValue.InstructionTextColor = System.Drawing.SystemColors.GrayText;
            this.uxValue.InstructionTextFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
            this.uxValue.IsDataLoaded = false;
            this.uxValue.Location = new System.Drawing.Point(0, 0);
            this.uxValue.Name = "uxValue";
            this.uxValue.Size = new System.Drawing.Size(150, 21);
            this.uxValue.TabIndex = 0;
            this.uxValue.UserDelayLoadData = null;
            this.uxValue.Value = Obnevio.ComponentModel.FieldType.String;
            this.uxValue.ValueAsString = "String";
            this.uxValue.Visible = false;
            // 
            // uxValueForFlagsEnum
            // 
            this.uxValueForFlagsEnum.AllowReordering = false;
            this.uxValueForFlagsEnum.AutoScroll = true;
            this.uxValueForFlagsEnum.AutoSizeHeight = false;
            this.uxValueForFlagsEnum.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uxValueForFlagsEnum.Location = new System.Drawing.Point(0, 0);
            this.uxValueForFlagsEnum.Name = "uxValueForFlagsEnum";
            this.uxValueForFlagsEnum.ReadOnly = false;
            this.uxValueForFlagsEnum.RightToLeftLayout = false;
            this.uxValueForFlagsEnum.Size = new System.Drawing.Size(150, 121);
            this.uxValueForFlagsEnum.TabIndex = 1;
            this.uxValueForFlagsEnum.Value = null;
            // 
            // EnumDropDownEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxValue);
            this.Controls.Add(this.uxValueForFlagsEnum);
            this.Name = "EnumDropDownEditControl";
            this.Size = new System.Drawing.Size(150, 121);
            this.ResumeLayout(false);
        }

        #endregion

        private EnumDropDown uxValue;
        private FlagsEnumControl uxValueForFlagsEnum;
    }
}
