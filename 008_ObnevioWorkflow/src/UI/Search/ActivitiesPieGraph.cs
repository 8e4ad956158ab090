/*
 * Draws a pie chart of how the summed durations of the host's current-context activities split
 * among those activities, skipping composite and dynamic ones. CreateChart drives it in a fixed
 * order: GetActivities fills filteredList and totalTime, then CalculateOtherSlice settles
 * otherThreshold, numSlices, numOther and otherTotalTime, then HasOwnSlice and SetPoint use those
 * shared fields to add points. Small entries are summed into a gray group slice when that grouping
 * is worth drawing. SetLegend runs last and builds a table legend with symbol, name, duration and
 * percentage columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel.Search;
using System.Windows.Forms.DataVisualization.Charting;
using Obnevio.Workflow;

namespace Obnevio.Workflow.UI.Search
{
    public class ActivitiesPieGraph : BaseChartControl
    {
        protected class SliceInfo
        {
            public string Name { get; set; }
            public TimeSpan Duration { get; set; }

            public SliceInfo(ActivityLogInfo info)
            {
                this.Name = info.Name;
                this.Duration = info.Duration;
            }

            public SliceInfo()
            {
            }
        }

        /// <summary>
        /// Serves both as the starting threshold and as the largest share of totalTime the group
        /// slice may hold.
        /// </summary>
        private const double OtherSliceMax = .05;
        /// <summary>
        /// Step by which the threshold is lowered, and also the 1% floor in HasOwnSlice below which
        /// an entry never earns its own slice.
        /// </summary>
        private const double ThresholdSubtractAmount = .01;

        /// <summary>
        /// Lowest threshold CalculateOtherSlice tries before it stops lowering.
        /// </summary>
        private const double AlwaysOtherSliceThreshold = .01;

        /// <summary>
        /// Above this many own slices, labels are turned off and no group slice is drawn.
        /// </summary>
        private const double NumSliceThresholdForLabels = 10;

        public ActivitiesPieGraph()
        {
            InitializeComponent();
            base.SetTitle(Obnevio.Workflow.Resources.ActivitesPieGraph_Title, 1);
            this.ShowStackedOption = false;
        }

        /// <summary>
        /// GetActivities reads CurrentContext from this host, so with no host set the chart stays
        /// empty.
        /// </summary>
        public ISearchInstanceHost Host
        {
            get { return host; }
            set
            {
                this.host = value;
            }
        }

        /// <summary>
        /// Legend text of the gray group slice; subclasses may rename it.
        /// </summary>
        protected virtual string OtherActivitiesSliceName
        {
            get
            {
                return Obnevio.Workflow.Resources.ActivitiesPieGraph_OtherActivites;
            }
        }

        protected virtual string FirstColumnHeaderText
        {
            get { return CommonWorkflowStrings.Activity; }
        }

        protected override void CreateChart()
        {
            base.CreateChart();

            // A GUID name keeps the area name unique, and the series name is built from it.
            ChartArea activitiesPieArea = Chart.ChartAreas.Add(Guid.NewGuid().ToString());
            activitiesPieArea.Area3DStyle.Enable3D = true;
            activitiesPieArea.Area3DStyle.Rotation = 0;
            activitiesPieArea.Area3DStyle.Inclination = 0;
            Series timePieSeries = Chart.Series.Add("time" + activitiesPieArea.Name);
            timePieSeries.ChartType = SeriesChartType.Pie;
            timePieSeries.ChartArea = activitiesPieArea.Name;
            timePieSeries.SmartLabelStyle.Enabled = true;
            // Colors the lines that join outside labels to their slices.
            timePieSeries["PieLineColor"] = "Black";
            this.OnSeriesCreated(timePieSeries);

            GetActivities();

            CalculateOtherSlice();

            foreach (var i in this.filteredList)
            {                
                // When at most one entry fell below the threshold, a group slice of one would add
                // nothing, so every entry, even one under 1%, gets its own point instead.
                if (this.HasOwnSlice(i)||numOther<=1)
                {
                    this.SetPoint(i.Name, i.Duration.TotalMilliseconds, timePieSeries);
                }
            }

            if (otherTotalTime > 0)
            {
                // The group slice appears only when labels are shown and more than one entry was
                // grouped. For example, with 11 own slices it is omitted.
                if (numSlices <= NumSliceThresholdForLabels && numOther>1)
                {
                    int index = this.SetPoint(OtherActivitiesSliceName, otherTotalTime, timePieSeries);
                    if (index >= 0)
                    {
                        timePieSeries.Points[index].Color = Color.Gray;
                    }
                }
            }
            // Outside labels would crowd once there are more than ten slices.
            timePieSeries["PieLabelStyle"] = (numSlices > NumSliceThresholdForLabels) ? "Disabled" : "Outside";
            // Labels show each point's share of the series total with one decimal.
            timePieSeries.Label = "#PERCENT{P1}";

            this.SetLegend();
        }

        /// <summary>
        /// Decides from totalTime, otherThreshold and numSlices whether an entry is drawn alone.
        /// Entries between 1% and the threshold get their own slice only when there are already
        /// more than ten slices.
        /// </summary>
        private bool HasOwnSlice(SliceInfo info)
        {
            if (info.Duration.TotalMilliseconds < totalTime * ThresholdSubtractAmount)
            {
                return false;
            }

            if (info.Duration.TotalMilliseconds >= totalTime * otherThreshold)
            {
                return true;
            }

            if (numSlices > NumSliceThresholdForLabels)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The X value is the short duration text, which the legend shows through #VALX. The Y
        /// value in milliseconds drives the pie size and #PERCENT.
        /// </summary>
        private int SetPoint(string text, double time, Series series)
        {
            int index = -1;
            // With no time recorded there is nothing to divide by, so no point is added and index
            // -1 is returned.
            if (totalTime != 0)
            {
                double percentage = (time / totalTime) * 100.0;
                percentage = Math.Round(percentage, 2);
                // Skips a step that rounds to 0.00% of the total. The caller then receives index
                // -1, which names no point.
                if (percentage > 0)
                {
                    String timeSpanString = CommonWorkflowSR.Convert.ConvertTimeSpanToShortString((TimeSpan.FromMilliseconds(time)), 2, false);
                    index = series.Points.AddXY(timeSpanString, time);
                    series.Points[index].LegendText = text;
                    series.Points[index].ToolTip = string.Format("{0}: {1}", text, timeSpanString);
                }
            }

            return index;
        }

        /// <summary>
        /// Configures the first legend as a centered table docked below the chart.
        /// </summary>
        private void SetLegend()
        {
            this.Chart.Legends[0].Docking = Docking.Bottom;
            this.Chart.Legends[0].LegendStyle = LegendStyle.Table;
            this.Chart.Legends[0].Alignment = StringAlignment.Center;

            LegendCellColumn columnColor = new LegendCellColumn();
            columnColor.ColumnType = LegendCellColumnType.SeriesSymbol;
            columnColor.HeaderText = "";
            columnColor.HeaderBackColor = Color.WhiteSmoke;
            this.Chart.Legends[0].CellColumns.Add(columnColor);

            LegendCellColumn columnName = new LegendCellColumn();
            columnName.ColumnType = LegendCellColumnType.Text;
            columnName.HeaderText = this.FirstColumnHeaderText;
            columnName.Text = "#LEGENDTEXT";
            columnName.HeaderBackColor = Color.WhiteSmoke;
            this.Chart.Legends[0].CellColumns.Add(columnName);

            LegendCellColumn columnTime = new LegendCellColumn();
            columnTime.ColumnType = LegendCellColumnType.Text;
            columnTime.HeaderText = CommonWorkflowStrings.Duration;
            columnTime.Text = "#VALX";
            columnTime.HeaderBackColor = Color.WhiteSmoke;
            this.Chart.Legends[0].CellColumns.Add(columnTime);

            LegendCellColumn columnPercentage = new LegendCellColumn();
            columnPercentage.ColumnType = LegendCellColumnType.Text;
            columnPercentage.HeaderText = CommonWorkflowStrings.Percentage;
            columnPercentage.Text = "#PERCENT";
            columnPercentage.HeaderBackColor = Color.WhiteSmoke;
            this.Chart.Legends[0].CellColumns.Add(columnPercentage);

            this.Chart.Legends[0].ItemColumnSeparator = LegendSeparatorStyle.Line;
            this.Chart.Legends[0].ItemColumnSeparatorColor = Color.LightGray;
        }

        /// <summary>
        /// Rebuilds filteredList and totalTime, in milliseconds, from scratch on each call. Both
        /// are reset first so repeated calls don't accumulate.
        /// </summary>
        protected virtual void GetActivities()
        {
            filteredList.Clear();
            totalTime = 0;
            if (host != null && host.CurrentContext != null)
            {
                foreach (ActivityLogInfo logInfo in host.CurrentContext.ActivitiesLogInformation.Values)
                {
                    if (!logInfo.IsComposite && !logInfo.IsDynamicActivity)
                    {
                        filteredList.Add(new SliceInfo(logInfo));
                        totalTime += logInfo.Duration.TotalMilliseconds;
                    }
                }
            }

            // Sorts by descending duration, so the largest slices are added first.
            filteredList.Sort(delegate(SliceInfo a1, SliceInfo a2)
            {
                return a2.Duration.CompareTo(a1.Duration);
            });

            // With nothing to draw, the sole chart area is hidden and the title reports that no
            // activities exist.
            if (filteredList.Count == 0 && ((1 == Chart.ChartAreas.Count)))
            {
                Chart.ChartAreas[0].Visible = false;
                this.Chart.Titles[0].Text = Obnevio.Workflow.Resources.ActivitesPieGraph_NoActivitiesExist;
            }
        }

        /// <summary>
        /// Lowers otherThreshold from .05 in .01 steps until the grouped entries hold at most 5% of
        /// totalTime. Example: totalTime 1000 ms with 600, 300, 45, 35 and 20 ms. At .05 the last
        /// three group to 10%; at .04 the 45 leaves, giving 5.5%; at .03 the 35 leaves and 2%
        /// remains, so the loop stops with numSlices 4 and numOther 1.
        /// </summary>
        private void CalculateOtherSlice()
        {
            // Returns early so the ratio below is never divided by zero.
            if (totalTime==0)
            {
                return;
            }

            this.otherThreshold = OtherSliceMax;

            // Rounding absorbs drift from repeated subtraction, so the .01 step is still tried. If
            // no threshold meets the limit, the counts from the .01 pass remain.
            while (Math.Round(otherThreshold, 2) >= AlwaysOtherSliceThreshold)
            {
                // The counters are reset on each pass, so only the final pass's counts are kept.
                numSlices = 0;
                numOther = 0;
                otherTotalTime = 0;
                foreach (var i in filteredList)
                {
                    if (HasOwnSlice(i) == false)
                    {
                        otherTotalTime += i.Duration.TotalMilliseconds;
                        numOther++;
                    }
                    else
                    {
                        numSlices++;
                    }
                }

                if ((otherTotalTime / totalTime) > OtherSliceMax)
                {
                    otherThreshold -= ThresholdSubtractAmount;
                }
                else
                {
                    break;
                }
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ActivitiesPieGraph
            // 
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivitiesPieGraph));
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ActivitiesPieGraph";
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Activity entries sorted by descending duration. These fields are shared state between
        /// the chart-building steps.
        /// </summary>
        protected List<SliceInfo> filteredList = new List<SliceInfo>();
        protected double totalTime;
        /// <summary>
        /// Fraction of totalTime at or above which an entry always gets its own slice.
        /// </summary>
        private double otherThreshold = OtherSliceMax;
        protected double otherTotalTime;
        protected int numSlices;
        protected int numOther;
        private ISearchInstanceHost host;
    }
}
