using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// The steps of the business process instance shown in the details: name, start, end, due
    /// date, duration and resolution. Double-clicking a step raises <see cref="StepViewDetails"/>.
    /// </summary>
    public class StepDetailsTab : RtlUserControl, ISearchInstanceView
    {
        /// <summary>
        /// A step was double-clicked.
        /// </summary>
        public class StepDoubleClickEventArgs : EventArgs
        {
            public StepDoubleClickEventArgs(long stepId)
            {
                this.StepId = stepId;
            }

            public long StepId { get; private set; }
        }

        private readonly DataGridView uxGrid = new DataGridView();
        private ISearchInstanceHost host;

        public StepDetailsTab()
        {
            this.SuspendLayout();
            this.uxGrid.Name = "uxGrid";
            this.uxGrid.Dock = DockStyle.Fill;
            this.uxGrid.ReadOnly = true;
            this.uxGrid.AllowUserToAddRows = false;
            this.uxGrid.AllowUserToDeleteRows = false;
            this.uxGrid.AllowUserToResizeRows = false;
            this.uxGrid.RowHeadersVisible = false;
            this.uxGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.uxGrid.MultiSelect = false;
            this.uxGrid.BackgroundColor = SystemColors.Window;
            this.uxGrid.BorderStyle = BorderStyle.None;
            this.uxGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.AddColumn("uxNameColumn", "StepGrid_Name", 25);
            this.AddColumn("uxStartColumn", "StepGrid_Start", 16);
            this.AddColumn("uxEndColumn", "StepGrid_End", 16);
            this.AddColumn("uxDueColumn", "StepGrid_Due", 16);
            this.AddColumn("uxDurationColumn", "StepGrid_Duration", 10);
            this.AddColumn("uxResolutionColumn", "StepGrid_Resolution", 17);
            this.uxGrid.CellDoubleClick += this.HandleCellDoubleClick;
            this.Controls.Add(this.uxGrid);
            this.Name = "StepDetailsTab";
            this.ResumeLayout(false);
        }

        public event EventHandler<StepDoubleClickEventArgs> StepViewDetails;

        public ISearchInstanceHost Host
        {
            get { return host; }
            set { host = value; }
        }

        public int ItemsCount
        {
            get { return this.uxGrid.RowCount; }
        }

        public void RefreshView()
        {
            this.uxGrid.Rows.Clear();
            WorkflowInstance instance = host != null && host.CurrentContext != null ? host.CurrentContext.WorkflowInstance : null;
            BusinessProcessInstance process = instance != null && instance.IsBusinessProcess ? instance.GetBusinessProcessInstance() : null;
            if (process == null)
            {
                return;
            }
            foreach (BusinessProcessStep step in process.GetBusinessProcessInstanceSteps().OrderBy(s => s.StartDateUtc))
            {
                TimeSpan duration = step.Duration.HasValue ? TimeSpan.FromMilliseconds(step.Duration.Value) : DateTime.UtcNow - step.StartDateUtc;
                int index = this.uxGrid.Rows.Add(
                    step.Name,
                    Format(step.StartDateUtc),
                    step.EndDateUtc.HasValue ? Format(step.EndDateUtc.Value) : string.Empty,
                    step.DueDateUtc.HasValue ? Format(step.DueDateUtc.Value) : string.Empty,
                    CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(duration, 2, false),
                    step.Resolution ?? string.Empty);
                this.uxGrid.Rows[index].Tag = step;
                if (!step.EndDateUtc.HasValue && step.DueDateUtc.HasValue && step.DueDateUtc.Value < DateTime.UtcNow)
                {
                    this.uxGrid.Rows[index].DefaultCellStyle.ForeColor = Color.DarkRed;
                }
            }
        }

        protected virtual void OnStepViewDetails(StepDoubleClickEventArgs e)
        {
            if (StepViewDetails != null)
            {
                StepViewDetails(this, e);
            }
        }

        private static string Format(DateTime utc)
        {
            return utc.ToLocalTime().ToString("G", CultureInfo.CurrentCulture);
        }

        private void AddColumn(string name, string headerName, float fillWeight)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = DesignerStrings.GetString(headerName);
            column.FillWeight = fillWeight;
            this.uxGrid.Columns.Add(column);
        }

        private void HandleCellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                BusinessProcessStep step = this.uxGrid.Rows[e.RowIndex].Tag as BusinessProcessStep;
                if (step != null)
                {
                    this.OnStepViewDetails(new StepDoubleClickEventArgs(step.Id));
                }
            }
        }
    }
}
