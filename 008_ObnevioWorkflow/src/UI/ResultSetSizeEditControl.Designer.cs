namespace Obnevio.Workflow.UI
{
    partial class ResultSetSizeEditControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ResultSetSizeEditControl));
            this.uxAllRows = new System.Windows.Forms.RadioButton();
            this.uxReturnFirstRow = new System.Windows.Forms.RadioButton();
            this.uxSomeRows = new System.Windows.Forms.RadioButton();
            this.uxLimit = new TokenSpinControlWithMenu();
            this.label1 = new System.Windows.Forms.Label();
            this.uxFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxAllRows
            // 
            resources.ApplyResources(this.uxAllRows, "uxAllRows");
            this.uxAllRows.Name = "uxAllRows";
            this.uxAllRows.TabStop = true;
            this.uxAllRows.UseVisualStyleBackColor = true;
            this.uxAllRows.CheckedChanged += new System.EventHandler(this.HandleReturnAllRowsChecked);
            // 
            // uxReturnFirstRow
            // 
            resources.ApplyResources(this.uxReturnFirstRow, "uxReturnFirstRow");
            this.uxReturnFirstRow.Name = "uxReturnFirstRow";
            this.uxReturnFirstRow.TabStop = true;
            this.uxReturnFirstRow.UseVisualStyleBackColor = true;
            this.uxReturnFirstRow.CheckedChanged += new System.EventHandler(this.HandleReturnFirstRowChecked);
            // 
            // uxSomeRows
            // 
            resources.ApplyResources(this.uxSomeRows, "uxSomeRows");
            this.uxSomeRows.Name = "uxSomeRows";
            this.uxSomeRows.TabStop = true;
            this.uxSomeRows.UseVisualStyleBackColor = true;
            this.uxSomeRows.CheckedChanged += new System.EventHandler(this.HandleReturnSomeRowsChecked);
            // 
            // uxLimit
            // 
            resources.ApplyResources(this.uxLimit, "uxLimit");
            this.uxLimit.BackColor = System.Drawing.Color.Transparent;
            this.uxLimit.DisplayFormat = null;
            this.uxLimit.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.uxLimit.Minimum = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.uxLimit.Name = "uxLimit";
            this.uxLimit.RightToLeftLayout = false;
            this.uxLimit.ShowTokenDialogItem = true;
            this.uxLimit.SupportsGoToDefinition = false;
            this.uxLimit.SupportsTokenEditor = true;
            this.uxLimit.WarningTokenColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(100)))), ((int)(((byte)(0)))));
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // uxFlowPanel
            // 
            resources.ApplyResources(this.uxFlowPanel, "uxFlowPanel");
            this.uxFlowPanel.ArrangeByTabOrder = true;
            this.uxFlowPanel.Controls.Add(this.label1);
            this.uxFlowPanel.Controls.Add(this.uxSomeRows);
            this.uxFlowPanel.Controls.Add(this.uxLimit);
            this.uxFlowPanel.Name = "uxFlowPanel";
            this.uxFlowPanel.ResizeControlsToFitHorizontally = Obnevio.UI.FlowPanel.AutoResize.TextBox | Obnevio.UI.FlowPanel.AutoResize.UserControl;
            // 
            // ResultSetSizeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxAllRows);
            this.Controls.Add(this.uxReturnFirstRow);
            this.Controls.Add(this.uxFlowPanel);
            this.Name = "ResultSetSizeEditControl";
            this.uxFlowPanel.ResumeLayout(false);
            this.uxFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.RadioButton uxAllRows;
        private System.Windows.Forms.RadioButton uxReturnFirstRow;
        private System.Windows.Forms.RadioButton uxSomeRows;
        private TokenSpinControlWithMenu uxLimit;
        private System.Windows.Forms.Label label1;
        private Obnevio.UI.FlowPanel uxFlowPanel;
    }
}
