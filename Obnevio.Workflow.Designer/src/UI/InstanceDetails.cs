using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI.Search;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The details of a workflow instance, in a document: the tracking control with the version of
    /// the workflow the instance ran, read-only on its Workflow tab, and the instance's records on
    /// the others.
    /// </summary>
    public class InstanceDetails : BackendUserControl, ISearchDetails
    {
        private readonly WorkflowInstance instance;
        private readonly IWorkflow workflow;
        private readonly WorkflowTrackingControl uxTracking = new WorkflowTrackingControl();

        /// <summary>
        /// Shows the instance (the workflow it ran, when it could be read).
        /// </summary>
        public InstanceDetails(WorkflowInstance instance, StartingEntry suggestedEntry, IWorkflow workflow)
        {
            this.instance = instance;
            this.workflow = workflow;
            Key = "Instance." + instance.InstanceId;
            Title = string.Format("{0} ({1})", instance.WorkflowName, StringConvert.GetShortDateTimeString(instance.StartTime));
            IsTabbedDocument = true;
            uxTracking.Dock = DockStyle.Fill;
            uxTracking.Text = instance.WorkflowName;
            Controls.Add(uxTracking);

            SearchDetailsContext context = new SearchDetailsContext
            {
                WorkflowInstance = instance,
                StartingEntry = suggestedEntry ?? instance.StartingEntry,
                ActivityMap = new Dictionary<string, IActivityUI>(),
                ActivityNameMap = new Dictionary<string, string>(),
                ActivityStepIdMap = new Dictionary<string, long>(),
                StepIdToActivityMap = new Dictionary<long, string>(),
                // the server keeps no record of each activity's run
                ActivitiesLogInformation = new Dictionary<long, ActivityLogInfo>(),
            };
            if (workflow != null)
            {
                WorkflowUIControl control = new WorkflowUIControl(workflow, WorkflowUIDisplayStyle.Canvas) { ReadOnly = true };
                uxTracking.GraphicalControl = control;
                context.WorkflowUI = control.WorkflowUI;
                context.AllActivityUI = control.WorkflowUI.GetAllActivities();
                foreach (IActivityUI activityUI in context.AllActivityUI)
                {
                    context.ActivityMap[activityUI.Activity.SafeName] = activityUI;
                    context.ActivityNameMap[activityUI.Activity.SafeName] = activityUI.Activity.DisplayName;
                }
            }
            else
            {
                uxTracking.ErrorLoadingWorkflow = true;
            }
            uxTracking.SetContextInformation(context);
        }

        /// <summary>
        /// Gets the instance shown.
        /// </summary>
        public WorkflowInstance Details
        {
            get { return instance; }
        }

        /// <summary>
        /// Gets the tracking control that shows the instance.
        /// </summary>
        public WorkflowTrackingControl TrackingControl
        {
            get { return uxTracking; }
        }

        public void SetTheme(int themeIndex)
        {
            uxTracking.SetTheme(themeIndex);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && workflow != null)
            {
                workflow.Dispose();
            }
        }
    }
}
