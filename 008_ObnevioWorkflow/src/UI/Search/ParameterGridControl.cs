/*
 * Shows the input and output parameters of the host's current workflow instance in a grid that
 * runs in virtual mode. RefreshView rebuilds the currentParameters list, sorts it when the grid
 * has a custom sort column, and then sets the row count. The grid then pulls each cell's text from
 * HandleGridCellValueNeeded by row index. Because every handler indexes currentParameters by grid
 * row, the list and the row count must change together. Double-clicking a row, or pressing Space
 * while the grid has focus, opens the full value of a parameter in a scrollable dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Windows.Forms;

using System.ComponentModel.Design;
using Obnevio.UI;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI.Search
{
    public partial class ParameterGridControl : RtlUserControl, ISearchInstanceView {

        private List<InstanceParameter> currentParameters;
        
        public ParameterGridControl()
        {
            // The list is created before InitializeComponent wires the grid handlers, so those
            // handlers never see a null list.
            currentParameters = new List<InstanceParameter>();
            InitializeComponent();
            uxGrid.UseCustomSorting = true;
            // When the grid sorts, it calls RefreshView to reload and re-sort the list, and it
            // uses GetSortValue to get the value compared for each row.
            uxGrid.CustomSortCallback = RefreshView;
            uxGrid.CustomSortValueCallback = GetSortValue;
        }

        private ISearchInstanceHost host;
        public ISearchInstanceHost Host {
            get { return host; }
            set {host = value; }
        }

        public int ItemsCount
        {
            // After a refresh this equals currentParameters.Count, or zero when there is no
            // current instance.
            get { return uxGrid.RowCount; }
        }

        public void RefreshView() {
            // Clearing the row count before the list stops the grid from asking for cells of rows
            // that no longer exist. When no instance is found, the grid stays empty.
            uxGrid.RowCount = 0;
            currentParameters.Clear();
            WorkflowInstance instance = null;
            if (host != null && host.CurrentContext != null) {
                instance = host.CurrentContext.WorkflowInstance;
            }
            if (!(instance is null)) {
                // Inputs are added before outputs, so without a sort column the inputs are listed
                // above the outputs.
                foreach (InstanceParameter param in instance.GetInputParameters()) {
                    this.currentParameters.Add(param);
                }
                foreach (InstanceParameter param in instance.GetOutputParameters()) {
                    this.currentParameters.Add(param);
                }

                if (uxGrid.CustomSortColumn != null) {
                    this.currentParameters.Sort(uxGrid.CreateComparer<InstanceParameter>());
                }

                //false, true used to force PerformLayout to better column autosizing in AutoSize mode
                uxGrid.Enabled = false;
                // The row count is set only after the list is filled and sorted, because the grid
                // starts asking for cell values by index once rows exist.
                uxGrid.RowCount = this.currentParameters.Count;
                uxGrid.Enabled = true;
                uxGrid.PerformLayout();
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            // The columns are resized on every visibility change, before the base class raises the
            // event.
            ResizeDataGrid();
            base.OnVisibleChanged(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Space is consumed only when the grid holds focus, and then it opens the selected
            // row. Ctrl+Alt+X is swallowed while the grid is focused and is passed to the base
            // class otherwise.
            if (keyData == Keys.Space)
            {
                if (uxGrid.ContainsFocus)
                {
                    ShowMessageData();
                    return true;
                }
            }
            else if (keyData == (Keys.Control | Keys.Alt | Keys.X))
            {
                return (uxGrid.ContainsFocus) || base.ProcessDialogKey(keyData);
            }
            return base.ProcessDialogKey(keyData);
        }

        private void ResizeDataGrid()
        {
            int width = 0;
            foreach (DataGridViewColumn col in uxGrid.Columns)
            {
                width += col.Width;
            }
            
            // When the columns are narrower in total than the grid, switching the value column to
            // Fill and then to None widens it into the spare space and keeps that width fixed. For
            // example, columns of 100, 200 and 80 in a grid 500 wide leave 120 that the value
            // column takes up.
            if ((width) < (uxGrid.Width) && (uxGrid.Columns.Count > 0)) {
                uxGrid.Columns[uxTokenValue.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                uxGrid.Columns[uxTokenValue.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            }
        }

        private void HandleGridTooltipNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e) {
            if (e.RowIndex >= 0 && e.RowIndex < currentParameters.Count) {
            }
        }

        /// <summary>
        /// The value is cast to InstanceParameter, so only parameter rows may be passed in. A
        /// collection sorts by its first element, or by null if it is empty. Columns that are not
        /// handled return the row object itself.
        /// </summary>
        object GetSortValue (object value, DataGridViewColumn column) {
            InstanceParameter param = (InstanceParameter)value;
            if (column == uxTokenName) {
                return param.Name;
            }

            if (column == uxTokenValue) {
                object paramValue = param.Value;
                if (paramValue is ICollection) {
                    foreach (object obj in (ICollection)(param.Value)) {
                        return obj;
                    }

                    return null;
                }
                return param.Value;
            }

            if (column == uxTypeColumn) {
                if (param is InstanceParameter.OutputParameter) {
                    return CommonWorkflowStrings.Output;
                }
                return CommonWorkflowStrings.Input;
            }

            return value;
        }

        private void HandleGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e) {
            if (e.RowIndex >= 0 && e.RowIndex < currentParameters.Count) {
                InstanceParameter resultRow = currentParameters[e.RowIndex];
                if (e.ColumnIndex == uxTokenName.Index) {
                    e.Value = resultRow.Name;
                    return;
                }

                if (e.ColumnIndex == uxTypeColumn.Index) {
                    if (resultRow is InstanceParameter.OutputParameter) {
                        e.Value = CommonWorkflowStrings.Output;
                    } else {
                        e.Value = CommonWorkflowStrings.Input;
                    }
                    return;
                }

                if (e.ColumnIndex == uxTokenValue.Index) {
                    object paramValue = resultRow.Value;
                    // Each element is placed on its own line and the whole text is trimmed. If the
                    // text is empty, e.Value is left unset and the cell stays blank.
                    if (paramValue is ICollection) {
                        StringBuilder builder = new StringBuilder();
                        foreach (object obj in (ICollection)paramValue) {
                            builder.AppendLine(Convert.ToString(obj));
                        }

                        string text = builder.ToString().Trim();
                        if (string.IsNullOrEmpty(text)) {
                            return;
                        }

                        // Splitting on "\r\n", "\n" and "\r" means an element with embedded line
                        // breaks counts as several lines. For example, 8 lines show the first five
                        // plus the overflow text formatted with 3.
                        string[] lines = text.Split(new string[] { Environment.NewLine, "\n", "\r" }, StringSplitOptions.None);
                        if (lines.Length > 5) {
                            StringBuilder newText = new StringBuilder();
                            newText.AppendLine(lines[0]);
                            newText.AppendLine(lines[1]);
                            newText.AppendLine(lines[2]);
                            newText.AppendLine(lines[3]);
                            newText.AppendLine(lines[4]);
                            newText.AppendLine(string.Format(Resources.TokenOverflowText, lines.Length - 5));
                            e.Value = newText.ToString();
                            return;
                        }

                        // This cap is reached only when there are five lines or fewer. Longer text
                        // is cut to 2000 characters and "..." is added.
                        if (text.Length > 2000) {
                            text = text.Substring(0, 2000) + "...";
                        }
                        e.Value = text;
                        return;
                    } else {
                        e.Value = paramValue;
                        return;
                    }

                }
            }
        }

        private void HandleCellDoubleClicked(object sender, DataGridViewCellMouseEventArgs e) {
            try {
                // A double-click on the column header has a RowIndex of -1 and is ignored. Any
                // failure is shown in a short error dialog.
                if (e.RowIndex >= 0) {
                    InstanceParameter resultRow = currentParameters[e.RowIndex];
                    ShowMessageData(resultRow);
                }
            } catch (Exception ex) {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        private void ShowMessageData() {
            try {
                if (uxGrid.SelectedRows.Count > 0) {
                    // With full-row selection, the first selected row's index maps straight to the
                    // list.
                    InstanceParameter message = (currentParameters[uxGrid.SelectedRows[0].Index]);
                    ShowMessageData(message);
                }
            } catch (Exception ex) {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        private void ShowMessageData(InstanceParameter message) {
            using (ScrollableMessageBox dlg = new ScrollableMessageBox()) {
                dlg.ScrollToCaret = false;
                dlg.Title = message.Name;
                // Only sequences with reference-type elements match IEnumerable<object>, and they
                // are joined one element per line without truncation. Any other value, including a
                // string, goes through Convert.ToString.
                if (message.Value is IEnumerable<object>) {
                    string value = string.Join(Environment.NewLine, (IEnumerable<object>)message.Value);
                    dlg.Message = value;
                } else {
                    dlg.Message = Convert.ToString(message.Value);
                }

                dlg.ShowDialogRtl(this);
            }
        }
    }
}
