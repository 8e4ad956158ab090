namespace Obnevio.Workflow.CustomActivityTemplateWizard
{
    partial class UserInputForm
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserInputForm));
            this.uxAccept = new System.Windows.Forms.Button();
            this.uxInstructionLabel = new System.Windows.Forms.Label();
            this.uxLFSOComboBox = new System.Windows.Forms.ComboBox();
            this.uxTaskCheckBox = new System.Windows.Forms.CheckBox();
            this.uxNoEntriesRadio = new System.Windows.Forms.RadioButton();
            this.uxSingleEntriesRadio = new System.Windows.Forms.RadioButton();
            this.uxDoubleEntryRadio = new System.Windows.Forms.RadioButton();
            this.uxInfoBox = new System.Windows.Forms.TextBox();
            this.ux80styleRadio = new System.Windows.Forms.RadioButton();
            this.ux83styleRadio = new System.Windows.Forms.RadioButton();
            this.uxLFSOSupportLabel = new System.Windows.Forms.Label();
            this.ux83stylePanel = new System.Windows.Forms.Panel();
            this.uxActivityClassNameTextbox = new System.Windows.Forms.TextBox();
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxError = new System.Windows.Forms.Button();
            this.uxErrorTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.ux83stylePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAccept
            // 
            this.uxAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.uxAccept.Location = new System.Drawing.Point(197, 385);
            this.uxAccept.Name = "uxAccept";
            this.uxAccept.Size = new System.Drawing.Size(75, 23);
            this.uxAccept.TabIndex = 0;
            this.uxAccept.Text = "OK";
            this.uxAccept.UseVisualStyleBackColor = true;
            this.uxAccept.Click += new System.EventHandler(this.uxAcceptClick);
            // 
            // uxInstructionLabel
            // 
            this.uxInstructionLabel.AutoSize = true;
            this.uxInstructionLabel.Location = new System.Drawing.Point(12, 60);
            this.uxInstructionLabel.Name = "uxInstructionLabel";
            this.uxInstructionLabel.Size = new System.Drawing.Size(256, 13);
            this.uxInstructionLabel.TabIndex = 2;
            this.uxInstructionLabel.Text = "Please specify the type of activity you wish to create:";
            // 
            // uxLFSOComboBox
            // 
            this.uxLFSOComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxLFSOComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxLFSOComboBox.FormattingEnabled = true;
            this.uxLFSOComboBox.Location = new System.Drawing.Point(15, 242);
            this.uxLFSOComboBox.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.uxLFSOComboBox.Name = "uxLFSOComboBox";
            this.uxLFSOComboBox.Size = new System.Drawing.Size(175, 21);
            this.uxLFSOComboBox.TabIndex = 4;
            this.uxLFSOComboBox.SelectedIndexChanged += new System.EventHandler(this.SelectionsChanged);
            // 
            // uxTaskCheckBox
            // 
            this.uxTaskCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxTaskCheckBox.AutoSize = true;
            this.uxTaskCheckBox.Location = new System.Drawing.Point(1, 68);
            this.uxTaskCheckBox.Name = "uxTaskCheckBox";
            this.uxTaskCheckBox.Size = new System.Drawing.Size(87, 17);
            this.uxTaskCheckBox.TabIndex = 5;
            this.uxTaskCheckBox.Text = "Task Activity";
            this.uxTaskCheckBox.UseVisualStyleBackColor = true;
            this.uxTaskCheckBox.CheckedChanged += new System.EventHandler(this.SelectionsChanged);
            // 
            // uxNoEntriesRadio
            // 
            this.uxNoEntriesRadio.AutoSize = true;
            this.uxNoEntriesRadio.Location = new System.Drawing.Point(2, -1);
            this.uxNoEntriesRadio.Name = "uxNoEntriesRadio";
            this.uxNoEntriesRadio.Size = new System.Drawing.Size(74, 17);
            this.uxNoEntriesRadio.TabIndex = 6;
            this.uxNoEntriesRadio.Text = "No Entries";
            this.uxNoEntriesRadio.UseVisualStyleBackColor = true;
            this.uxNoEntriesRadio.CheckedChanged += new System.EventHandler(this.SelectionsChanged);
            // 
            // uxSingleEntriesRadio
            // 
            this.uxSingleEntriesRadio.AutoSize = true;
            this.uxSingleEntriesRadio.Checked = true;
            this.uxSingleEntriesRadio.Location = new System.Drawing.Point(2, 22);
            this.uxSingleEntriesRadio.Name = "uxSingleEntriesRadio";
            this.uxSingleEntriesRadio.Size = new System.Drawing.Size(81, 17);
            this.uxSingleEntriesRadio.TabIndex = 7;
            this.uxSingleEntriesRadio.TabStop = true;
            this.uxSingleEntriesRadio.Text = "Single Entry";
            this.uxSingleEntriesRadio.UseVisualStyleBackColor = true;
            this.uxSingleEntriesRadio.CheckedChanged += new System.EventHandler(this.SelectionsChanged);
            // 
            // uxDoubleEntryRadio
            // 
            this.uxDoubleEntryRadio.AutoSize = true;
            this.uxDoubleEntryRadio.Location = new System.Drawing.Point(2, 45);
            this.uxDoubleEntryRadio.Name = "uxDoubleEntryRadio";
            this.uxDoubleEntryRadio.Size = new System.Drawing.Size(86, 17);
            this.uxDoubleEntryRadio.TabIndex = 8;
            this.uxDoubleEntryRadio.Text = "Double Entry";
            this.uxDoubleEntryRadio.UseVisualStyleBackColor = true;
            this.uxDoubleEntryRadio.CheckedChanged += new System.EventHandler(this.SelectionsChanged);
            // 
            // uxInfoBox
            // 
            this.uxInfoBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxInfoBox.Location = new System.Drawing.Point(15, 275);
            this.uxInfoBox.Multiline = true;
            this.uxInfoBox.Name = "uxInfoBox";
            this.uxInfoBox.ReadOnly = true;
            this.uxInfoBox.Size = new System.Drawing.Size(257, 104);
            this.uxInfoBox.TabIndex = 9;
            this.uxInfoBox.Text = "Class:\r\n\r\nDescription:";
            // 
            // ux80styleRadio
            // 
            this.ux80styleRadio.AutoSize = true;
            this.ux80styleRadio.Location = new System.Drawing.Point(15, 76);
            this.ux80styleRadio.Name = "ux80styleRadio";
            this.ux80styleRadio.Size = new System.Drawing.Size(66, 17);
            this.ux80styleRadio.TabIndex = 14;
            this.ux80styleRadio.Text = "8.0 Style";
            this.ux80styleRadio.UseVisualStyleBackColor = true;
            this.ux80styleRadio.CheckedChanged += new System.EventHandler(this.MajorSelectionsChanged);
            // 
            // ux83styleRadio
            // 
            this.ux83styleRadio.AutoSize = true;
            this.ux83styleRadio.Checked = true;
            this.ux83styleRadio.Location = new System.Drawing.Point(15, 99);
            this.ux83styleRadio.Name = "ux83styleRadio";
            this.ux83styleRadio.Size = new System.Drawing.Size(66, 17);
            this.ux83styleRadio.TabIndex = 15;
            this.ux83styleRadio.TabStop = true;
            this.ux83styleRadio.Text = "8.3 Style";
            this.ux83styleRadio.UseVisualStyleBackColor = true;
            this.ux83styleRadio.CheckedChanged += new System.EventHandler(this.MajorSelectionsChanged);
            // 
            // uxLFSOSupportLabel
            // 
            this.uxLFSOSupportLabel.AutoSize = true;
            this.uxLFSOSupportLabel.Location = new System.Drawing.Point(12, 224);
            this.uxLFSOSupportLabel.Name = "uxLFSOSupportLabel";
            this.uxLFSOSupportLabel.Size = new System.Drawing.Size(77, 13);
            this.uxLFSOSupportLabel.TabIndex = 16;
            this.uxLFSOSupportLabel.Text = "LFSO Support:";
            // 
            // ux83stylePanel
            // 
            this.ux83stylePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ux83stylePanel.Controls.Add(this.uxDoubleEntryRadio);
            this.ux83stylePanel.Controls.Add(this.uxTaskCheckBox);
            this.ux83stylePanel.Controls.Add(this.uxNoEntriesRadio);
            this.ux83stylePanel.Controls.Add(this.uxSingleEntriesRadio);
            this.ux83stylePanel.Location = new System.Drawing.Point(31, 122);
            this.ux83stylePanel.Name = "ux83stylePanel";
            this.ux83stylePanel.Size = new System.Drawing.Size(241, 86);
            this.ux83stylePanel.TabIndex = 17;
            // 
            // uxActivityClassNameTextbox
            // 
            this.uxActivityClassNameTextbox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.uxActivityClassNameTextbox.Location = new System.Drawing.Point(15, 25);
            this.uxActivityClassNameTextbox.Name = "uxActivityClassNameTextbox";
            this.uxActivityClassNameTextbox.Size = new System.Drawing.Size(237, 20);
            this.uxActivityClassNameTextbox.TabIndex = 18;
            this.uxActivityClassNameTextbox.Text = "MyCustomActivity";
            this.uxActivityClassNameTextbox.TextChanged += new System.EventHandler(this.uxActivityClassNameTextbox_TextChanged);
            // 
            // uxNameLabel
            // 
            this.uxNameLabel.AutoSize = true;
            this.uxNameLabel.Location = new System.Drawing.Point(12, 9);
            this.uxNameLabel.Name = "uxNameLabel";
            this.uxNameLabel.Size = new System.Drawing.Size(64, 13);
            this.uxNameLabel.TabIndex = 19;
            this.uxNameLabel.Text = "Class name:";
            // 
            // uxError
            // 
            this.uxError.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uxError.BackColor = System.Drawing.Color.Transparent;
            this.uxError.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.uxError.FlatAppearance.BorderSize = 0;
            this.uxError.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.uxError.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.uxError.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.uxError.ForeColor = System.Drawing.Color.Transparent;
            this.uxError.Image = ((System.Drawing.Image)(resources.GetObject("uxError.Image")));
            this.uxError.Location = new System.Drawing.Point(259, 29);
            this.uxError.Name = "uxError";
            this.uxError.Size = new System.Drawing.Size(14, 10);
            this.uxError.TabIndex = 20;
            this.uxErrorTooltip.SetToolTip(this.uxError, "Class name cannot contain symbols, spaces or begin with a number.");
            this.uxError.UseVisualStyleBackColor = false;
            this.uxError.Visible = false;
            // 
            // uxErrorTooltip
            // 
            this.uxErrorTooltip.AutomaticDelay = 100;
            this.uxErrorTooltip.AutoPopDelay = 10000;
            this.uxErrorTooltip.InitialDelay = 100;
            this.uxErrorTooltip.ReshowDelay = 20;
            // 
            // UserInputForm
            // 
            this.AcceptButton = this.uxAccept;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 420);
            this.Controls.Add(this.uxError);
            this.Controls.Add(this.uxNameLabel);
            this.Controls.Add(this.uxActivityClassNameTextbox);
            this.Controls.Add(this.uxLFSOSupportLabel);
            this.Controls.Add(this.ux83styleRadio);
            this.Controls.Add(this.uxLFSOComboBox);
            this.Controls.Add(this.ux80styleRadio);
            this.Controls.Add(this.uxInfoBox);
            this.Controls.Add(this.uxInstructionLabel);
            this.Controls.Add(this.uxAccept);
            this.Controls.Add(this.ux83stylePanel);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 458);
            this.Name = "UserInputForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Create a custom activity";
            this.ux83stylePanel.ResumeLayout(false);
            this.ux83stylePanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button uxAccept;
        private System.Windows.Forms.Label uxInstructionLabel;
        private System.Windows.Forms.ComboBox uxLFSOComboBox;
        private System.Windows.Forms.CheckBox uxTaskCheckBox;
        private System.Windows.Forms.RadioButton uxNoEntriesRadio;
        private System.Windows.Forms.RadioButton uxSingleEntriesRadio;
        private System.Windows.Forms.RadioButton uxDoubleEntryRadio;
        private System.Windows.Forms.TextBox uxInfoBox;
        private System.Windows.Forms.RadioButton ux80styleRadio;
        private System.Windows.Forms.RadioButton ux83styleRadio;
        private System.Windows.Forms.Label uxLFSOSupportLabel;
        private System.Windows.Forms.Panel ux83stylePanel;
        private System.Windows.Forms.TextBox uxActivityClassNameTextbox;
        private System.Windows.Forms.Label uxNameLabel;
        private System.Windows.Forms.Button uxError;
        private System.Windows.Forms.ToolTip uxErrorTooltip;
    }
}
