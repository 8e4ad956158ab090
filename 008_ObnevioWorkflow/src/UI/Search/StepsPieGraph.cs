/*
 * Builds the slices for a pie chart of workflow steps by time spent. The override of GetActivities
 * fills the base class's filteredList and totalTime from the Steps property instead of from
 * activities. When no slice results, the chart area is hidden and the title shows a no-steps
 * message. Slices appear only when Steps is assigned and a host with a current context is present.
 */
namespace Obnevio.Workflow.UI.Search
{
    using Obnevio.Workflow.Objects.Instances;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Windows.Forms.DataVisualization.Charting;

    public class StepsPieGraph : ActivitiesPieGraph
    {
        private IContainer components;

        public StepsPieGraph() {
            this.InitializeComponent();
            base.SetTitle(Obnevio.Workflow.Resources.StepsPieGraph_Title, 1);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void GetActivities() {
            if ((base.Host != null) && (base.Host.CurrentContext != null)) {
                var activityStepIdMap = base.Host.CurrentContext.ActivityStepIdMap;
                base.Host.CurrentContext.GetStepIDMap();
            }
            // Reset on each call so that repeated refreshes neither add slices twice nor inflate
            // the total.
            base.filteredList.Clear();
            base.totalTime = 0.0;
            if (((this.Host != null) && (this.Host.CurrentContext != null)) && (this.Steps != null)) {
                System.TimeSpan span;
                foreach (BusinessProcessStep step in this.Steps) {
                    ActivitiesPieGraph.SliceInfo item = new ActivitiesPieGraph.SliceInfo();
                    if (step.Duration != null) {
                        // Duration holds milliseconds. A step without one is still running, so its
                        // slice is the time elapsed since its UTC start and grows on each refresh.
                        span = TimeSpan.FromMilliseconds((double) step.Duration.Value);
                    }
                    else {
                        span = (DateTime.UtcNow - step.StartDateUtc);
                    }
                    item.Duration = span;
                    // Blank names become a single space so that every slice gets a non-empty
                    // label.
                    item.Name = string.IsNullOrWhiteSpace(step.Name) ? " " : step.Name;
                    base.filteredList.Add(item);
                    base.totalTime += span.TotalMilliseconds;
                }
            }
            // Sorts by duration, largest first: for example, 5s, 2s and 9s become 9s, 5s and 2s.
            base.filteredList.Sort((a1, a2) => a2.Duration.CompareTo(a1.Duration));
            // Applies only when the chart has exactly one area. With no steps, the pie is hidden
            // and the first title shows the empty message.
            if ((base.filteredList.Count == 0) && (base.Chart.ChartAreas.Count == 1)) {
                base.Chart.ChartAreas[0].Visible = false;
                base.Chart.Titles[0].Text = Obnevio.Workflow.Resources.StepsPieGraph_NoStepsExist;
            }
        }

        private void InitializeComponent() {
            this.components = new Container();
            base.AutoScaleMode = AutoScaleMode.Font;
        }

        protected override string FirstColumnHeaderText {
            get {
                return Obnevio.Workflow.CommonWorkflowStrings.BusinessProcess_Step;
            }
        }

        protected override string OtherActivitiesSliceName {
            get {
                return Obnevio.Workflow.Resources.StepsPieGraph_OtherActivitiesName;
            }
        }

        public IEnumerable<BusinessProcessStep> Steps { get; set; }
    }
}
