using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// The activities of the instance shown in the details: their name, type, status, start,
    /// end and duration, filtered by an <see cref="ActivityGridView"/> (running, completed, all,
    /// long running, simple or composite ones), longest first.
    /// </summary>
    public class ActivityGridControl : RtlUserControl, ISearchInstanceView
    {
        private readonly DataGridView uxGrid = new DataGridView();
        private ISearchInstanceHost host;
        private ActivityGridView view = ActivityGridView.Running;

        public ActivityGridControl()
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
            this.uxGrid.BackgroundColor = SystemColors.Window;
            this.uxGrid.BorderStyle = BorderStyle.None;
            this.uxGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.uxGrid.Columns.Add(new DataGridViewImageColumn { Name = "uxImageColumn", HeaderText = string.Empty, Width = 24, AutoSizeMode = DataGridViewAutoSizeColumnMode.None, ImageLayout = DataGridViewImageCellLayout.Zoom });
            this.AddColumn("uxNameColumn", "ActivityGrid_Name", 30);
            this.AddColumn("uxTypeColumn", "ActivityGrid_Type", 20);
            this.AddColumn("uxStatusColumn", "ActivityGrid_Status", 12);
            this.AddColumn("uxStartColumn", "ActivityGrid_Start", 16);
            this.AddColumn("uxEndColumn", "ActivityGrid_End", 16);
            this.AddColumn("uxDurationColumn", "ActivityGrid_Duration", 12);
            this.Controls.Add(this.uxGrid);
            this.Name = "ActivityGridControl";
            this.ResumeLayout(false);
        }

        public ISearchInstanceHost Host
        {
            get { return host; }
            set { host = value; }
        }

        public int ItemsCount
        {
            get { return this.uxGrid.RowCount; }
        }

        /// <summary>
        /// Gets the filter last shown.
        /// </summary>
        public ActivityGridView View
        {
            get { return view; }
        }

        public void RefreshView()
        {
            this.RefreshView(this.view);
        }

        public void RefreshView(ActivityGridView newView)
        {
            this.view = newView;
            this.uxGrid.Rows.Clear();
            SearchDetailsContext context = host != null ? host.CurrentContext : null;
            if (context == null || context.ActivitiesLogInformation == null)
            {
                return;
            }
            IEnumerable<ActivityLogInfo> shown = context.ActivitiesLogInformation.Values.Where(Matches).OrderByDescending(a => a.Duration);
            foreach (ActivityLogInfo info in shown)
            {
                int index = this.uxGrid.Rows.Add(
                    info.Image,
                    info.Name,
                    info.Type,
                    info.Status == WorkflowActivityStatus.Executing ? CommonWorkflowStrings.Status_Running : CommonWorkflowStrings.Status_Completed,
                    info.StartTime.ToLocalTime().ToString("G", CultureInfo.CurrentCulture),
                    info.Status == WorkflowActivityStatus.Executing ? string.Empty : info.EndTime.ToLocalTime().ToString("G", CultureInfo.CurrentCulture),
                    CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(info.Duration, 2, false));
                this.uxGrid.Rows[index].Tag = info;
            }
        }

        private bool Matches(ActivityLogInfo info)
        {
            switch (this.view)
            {
                case ActivityGridView.Running:
                    return info.Status == WorkflowActivityStatus.Executing;
                case ActivityGridView.Completed:
                    return info.Status == WorkflowActivityStatus.Closed;
                case ActivityGridView.NonComposite:
                    return !info.IsComposite;
                case ActivityGridView.Composites:
                    return info.IsComposite;
                case ActivityGridView.Performance:
                    return info.IsInteresting;
                default:
                    return true;
            }
        }

        private void AddColumn(string name, string headerName, float fillWeight)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = name;
            column.HeaderText = DesignerStrings.GetString(headerName);
            column.FillWeight = fillWeight;
            this.uxGrid.Columns.Add(column);
        }
    }
}
