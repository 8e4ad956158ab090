/*
 * Shows the details of one workflow instance in a split panel: charts on one side and text fields
 * plus collapsible detail boxes on the other. RefreshView reads the current instance from the
 * host's context and fills each section in turn, then draws the charts. The instance it stores is
 * reused later by the link callbacks, which start searches or open related instances. A toggle
 * swaps between the workflow view and a business-process view. In that view the step charts follow
 * the step picked in the business-process control. Colour-theme changes on one chart reset the
 * other charts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.Objects;
using System.Diagnostics.CodeAnalysis;

namespace Obnevio.Workflow.UI.Search
{
    public class WorkflowDetailsTab : RtlUserControl, ISearchInstanceView
    {
        /// <summary>
        /// Search host that supplies the current context. RefreshView, the graphs, the child
        /// workflow manager and the messages link all read it, and it may be null.
        /// </summary>
        ISearchInstanceHost host;
        /// <summary>
        /// Instance last loaded by RefreshView. It stays null until a refresh finds a host context,
        /// and the click callbacks assume it is set.
        /// </summary>
        Obnevio.Workflow.Objects.Instances.WorkflowInstance instance;
        /// <summary>
        /// True while the business-process panels are shown instead of the workflow panels. Only
        /// the ShowingBPDetails setter changes it.
        /// </summary>
        bool bpDetailsMode;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer uxDetailsSplitContainer;
        private Obnevio.UI.FlowPanel uxDetailsTabFlowPanel;
        private System.Windows.Forms.Label uxDetailsLabel;
        private Obnevio.UI.RtlPanel uxDetailsPanel;
        private Obnevio.UI.FlowPanelWithLabels uxDetailsFlowPanel;
        private System.Windows.Forms.Label uxInitiatingRuleLabel;
        private System.Windows.Forms.Label uxStartTimeLabel;
        private System.Windows.Forms.Label uxLastModifiedTimeLabel;
        private System.Windows.Forms.Label uxWorkflowLabel;
        private Obnevio.UI.FlowPanel uxDetailsTabChartsFlowPanel;
        private RunTimeCompositionGraph uxRunTimeCompositionGraph;
        private ActivitiesPieGraph uxActivitiesPieGraph;
        private System.Windows.Forms.Label uxDurationLabel;
        private System.Windows.Forms.LinkLabel uxMessages;
        private System.Windows.Forms.Label uxMessagesLabel;
        private System.Windows.Forms.Label uxVersionLabel;
        private System.Windows.Forms.LinkLabel uxViewWorkflowLink;
        private System.Windows.Forms.LinkLabel uxViewBPDetailsLink;
        private BusinessProcessDetailsControl uxBusinessProcessDetails;
        private Details uxStartingEntryDetails;
        private Details uxParentWorkflowDetails;
        private Details uxInitiatorDetails;
        private StepsPieGraph uxStepsPieGraph;
        private StepTimeCompositionGraph uxStepsBarGraph;
        private Obnevio.UI.FlowPanel uxViewWorkflowFlowPanel;
        private Obnevio.UI.LfTextBox uxRuleName;
        private System.Windows.Forms.Label uxWorkflow;
        private Obnevio.UI.LfTextBox uxVersion;
        private Obnevio.UI.LfTextBox uxStartTime;
        private Obnevio.UI.LfTextBox uxLastModifiedTime;
        private System.Windows.Forms.TextBox uxDuration;
        private Obnevio.UI.LfTextBox uxInstanceID;
        private System.Windows.Forms.Label uxInstanceIDLabel;
        private System.Windows.Forms.ToolTip uxToolTip;

        /// <summary>
        /// Fills the details flow panel with child workflow boxes each time RefreshView runs. Its
        /// Host and ParentControl are reassigned before every refresh.
        /// </summary>
        ChildWorkflowManager childWorkflowManager = new ChildWorkflowManager();

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowDetailsTab"/> class.
        /// </summary>
        public WorkflowDetailsTab()
        {
            // Must run first, because every control used below is created inside it.
            InitializeComponent();

            uxViewBPDetailsLink.Text = Resources.ShowBusinessProcessDetails;

            // The Details boxes raise plain delegates instead of events, so each header link is
            // wired to its search or open action here.
            uxStartingEntryDetails.DescripLinkCallback = new Obnevio.VoidDelegate(uxStartingEntryDetails_DescripLinkClickedCallback);
            uxInitiatorDetails.DescripLinkCallback = new Obnevio.VoidDelegate(uxInitiatorDetails_DescripLinkClickedCallback);
            uxParentWorkflowDetails.DescripLinkCallback = new Obnevio.VoidDelegate(uxParentWorkflowDetails_DescripLinkClickedCallback);
            uxParentWorkflowDetails.HiddenValue7Callback = new Obnevio.VoidDelegate(uxParentWorkflowDetails_uxHiddenValue7ClickedCallback);

            // Parent is already set because InitializeComponent added this control to the split
            // container's second panel.
            uxBusinessProcessDetails.Width = uxBusinessProcessDetails.Parent.Width;
            uxBusinessProcessDetails.SelectedStepChanged += new EventHandler<BusinessProcessDetailsControl.SelectedStepChangedEventArgs>(HandleSelectedStepChanged);

            uxDetailsTabChartsFlowPanel.AutoScroll = true;

            // With visual styles on, the read-only text boxes get the window background, so they
            // match the rest of the tab rather than looking disabled.
            if (Application.RenderWithVisualStyles)
            {
                uxRuleName.BackColor = SystemColors.Window;
                uxVersion.BackColor = SystemColors.Window;
                uxStartTime.BackColor = SystemColors.Window;
                uxLastModifiedTime.BackColor = SystemColors.Window;
                uxDuration.BackColor = SystemColors.Window;
                uxInstanceID.BackColor = SystemColors.Window;
            }

            // bpDetailsMode is still false at this point, so the tooltip offering the
            // business-process view is the one applied.
            uxToolTip.SetToolTip(uxViewBPDetailsLink, (bpDetailsMode)
                ? Resources.DetailsTab_WFDetailsToolTip
                : Resources.DetailsTab_BPDetailsToolTip
                );
        }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        /// <value>The host.</value>
        public ISearchInstanceHost Host
        {
            get
            {
                return host;
            }
            set
            {
                host = value;
            }
        }
      
        /// <summary>
        /// Gets the items count.
        /// </summary>
        public int ItemsCount
        {
            get
            {
                // Always one, since the tab shows a single instance.
                return 1;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether showing BP details.
        /// Turns the tab on and off
        /// </summary>
        /// <value><c>true</c> if showing BP details; otherwise, <c>false</c>.</value>
        public bool ShowingBPDetails
        {
            get
            {
                return bpDetailsMode;
            }
            set
            {
                // Does nothing when the value is unchanged, so setting the same mode twice causes
                // no relayout.
                if (bpDetailsMode != value)
                {
                    bpDetailsMode = value;
                    // The link names the view the user would switch to. In business-process mode
                    // it offers the workflow details, and otherwise the business-process details.
                    uxViewBPDetailsLink.Text = (bpDetailsMode)
                        ? Resources.ShowWorkflowDetails
                        : Resources.ShowBusinessProcessDetails;
                    // The workflow group and the business-process group are always set to opposite
                    // visibility, so only one set of panels and charts is shown.
                    uxDetailsLabel.Visible = !bpDetailsMode;
                    uxDetailsTabFlowPanel.Visible = !bpDetailsMode;
                    uxDetailsFlowPanel.Visible = !bpDetailsMode;
                    uxActivitiesPieGraph.Visible = !bpDetailsMode;
                    uxRunTimeCompositionGraph.Visible = !bpDetailsMode;

                    uxBusinessProcessDetails.Visible = bpDetailsMode;
                    uxStepsPieGraph.Visible = bpDetailsMode;
                    uxStepsBarGraph.Visible = bpDetailsMode;

                    uxToolTip.SetToolTip(uxViewBPDetailsLink, (bpDetailsMode)
                        ? Resources.DetailsTab_WFDetailsToolTip
                        : Resources.DetailsTab_BPDetailsToolTip
                        );
                }
            }
        }

        /// <summary>
        /// Determines whether [is messages visible] [the specified instance].
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        /// 	<c>true</c> if [is messages visible] [the specified instance]; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsMessagesVisible(Obnevio.Workflow.Objects.Instances.WorkflowInstance instance)
        {
            // Shared with the parent-workflow box, so the same rule decides whether the messages
            // row appears there.
            bool warning = instance.HasWarningMessages;
            bool error = instance.HasErrorMessages;

            return warning || error;
        }

        /// <summary>
        /// Gets the message text.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public static string GetMessageText(Obnevio.Workflow.Objects.Instances.WorkflowInstance instance)
        {
            System.Text.StringBuilder messages = new System.Text.StringBuilder();
            bool warning = instance.HasWarningMessages;
            bool error = instance.HasErrorMessages;

            // Builds at most two parts in a fixed order. With both errors and warnings the text is
            // the Errors string, then ", ", then the Warnings string; with neither it is the None
            // string.
            if (error)
                messages.Append(CommonWorkflowStrings.Errors);
            if (error && warning)
                messages.Append(", ");
            if (warning)
                messages.Append(CommonWorkflowStrings.Warnings);
            if (!error && !warning)
                messages.Append(CommonWorkflowStrings.None);

            return messages.ToString();
        }

        /// <summary>
        /// Gets the end time text.
        /// </summary>
        /// <param name="instance">The instance.</param>
        public static string GetEndTimeText(Obnevio.Workflow.Objects.Instances.WorkflowInstance instance)
        {
            // Finished instances (Complete or Error) show an end-time caption. Every other status
            // shows a last-modified caption for the same StatusChanged timestamp.
            if (instance.Status == Obnevio.Workflow.Objects.Instances.WorkflowInstanceStatus.Complete ||
                instance.Status == Obnevio.Workflow.Objects.Instances.WorkflowInstanceStatus.Error)
                return CommonWorkflowStrings.End_time;

            return CommonWorkflowStrings.LastModifiedTime;
        }



        #region ISearchInstanceView Members

        /// <summary>
        /// Refreshes the view.
        /// </summary>
        public void RefreshView()
        {
            try
            {
                // Without a host context the previously loaded instance is kept and redrawn as it
                // is.
                if (host != null && host.CurrentContext != null)
                    instance = host.CurrentContext.WorkflowInstance;

                // With no instance at all nothing is updated, and the tab keeps whatever it showed
                // before.
                if (instance != null)
                {
                    // The business-process link and control are only useful for business-process
                    // instances, so the link is hidden for other instances.
                    if (instance.IsBusinessProcess)
                    {
                        uxBusinessProcessDetails.Host = host;
                        uxBusinessProcessDetails.RefreshView();
                        uxViewBPDetailsLink.Visible = true;
                    }
                    else
                        uxViewBPDetailsLink.Visible = false;

                    // Fetched once and shared by both RefreshDetails and
                    // RefreshParentWorkflowDetails.
                    Obnevio.Workflow.Objects.Instances.WorkflowInstance parentInstance = instance.GetParentInstance();

                    RefreshDetails(parentInstance);

                    RefreshStartingEntryDetails();

                    RefreshInitiatorDetails();

                    RefreshParentWorkflowDetails(parentInstance);

                    // Host and parent panel are set before the refresh, so the child boxes go into
                    // the same panel as the entry, initiator and parent boxes.
                    childWorkflowManager.Host = this.Host;
                    childWorkflowManager.ParentControl = uxDetailsTabFlowPanel;
                    childWorkflowManager.RefreshView();

                    uxRunTimeCompositionGraph.Instance = instance;
                    uxRunTimeCompositionGraph.ShowChart();
                    uxActivitiesPieGraph.Host = this.Host;
                    uxActivitiesPieGraph.ShowChart();
                    
                    if (instance.IsBusinessProcess)
                    {
                        uxStepsPieGraph.Host = this.Host;
                        // If no business-process instance comes back, both step graphs keep the
                        // steps from an earlier refresh.
                        Obnevio.Workflow.Objects.Instances.BusinessProcessInstance bpInstance = instance.GetBusinessProcessInstance();
                        if (bpInstance != null)
                        {
                            IEnumerable<Obnevio.Workflow.Objects.Instances.BusinessProcessStep> steps = bpInstance.GetBusinessProcessInstanceSteps();
                            uxStepsPieGraph.Steps = steps;
                            uxStepsBarGraph.Steps = steps;
                        }
                        // The bar graph is synchronised with the step already selected in the
                        // business-process control, so a refresh keeps the user's selection.
                        uxStepsBarGraph.SelectedStep = uxBusinessProcessDetails.SelectedStep;
                        uxStepsBarGraph.ShowChart();
                        uxStepsPieGraph.ShowChart();
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure during the refresh is shown in a short error dialog instead of
                // propagating, so a partial refresh can leave some sections stale.
                ShortErrorDialog.ShowDialog(e);
            }
        }

        #endregion

        /// <summary>
        /// Starting Entry description link clicked callback.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void uxStartingEntryDetails_DescripLinkClickedCallback()
        {
            // Searches with both the minimum and maximum entry id set to the starting entry's id,
            // plus its name and path. This matches only workflows started from exactly that entry.
            SearchFilterOptions instanceSearchFilter = new SearchFilterOptions();

            // This reads the starting entry from the instance, while the refresh prefers the
            // host context when one is available.
            StartingEntry se = instance.StartingEntry;
            instanceSearchFilter.EntryName = EntryInformation82.GetName(se.FullPath);
            instanceSearchFilter.EntryPath = EntryInformation82.GetPath(se.FullPath);
            instanceSearchFilter.MaxEntryId = se.Id;
            instanceSearchFilter.MinEntryId = se.Id;

            // Run the search
            DUIManagerBase.Instance.SearchManager.RunSearch(instanceSearchFilter, null, false);
        }

        /// <summary>
        /// Initiator description link clicked callback.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void uxInitiatorDetails_DescripLinkClickedCallback()
        {
            // Searches only by initiator name, so it depends on a prior refresh having loaded the
            // instance.
            SearchFilterOptions instanceSearchFilter = new SearchFilterOptions();
            string user = instance.Initiator.Name;
            instanceSearchFilter.WorkflowUser = user;

            // Run the search
            DUIManagerBase.Instance.SearchManager.RunSearch(instanceSearchFilter, null, false);
        }

        /// <summary>
        /// Parent workflow description link clicked callback.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        public void uxParentWorkflowDetails_DescripLinkClickedCallback()
        {
            // Opens the parent's details with no specific view selected.
            Obnevio.Workflow.Objects.Instances.WorkflowInstance parentInstance = instance.GetParentInstance();
            DUIManagerBase.Instance.SearchManager.OpenDetails(parentInstance, null, null);
        }

        /// <summary>
        /// Opens the parent's details directly on its Messages view. It is wired to the extra
        /// messages row that RefreshParentWorkflowDetails adds.
        /// </summary>
        private void uxParentWorkflowDetails_uxHiddenValue7ClickedCallback()
        {
            Obnevio.Workflow.Objects.Instances.WorkflowInstance parentInstance = instance.GetParentInstance();
            DUIManagerBase.Instance.SearchManager.OpenDetails(parentInstance, null, SearchInstanceView.Messages);
        }

        /// <summary>
        /// Opens the workflow instance messages view.
        /// </summary>
        void uxMessages_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Switches the host to this instance's messages view, which needs host to be set.
            this.host.SelectView(SearchInstanceView.Messages);
        }

        #region Refreshing Details
        /// <summary>
        /// Refreshes the details.
        /// </summary>
        /// <param name="parentInstance">The parent instance.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
        void RefreshDetails(Obnevio.Workflow.Objects.Instances.WorkflowInstance parentInstance)
        {
            // Main Workflow info
            uxWorkflow.Text = instance.WorkflowName;

            string ruleName;
            ruleName = instance.WorkflowRuleName;
            // The rule name is translated into an activity name only for child workflows and only
            // when a host context exists. Otherwise the raw rule name is shown.
            if ((parentInstance != null) && (host != null) && (host.CurrentContext != null))
            {
                ruleName = host.CurrentContext.GetActivityName(ruleName);
            }

            uxRuleName.Text = ruleName;

            uxVersion.Text = instance.WorkflowVersionNumber.ToString();
            uxStartTime.Text = StringConvert.GetDateTimeString(instance.StartTime);
            uxLastModifiedTime.Text = StringConvert.GetDateTimeString(instance.StatusChanged);

            // The caption for the timestamp field follows GetEndTimeText. For example, a Complete
            // instance shows the end-time text followed by ":".
            uxLastModifiedTimeLabel.Text = GetEndTimeText(instance) + ":";

            uxDuration.Text = Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(instance.TotalInstanceDuration, 2, false);

            uxInstanceID.Text = instance.InstanceId.ToString();

            uxMessages.Text = GetMessageText(instance);
            // The messages link and its label are shown or hidden together. They are hidden when
            // the instance has no errors or warnings, even though the text would then read None.
            uxMessages.Visible = IsMessagesVisible(instance);
            uxMessagesLabel.Visible = IsMessagesVisible(instance);
        }

        /// <summary>
        /// Refreshes the starting entry details.
        /// </summary>
        void RefreshStartingEntryDetails()
        {
            // Prefers the host context's starting entry and falls back to the instance's own entry
            // when there is no context.
            StartingEntry se = (host != null && host.CurrentContext != null)
                ? host.CurrentContext.StartingEntry
                : instance.StartingEntry;
            // A missing or empty entry hides the box and skips all field updates.
            if (se == null || se.IsEmptyEntry == true)
            {
                uxStartingEntryDetails.Visible = false;
                return;
            }

            string name = EntryInformation82.GetName(se.FullPath);
            string path = EntryInformation82.GetPath(se.FullPath);

            // Layout is suspended while the hidden labels are reset and refilled, then resumed
            // once all rows are added.
            uxStartingEntryDetails.SuspendLayout();
            // Clears the rows from the previous refresh, so AddInformation does not append
            // duplicates.
            uxStartingEntryDetails.ResetHiddenLabels();
            uxStartingEntryDetails.SetDescription(CommonWorkflowStrings.StartingEntry);
            uxStartingEntryDetails.SetName(name);
            uxStartingEntryDetails.AddInformation(CommonWorkflowStrings.Folder_path, path);
            uxStartingEntryDetails.AddInformation(CommonWorkflowStrings.Server, se.Server);
            uxStartingEntryDetails.AddInformation(CommonWorkflowStrings.Repository, se.Repository);
            uxStartingEntryDetails.AddInformation(CommonWorkflowStrings.Id, se.Id.ToString());

            uxStartingEntryDetails.Visible = true;
            uxStartingEntryDetails.ResumeLayout(true);
        }

        /// <summary>
        /// Refreshs the initiator details.
        /// </summary>
        void RefreshInitiatorDetails()
        {
            // An initiator with no name hides the box, which also keeps the initiator search link
            // from searching for an empty user.
            if (string.IsNullOrEmpty(instance.Initiator.Name))
            {
                uxInitiatorDetails.Visible = false;
                return;
            }

            Obnevio.Workflow.Objects.Initiator i = instance.Initiator;

            uxInitiatorDetails.SuspendLayout();
            uxInitiatorDetails.SetDescription(CommonWorkflowStrings.Initiator);
            uxInitiatorDetails.SetName(i.Name);
            // The tooltip is formatted with the initiator's name under the current culture.
            uxInitiatorDetails.ToolTipMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ViewInitiatorWorkflows, i.Name);

            uxInitiatorDetails.Visible = true;
            uxInitiatorDetails.ResumeLayout(true);
        }

        /// <summary>
        /// Refreshes the parent workflow details.
        /// </summary>
        /// <param name="parentInstance">The parent instance.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        void RefreshParentWorkflowDetails(Obnevio.Workflow.Objects.Instances.WorkflowInstance parentInstance)
        {
            // A top-level instance has no parent, so the box is hidden.
            if (parentInstance == null)
            {
                uxParentWorkflowDetails.Visible = false;
                return;
            }

            string name = parentInstance.WorkflowName;
            string startTime = StringConvert.GetDateTimeString(parentInstance.StartTime);
            string lastModifiedTime = StringConvert.GetDateTimeString(parentInstance.StatusChanged);

            uxParentWorkflowDetails.SuspendLayout();
            uxParentWorkflowDetails.ResetHiddenLabels();
            uxParentWorkflowDetails.SetDescription(CommonWorkflowStrings.ParentWorkflow);
            uxParentWorkflowDetails.SetName(name);
            // The status is shown by its display name rather than its enum name.
            uxParentWorkflowDetails.AddInformation(CommonWorkflowStrings.Status, AttributeHelper.GetDisplayName<Obnevio.Workflow.Objects.Instances.WorkflowInstance>(parentInstance.Status));
            uxParentWorkflowDetails.AddInformation(CommonWorkflowStrings.Initiator, parentInstance.WorkflowRuleName);
            // The end-time caption depends on the parent's own status, not on this instance's
            // status.
            uxParentWorkflowDetails.AddInformation(GetEndTimeText(parentInstance), lastModifiedTime);
            uxParentWorkflowDetails.AddInformation(CommonWorkflowStrings.Start_time, startTime);
            uxParentWorkflowDetails.AddInformation(CommonWorkflowStrings.Duration,
                Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(parentInstance.TotalInstanceDuration, 2, false));
            uxParentWorkflowDetails.ToolTipMessage = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.ViewLinkedWorkflow, name);

            // The messages row is only added when the parent has errors or warnings. That row's
            // hidden-value callback opens the parent's messages.
            if (IsMessagesVisible(parentInstance) == true)
            {
                uxParentWorkflowDetails.AddInformation(CommonWorkflowStrings.Messages, GetMessageText(parentInstance), true);
                uxParentWorkflowDetails.HiddenValue7Callback = new VoidDelegate(uxParentWorkflowDetails_uxHiddenValue7ClickedCallback);
            }
            uxParentWorkflowDetails.Visible = true;
            uxParentWorkflowDetails.ResumeLayout(true);
        }
        #endregion

        void uxViewWorkflowLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the workflow definition at the exact version this instance ran, not the latest
            // version.
            Obnevio.Workflow.Actions.OpenWorkflowAction openwfAction =
                new Obnevio.Workflow.Actions.OpenWorkflowAction(instance.WorkflowId,
                    instance.WorkflowVersionNumber);
            openwfAction.Execute();
        }

        void uxViewBPDetailsLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowingBPDetails = !ShowingBPDetails;
        }

        void HandleSelectedStepChanged(object sender, BusinessProcessDetailsControl.SelectedStepChangedEventArgs e)
        {
            // The bar graph is hidden when the selection is cleared or when the tab is in workflow
            // mode, so it cannot show over the workflow panels.
            if (e.SelectedStep == null || bpDetailsMode == false)
            {
                uxStepsBarGraph.Visible = false;
                return;
            }

            uxStepsBarGraph.Visible = true;
            uxStepsBarGraph.SelectedStep = e.SelectedStep;
            uxStepsBarGraph.ShowChart();
        }

        void HandleColorThemeChanged(object sender, EventArgs e)
        {
            // The graph that raised the change is skipped, and each of the other three graphs is
            // reset to the default colours and redrawn.
            if (uxActivitiesPieGraph != sender)
                uxActivitiesPieGraph.SetColorToDefaultAndRecreate();
            if (uxRunTimeCompositionGraph != sender)
                uxRunTimeCompositionGraph.SetColorToDefaultAndRecreate();
            if (uxStepsBarGraph != sender)
                uxStepsBarGraph.SetColorToDefaultAndRecreate();
            if (uxStepsPieGraph != sender)
                uxStepsPieGraph.SetColorToDefaultAndRecreate();
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public bool ShowSpecificStep(long stepId)
        {
            // Switches to business-process mode first, so the details control is visible before it
            // opens the step. The result reports whether that step was found.
            this.ShowingBPDetails = true;
            return this.uxBusinessProcessDetails.OpenToSpecificStepId(stepId);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds the tooltip, so disposing it releases the tooltip too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the split container with the charts in the fixed first panel and the details and
        /// business-process controls in the second. Layout is suspended for every container until
        /// all children and resources are applied. The four graphs are subscribed to the shared
        /// colour-theme handler here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowDetailsTab));
            this.uxDetailsSplitContainer = new System.Windows.Forms.SplitContainer();
            this.uxDetailsTabChartsFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxStepsBarGraph = new StepTimeCompositionGraph();
            this.uxActivitiesPieGraph = new ActivitiesPieGraph();
            this.uxRunTimeCompositionGraph = new RunTimeCompositionGraph();
            this.uxStepsPieGraph = new StepsPieGraph();
            this.uxDetailsFlowPanel = new Obnevio.UI.FlowPanelWithLabels();
            this.uxViewWorkflowFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxViewWorkflowLink = new System.Windows.Forms.LinkLabel();
            this.uxWorkflow = new System.Windows.Forms.Label();
            this.uxRuleName = new Obnevio.UI.LfTextBox();
            this.uxVersion = new Obnevio.UI.LfTextBox();
            this.uxStartTime = new Obnevio.UI.LfTextBox();
            this.uxLastModifiedTime = new Obnevio.UI.LfTextBox();
            this.uxDuration = new System.Windows.Forms.TextBox();
            this.uxInstanceID = new Obnevio.UI.LfTextBox();
            this.uxMessages = new System.Windows.Forms.LinkLabel();
            this.uxWorkflowLabel = new System.Windows.Forms.Label();
            this.uxInitiatingRuleLabel = new System.Windows.Forms.Label();
            this.uxVersionLabel = new System.Windows.Forms.Label();
            this.uxStartTimeLabel = new System.Windows.Forms.Label();
            this.uxLastModifiedTimeLabel = new System.Windows.Forms.Label();
            this.uxDurationLabel = new System.Windows.Forms.Label();
            this.uxInstanceIDLabel = new System.Windows.Forms.Label();
            this.uxMessagesLabel = new System.Windows.Forms.Label();
            this.uxDetailsPanel = new Obnevio.UI.RtlPanel();
            this.uxDetailsTabFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxStartingEntryDetails = new Details();
            this.uxParentWorkflowDetails = new Details();
            this.uxInitiatorDetails = new Details();
            this.uxDetailsLabel = new System.Windows.Forms.Label();
            this.uxViewBPDetailsLink = new System.Windows.Forms.LinkLabel();
            this.uxBusinessProcessDetails = new BusinessProcessDetailsControl();
            this.uxToolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.uxDetailsSplitContainer)).BeginInit();
            this.uxDetailsSplitContainer.Panel1.SuspendLayout();
            this.uxDetailsSplitContainer.Panel2.SuspendLayout();
            this.uxDetailsSplitContainer.SuspendLayout();
            this.uxDetailsTabChartsFlowPanel.SuspendLayout();
            this.uxDetailsFlowPanel.SuspendLayout();
            this.uxViewWorkflowFlowPanel.SuspendLayout();
            this.uxDetailsTabFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxDetailsSplitContainer
            // 
            resources.ApplyResources(this.uxDetailsSplitContainer, "uxDetailsSplitContainer");
            this.uxDetailsSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxDetailsSplitContainer.Name = "uxDetailsSplitContainer";
            // 
            // uxDetailsSplitContainer.Panel1
            // 
            resources.ApplyResources(this.uxDetailsSplitContainer.Panel1, "uxDetailsSplitContainer.Panel1");
            this.uxDetailsSplitContainer.Panel1.Controls.Add(this.uxDetailsTabChartsFlowPanel);
            // 
            // uxDetailsSplitContainer.Panel2
            // 
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxDetailsFlowPanel);
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxDetailsPanel);
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxDetailsTabFlowPanel);
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxDetailsLabel);
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxViewBPDetailsLink);
            this.uxDetailsSplitContainer.Panel2.Controls.Add(this.uxBusinessProcessDetails);
            this.uxDetailsSplitContainer.Panel2.ForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // uxDetailsTabChartsFlowPanel
            // 
            this.uxDetailsTabChartsFlowPanel.ArrangeByTabOrder = true;
            this.uxDetailsTabChartsFlowPanel.Controls.Add(this.uxStepsBarGraph);
            this.uxDetailsTabChartsFlowPanel.Controls.Add(this.uxActivitiesPieGraph);
            this.uxDetailsTabChartsFlowPanel.Controls.Add(this.uxRunTimeCompositionGraph);
            this.uxDetailsTabChartsFlowPanel.Controls.Add(this.uxStepsPieGraph);
            resources.ApplyResources(this.uxDetailsTabChartsFlowPanel, "uxDetailsTabChartsFlowPanel");
            this.uxDetailsTabChartsFlowPanel.Name = "uxDetailsTabChartsFlowPanel";
            this.uxDetailsTabChartsFlowPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.uxDetailsTabChartsFlowPanel.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(17));
            // 
            // uxStepsBarGraph
            // 
            resources.ApplyResources(this.uxStepsBarGraph, "uxStepsBarGraph");
            this.uxStepsBarGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxStepsBarGraph.Instance = null;
            this.uxStepsBarGraph.IsGraphMirrored = false;
            this.uxStepsBarGraph.Name = "uxStepsBarGraph";
            this.uxStepsBarGraph.RightToLeftLayout = false;
            this.uxStepsBarGraph.SelectedStep = null;
            this.uxStepsBarGraph.Steps = null;
            this.uxStepsBarGraph.ColorThemeChanged += new System.EventHandler(this.HandleColorThemeChanged);
            // 
            // uxActivitiesPieGraph
            // 
            resources.ApplyResources(this.uxActivitiesPieGraph, "uxActivitiesPieGraph");
            this.uxActivitiesPieGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxActivitiesPieGraph.Host = null;
            this.uxActivitiesPieGraph.IsGraphMirrored = false;
            this.uxActivitiesPieGraph.Name = "uxActivitiesPieGraph";
            this.uxActivitiesPieGraph.RightToLeftLayout = false;
            this.uxActivitiesPieGraph.ColorThemeChanged += new System.EventHandler(this.HandleColorThemeChanged);
            // 
            // uxRunTimeCompositionGraph
            // 
            resources.ApplyResources(this.uxRunTimeCompositionGraph, "uxRunTimeCompositionGraph");
            this.uxRunTimeCompositionGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxRunTimeCompositionGraph.Instance = null;
            this.uxRunTimeCompositionGraph.IsGraphMirrored = false;
            this.uxRunTimeCompositionGraph.Name = "uxRunTimeCompositionGraph";
            this.uxRunTimeCompositionGraph.RightToLeftLayout = false;
            this.uxRunTimeCompositionGraph.ColorThemeChanged += new System.EventHandler(this.HandleColorThemeChanged);
            // 
            // uxStepsPieGraph
            // 
            resources.ApplyResources(this.uxStepsPieGraph, "uxStepsPieGraph");
            this.uxStepsPieGraph.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxStepsPieGraph.Host = null;
            this.uxStepsPieGraph.IsGraphMirrored = false;
            this.uxStepsPieGraph.Name = "uxStepsPieGraph";
            this.uxStepsPieGraph.RightToLeftLayout = false;
            this.uxStepsPieGraph.Steps = null;
            this.uxStepsPieGraph.ColorThemeChanged += new System.EventHandler(this.HandleColorThemeChanged);
            // 
            // uxDetailsFlowPanel
            // 
            resources.ApplyResources(this.uxDetailsFlowPanel, "uxDetailsFlowPanel");
            this.uxDetailsFlowPanel.Control1 = this.uxViewWorkflowFlowPanel;
            this.uxDetailsFlowPanel.Control2 = this.uxRuleName;
            this.uxDetailsFlowPanel.Control3 = this.uxVersion;
            this.uxDetailsFlowPanel.Control4 = this.uxStartTime;
            this.uxDetailsFlowPanel.Control5 = this.uxLastModifiedTime;
            this.uxDetailsFlowPanel.Control6 = this.uxDuration;
            this.uxDetailsFlowPanel.Control7 = this.uxInstanceID;
            this.uxDetailsFlowPanel.Control8 = this.uxMessages;
            this.uxDetailsFlowPanel.Controls.Add(this.uxViewWorkflowFlowPanel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxRuleName);
            this.uxDetailsFlowPanel.Controls.Add(this.uxVersion);
            this.uxDetailsFlowPanel.Controls.Add(this.uxStartTime);
            this.uxDetailsFlowPanel.Controls.Add(this.uxLastModifiedTime);
            this.uxDetailsFlowPanel.Controls.Add(this.uxDuration);
            this.uxDetailsFlowPanel.Controls.Add(this.uxMessages);
            this.uxDetailsFlowPanel.Controls.Add(this.uxInstanceID);
            this.uxDetailsFlowPanel.Controls.Add(this.uxWorkflowLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxInitiatingRuleLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxVersionLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxStartTimeLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxLastModifiedTimeLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxDurationLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxInstanceIDLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxMessagesLabel);
            this.uxDetailsFlowPanel.Label1 = this.uxWorkflowLabel;
            this.uxDetailsFlowPanel.Label2 = this.uxInitiatingRuleLabel;
            this.uxDetailsFlowPanel.Label3 = this.uxVersionLabel;
            this.uxDetailsFlowPanel.Label4 = this.uxStartTimeLabel;
            this.uxDetailsFlowPanel.Label5 = this.uxLastModifiedTimeLabel;
            this.uxDetailsFlowPanel.Label6 = this.uxDurationLabel;
            this.uxDetailsFlowPanel.Label7 = this.uxInstanceIDLabel;
            this.uxDetailsFlowPanel.Label8 = this.uxMessagesLabel;
            this.uxDetailsFlowPanel.MinimumControlWidth = 0;
            this.uxDetailsFlowPanel.Name = "uxDetailsFlowPanel";
            // 
            // uxViewWorkflowFlowPanel
            // 
            resources.ApplyResources(this.uxViewWorkflowFlowPanel, "uxViewWorkflowFlowPanel");
            this.uxViewWorkflowFlowPanel.ArrangeByTabOrder = true;
            this.uxViewWorkflowFlowPanel.Controls.Add(this.uxViewWorkflowLink);
            this.uxViewWorkflowFlowPanel.Controls.Add(this.uxWorkflow);
            this.uxViewWorkflowFlowPanel.Name = "uxViewWorkflowFlowPanel";
            this.uxViewWorkflowFlowPanel.ResizeControlsToFitHorizontally = ((Obnevio.UI.FlowPanel.AutoResize)(16));
            // 
            // uxViewWorkflowLink
            // 
            resources.ApplyResources(this.uxViewWorkflowLink, "uxViewWorkflowLink");
            this.uxViewWorkflowLink.Name = "uxViewWorkflowLink";
            this.uxViewWorkflowLink.TabStop = true;
            this.uxViewWorkflowLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxViewWorkflowLink_LinkClicked);
            // 
            // uxWorkflow
            // 
            resources.ApplyResources(this.uxWorkflow, "uxWorkflow");
            this.uxWorkflow.AutoEllipsis = true;
            this.uxWorkflow.Name = "uxWorkflow";
            this.uxWorkflow.UseMnemonic = false;
            // 
            // uxRuleName
            // 
            resources.ApplyResources(this.uxRuleName, "uxRuleName");
            this.uxRuleName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxRuleName.Name = "uxRuleName";
            this.uxRuleName.ReadOnly = true;
            this.uxRuleName.UseInternalContextMenu = true;
            // 
            // uxVersion
            // 
            resources.ApplyResources(this.uxVersion, "uxVersion");
            this.uxVersion.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxVersion.Name = "uxVersion";
            this.uxVersion.ReadOnly = true;
            this.uxVersion.UseInternalContextMenu = true;
            // 
            // uxStartTime
            // 
            resources.ApplyResources(this.uxStartTime, "uxStartTime");
            this.uxStartTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxStartTime.Name = "uxStartTime";
            this.uxStartTime.ReadOnly = true;
            this.uxStartTime.UseInternalContextMenu = true;
            // 
            // uxLastModifiedTime
            // 
            resources.ApplyResources(this.uxLastModifiedTime, "uxLastModifiedTime");
            this.uxLastModifiedTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxLastModifiedTime.Name = "uxLastModifiedTime";
            this.uxLastModifiedTime.ReadOnly = true;
            this.uxLastModifiedTime.UseInternalContextMenu = true;
            // 
            // uxDuration
            // 
            resources.ApplyResources(this.uxDuration, "uxDuration");
            this.uxDuration.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxDuration.Name = "uxDuration";
            this.uxDuration.ReadOnly = true;
            // 
            // uxInstanceID
            // 
            resources.ApplyResources(this.uxInstanceID, "uxInstanceID");
            this.uxInstanceID.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxInstanceID.Name = "uxInstanceID";
            this.uxInstanceID.ReadOnly = true;
            this.uxInstanceID.UseInternalContextMenu = true;
            // 
            // uxMessages
            // 
            resources.ApplyResources(this.uxMessages, "uxMessages");
            this.uxMessages.AutoEllipsis = true;
            this.uxMessages.Name = "uxMessages";
            this.uxMessages.TabStop = true;
            this.uxMessages.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxMessages_LinkClicked);
            // 
            // uxWorkflowLabel
            // 
            resources.ApplyResources(this.uxWorkflowLabel, "uxWorkflowLabel");
            this.uxWorkflowLabel.Name = "uxWorkflowLabel";
            // 
            // uxInitiatingRuleLabel
            // 
            resources.ApplyResources(this.uxInitiatingRuleLabel, "uxInitiatingRuleLabel");
            this.uxInitiatingRuleLabel.Name = "uxInitiatingRuleLabel";
            // 
            // uxVersionLabel
            // 
            resources.ApplyResources(this.uxVersionLabel, "uxVersionLabel");
            this.uxVersionLabel.Name = "uxVersionLabel";
            // 
            // uxStartTimeLabel
            // 
            resources.ApplyResources(this.uxStartTimeLabel, "uxStartTimeLabel");
            this.uxStartTimeLabel.Name = "uxStartTimeLabel";
            // 
            // uxLastModifiedTimeLabel
            // 
            resources.ApplyResources(this.uxLastModifiedTimeLabel, "uxLastModifiedTimeLabel");
            this.uxLastModifiedTimeLabel.Name = "uxLastModifiedTimeLabel";
            // 
            // uxDurationLabel
            // 
            resources.ApplyResources(this.uxDurationLabel, "uxDurationLabel");
            this.uxDurationLabel.Name = "uxDurationLabel";
            // 
            // uxInstanceIDLabel
            // 
            resources.ApplyResources(this.uxInstanceIDLabel, "uxInstanceIDLabel");
            this.uxInstanceIDLabel.Name = "uxInstanceIDLabel";
            // 
            // uxMessagesLabel
            // 
            resources.ApplyResources(this.uxMessagesLabel, "uxMessagesLabel");
            this.uxMessagesLabel.Name = "uxMessagesLabel";
            // 
            // uxDetailsPanel
            // 
            resources.ApplyResources(this.uxDetailsPanel, "uxDetailsPanel");
            this.uxDetailsPanel.Name = "uxDetailsPanel";
            this.uxDetailsPanel.RightToLeftLayout = false;
            // 
            // uxDetailsTabFlowPanel
            // 
            resources.ApplyResources(this.uxDetailsTabFlowPanel, "uxDetailsTabFlowPanel");
            this.uxDetailsTabFlowPanel.ArrangeByTabOrder = true;
            this.uxDetailsTabFlowPanel.Controls.Add(this.uxStartingEntryDetails);
            this.uxDetailsTabFlowPanel.Controls.Add(this.uxParentWorkflowDetails);
            this.uxDetailsTabFlowPanel.Controls.Add(this.uxInitiatorDetails);
            this.uxDetailsTabFlowPanel.Name = "uxDetailsTabFlowPanel";
            this.uxDetailsTabFlowPanel.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // uxStartingEntryDetails
            // 
            this.uxStartingEntryDetails.AllowCollapsing = true;
            resources.ApplyResources(this.uxStartingEntryDetails, "uxStartingEntryDetails");
            this.uxStartingEntryDetails.HeaderLinkVisible = true;
            this.uxStartingEntryDetails.Name = "uxStartingEntryDetails";
            this.uxStartingEntryDetails.RightToLeftLayout = false;
            this.uxStartingEntryDetails.ToolTipMessage = "Search for all workflows with this starting entry";
            // 
            // uxParentWorkflowDetails
            // 
            this.uxParentWorkflowDetails.AllowCollapsing = true;
            resources.ApplyResources(this.uxParentWorkflowDetails, "uxParentWorkflowDetails");
            this.uxParentWorkflowDetails.HeaderLinkVisible = true;
            this.uxParentWorkflowDetails.Name = "uxParentWorkflowDetails";
            this.uxParentWorkflowDetails.RightToLeftLayout = false;
            this.uxParentWorkflowDetails.ToolTipMessage = null;
            // 
            // uxInitiatorDetails
            // 
            this.uxInitiatorDetails.AllowCollapsing = true;
            resources.ApplyResources(this.uxInitiatorDetails, "uxInitiatorDetails");
            this.uxInitiatorDetails.HeaderLinkVisible = true;
            this.uxInitiatorDetails.Name = "uxInitiatorDetails";
            this.uxInitiatorDetails.RightToLeftLayout = false;
            this.uxInitiatorDetails.ToolTipMessage = null;
            // 
            // uxDetailsLabel
            // 
            resources.ApplyResources(this.uxDetailsLabel, "uxDetailsLabel");
            this.uxDetailsLabel.Name = "uxDetailsLabel";
            // 
            // uxViewBPDetailsLink
            // 
            resources.ApplyResources(this.uxViewBPDetailsLink, "uxViewBPDetailsLink");
            this.uxViewBPDetailsLink.Name = "uxViewBPDetailsLink";
            this.uxViewBPDetailsLink.TabStop = true;
            this.uxViewBPDetailsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxViewBPDetailsLink_LinkClicked);
            // 
            // uxBusinessProcessDetails
            // 
            resources.ApplyResources(this.uxBusinessProcessDetails, "uxBusinessProcessDetails");
            this.uxBusinessProcessDetails.ArrangeByTabOrder = true;
            this.uxBusinessProcessDetails.Host = null;
            this.uxBusinessProcessDetails.Instance = null;
            this.uxBusinessProcessDetails.Name = "uxBusinessProcessDetails";
            this.uxBusinessProcessDetails.Orientation = System.Windows.Forms.Orientation.Vertical;
            // 
            // WorkflowDetailsTab
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxDetailsSplitContainer);
            this.Name = "WorkflowDetailsTab";
            this.uxDetailsSplitContainer.Panel1.ResumeLayout(false);
            this.uxDetailsSplitContainer.Panel2.ResumeLayout(false);
            this.uxDetailsSplitContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxDetailsSplitContainer)).EndInit();
            this.uxDetailsSplitContainer.ResumeLayout(false);
            this.uxDetailsTabChartsFlowPanel.ResumeLayout(false);
            this.uxDetailsFlowPanel.ResumeLayout(false);
            this.uxDetailsFlowPanel.PerformLayout();
            this.uxViewWorkflowFlowPanel.ResumeLayout(false);
            this.uxViewWorkflowFlowPanel.PerformLayout();
            this.uxDetailsTabFlowPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
