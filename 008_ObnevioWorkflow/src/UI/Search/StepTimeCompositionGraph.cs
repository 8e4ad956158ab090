/*
 * Shows how the time of one selected workflow step compares with its average, for a run-time
 * composition graph. Assigning Steps records each step's duration in milliseconds. It uses the
 * recorded Duration, or for a step still running, the time elapsed since its UTC start. The
 * overridden time getters then read that record for SelectedStep, so Steps should be set before
 * the graph asks for times.
 */
namespace Obnevio.Workflow.UI.Search
{
    using Obnevio.Workflow.Objects.Instances;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class StepTimeCompositionGraph : RunTimeCompositionGraph
    {
        private IContainer components;
        /// <summary>
        /// Keyed by step Id, with values in milliseconds. The values are fixed when Steps is
        /// assigned, so a running step's time stops growing until Steps is set again.
        /// </summary>
        private Dictionary<long, double> durationsAtRefresh = new Dictionary<long, double>();
        private IEnumerable<BusinessProcessStep> steps;

        public StepTimeCompositionGraph() {
            this.InitializeComponent();
            base.SetTitle(Obnevio.Workflow.Resources.StepTimeCompositionGraph_Title, 1);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override double GetAverageTime() {
            if (this.SelectedStep == null) {
                return 0.0;
            }
            // With no stored average, this falls back to the step's own recorded duration, so the
            // average and instance times come out equal.
            if (this.SelectedStep.AverageDuration == null) {
                return this.durationsAtRefresh[this.SelectedStep.Id];
            }
            return this.SelectedStep.AverageDuration.Value.TotalMilliseconds;
        }

        protected override double GetInstanceTime() {
            if (this.SelectedStep == null) {
                return 0.0;
            }
            double duration = 0.0;
            // Returns 0 when the selected step was not among the steps last assigned.
            if (this.durationsAtRefresh.TryGetValue(this.SelectedStep.Id, out duration)) {
                return duration;
            }
            return 0.0;
        }

        private void InitializeComponent() {
            this.components = new Container();
            base.AutoScaleMode = AutoScaleMode.Font;
        }

        protected override string InstanceCaptionName {
            get {
                return Obnevio.Workflow.Resources.StepTimeCompositionGraph_InstanceCaption;
            }
        }

        public BusinessProcessStep SelectedStep { get; set; }

        public IEnumerable<BusinessProcessStep> Steps {
            get {
                return this.steps;
            }
            set {
                this.steps = value;
                if (this.steps != null) {
                    foreach (BusinessProcessStep step in this.steps) {
                        // For example, a step started 90 seconds ago with no Duration is stored as
                        // 90000.
                        this.durationsAtRefresh[step.Id] = (step.Duration != null) ? step.Duration.Value : (DateTime.UtcNow - step.StartDateUtc).TotalMilliseconds;
                    }
                }
            }
        }
    }
}
