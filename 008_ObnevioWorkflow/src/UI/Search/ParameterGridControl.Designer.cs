namespace Obnevio.Workflow.UI.Search
{
    partial class ParameterGridControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParameterGridControl));
            this.uxGrid = new Obnevio.UI.DataGridViewEx();
            this.uxSplitContainerAlpha = new System.Windows.Forms.SplitContainer();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTokenName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTokenValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTypeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxSplitContainerAlpha)).BeginInit();
            this.uxSplitContainerAlpha.Panel2.SuspendLayout();
            this.uxSplitContainerAlpha.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxGrid
            // 
            this.uxGrid.AllowUserToAddRows = false;
            this.uxGrid.AllowUserToDeleteRows = false;
            this.uxGrid.AllowUserToResizeRows = false;
            this.uxGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            this.uxGrid.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
            this.uxGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxTokenName,
            this.uxTokenValue,
            this.uxTypeColumn});
            this.uxGrid.CustomSecondarySortColumn = null;
            this.uxGrid.CustomSecondarySortDescending = true;
            this.uxGrid.CustomSortColumn = null;
            this.uxGrid.CustomSortDescending = true;
            this.uxGrid.DefaultCustomSortOrder = System.Windows.Forms.SortOrder.Descending;
            resources.ApplyResources(this.uxGrid, "uxGrid");
            this.uxGrid.Name = "uxGrid";
            this.uxGrid.ReadOnly = true;
            this.uxGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.uxGrid.RowHeadersVisible = false;
            this.uxGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxGrid.RowTemplate.ReadOnly = true;
            this.uxGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.uxGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxGrid.StandardTab = true;
            this.uxGrid.VirtualMode = true;
            this.uxGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.HandleCellDoubleClicked);
            this.uxGrid.CellToolTipTextNeeded += new System.Windows.Forms.DataGridViewCellToolTipTextNeededEventHandler(this.HandleGridTooltipNeeded);
            this.uxGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.HandleGridCellValueNeeded);
            // 
            // uxSplitContainerAlpha
            // 
            resources.ApplyResources(this.uxSplitContainerAlpha, "uxSplitContainerAlpha");
            this.uxSplitContainerAlpha.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxSplitContainerAlpha.Name = "uxSplitContainerAlpha";
            this.uxSplitContainerAlpha.Panel1Collapsed = true;
            // 
            // uxSplitContainerAlpha.Panel2
            // 
            this.uxSplitContainerAlpha.Panel2.Controls.Add(this.uxGrid);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.FillWeight = 25F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // uxTokenName
            // 
            this.uxTokenName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.uxTokenName.FillWeight = 25F;
            resources.ApplyResources(this.uxTokenName, "uxTokenName");
            this.uxTokenName.Name = "uxTokenName";
            this.uxTokenName.ReadOnly = true;
            // 
            // uxTokenValue
            // 
            this.uxTokenValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxTokenValue, "uxTokenValue");
            this.uxTokenValue.Name = "uxTokenValue";
            this.uxTokenValue.ReadOnly = true;
            // 
            // uxTypeColumn
            // 
            this.uxTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            resources.ApplyResources(this.uxTypeColumn, "uxTypeColumn");
            this.uxTypeColumn.Name = "uxTypeColumn";
            this.uxTypeColumn.ReadOnly = true;
            // 
            // ParameterGridControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxSplitContainerAlpha);
            this.Name = "ParameterGridControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).EndInit();
            this.uxSplitContainerAlpha.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxSplitContainerAlpha)).EndInit();
            this.uxSplitContainerAlpha.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        private Obnevio.UI.DataGridViewEx uxGrid;
        private System.Windows.Forms.SplitContainer uxSplitContainerAlpha;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxTokenName;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxTokenValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxTypeColumn;
    }
}
