using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.Workflow;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI;

using CommonWorkflowSR = Obnevio.Workflow.CommonWorkflowSR;

namespace Obnevio.Workflow.UI.Search
{
    ///<summary>
    ///This class manages all the child instance controls for the given workflow instance
    ///</summary>
    public class ChildWorkflowManager
    {
        private const int NumChildrenDisplayedPerSet = 5;

        private ISearchInstanceHost host;
        private WorkflowInstance instance;
        private List<WorkflowInstance> childInstances;
        private List<Details> detailsControls = new List<Details>(); 

        private Control parentControl;
        private LfLinkLabel uxMoreChildrenLinkLabel;

        public ChildWorkflowManager()
        {
            //uxMoreChildrenLinkLabel
            uxMoreChildrenLinkLabel = new LfLinkLabel();
            this.uxMoreChildrenLinkLabel.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            this.uxMoreChildrenLinkLabel.AutoEllipsis = true;
            this.uxMoreChildrenLinkLabel.Name = "uxMoreChildrenLinkLabel";
            this.uxMoreChildrenLinkLabel.Margin = new Padding(0, 6, 0, 0);
            // Keeps the link last in tab order, after the Details controls, which use TabIndex 10
            // and up.
            this.uxMoreChildrenLinkLabel.TabIndex = Int32.MaxValue;
            this.uxMoreChildrenLinkLabel.TabStop = true;
            this.uxMoreChildrenLinkLabel.Text = Resources.ShowMoreInvokedWorkflows;
            this.uxMoreChildrenLinkLabel.Visible = false;
            this.uxMoreChildrenLinkLabel.LinkClicked += uxMoreChildrenLinkLabel_LinkClicked;
        }

        public ISearchInstanceHost Host
        {
            get { return host; }
            set { host = value; }
        }

        public Control ParentControl
        {
            get { return parentControl; }
            set
            {
                // Detaches the link and the visibility handler from the old parent so it never
                // receives events for two parents.
                if (parentControl != null)
                {
                    //Remove the Link Label from the previously assigned control
                    parentControl.Controls.Remove(uxMoreChildrenLinkLabel);
                    parentControl.VisibleChanged -= parentControl_VisibleChanged;
                }
                
                parentControl = value;
                
                if (parentControl != null)
                {
                    this.uxMoreChildrenLinkLabel.Width = parentControl.Width;
                    parentControl.Controls.Add(uxMoreChildrenLinkLabel);
                    parentControl.VisibleChanged += parentControl_VisibleChanged;
                }
            }
        }

        void parentControl_VisibleChanged(object sender, EventArgs e)
        {
            if(ParentControl.Visible)
            {
                // Resumes every control, including those that were never suspended because the
                // parent was visible when they were added.
                for(int i = 0; i<detailsControls.Count; i++)
                {
                    detailsControls[i].ResumeLayout();
                }
            }
        }

        public void RefreshView()
        {
            // Without a host context, the previously stored instance is used. On a first call with
            // no context, instance is still null.
            if (host != null && host.CurrentContext != null)
            {
                instance = host.CurrentContext.WorkflowInstance;
            }

            // Each refresh re-reads the children, while existing Details controls stay in place.
            // If the child list has shrunk below the number of controls, the controls past its end
            // are removed.
            childInstances = new List<WorkflowInstance>(instance.GetChildrenInstances());
            while (detailsControls.Count > childInstances.Count)
            {
                Details detailsControl = detailsControls[detailsControls.Count - 1];
                detailsControls.RemoveAt(detailsControls.Count - 1);
                ParentControl.Controls.Remove(detailsControl);
                detailsControl.Dispose();
            }

            // New controls are created only on the first refresh. After that, more are added only
            // through the "show more" link, so a refresh never grows the list by itself.
            if (detailsControls.Count == 0)
            {
                AddChildrenSet();
            }

            // The link shows only while some children still have no control.
            this.uxMoreChildrenLinkLabel.Visible = childInstances.Count > this.detailsControls.Count;

            UpdateChildInstances();

        }

