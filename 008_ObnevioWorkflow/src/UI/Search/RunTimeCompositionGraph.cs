/*
 * A Windows Forms chart control that compares one workflow instance's total run time with the
 * average run time for its workflow name and version. The two values are drawn as two bars in one
 * series. The instance bar is colored green, yellow or red depending on how far it exceeds the
 * average. The Instance property must be set before CreateChart runs, because both time methods
 * read it. Subclasses can replace the caption and either time source through the virtual members.
 */
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace Obnevio.Workflow.UI.Search
{
    public class RunTimeCompositionGraph : BaseChartControl
    {
        #region Member Variables

        /// <summary>
        /// Number that shows up under runtime composition for number of searches performed.
        /// </summary>
        private static int nameCount = 1;

        /// <summary>
        /// In order to know if the instance ran within the average amount of time with some wiggle room we need a percent.
        /// </summary>
        private const Double PercentOfAverageForYellow = 1.1;

        /// <summary>
        /// Since Yellow is too light, we instead use Obnevio Yellow.
        /// </summary>
        private static Color ObnevioYellow = Color.FromArgb(247, 226, 20);

        /// <summary>
        /// Backing field for Instance, read by GetInstanceTime and GetAverageTime.
        /// </summary>
        private WorkflowInstance instance;

        private System.ComponentModel.IContainer components;

        #endregion Member Variables



        #region Constructor


        public RunTimeCompositionGraph()
        {
            InitializeComponent();

            // The static nameCount is passed along with the title resource.
            SetTitle(Resources.RunTimeCompositionGraph_RunTimeComposition, nameCount);
        }

        #endregion Costructor


        #region Methods

        /// <summary>
        /// Instance on which to base the search.
        /// </summary>
        public WorkflowInstance Instance
        {
            get
            {
                return this.instance;
            }
            set
            {
                this.instance = value;
            }
        }

        /// <summary>
        /// Label for the second bar; subclasses can override it to show a different caption.
        /// </summary>
        protected virtual string InstanceCaptionName
        {
            get
            {
                return Resources.RunTimeCompositionGraph_Instance;
            }
        }

        protected override void CreateChart()
        {
            base.CreateChart();
            Chart.Legends.Clear();
            this.ShowStackedOption = false;

            Chart.FormatNumber += new EventHandler<FormatNumberEventArgs>(HandleConvertAxisToTime);

            // A new GUID gives the area a unique name, and the series name at the next step is
            // built from it.
            ChartArea chartArea = Chart.ChartAreas.Add(Guid.NewGuid().ToString());
            
            chartArea.AxisY.Title = CommonWorkflowStrings.Duration;
            this.OnChartAreaCreated(chartArea);

            chartArea.CursorX.IsUserEnabled = false;
            chartArea.CursorX.IsUserSelectionEnabled = false;

            Series series = Chart.Series.Add("time" + chartArea.Name);
            series.ChartArea = chartArea.Name;
            // Chart custom property that sets each bar's width as a fraction of the category
            // spacing, so the bars are half width.
            series["PointWidth"] = ".5";
            this.OnSeriesCreated(series);


            // Negative durations are clamped to zero before they are compared or plotted.
            double averageTime = Math.Max(0, GetAverageTime());
            double instanceTime = Math.Max(0, GetInstanceTime());
            //eliminate 0 instances as they cause graph to display improperly.
            if (averageTime == 0)
            {
                // Because the average is replaced by the instance time, the
                // instance-is-not-greater check below makes the bar green.
                averageTime = instanceTime;
            }
            int averageIndex = series.Points.AddXY(Resources.RunTimeCompositionGraph_Average, averageTime);
            int instanceIndex = series.Points.AddXY(InstanceCaptionName, instanceTime);

            Color instanceColor;
            // With an average of 1000 ms, an instance of 1000 is green, 1050 is yellow (below
            // 1100), and 1100 or more is red.
            if (instanceTime <= averageTime)
            {
                instanceColor = Color.Green;
            }
            else if (instanceTime < averageTime * PercentOfAverageForYellow)
            {
                instanceColor = ObnevioYellow;
            }
            else
            {
                instanceColor = Color.Red;
            }

            if (Chart.Palette == ChartColorPalette.Grayscale)
            {
                // A plain channel average turns the color into a gray; for example, the custom
                // yellow (247,226,20) becomes 493/3, which is 164 with integer division.
                int value = (instanceColor.R + instanceColor.G + instanceColor.B) / 3;
                instanceColor = Color.FromArgb(value, value, value);
            }
            
            series.Points[instanceIndex].Color = instanceColor;
            //with the bright palette, show the average in purple.
            if (Chart.Palette == ChartColorPalette.Bright)
            {
                series.Points[averageIndex].Color = Color.FromArgb(128, 0, 128);
            }
            // Both times are in milliseconds and are shown as short text rounded to two parts.
            series.Points[averageIndex].ToolTip = CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(TimeSpan.FromMilliseconds(averageTime), 2, false);
            series.Points[instanceIndex].ToolTip = CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(TimeSpan.FromMilliseconds(instanceTime), 2, false);

            // An interval of 1 gives each of the two categories its own axis label.
            chartArea.AxisX.Interval = 1;
            chartArea.AxisX.MajorGrid.Enabled = false;
            chartArea.AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
            chartArea.AxisY.MajorGrid.LineColor = Color.LightGray;
            chartArea.AxisY.RoundAxisValues();
        }

        protected virtual double GetInstanceTime()
        {

            // Total instance duration in milliseconds.
            return this.instance.TotalInstanceDuration.TotalMilliseconds;
        }

        protected virtual double GetAverageTime()
        {
            SearchFilterOptions options = new SearchFilterOptions();
            options.WorkflowName = instance.WorkflowName;
            options.WorkflowVersion = instance.WorkflowVersionNumber;

            // Requires the instance to be a ConnectedObject with a connection. The report is
            // filtered by workflow name and version, and only the first result's AverageTime is
            // used.
            List<RunningActivitiesResult> runningActivities = new List<RunningActivitiesResult>(((ConnectedObject)instance).Connection.Database.Reporting.CreateActivityReport(options, false));
            if (runningActivities.Count == 0)
            {
                // No report rows gives zero, which CreateChart then replaces with the instance
                // time.
                return 0;
            }
            return runningActivities[0].AverageTime.TotalMilliseconds;
        }
        #endregion Methods

        #region Private Methods

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base class release
        /// its own resources.
        /// </summary>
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
            global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(RunTimeCompositionGraph));
            this.SuspendLayout();
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "RunTimeCompositionGraph";
            this.ResumeLayout(false);

        }


        #endregion
        #endregion
    }
}
