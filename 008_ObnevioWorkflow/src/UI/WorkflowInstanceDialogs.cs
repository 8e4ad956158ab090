using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Edits the options of a published workflow about what the server does when an instance is
    /// terminated and how it runs the workflow: two lists of named values. OK writes the changes
    /// into the option sets given (the ones of the workflow).
    /// </summary>
    public class ConfigureTerminatedWorkflowOptionsDialog : Obnevio.UI.AbstractDialogForm
    {
        /// <summary>
        /// These hold the option sets passed in. Store clears and refills them in place, so the
        /// caller's objects change only when OK is pressed.
        /// </summary>
        private readonly IDictionary<string, string> terminationOptions;
        private readonly IDictionary<string, string> performanceOptions;
        private readonly DataGridView uxTermination;
        private readonly DataGridView uxPerformance;

        public ConfigureTerminatedWorkflowOptionsDialog(WorkflowTerminationOptions terminationOptions, WorkflowPerformanceOptions performanceOptions)
        {
            this.terminationOptions = terminationOptions;
            this.performanceOptions = performanceOptions;
            this.SuspendLayout();
            TableLayoutPanel layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.Padding = new Padding(9);
            layout.ColumnCount = 1;
            layout.RowCount = 4;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            // Each grid is filled once, here, with a copy of the options sorted by name ignoring
            // case. Edits stay in the grid until OK.
            this.uxTermination = CreateGrid("uxTermination", terminationOptions);
            this.uxPerformance = CreateGrid("uxPerformance", performanceOptions);
            layout.Controls.Add(CreateLabel("TerminationOptions_Termination"));
            layout.Controls.Add(this.uxTermination);
            layout.Controls.Add(CreateLabel("TerminationOptions_Performance"));
            layout.Controls.Add(this.uxPerformance);

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // With right-to-left flow, Cancel (added first) ends up rightmost and OK sits to its
            // left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Padding = new Padding(6);
            Button uxCancel = new Button { Name = "uxCancel", Text = Resources.Button_Cancel, DialogResult = DialogResult.Cancel };
            // OK has no DialogResult of its own. HandleOKClick sets it after the grids are stored.
            Button uxOK = new Button { Name = "uxOK", Text = Resources.Button_OK };
            uxOK.Click += this.HandleOKClick;
            buttons.Controls.Add(uxCancel);
            buttons.Controls.Add(uxOK);

            this.Controls.Add(layout);
            this.Controls.Add(buttons);
            this.AcceptButton = uxOK;
            this.CancelButton = uxCancel;
            this.Name = "ConfigureTerminatedWorkflowOptionsDialog";
            this.Text = DesignerStrings.GetString("TerminationOptions_Title");
            this.ClientSize = new Size(420, 360);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.HelpTopic = "Terminated Workflow Options";
            this.ResumeLayout(false);
        }

        private static Label CreateLabel(string textName)
        {
            return new Label { AutoSize = true, Text = DesignerStrings.GetString(textName), Margin = new Padding(3, 6, 3, 3) };
        }

        private static DataGridView CreateGrid(string name, IDictionary<string, string> options)
        {
            DataGridView grid = new DataGridView();
            grid.Name = name;
            grid.Dock = DockStyle.Fill;
            grid.RowHeadersVisible = false;
            grid.AllowUserToResizeRows = false;
            grid.BackgroundColor = SystemColors.Window;
            grid.ColumnCount = 2;
            grid.Columns[0].Name = "uxNameColumn";
            grid.Columns[0].HeaderText = DesignerStrings.GetString("TerminationOptions_Name");
            grid.Columns[0].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            grid.Columns[1].Name = "uxValueColumn";
            grid.Columns[1].HeaderText = DesignerStrings.GetString("TerminationOptions_Value");
            grid.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            if (options != null)
            {
                foreach (KeyValuePair<string, string> option in options.OrderBy(o => o.Key, StringComparer.CurrentCultureIgnoreCase))
                {
                    grid.Rows.Add(option.Key, option.Value);
                }
            }
            return grid;
        }

        /// <summary>
        /// The rows become the options; a row without a name is left out, and a name given twice
        /// keeps its last value.
        /// </summary>
        private static void Store(DataGridView grid, IDictionary<string, string> options)
        {
            if (options == null)
            {
                return;
            }
            // Clearing first means rows deleted in the grid are removed from the options too. A
            // null set is left alone.
            options.Clear();
            foreach (DataGridViewRow row in grid.Rows)
            {
                // An empty cell has a null value; it counts as no name and the row is skipped.
                string name = Convert.ToString(row.Cells[0].Value, CultureInfo.InvariantCulture);
                // The placeholder row for adding is never stored, even if it holds text.
                if (!row.IsNewRow && !string.IsNullOrWhiteSpace(name))
                {
                    // Only the name is trimmed, so " a" and "a" are the same option and the later
                    // row wins. The value is kept as typed.
                    options[name.Trim()] = Convert.ToString(row.Cells[1].Value, CultureInfo.InvariantCulture) ?? string.Empty;
                }
            }
        }

        private void HandleOKClick(object sender, EventArgs e)
        {
            // Commits the cell still being edited. Without this, the last value typed would not
            // reach Store.
            this.uxTermination.EndEdit();
            this.uxPerformance.EndEdit();
            Store(this.uxTermination, this.terminationOptions);
            Store(this.uxPerformance, this.performanceOptions);
            // Closes only after both sets are written.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
    }

    /// <summary>
    /// Confirms terminating (or completing) running workflow instances: it lists them and asks
    /// for the reason. The workflow server stand-in has no call that ends an instance, so OK
    /// reports that instead of ending them.
    /// </summary>
    public class PerformWorkflowInstanceActionDialog : Obnevio.UI.AbstractDialogForm
    {
        private readonly WorkflowConnection connection;
        private readonly Label uxInstructions = new Label();
        private readonly ListView uxInstances = new ListView();
        private readonly TextBox uxReason = new TextBox();
        private readonly Button uxOK = new Button();
        private readonly Button uxCancel = new Button();
        private readonly List<WorkflowInstance> instances = new List<WorkflowInstance>();
        /// <summary>
        /// The property setter is called again at the end of the constructor, because this field
        /// alone sets neither the title nor the instructions.
        /// </summary>
        private bool terminateWorkflows = true;

        public PerformWorkflowInstanceActionDialog(WorkflowConnection connection)
        {
            this.connection = connection;
            this.SuspendLayout();
            this.uxInstructions.Name = "uxInstructions";
            this.uxInstructions.SetBounds(12, 9, 426, 32);
            this.uxInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.uxInstances.Name = "uxInstances";
            this.uxInstances.View = View.Details;
            this.uxInstances.FullRowSelect = true;
            this.uxInstances.SetBounds(12, 44, 426, 150);
            this.uxInstances.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxInstances.Columns.Add(DesignerStrings.GetString("InstanceAction_Workflow"), 150);
            this.uxInstances.Columns.Add(DesignerStrings.GetString("InstanceAction_Status"), 90);
            this.uxInstances.Columns.Add(DesignerStrings.GetString("InstanceAction_Started"), 160);
            Label reasonLabel = new Label { AutoSize = true, Text = DesignerStrings.GetString("InstanceAction_Reason"), Location = new Point(12, 203), Anchor = AnchorStyles.Bottom | AnchorStyles.Left };
            this.uxReason.Name = "uxReason";
            this.uxReason.SetBounds(12, 221, 426, 20);
            this.uxReason.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxOK.Name = "uxOK";
            this.uxOK.Text = Resources.Button_OK;
            this.uxOK.SetBounds(282, 252, 75, 23);
            this.uxOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.uxOK.Click += this.HandleOKClick;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Text = Resources.Button_Cancel;
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.SetBounds(363, 252, 75, 23);
            this.uxCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Controls.AddRange(new Control[] { this.uxInstructions, this.uxInstances, reasonLabel, this.uxReason, this.uxOK, this.uxCancel });
            this.AcceptButton = this.uxOK;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new Size(450, 287);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.Name = "PerformWorkflowInstanceActionDialog";
            this.ResumeLayout(false);
            // Going through the setter fills in the title and the instructions for the default
            // action.
            this.TerminateWorkflows = true;
        }

        /// <summary>
        /// Gets or sets whether the instances are terminated (else completed).
        /// </summary>
        public bool TerminateWorkflows
        {
            get { return terminateWorkflows; }
            set
            {
                terminateWorkflows = value;
                this.Text = DesignerStrings.GetString(value ? "InstanceAction_TerminateTitle" : "InstanceAction_CompleteTitle");
                this.uxInstructions.Text = DesignerStrings.GetString(value ? "InstanceAction_TerminateInstructions" : "InstanceAction_CompleteInstructions");
            }
        }

        /// <summary>
        /// Gets the reason given.
        /// </summary>
        public string Reason
        {
            get { return this.uxReason.Text; }
        }

        public IList<WorkflowInstance> Workflows
        {
            // This is a read-only wrapper over the same list. It shows the instances of the latest
            // SetWorkflows, and callers cannot change it.
            get { return instances.AsReadOnly(); }
        }

        public void SetWorkflows(IEnumerable<WorkflowInstance> workflows)
        {
            this.instances.Clear();
            this.uxInstances.Items.Clear();
            // A null sequence counts as none. The list and the rows are rebuilt from scratch.
            foreach (WorkflowInstance instance in workflows ?? Enumerable.Empty<WorkflowInstance>())
            {
                this.instances.Add(instance);
                ListViewItem item = new ListViewItem(instance.WorkflowName);
                item.SubItems.Add(instance.Status.ToString());
                item.SubItems.Add(instance.StartTime.ToString("g", CultureInfo.CurrentCulture));
                // The row keeps its instance, so the row and the list never disagree.
                item.Tag = instance;
                this.uxInstances.Items.Add(item);
            }
            // OK is available only when at least one instance is listed.
            this.uxOK.Enabled = this.instances.Count > 0;
        }

        private void HandleOKClick(object sender, EventArgs e)
        {
            // Without a connection, the message shows an empty server name.
            string server = connection != null ? connection.ServerName : string.Empty;
            // No DialogResult is set here, so the dialog stays open after the message and nothing
            // is ended.
            ShortErrorDialog.ShowDialog(new NotSupportedException(string.Format(CultureInfo.CurrentCulture, DesignerStrings.GetString("InstanceAction_NotSupported"), server)), this);
        }
    }
}
