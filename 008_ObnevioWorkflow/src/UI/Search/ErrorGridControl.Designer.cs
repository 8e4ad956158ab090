namespace Obnevio.Workflow.UI.Search
  {
  public partial class ErrorGridControl
    {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private Obnevio.UI.DataGridViewEx uxGrid;
    private System.Windows.Forms.ContextMenuStrip uxContextMenu;
    private System.Windows.Forms.ToolStripMenuItem uxCopyError;
    private System.Windows.Forms.Label uxErrorWarningLabel;
    private System.Windows.Forms.ImageList uxImageList;
    private System.Windows.Forms.ToolStripMenuItem uxHelpToolStripItem;
    private System.Windows.Forms.DataGridViewImageColumn uxExceptionTypeColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn uxExceptionTimeColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn uxExceptionActivityColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn uxExceptionMessageColumn;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
      {
      if (disposing && components != null)
        {
        components.Dispose();
        }
      uxImageList.Dispose();
      base.Dispose(disposing);
      }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
      {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ErrorGridControl));
      System.Windows.Forms.DataGridViewCellStyle messageCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
      this.uxGrid = new Obnevio.UI.DataGridViewEx();
      this.uxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.uxCopyError = new System.Windows.Forms.ToolStripMenuItem();
      this.uxHelpToolStripItem = new System.Windows.Forms.ToolStripMenuItem();
      this.uxErrorWarningLabel = new System.Windows.Forms.Label();
      this.uxImageList = new System.Windows.Forms.ImageList(this.components);
      this.uxExceptionTypeColumn = new System.Windows.Forms.DataGridViewImageColumn();
      this.uxExceptionTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.uxExceptionActivityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.uxExceptionMessageColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).BeginInit();
      this.uxContextMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // uxGrid
      // 
      this.uxGrid.AllowUserToAddRows = false;
      this.uxGrid.AllowUserToDeleteRows = false;
      this.uxGrid.AllowUserToResizeRows = false;
      this.uxGrid.BackgroundColor = System.Drawing.SystemColors.ControlLightLight;
      this.uxGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
      this.uxGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.uxGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxExceptionTypeColumn,
            this.uxExceptionTimeColumn,
            this.uxExceptionActivityColumn,
            this.uxExceptionMessageColumn});
      this.uxGrid.ContextMenuStrip = this.uxContextMenu;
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
      this.uxGrid.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      this.uxGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.uxGrid.RowTemplate.Height = 50;
      this.uxGrid.RowTemplate.ReadOnly = true;
      this.uxGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this.uxGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.uxGrid.StandardTab = true;
      this.uxGrid.VirtualMode = true;
      this.uxGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.HandleGridCellFormatting);
      this.uxGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.HandleCellValueNeeded);
      this.uxGrid.CurrentCellChanged += new System.EventHandler(this.HandleCurrrentCellChanged);
      // 
      // uxContextMenu
      // 
      this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxCopyError,
            this.uxHelpToolStripItem});
      this.uxContextMenu.Name = "contextMenuStrip1";
      resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
      this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ErrorGridContextMenuStrip_Opening);
      // 
      // uxCopyError
      // 
      this.uxCopyError.Name = "uxCopyError";
      resources.ApplyResources(this.uxCopyError, "uxCopyError");
      this.uxCopyError.Click += new System.EventHandler(this.HandleCopyError);
      // 
      // uxHelpToolStripItem
      // 
      this.uxHelpToolStripItem.Name = "uxHelpToolStripItem";
      resources.ApplyResources(this.uxHelpToolStripItem, "uxHelpToolStripItem");
      this.uxHelpToolStripItem.Click += new System.EventHandler(this.uxHelpToolStripItem_Click);
      // 
      // uxErrorWarningLabel
      // 
      resources.ApplyResources(this.uxErrorWarningLabel, "uxErrorWarningLabel");
      this.uxErrorWarningLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this.uxErrorWarningLabel.ForeColor = System.Drawing.SystemColors.ControlText;
      this.uxErrorWarningLabel.Name = "uxErrorWarningLabel";
      // 
      // uxImageList
      // 
      this.uxImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
      resources.ApplyResources(this.uxImageList, "uxImageList");
      this.uxImageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // uxExceptionTypeColumn
      // 
      this.uxExceptionTypeColumn.HeaderText = Obnevio.Workflow.TrackingResources.String1;
      this.uxExceptionTypeColumn.Name = "uxExceptionTypeColumn";
      this.uxExceptionTypeColumn.ReadOnly = true;
      this.uxExceptionTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
      resources.ApplyResources(this.uxExceptionTypeColumn, "uxExceptionTypeColumn");
      // 
      // uxExceptionTimeColumn
      // 
      resources.ApplyResources(this.uxExceptionTimeColumn, "uxExceptionTimeColumn");
      this.uxExceptionTimeColumn.Name = "uxExceptionTimeColumn";
      this.uxExceptionTimeColumn.ReadOnly = true;
      // 
      // uxExceptionActivityColumn
      // 
      resources.ApplyResources(this.uxExceptionActivityColumn, "uxExceptionActivityColumn");
      this.uxExceptionActivityColumn.Name = "uxExceptionActivityColumn";
      this.uxExceptionActivityColumn.ReadOnly = true;
      // 
      // uxExceptionMessageColumn
      // 
      messageCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      this.uxExceptionMessageColumn.DefaultCellStyle = messageCellStyle;
      resources.ApplyResources(this.uxExceptionMessageColumn, "uxExceptionMessageColumn");
      this.uxExceptionMessageColumn.Name = "uxExceptionMessageColumn";
      this.uxExceptionMessageColumn.ReadOnly = true;
      // 
      // ErrorGridControl
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.uxErrorWarningLabel);
      this.Controls.Add(this.uxGrid);
      this.Name = "ErrorGridControl";
      ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).EndInit();
      this.uxContextMenu.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
      }

    #endregion
    }
  }
