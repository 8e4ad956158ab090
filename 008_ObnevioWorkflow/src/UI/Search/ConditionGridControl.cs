/*
 * Shows the assertion-condition messages of the host's current workflow instance in a virtual-mode
 * grid, with the selected message's trace log in a read-only text box beside it. RefreshView
 * reloads the messages list from host.CurrentContext, sorts it when the grid has a custom sort
 * column, and sets RowCount. The grid then pulls each cell through HandleGridCellValueNeeded,
 * which indexes into that same list, so the list and RowCount must stay in step. Ctrl+Alt+X,
 * pressed while the grid has focus, copies the selected rows to the clipboard as XML fragments.
 */
using System;
using Obnevio.Workflow;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Obnevio.Workflow.Objects.Instances;
using System.Xml;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// Control which displays a grid view of all assertion executed in a workflow instance
    /// </summary>
    public class ConditionGridControl : Obnevio.UI.RtlUserControl, ISearchInstanceView
    {
        /// <summary>
        /// Backing store for the virtual grid: row i shows messages[i], and the handlers cast each
        /// entry to WorkflowInstanceConditionMessage.
        /// </summary>
        readonly List<WorkflowInstanceMessage> messages;
        /// <summary>
        /// Loaded once and returned as the icon cell value for every row, instead of creating a new
        /// image per cell.
        /// </summary>
        readonly Image successImage;
        readonly Image failureImage;

        public ConditionGridControl()
            : base()
        {
            messages = new List<WorkflowInstanceMessage>();
            successImage = Resources.StartingRule_Enabled;
            failureImage = Resources.denied1;
            InitializeComponent();
            uxGrid.UseCustomSorting = true;
            // Sorting is handed back to this control: a header click re-runs RefreshView, and
            // GetSortValue supplies the key for each column.
            uxGrid.CustomSortCallback = RefreshView;
            uxGrid.CustomSortValueCallback = GetSortValue;
        }

        ISearchInstanceHost host;

        public ISearchInstanceHost Host
        {
            get { return host; }
            set { host = value; }
        }


        public int ItemsCount
        {
            get { return uxGrid.RowCount; }
        }

        public void RefreshView()
        {
            // Zeroing RowCount before clearing the list keeps the grid from asking for rows that
            // no longer exist.
            uxGrid.RowCount = 0;
            messages.Clear();
            WorkflowInstance instance = null;
            // Without a host or context the list stays empty and the grid shows zero rows, so the
            // handlers that read host.CurrentContext are only reached when it is set.
            if (host != null && host.CurrentContext != null)
            {
                instance = host.CurrentContext.WorkflowInstance;
            }

            if (instance != null)
            {
                // Only assertion-condition messages are loaded, which is what makes the casts in
                // the handlers valid.
                messages.AddRange(host.CurrentContext.GetAllMessages(WorkflowInstanceMessageType.AssertionConditionMessage));
            }

            if (uxGrid.CustomSortColumn != null)
            {
                // The list itself is sorted because rows are fetched by index and have no stored
                // values of their own.
                messages.Sort(uxGrid.CreateComparer<WorkflowInstanceMessage>());
            }

            uxGrid.Enabled = false;
            uxGrid.RowCount = messages.Count;
            uxGrid.Enabled = true;
            uxGrid.PerformLayout();

            // MultiSelect is off, so this selects the single first row and fills the trace box
            // after a refresh.
            if (uxGrid.RowCount > 0 && uxGrid.SelectedRows.Count == 0)
            {
                uxGrid.Rows[0].Selected = true;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning true consumes the key; any other key, or this one without grid focus, goes
            // to the base handling.
            if (keyData == (Keys.X | Keys.Control | Keys.Alt) && uxGrid.ContainsFocus)
            {
                SpecialCopy();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        private void HandleGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            // The bounds check ignores requests outside the list, such as during a refresh.
            if (e.RowIndex >= 0 && e.RowIndex < messages.Count)
            {
                WorkflowInstanceConditionMessage assertMessage = (WorkflowInstanceConditionMessage)messages[e.RowIndex];
                if (e.ColumnIndex == uxActivityName.Index)
                {
                    string name = assertMessage.ActivityName;
                    // The mapped display name is used when one exists; otherwise the raw activity
                    // name is shown.
                    if (host.CurrentContext.ActivityNameMap.ContainsKey(name))
                    {
                        name = host.CurrentContext.ActivityNameMap[name];
                    }

                    // A non-blank string Extension is appended, so "Approve" with "42" shows as
                    // "Approve (42)"; a non-string Extension becomes null and is skipped.
                    string parentLfsoMethodExecuteId = assertMessage.Extension as string;
                    if (!String.IsNullOrWhiteSpace(parentLfsoMethodExecuteId))
                    {
                        name = String.Format("{0} ({1})", name, parentLfsoMethodExecuteId);
                    }

                    e.Value = name;
                }
                else if (e.ColumnIndex == uxTime.Index)
                {
                    // The DateTime is kept here and turned into text in HandleGridCellFormatting.
                    e.Value = assertMessage.Timestamp.ToLocalTime();
                }
                else if (e.ColumnIndex == uxIcon.Index)
                {
                    e.Value = assertMessage.Success ? successImage : failureImage;
                }
            }
        }

        /// <summary>
        /// Name sorting uses the mapped name without the Extension suffix, time sorting uses the
        /// raw Timestamp, and every other column, in effect the icon, sorts by Success.
        /// </summary>
        object GetSortValue(object value, DataGridViewColumn column)
        {
            WorkflowInstanceConditionMessage message = (WorkflowInstanceConditionMessage)value;
            if (column == uxActivityName)
            {
                String name = message.ActivityName;
                if (host.CurrentContext.ActivityNameMap.ContainsKey(name))
                {
                    name = host.CurrentContext.ActivityNameMap[name];
                }
                return name;
            }
            else if (column == uxTime)
            {
                return message.Timestamp;
            }

            return message.Success;
        }

        private void HandleGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == uxTime.Index)
            {
                // The cast relies on HandleGridCellValueNeeded having supplied a DateTime for this
                // column.
                e.Value = CommonWorkflowSR.Convert.GetShortDateTimeStringWithSeconds((DateTime)e.Value, null);
                e.FormattingApplied = true;
            }
        }

        /// <summary>
        /// Fits the name column to its content, then widens the time column by the leftover space
        /// minus 3 pixels. For example, with a grid width of 500 and columns totalling 420, the
        /// time column grows by 77.
        /// </summary>
        private void ResizeDataGrid()
        {
            int columnWidth = 0;

            uxGrid.AutoResizeColumn(uxActivityName.Index, DataGridViewAutoSizeColumnMode.AllCells);

            foreach (DataGridViewColumn column in uxGrid.Columns)
            {
                columnWidth += column.Width;
            }

            // use remaining space for timestamp
            if (columnWidth < uxGrid.Width &&
                uxGrid.Columns.Count > 0)
            {
                uxGrid.Columns[uxTime.Index].Width += (uxGrid.Width - columnWidth - 3);
                uxGrid.Columns[uxTime.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            }
            else
            {
                uxGrid.Columns[uxTime.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The size can change before InitializeComponent has created the grid.
            if (uxGrid != null)
            {
                ResizeDataGrid();
            }
        }

        private void HandleGridSelectionChanged(object sender, EventArgs e)
        {
            String text = String.Empty;
            if (uxGrid.SelectedRows.Count > 0)
            {
                int index = uxGrid.SelectedRows[0].Index;
                // This guards against a selection that points past the current list.
                if (index >= 0 && index < messages.Count)
                {
                    WorkflowInstanceConditionMessage assertMessage = (WorkflowInstanceConditionMessage)messages[index];
                    text = assertMessage.TraceLog;
                }
            }
            // The box is cleared when no row is selected.
            uxMessageBox.Text = text;
        }

        void SpecialCopy()
        {
            try
            {
                if (WorkflowTrackingUtil.AllowSpecialCopy())
                {
                    StringBuilder sb = new StringBuilder();

                    XmlWriterSettings writerSettings = new XmlWriterSettings();
                    // Fragment conformance lets each row's writer append its own root element to
                    // the shared builder.
                    writerSettings.ConformanceLevel = ConformanceLevel.Fragment;

                    foreach (DataGridViewRow row in uxGrid.SelectedRows)
                    {
                        // With MultiSelect off, this loop sees at most one row.
                        var rowMessage = messages[row.Index];

                        if (rowMessage is WorkflowInstanceConditionMessage)
                        {
                            var message = (WorkflowInstanceConditionMessage)rowMessage;

                            using (XmlWriter writer = XmlWriter.Create(sb, writerSettings))
                            {
                                writer.WriteStartElement("RefConditionTrace");

                                writer.WriteAttributeString("ActivityName", message.ActivityName);
                                String parentLfsoMethodExecuteId = message.Extension as string;
                                if (!String.IsNullOrEmpty(parentLfsoMethodExecuteId))
                                {
                                    writer.WriteAttributeString("Extension", parentLfsoMethodExecuteId);
                                }

                                writer.WriteStartElement("Actions");
                                writer.WriteStartElement("AssertResults");
                                writer.WriteAttributeString("Success", message.Success.ToString().ToLowerInvariant());

                                // WriteRaw inserts the condition tags unescaped inside
                                // AssertResults.
                                writer.WriteRaw(WorkflowTrackingUtil.MessageToConditionTags(message));

                                // These three calls close AssertResults, Actions and
                                // RefConditionTrace, in that order.
                                writer.WriteEndElement();
                                writer.WriteEndElement();

                                writer.WriteEndElement();
                            }
                        }
                    }

                    // OK to set text even if there's nothing in the clipboard builder
                    // It stops the old stuff in the clipboard from being pasted
                    string clipboardText = sb.ToString();
                    if (clipboardText.Length > 0)
                    {
                        Clipboard.SetText(clipboardText);
                    }
                    else
                    {
                        Clipboard.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are reported to the diagnostic handler instead of escaping from key
                // handling.
                Obnevio.ExceptionHandler.DiagnosticException(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the grid as read-only, virtual-mode and single full-row select, with columns in
        /// the order icon, name, time. It also wires the formatting, value-needed and selection
        /// handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionGridControl));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.uxGrid = new Obnevio.UI.DataGridViewEx();
            this.uxMessageBox = new Obnevio.UI.LfTextBox();
            this.uxIcon = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxActivityName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.uxGrid);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.uxMessageBox);
            // 
            // uxGrid
            // 
            this.uxGrid.AllowUserToAddRows = false;
            this.uxGrid.AllowUserToDeleteRows = false;
            this.uxGrid.BackgroundColor = System.Drawing.SystemColors.Window;
            this.uxGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.uxIcon,
            this.uxActivityName,
            this.uxTime});
            resources.ApplyResources(this.uxGrid, "uxGrid");
            this.uxGrid.MultiSelect = false;
            this.uxGrid.Name = "uxGrid";
            this.uxGrid.ReadOnly = true;
            this.uxGrid.RowHeadersVisible = false;
            this.uxGrid.RowTemplate.ReadOnly = true;
            this.uxGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.uxGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxGrid.VirtualMode = true;
            this.uxGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.HandleGridCellFormatting);
            this.uxGrid.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.HandleGridCellValueNeeded);
            this.uxGrid.SelectionChanged += new System.EventHandler(this.HandleGridSelectionChanged);
            // 
            // uxMessageBox
            // 
            resources.ApplyResources(this.uxMessageBox, "uxMessageBox");
            this.uxMessageBox.Name = "uxMessageBox";
            this.uxMessageBox.ReadOnly = true;
            // 
            // uxIcon
            // 
            resources.ApplyResources(this.uxIcon, "uxIcon");
            this.uxIcon.Name = "uxIcon";
            this.uxIcon.ReadOnly = true;
            this.uxIcon.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxActivityName
            // 
            resources.ApplyResources(this.uxActivityName, "uxActivityName");
            this.uxActivityName.Name = "uxActivityName";
            this.uxActivityName.ReadOnly = true;
            // 
            // uxTime
            // 
            resources.ApplyResources(this.uxTime, "uxTime");
            this.uxTime.Name = "uxTime";
            this.uxTime.ReadOnly = true;
            this.uxTime.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ConditionGridControl";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxGrid)).EndInit();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private Obnevio.UI.LfTextBox uxMessageBox;
        private Obnevio.UI.DataGridViewEx uxGrid;
        private DataGridViewImageColumn uxIcon;
        private DataGridViewTextBoxColumn uxActivityName;
        private DataGridViewTextBoxColumn uxTime;
    }
}
