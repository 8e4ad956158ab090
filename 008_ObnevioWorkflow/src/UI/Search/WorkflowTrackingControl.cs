/*
 * Shows the tracking data of one workflow instance: a header with name, rule, start and
 * status-change times and a status icon, above a tab control. Each tab is filled from a
 * SearchDetailsContext. SetContextInformation moves onto the UI thread, stores the context and
 * raises DetailsChanged. RefreshDetails then gives each tab's grid this control as Host, calls
 * RefreshView on it, and adds or removes optional tab pages. The last tab viewed is kept per
 * control and in static fields shared by all controls, split by business process versus plain
 * workflow. The chosen colour theme goes to the static ExecutionStateAdornment colours, to the
 * colour key samples and, by index, to WFSettings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Workflow.Runtime.Tracking;
using Workflow = Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI.Adornments;
using WorkflowResources = Obnevio.Workflow.Resources;
using Obnevio.Project;
using Obnevio.Project.Feedback;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.Objects.Options;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// A panel which displays information about a workflow instance.
    /// </summary>
    public partial class WorkflowTrackingControl : Obnevio.UI.RtlUserControl, ISearchInstanceHost
    {
        /// <summary>
        /// Holds a start time, an end time and a status, all given at construction and only
        /// readable afterwards.
        /// </summary>
        class WorkflowAnalysisResults
        {
            DateTime startTime;
            DateTime endTime; 
            WorkflowStatusProxy status;

            public WorkflowAnalysisResults(DateTime startTime, DateTime endTime, WorkflowStatusProxy status)
            {
                this.startTime = startTime;
                this.endTime = endTime;
                this.status = status;
            }

            public DateTime StartTime
            {
                get { return startTime; }
            }

            public DateTime EndTime
            {
                get { return endTime; }
            }

            public WorkflowStatusProxy Status
            {
                get { return status; }
            }
        }

        /// <summary>
        /// A label that paints a filled bar in Color at its left edge. Setting Color or Thickness
        /// repaints the label only when the value actually changes.
        /// </summary>
        class ExecutionColorSample : Label
        {
            Color color = Color.Black;

            public ExecutionColorSample()
            {
                // Double buffering keeps the bar from flickering when it is repainted after a
                // colour change.
                DoubleBuffered = true;
            }

            public Color Color
            {
                get { return color; }
                set 
                {
                    if (color != value)
                    {
                        color = value;
                        this.Invalidate();
                    }

                }
            }

            int thickness = 3;
            public int Thickness
            {
                get { return thickness; }
                set
                {
                    if (thickness != value)
                    {
                        thickness = value;
                        this.Invalidate();
                    }
                }
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                // The base label paints first, so the bar drawn next sits on top of its background
                // and any text inside the bar's strip.
                base.OnPaint(e);

                using (SolidBrush brush = new SolidBrush(Color))
                {
                    // The bar is 19 pixels wide from x = 0 and as tall as the label, whatever the
                    // label's size.
                    e.Graphics.FillRectangle(brush, 0, 0, 19, Height);
                }
            }
        }

        /// <summary>
        /// These are static so the last tab survives from one control to the next. A new control
        /// for a business process reopens lastBPTabViewed, and one for a plain workflow reopens
        /// lastWorkflowTabViewed. Null means nothing has been chosen yet, and SelectView then picks
        /// a default.
        /// </summary>
        static SearchInstanceView? lastWorkflowTabViewed = null;
        static SearchInstanceView? lastBPTabViewed = null;

        /// <summary>
        /// Once OnTabSelecting sets this, RefreshDetails prefers it over the static values, so a
        /// refresh keeps the user on the tab they are on.
        /// </summary>
        SearchInstanceView? lastTabViewed = null;
        SearchDetailsContext context = null;
        WorkflowInstance instance = null;
        /// <summary>
        /// Stays true until the first RefreshDetails that gets past the null-context check. It is
        /// passed inverted to SelectView as fromRefresh, so the first selection also writes both
        /// static last-tab fields and later refreshes do not.
        /// </summary>
        bool initialLoad = true;
        /// <summary>
        /// Holds the first visibility decision for the Tasks tab. Null means the decision has not
        /// been made yet.
        /// </summary>
        bool? showedTasksInitially;

        /// <summary>
        /// The status icons are built once and shared by every control. SwitchImage turns one into
        /// a new bitmap on each call, so the control never disposes these icons.
        /// </summary>
        static Icon completedWorkflow = new Icon(TrackingResources.CompletedWorkflow, 32, 32);
        static Icon runningWorkflow = new Icon(TrackingResources.RunningWorkflow, 32, 32);
        static Icon suspendedWorkflow = new Icon(WorkflowResources.SystemTimerIcon, 32, 32);
        static Icon terminatedWorkflow = new Icon(TrackingResources.FaultedWorkflow, 32, 32);

        /// <summary>
        /// A named set of five colours for execution states. ToString returns the name, which is
        /// what the theme combo box shows. The static constructor overwrites the field defaults for
        /// the three shared themes.
        /// </summary>
        class ExecutionColorTheme   
        {
            string name;

            Color completedColor = Color.Green;
            Color errorColor = Color.Red;
            Color warningColor = Color.Yellow;
            Color cancelledColor = Color.Purple;
            Color executingColor = Color.Blue;

            public ExecutionColorTheme(string name)
            {
                this.name = name;
            }

            public string Name
            {
                get { return name; }
            }

            public Color CompletedColor
            {
                get { return completedColor; }
                set { completedColor = value; }
            }

            public Color ErrorColor
            {
                get { return errorColor; }
                set { errorColor = value; }
            }

            public Color WarningColor
            {
                get { return warningColor; }
                set { warningColor = value; }
            }

            public Color CancelledColor
            {
                get { return cancelledColor; }
                set { cancelledColor = value; }
            }

            public Color ExecutingColor
            {
                get { return executingColor; }
                set { executingColor = value; }
            }

            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// The constructor adds the three themes to uxTheme in this order, and
        /// WFSettings.SearchDetailsTheme stores a position in that list: 0 is standard, 1 is
        /// bright, 2 is the theme named ThemeGothic. Reordering these changes what a saved index
        /// selects.
        /// </summary>
        static ExecutionColorTheme standardTheme = new ExecutionColorTheme(TrackingResources.ThemeStandard);

        static ExecutionColorTheme brightTheme = new ExecutionColorTheme(TrackingResources.ThemeBright);

        static ExecutionColorTheme edsTheme = new ExecutionColorTheme(TrackingResources.ThemeGothic);
        /// <summary>
        /// Sets each shared theme's colours before any instance is constructed, so SetTheme in the
        /// first constructor already applies the final values.
        /// </summary>
        static WorkflowTrackingControl()
        {
            standardTheme.CompletedColor = Color.FromArgb(0, 160, 0);
            standardTheme.ErrorColor = Color.FromArgb(225, 0, 40);
            standardTheme.WarningColor = Color.Orange;
            standardTheme.CancelledColor = Color.FromArgb(164, 0, 225);
            standardTheme.ExecutingColor = Color.Blue;

            brightTheme.CompletedColor = Color.FromArgb(135, 247, 23);
            brightTheme.ErrorColor = Color.Red;
            brightTheme.WarningColor = Color.Yellow;
            brightTheme.CancelledColor = Color.FromArgb(188, 0, 255);
            brightTheme.ExecutingColor = Color.Blue;

            edsTheme.CompletedColor = Color.Black;
            edsTheme.ErrorColor = Color.Red;
            edsTheme.WarningColor = Color.FromArgb(193, 193, 0);
            edsTheme.CancelledColor = Color.FromArgb(128, 128, 128);
            edsTheme.ExecutingColor = Color.Blue;
        }

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="WorkflowTrackingControl"/> class.
        /// </summary>
		public WorkflowTrackingControl()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Manually set the workflow status icon to a timer icon because
            // the designer does not support ZIP icons.
            using (Icon icon = new Icon(WorkflowResources.SystemTimerIcon, 32, 32))
            {
                // ToBitmap makes a separate image. The icon can therefore be disposed at the end
                // of the using block, while the bitmap stays in uxPicture until SwitchImage or
                // Dispose releases it.
                uxPicture.Image = icon.ToBitmap();
            }

            // Each tab carries its SearchInstanceView in Tag. OnTabSelecting and SelectView cast
            // Tag back to that enum to record or find a tab, so every page placed in
            // uxTabContainer needs a Tag of that type.
            uxDetailsTab.Tag = SearchInstanceView.Details;
            uxBusinessProcessTab.Tag = SearchInstanceView.Steps;
            uxWorkflowTab.Tag = SearchInstanceView.Workflow;
            uxEntriesTab.Tag = SearchInstanceView.Entries;
            uxActivitiesTab.Tag = SearchInstanceView.Activities;
            uxMessageTab.Tag = SearchInstanceView.Messages;
            uxTasksTab.Tag = SearchInstanceView.Tasks;
            uxConditionTab.Tag = SearchInstanceView.Condition;
            uxTokenTab.Tag = SearchInstanceView.Tokens;
            uxUserDataTab.Tag = SearchInstanceView.UserData;
            uxParametersTab.Tag = SearchInstanceView.Parameters;
            // The order of these adds fixes which theme each stored index selects.
            uxTheme.Items.Add(standardTheme);
            uxTheme.Items.Add(brightTheme);
            uxTheme.Items.Add(edsTheme);
            // When this changes the selected index it also raises uxTheme_SelectedIndexChanged,
            // which writes the same index back to WFSettings.
            SetTheme(WFSettings.Current.SearchDetailsTheme);

            // Gives each colour key sample the same thickness as the adornment's border.
            uxCompletedColor.Thickness = ExecutionStateAdornment.BorderThickness;
            uxExecutingColor.Thickness = ExecutionStateAdornment.BorderThickness;
            uxWarningColor.Thickness = ExecutionStateAdornment.BorderThickness;
            uxErrorColor.Thickness = ExecutionStateAdornment.BorderThickness;
            uxCancelledColor.Thickness = ExecutionStateAdornment.BorderThickness;

            // The designer sets both token grids to TokenReceived. This makes the User Data tab
            // list user messages instead, while uxToken keeps showing received tokens.
            uxUserTrackingCtrl.MessageType = WorkflowInstanceMessageType.User;
            
            // Keeps the retry link's enabled state in step with the current task selection.
            uxTaskGridControl.AfterTaskGridSelectionChanged += new EventHandler(OnTaskGridSelectionChanged);

            //Initialize the combo box used to filte activities.  Logic exists in the designer which depends
            //on the displays being created in a specific order.
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.Running, CommonWorkflowStrings.Status_Running));
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.Completed, CommonWorkflowStrings.Status_Completed));
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.All, CommonWorkflowStrings.All));
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.Performance, CommonWorkflowStrings.LongRunning));
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.NonComposite, CommonWorkflowStrings.NonComposite));
            uxActivityFilter.Items.Add(new Collections.Display<ActivityGridView>(ActivityGridView.Composites, CommonWorkflowStrings.Composite));

            // A step event from the steps grid opens the Details tab on that step, through
            // HandleStepSelectedFromGrid.
            uxStepsControl.StepViewDetails += HandleStepSelectedFromGrid;


            uxUserTrackingCtrl.Instructions = WorkflowResources.TestDataTabInstructions;

        }

        /// <summary>
        /// Raised when the workflow definition has changed since the instance
        /// was created.
        /// </summary>
        public event EventHandler WorkflowVersionChanged;

        /// <summary>
        /// Raised when the workflow has become active on the Workflow tab of 
        /// the user interface.
        /// </summary>
        public event EventHandler WorkflowVisibleChanged;

        /// <summary>
        /// Raised when instance data information like status changes
        /// </summary>
        public event EventHandler DetailsChanged;

        /// <summary>
        /// The highest WorkflowVersionNumber seen so far. It starts at 0, which is why the first
        /// refresh records the version without raising WorkflowVersionChanged.
        /// </summary>
        int currentWorkflowVersion;

        #region Methods

        // Moved to public to allow the search instance host
        // communicate which tab to show.
        public SearchDetailsContext CurrentContext
        {
            get { return context; }
        }

        public SearchInstanceView? CurrentView
        {
            // Null until a tab has been selected on this control.
            get { return lastTabViewed; }
        }


        /// <summary>
        /// True until a filter item is selected. RefreshDetails uses it to apply the status-based
        /// default only once, leaving any later user choice in place.
        /// </summary>
        public bool IsSelectedActivityGridViewNull { get { return uxActivityFilter.SelectedItem == null; } }

        public ActivityGridView SelectedActivityGridView 
        {
            get
            {
                // Returns All when nothing is selected, so callers always get a view.
                Collections.Display<ActivityGridView> view = uxActivityFilter.SelectedItem as Collections.Display<ActivityGridView>;

                return (view != null) ? view.Value : ActivityGridView.All; 
            }
            set
            {
                // Searches the items in order for a matching Value. If none matches, the selection
                // stays as it was. Changing SelectedIndex raises
                // HandleSelectedActivityFilterChanged, which reloads the activities grid.
                for (int i = 0; i < uxActivityFilter.Items.Count; i++)
                {
                    Collections.Display<ActivityGridView> view = (Collections.Display<ActivityGridView>)(uxActivityFilter.Items[i]);

                    if (view.Value == value)
                    {
                        uxActivityFilter.SelectedIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Checks if the workflow tab is shown.
        /// </summary>
        public bool WorkflowShown
        {
            get { return uxTabContainer.SelectedTab == uxWorkflowTab; }
        }

        /// <summary>
        /// Processes the currently executing activities and displays their durations in the ActivitiesTab.
        /// </summary>
        /// <param name="view">Specifies which time to display if it is a binary task. 
        /// Create and Completion will display the activity creation or completion time. 
        /// Long Running Activities shows which ones are running longer than they should be. </param>
        public void ProcessExecutingActivities(ActivityGridView view)
        {
            // Host is assigned before every RefreshView. The Messages, Entries, Details, Steps and
            // optional tab grids below use the same pattern.
            uxActivities.Host = this;
            uxActivities.RefreshView(view);
        }

        /// <summary>
        /// Applies the color theme at the given index to the execution state adornments and the color key.
        /// </summary>
        /// <param name="themeIndex">Index of the theme in the theme list.</param>
        public void SetTheme(int themeIndex)
        {
            // An index outside -1 to Items.Count - 1 makes ComboBox throw
            // ArgumentOutOfRangeException, so a stored index must fit the three themes added in
            // the constructor. An index of -1 leaves SelectedItem null, and no colours are
            // changed.
            uxTheme.SelectedIndex = themeIndex;

            ExecutionColorTheme theme = (ExecutionColorTheme)uxTheme.SelectedItem;

            if (theme != null)
            {
                // The adornment colours are static, so the theme reaches everything that uses
                // ExecutionStateAdornment. The key samples then copy from those statics, so the
                // key and the diagram show the same values.
                ExecutionStateAdornment.CompletedColor = theme.CompletedColor;
                ExecutionStateAdornment.ExecutingColor = theme.ExecutingColor;
                ExecutionStateAdornment.WarningColor = theme.WarningColor;
                ExecutionStateAdornment.ErrorColor = theme.ErrorColor;
                ExecutionStateAdornment.CancelledColor = theme.CancelledColor;

                uxCompletedColor.Color = ExecutionStateAdornment.CompletedColor;
                uxExecutingColor.Color = ExecutionStateAdornment.ExecutingColor;
                uxWarningColor.Color = ExecutionStateAdornment.WarningColor;
                uxErrorColor.Color = ExecutionStateAdornment.ErrorColor;
                uxCancelledColor.Color = ExecutionStateAdornment.CancelledColor;

                // Repaints the hosted diagram with the new colours. graphicalControl is null until
                // the GraphicalControl setter has stored a control.
                if (graphicalControl != null)
                {
                    graphicalControl.Invalidate();
                }
            }
        }

        private void OnWorkflowVersionChanged()
        {
            if (WorkflowVersionChanged != null)
            {
                WorkflowVersionChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Sets the information about the tracking data.
        /// </summary>
        /// <param name="context">Instance details context object containing tracking data.</param>

        public void SetContextInformation(SearchDetailsContext context)
        {
            if (InvokeRequired)
            {
                // Invoke blocks the calling thread until the UI thread has run this method again
                // with the same context. That is why it can be called from any thread.
                Invoke(new Action<SearchDetailsContext>(SetContextInformation), context);
                return;
            }

            // A disposed control drops the context without storing it or raising events.
            if (!IsDisposed)
            {
                this.context = context;
                OnDetailsChanged();
            }
        }

        protected virtual void OnDetailsChanged()
        {
            // DetailsChanged is raised before RefreshDetails. Handlers already see the new
            // CurrentContext, while the tabs still show the previous data.
            if (DetailsChanged != null)
            {
                DetailsChanged(this, EventArgs.Empty);
            }

            RefreshDetails();
        }

        #endregion

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // The header containers are laid out by code, not by anchoring, so every resize has to
            // lay them out again.
            UpdateHeaderControlsLayout();
        }

        protected override void OnRightToLeftChanged(EventArgs e)
        {
            base.OnRightToLeftChanged(e);

            UpdateHeaderControlsLayout();
        }

        /// <summary>
        /// Lays the four header containers out in one row. Each label container keeps its own
        /// width. The width left after subtracting them and all four horizontal margins is split
        /// equally between the two value containers. Example: Width 800, label containers 100 and
        /// 120 wide, every horizontal margin 6: 800 - 106 - 6 - 126 - 6 = 556, so each value
        /// container gets 278.
        /// </summary>
        private void UpdateHeaderControlsLayout()
        {
            int widthForThreeContainers = this.Width;
            widthForThreeContainers -= uxWFAndRuleLabelContainer.Width + uxWFAndRuleLabelContainer.Margin.Horizontal;
            widthForThreeContainers -= uxWFAndRuleContainer.Margin.Horizontal;
            widthForThreeContainers -= uxStartAndModifiedTimesLabelsContainer.Width + uxStartAndModifiedTimesLabelsContainer.Margin.Horizontal;
            widthForThreeContainers -= uxStartAndModifiedTimesContainer.Margin.Horizontal;

            // When the label containers and margins already use up the width, every position is
            // left as it was.
            if (widthForThreeContainers <= 0)
            {
                return; // trying to do work here would be pointless. just wait until the width grows.
            }

            // Integer division, so with an odd remainder one pixel goes unused; 557 gives 278
            // each.
            int containerWidth = widthForThreeContainers / 2;

            if (this.RightToLeft == RightToLeft.No)
            {
                // Left to right: workflow label, workflow value, times label, times value. Each
                // starts at the previous container's Right plus both margins between them.
                uxWFAndRuleLabelContainer.Left = uxWFAndRuleLabelContainer.Margin.Left;
                uxWFAndRuleContainer.Left = uxWFAndRuleLabelContainer.Right + uxWFAndRuleLabelContainer.Margin.Right + uxWFAndRuleContainer.Margin.Left;
                uxWFAndRuleContainer.Width = containerWidth;

                uxStartAndModifiedTimesLabelsContainer.Left = uxWFAndRuleContainer.Right + uxWFAndRuleContainer.Margin.Right + uxStartAndModifiedTimesLabelsContainer.Margin.Left;
                uxStartAndModifiedTimesContainer.Left = uxStartAndModifiedTimesLabelsContainer.Right + uxStartAndModifiedTimesLabelsContainer.Margin.Right + uxStartAndModifiedTimesContainer.Margin.Left;
                uxStartAndModifiedTimesContainer.Width = containerWidth;
            }
            else
            {
                // Right to left: the same four in mirrored order, placed from the right edge,
                // starting with the times value container at Width minus its right margin.
                uxStartAndModifiedTimesContainer.Width = containerWidth;
                uxStartAndModifiedTimesContainer.Left = this.Width - uxStartAndModifiedTimesContainer.Margin.Right - uxStartAndModifiedTimesContainer.Width;

                uxStartAndModifiedTimesLabelsContainer.Left = uxStartAndModifiedTimesContainer.Left - uxStartAndModifiedTimesContainer.Margin.Left - uxStartAndModifiedTimesLabelsContainer.Margin.Right - uxStartAndModifiedTimesLabelsContainer.Width;

                uxWFAndRuleContainer.Width = containerWidth;
                uxWFAndRuleContainer.Left = uxStartAndModifiedTimesLabelsContainer.Left - uxStartAndModifiedTimesLabelsContainer.Margin.Left - uxWFAndRuleContainer.Margin.Right - uxWFAndRuleContainer.Width;

                uxWFAndRuleLabelContainer.Left = uxWFAndRuleContainer.Left - uxWFAndRuleContainer.Margin.Left - uxWFAndRuleLabelContainer.Margin.Right - uxWFAndRuleLabelContainer.Width;
            }
        }

        /// <summary>
        /// Compares two tracking events by how late they count. A positive result ranks left after
        /// right. Equal events give 0.
        /// </summary>
        private static int CompareEvents(TrackingWorkflowEvent left, TrackingWorkflowEvent right)
        {
            if (left == right)
            {
                return 0;
            }

            // Right's group decides first, and left is only looked at when right is Persisted or
            // Resumed. If right is a starting or intermediate event, left ranks after it. If right
            // is Completed, Suspended, Terminated or Aborted, left ranks before it.
            switch (right)
            {
                case TrackingWorkflowEvent.Created:
                case TrackingWorkflowEvent.Idle:
                case TrackingWorkflowEvent.Unloaded:
                case TrackingWorkflowEvent.Loaded:
                case TrackingWorkflowEvent.Exception:
                case TrackingWorkflowEvent.Changed:
                case TrackingWorkflowEvent.Started:
                {   
                    return 1;
                } 
                case TrackingWorkflowEvent.Completed:
                case TrackingWorkflowEvent.Suspended:
                case TrackingWorkflowEvent.Terminated:
                case TrackingWorkflowEvent.Aborted:
                {
                    return -1;
                }
                case TrackingWorkflowEvent.Persisted:
                {
                    // Persisted ranks before those four closing events and after any other left.
                    // Example: left Completed, right Persisted gives 1; left Started, right
                    // Persisted gives -1.
                    return (left == TrackingWorkflowEvent.Aborted ||
                        left == TrackingWorkflowEvent.Completed ||
                        left == TrackingWorkflowEvent.Suspended ||
                        left == TrackingWorkflowEvent.Terminated) ? 1 : -1;
                }
                case TrackingWorkflowEvent.Resumed:
                {
                    // A Suspended left ranks after Resumed, and any other left ranks before it.
                    return left == TrackingWorkflowEvent.Suspended ? 1 : -1;
                }
                default:
                {
                    // For any right value not listed above, left ranks after it.
                    return 1;
                }
            }
        }

        #region Event handlers

        private void WorkflowTrackingControl_Load(object sender, EventArgs e)
        {
            // On load, the Entries grid is repainted only when Entries is the tab already shown.
            if (uxTabContainer.SelectedTab == uxEntriesTab)
            {
                uxEntries.Refresh();
            }
        }

        #endregion


        /// <summary>
        /// Pushes the current context into the header and every tab. First come the header text,
        /// the status icon and the default activity filter. Then the Entries, Activities and
        /// Messages grids, the Details and Steps tabs, and the five optional tabs whose presence
        /// depends on their contents. A tab is selected only after that, so SelectView sees the
        /// final set of pages. The workflow version check comes last.
        /// </summary>
        private void RefreshDetails()
        {
            // With no context yet, nothing changes and initialLoad stays true, so the first real
            // refresh is still handled as the initial one.
            if (context == null)
                return;

            try 
            {
                instance = context.WorkflowInstance;

                uxWorkflowName.Text = instance.WorkflowName;
                uxRule.Text         = instance.WorkflowRuleName;

                uxStartTime.Text    = StringConvert.GetDateTimeString( instance.StartTime );
                uxLastModifiedTime.Text  = StringConvert.GetDateTimeString( instance.StatusChanged);

                ActivityGridView defaultView = ActivityGridView.All;

                // The status picks the icon and the default activity filter. Suspended, Running,
                // Idle and Unknown default to Running; Completed and Terminated default to All.
                // Any other status keeps the current image and All.
                switch (instance.Status)
                {
                    case WorkflowInstanceStatus.Completed:
                        {
                            SwitchImage(completedWorkflow);
                            defaultView = ActivityGridView.All;
                            break;
                        }
                    case WorkflowInstanceStatus.Suspended:
                        {
                            SwitchImage(suspendedWorkflow);
                            defaultView = ActivityGridView.Running;
                            break;
                        }
                    case WorkflowInstanceStatus.Terminated:
                        {
                            SwitchImage(terminatedWorkflow);
                            defaultView = ActivityGridView.All;
                            break;
                        }
                    case WorkflowInstanceStatus.Running:
                    case WorkflowInstanceStatus.Idle:
                    case WorkflowInstanceStatus.Unknown:
                        {
                            SwitchImage(runningWorkflow);
                            defaultView = ActivityGridView.Running;
                            break;
                        }
                }

                if (IsSelectedActivityGridViewNull) // if filter isn't set already, use selected default view.
                {
                    SelectedActivityGridView = defaultView;
                }

                // The tooltip shows the status's display name from AttributeHelper.
                uxToolTip.SetToolTip(uxPicture, AttributeHelper.GetEnumDisplayName(instance.Status));
                ProcessEntries();
                ProcessExecutingActivities(SelectedActivityGridView);
                ProcessErrors();

                ProcessDetails();
                ProcessStepTab();
                ProcessControl(uxTaskGridControl, uxTasksTab);
                ProcessControl(uxCondition, uxConditionTab);
                ProcessControl(uxToken, uxTokenTab);
                ProcessControl(uxUserTrackingCtrl, uxUserDataTab);
                ProcessControl(uxParameterGrid, uxParametersTab);
                // The tab to show is this control's own last tab if there is one, otherwise the
                // static last tab for the instance's kind. Null lets SelectView choose a default.
                SearchInstanceView? viewToShow = lastTabViewed == null
                    ? instance.IsBusinessProcess ? lastBPTabViewed : lastWorkflowTabViewed
                    : lastTabViewed;

                SelectView(viewToShow, !initialLoad);

                // Example: the stored version is 0 and the instance has 3, so 3 is recorded
                // without an event. A later refresh with 4 raises WorkflowVersionChanged and
                // records 4. Equal or lower versions are ignored.
                if (instance.WorkflowVersionNumber > currentWorkflowVersion)
                {
                    if (currentWorkflowVersion > 0)
                    {
                        OnWorkflowVersionChanged();
                    }

                    currentWorkflowVersion = instance.WorkflowVersionNumber;
                }
            }
            catch (ObjectDisposedException)
            {
                // do nothing, the control is going away anyway.
            }
            catch(Exception exc)
			{
				// Other exceptions are reported through ExceptionHandler and skip the rest of the
				// refresh. initialLoad still becomes false below.
				ExceptionHandler.DiagnosticException(this,exc);
			}

            initialLoad = false;
        }

        private void ProcessStepTab()
        {
            // The Steps tab is only for business processes. For any other instance its page is
            // removed, and nothing in this control adds it back.
            if(instance.IsBusinessProcess)
            {
                uxStepsControl.Host = this;
                uxStepsControl.RefreshView();
                return;
            } else
                uxTabContainer.Controls.Remove(uxBusinessProcessTab);
        }

        /// <summary>
        /// Changes the main picture in the top left corner.
        /// </summary>
        /// <param name="icon">New Icon that the main pic should become</param>
        private void SwitchImage(Icon icon)
        {
            // dispose of the old icon.
            if (uxPicture.Image != null)
            {
                // The previous bitmap is disposed before it is replaced. Each call makes a fresh
                // bitmap from the shared icon, so the icon itself stays usable.
                uxPicture.Image.Dispose();
                uxPicture.Image = null;
            }

            uxPicture.Image = icon.ToBitmap();
        }

        /// <summary>
        /// Initialize the task data.
        /// </summary>
        /// <remarks><para>
        /// This method is called to initialize the task tab on the instance details form.
        /// </para></remarks>
        private void ProcessTasks()
        {
            uxTaskGridControl.SetContextInformation(context);
        }

        /// <summary>
        /// Display error messages for the workflow
        /// </summary>
        /// <remarks><para>
        /// This method is called to process the error information which is 
        /// initialized from both the DataAction and ErrorHandling tab.
        /// It is initializing the messages that tell the user
        /// why something happened after they are looking at the details dialog.
        /// </para></remarks>
        private void ProcessErrors()
        {
            uxMessages.Host = this;
            uxMessages.RefreshView();
        }

        /// <summary>
        /// Display each step in the workflow and data related to executions.
        /// </summary>
        private void ProcessEntries()
        {
            uxEntries.Host = this;
            uxEntries.RefreshView();

            // The resolve link is enabled only when the entries grid has at least one item.
            uxResolveEntries.Enabled = uxEntries.ItemsCount > 0;
        }

        /// <summary>
        /// Initialize data in the details tab.
        /// </summary>
        private void ProcessDetails()
        {
            uxWorkflowDetailsTab.Host = this;
            uxWorkflowDetailsTab.RefreshView();
        }

        /// <summary>
        /// Initialize the tabs that use controls that implement the <see cref="System.Workflow.Runtime.Hosting.ITrackingControl"/> interface.
        /// </summary>
        /// <param name="tabPage">The tab to initialize</param>
        ///<remarks><para>ISearchInstanceView doesn't need to implement ITrackingControl because some views (e.g. the Tasks tab) do not use
        ///AnalysisResults.</para>
        ///</remarks>
        private void ProcessControl(ISearchInstanceView control, TabPage tabPage )
        {
            // Refreshes one optional tab's control and shows the tab only when the control has
            // items. The Tasks tab uses a status and cleanup-time rule instead. Add appends to the
            // end, so a page that reappears moves after the other tabs.
            try
            {
                control.Host = this;
                control.RefreshView();
                
                bool show = control.ItemsCount > 0;

                

                if(tabPage == uxTasksTab)
                {
                    // Tasks are shown while the instance is Running or Idle. Otherwise, when tasks
                    // wait for cleanup, they are shown until the cleanup interval has passed since
                    // the last status change. Example: with a 60-minute interval, a change 45
                    // minutes ago shows the tab and one 75 minutes ago hides it. The item count is
                    // ignored for this tab.
                    bool showTasks = showedTasksInitially.HasValue ? showedTasksInitially.Value :
                        instance.Status == WorkflowInstanceStatus.Running 
                        || instance.Status == WorkflowInstanceStatus.Idle;

                    if(!showTasks)
                    {
                        ActivityTaskSystemOptions activityTaskSettings = instance.Connection.Settings.TaskSettings.Options;
                        if (activityTaskSettings.TaskShouldWaitForCleanup)
                        {
                            int taskCleanupInterval = activityTaskSettings.TaskCleanupTimerFrequencyInMinutes;
                            // Both sides of the comparison are in UTC, so the local time zone does
                            // not shift the window.
                            showTasks = (DateTime.UtcNow - instance.StatusChangedUTC) < TimeSpan.FromMinutes(taskCleanupInterval);
                        }
                    }
                    if (!showedTasksInitially.HasValue)
                    {
                        showedTasksInitially = showTasks; //only do this once.  otherwise the tasks tab will come and go as the user changes tabs.
                    }
                    show = showTasks;

                }

                if (!show)
                {
                    if (uxTabContainer.TabPages.Contains(tabPage))
                    {
                        uxTabContainer.TabPages.Remove(tabPage);
                    }
                }
                else if (!uxTabContainer.TabPages.Contains(tabPage))
                {
                    uxTabContainer.TabPages.Add(tabPage);
                }
            }
            catch (Exception exc)
            {
                // A failure is shown as an error message and leaves this tab as it was. The caller
                // goes on with the remaining tabs.
                BaseProject.ShowErrorMessage(exc);
            }
        }

        private string ConvertTrackingWorkflowEventToString(WorkflowStatusProxy workflowStatus)
        {
            return AttributeHelper.GetEnumDisplayName(workflowStatus);
        }

        /// <summary>
        /// Runs before the new tab is shown. It records the tab in the static field for the
        /// instance's kind and in lastTabViewed, so later refreshes and new controls come back to
        /// it.
        /// </summary>
        private void OnTabSelecting(object sender, TabControlCancelEventArgs e)
        {
            if (WorkflowVisibleChanged != null)
            {
                WorkflowVisibleChanged(this, EventArgs.Empty);
            }

            // The recorded command name contains the tab's display text.
            CommandTracker.RecordCommand("InstanceDetails.Tab." + e.TabPage.Text, "TabSelected");

            if (instance.IsBusinessProcess)
                lastBPTabViewed = (SearchInstanceView)e.TabPage.Tag;
            else
                lastWorkflowTabViewed = (SearchInstanceView)e.TabPage.Tag;

            lastTabViewed = (SearchInstanceView)e.TabPage.Tag;

            // The Messages grid reloads each time its tab is selected, on top of the reload in
            // every RefreshDetails.
            if (e.TabPage == uxMessageTab)
            {
                uxMessages.RefreshView();
            }
        }

        private void HandleTabResized(object sender, EventArgs e)
        {
            // Repaints the resized tab page, then centres the load-failure message in its panel
            // again.
            Control parentControl = sender as Control;

            if (parentControl != null)
            {
                parentControl.Refresh();
            }

            CenterLabel(uxWorkflowLoadFailed, uxWorkflowLoadFailed.Parent);
        }

        private void CenterLabel(Label label, Control parent)
        {
            if (parent == null || label == null)
            {
                return;
            }

            // Example: a 400 by 300 parent and a 200 by 20 label give a location of (100, 140). A
            // label larger than its parent gets negative offsets.
            int left = (parent.Width / 2) - (label.Width / 2);
            int top = (parent.Height / 2) - (label.Height / 2);

            label.Location = new Point(left, top);
        }

        private void HandleResolveEntriesClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CommandTracker.RecordCommand("InstanceDetails.EntryGrid.ChangeLogin", "UIElement");
            // Renews the cached login for the selected entry, then reloads the grid so it shows
            // the renewed value.
            EntryInformation82 entry = uxEntries.GetSelectedEntry();
            EntryGridControl2.RefreshLoginCache(entry);
            uxEntries.RefreshView();
        }


        private void HandleSelectedActivityFilterChanged(object sender, EventArgs e)
        {
            ActivityGridView actGridView = this.SelectedActivityGridView;
            // The recorded command name ends with the view's enum name, for example
            // ToggleViewToRunning.
            CommandTracker.RecordCommand("InstanceDetails.ActivityGrid.ToggleViewTo" + actGridView, "UIElement");
            ProcessExecutingActivities(actGridView);
        }

        private void uxWFAndRuleLabelContainer_Resize(object sender, EventArgs e)
        {
            // The label containers' widths feed the header layout, so a change in their size lays
            // the row out again.
            UpdateHeaderControlsLayout();
        }

        private void uxStartAndModifiedTimesLabelsContainer_Resize(object sender, EventArgs e)
        {
            UpdateHeaderControlsLayout();
        }

        private void uxRetryLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // After the retry attempt, the link follows whether retry is still possible for the
            // current selection.
            uxTaskGridControl.AttemptRetry(false);

            uxRetryLinkLabel.Enabled = uxTaskGridControl.IsRetryEnabled;
        }

        private void OnTaskGridSelectionChanged(object sender, EventArgs e)
        {
            uxRetryLinkLabel.Enabled = uxTaskGridControl.IsRetryEnabled;
        }


        private void uxTheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only stores the index. A control constructed later applies it through SetTheme.
            WFSettings.Current.SearchDetailsTheme = uxTheme.SelectedIndex;
        }

        #region ISearchInstanceHost Members


        public void SelectView(SearchInstanceView? view)
        {
            // A call from outside counts as a user choice (fromRefresh false), so it also updates
            // both static last-tab fields.
            SelectView(view, false);
        }
        
        /// <summary>
        /// Looks for the page whose Tag equals view among the pages now in the tab control, so a
        /// removed page cannot be selected. If none is found, a business process falls back to
        /// Details in business-process mode and any other instance to the Workflow tab. With
        /// fromRefresh false, view goes into both static fields and the Details tab's mode is
        /// reset.
        /// </summary>
        public void SelectView(SearchInstanceView? view, bool fromRefresh)
        {
            TabPage page = null;

            if (view != null)
            {
                foreach (TabPage tabPage in uxTabContainer.TabPages)
                {
                    if (view == (SearchInstanceView)tabPage.Tag)
                    {
                        page = tabPage;
                        break;
                        
                    }
                }
            }

            if (page != null && uxTabContainer.Contains(page))
            {
                uxTabContainer.SelectedTab = page;

                if (!fromRefresh)
                {
                    lastWorkflowTabViewed = view;
                    lastBPTabViewed = view;
                }
            }
            else if (instance != null && instance.IsBusinessProcess)
            {
                uxTabContainer.SelectedTab = uxDetailsTab;
                uxWorkflowDetailsTab.ShowingBPDetails = true;
            }
            else
            {
                uxTabContainer.SelectedTab = uxWorkflowTab;
            }
            
            // A user or initial selection that lands on Details sets its business-process mode to
            // match the instance. This clears the mode a business-process fallback may have set
            // earlier.
            if (!fromRefresh && uxTabContainer.SelectedTab == uxDetailsTab)
            {
                bool showBPDetails = instance != null && instance.IsBusinessProcess;
                uxWorkflowDetailsTab.ShowingBPDetails = showBPDetails;
            }
        }

        #endregion

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // Handled is set before the base call, so the request is not passed on to the parent
            // control as well.
            hevent.Handled = true;

            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Viewing Workflow Instances", true/*web*/, HelpEventSource.WorkflowProgram);

            base.OnHelpRequested(hevent);
        }

        private void HandleStepSelectedFromGrid(object sender, StepDetailsTab.StepDoubleClickEventArgs e)
        {
            // The Details tab is given the step before it is selected, so it opens on that step.
            uxWorkflowDetailsTab.ShowSpecificStep(e.StepId);
            uxTabContainer.SelectedTab = uxDetailsTab;
        }

        #region ISearchInstanceHost Members

        /// <summary>
        /// The diagram shown on the Workflow tab. Setting a new one takes the old one out of the
        /// panel without disposing it. The new one fills the panel, is anchored on all sides so it
        /// follows panel resizes, and hides the load-failure label. The value must implement
        /// IWorkflowUIControl because it is cast to that type.
        /// </summary>
        public Control GraphicalControl
        {
            get
            {
                return (Control)graphicalControl;
            }
            set
            {
                Control currentControl = (Control) graphicalControl;

                if (currentControl != value)
                {
                    if (currentControl != null)
                    {
                        uxWorkflowPanel.Controls.Remove (currentControl);
                    }

                    graphicalControl = (IWorkflowUIControl)value;
                    uxWorkflowLoadFailed.Visible = (value == null);
                    uxWorkflowPanel.Controls.Add(value);
                    value.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    value.Bounds = uxWorkflowPanel.ClientRectangle;
                }
            }
        }

        public bool ErrorLoadingWorkflow 
        {
            get { return uxWorkflowLoadFailed.Visible; }
            set 
            {
                uxWorkflowLoadFailed.Visible = value;

                if (value)
                {
                    // Brings the message above any diagram already in the same panel.
                    uxWorkflowLoadFailed.BringToFront();
                }
            }
        }

        private IWorkflowUIControl graphicalControl;

        #endregion

        #region ISearchInstanceHost Members

        public override String Text
        {
            // The control's text is the title label's text.
            get { return this.uxTitle.Text; }
            set
            {
                // The label is written only when the text differs. base.Text is set on every call.
                if (uxTitle.Text != value)
                {
                    uxTitle.Text = value;
                }

                base.Text = value;
            }
        }

        #endregion
    }
}