        private void AddChildControl()
        {
            //Pass this to the UI Thread, if we aren't there already
            if (this.ParentControl.InvokeRequired)
            {
                // If this runs off the UI thread, the control is created later on that thread. The
                // loop in AddChildrenSet then sees no added control yet when it checks Count and
                // sets focus.
                this.ParentControl.BeginInvoke(new VoidDelegate(AddChildControl));
                return;
            }

            Details detailsControl = new Details();
            detailsControl.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
            detailsControl.Width = this.ParentControl.Width;
            detailsControl.Margin = new Padding(0, 12, 0, 0);
            detailsControl.AutoSize = false;

            //Set TabIndes so that we can tab through messages
            detailsControl.TabIndex = detailsControls.Count + 10;      

            //Add to the list of controls
            this.ParentControl.Controls.Add(detailsControl);

            //Temporarly Suspend the Layout until the instances are added if the control is't visible
            if (!ParentControl.Visible)
            {
                // Layout stays suspended while the parent is hidden. parentControl_VisibleChanged
                // resumes it when the parent becomes visible.
                detailsControl.SuspendLayout();
            }

            //Add to list
            this.detailsControls.Add(detailsControl);           
        }

        private void AddChildrenSet()
        {
            //suspend parent's layout until all the necessary controls are added
            this.ParentControl.SuspendLayout();

            //Add the controls
            int count = Math.Min(this.childInstances.Count - this.detailsControls.Count, NumChildrenDisplayedPerSet);
            for (int i = 0; i < count; i++)
            {
                //Add a new child control
                this.AddChildControl();
            }

            this.uxMoreChildrenLinkLabel.Visible = childInstances.Count > this.detailsControls.Count;
            //Add all the controls back
            this.ParentControl.ResumeLayout(true);

            //Set the focus
            if (this.detailsControls.Count > 0)
            {
                // Focus moves to the newest control so that after "show more" the user lands on
                // the last added entry.
                this.detailsControls[this.detailsControls.Count - 1].Focus();
            }
        }

        //Update the values for all the instances
        private void UpdateChildInstances()
        {
            string activityName;
            for (int i = 0; i < this.detailsControls.Count; i++)
            {
                Details detailsControl = this.detailsControls[i];
                // Controls and children pair up by position, so each control shows the child at
                // the same index. This relies on childInstances having at least as many entries as
                // detailsControls, which RefreshView ensures.
                WorkflowInstance child = this.childInstances[i];

                //Reset the hidden page 
                detailsControl.ResetHiddenLabels();

                //Set the activity name
                activityName = (this.Host != null && this.Host.CurrentContext != null)
                    ? this.Host.CurrentContext.GetActivityName(child.WorkflowRuleName)
                    : child.WorkflowRuleName;
                detailsControl.SetDescription(activityName);
                detailsControl.SetName(child.WorkflowName);

                //Set Status
                detailsControl.AddInformation(CommonWorkflowStrings.Status, AttributeHelper.GetDisplayName<WorkflowInstanceStatus>(child.Status));
                //Set Start Time
                detailsControl.AddInformation(CommonWorkflowStrings.Start_time, StringConvert.GetDateTimeString(child.StartTime));
                //Set the End Time
                detailsControl.AddInformation(WorkflowDetailsTab.GetEndTimeText(child), StringConvert.GetDateTimeString(child.StatusChanged));
                //Set the Duration
                detailsControl.AddInformation(CommonWorkflowStrings.Duration, Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(child.TotalInstanceDuration, 2, false));

                //Set the Tooltip
                detailsControl.ToolTipMessage = string.Format(Resources.ViewLinkedWorkflow, child.WorkflowName);
                
                //Show Messages
                if (WorkflowDetailsTab.IsMessagesVisible(child))
                {
                    detailsControl.AddInformation(CommonWorkflowStrings.Messages, WorkflowDetailsTab.GetMessageText(child), true);
                }

                //Wire up callbacks
                detailsControl.DescripLinkCallback = uxChildWorkflowDetails_DescripLinkClickedCallback(child);
                // Each callback captures its own child, so clicking a row opens that row's
                // instance. The second callback opens the Messages view.
                detailsControl.HiddenValue6Callback = uxChildWorkflowDetails_uxHiddenValue6ClickedCallback(child);
            }
        }

        private VoidDelegate uxChildWorkflowDetails_DescripLinkClickedCallback(WorkflowInstance child)
        {
            VoidDelegate cb = () => DUIManagerBase.Instance.SearchManager.OpenDetails(child, null, null);
            return cb;
        }

        private VoidDelegate uxChildWorkflowDetails_uxHiddenValue6ClickedCallback(WorkflowInstance child)
        {
            VoidDelegate cb = () => DUIManagerBase.Instance.SearchManager.OpenDetails(child, null, SearchInstanceView.Messages);
            return cb;
        }

        private void uxMoreChildrenLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Adds the next batch and then refills all rows. The new controls are empty until
            // UpdateChildInstances runs.
            AddChildrenSet();
            UpdateChildInstances();
        }
    }
}
