namespace Obnevio.Workflow.UI.Search
{
    partial class WorkflowTrackingControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (uxPicture != null )
            {
                if (uxPicture.Image != null)
                {
                    uxPicture.Image.Dispose();
                    uxPicture.Image = null;
                }

                uxPicture.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowTrackingControl));
            this.uxTitle = new System.Windows.Forms.Label();
            this.uxPicture = new System.Windows.Forms.PictureBox();
            this.uxToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.uxStartTime = new System.Windows.Forms.Label();
            this.uxLastModifiedTime = new System.Windows.Forms.Label();
            this.uxWFAndRuleContainer = new Obnevio.UI.RtlPanel();
            this.uxWorkflowName = new System.Windows.Forms.Label();
            this.uxRule = new System.Windows.Forms.Label();
            this.uxStartAndModifiedTimesContainer = new Obnevio.UI.RtlPanel();
            this.uxStartAndModifiedTimesLabelsContainer = new Obnevio.UI.RtlPanel();
            this.uxLastModifiedTimeLabel = new System.Windows.Forms.Label();
            this.uxStartTimeLabel = new System.Windows.Forms.Label();
            this.uxWFAndRuleLabelContainer = new Obnevio.UI.RtlPanel();
            this.uxWorkflowNameLabel = new System.Windows.Forms.Label();
            this.uxRuleLabel = new System.Windows.Forms.Label();
            this.uxTabContainer = new System.Windows.Forms.TabControl();
            this.uxWorkflowTab = new Obnevio.UI.RtlTabPage();
            this.uxTheme = new System.Windows.Forms.ComboBox();
            this.uxColorKey = new Obnevio.UI.FlowPanel();
            this.uxCompletedColor = new Obnevio.Workflow.UI.Search.WorkflowTrackingControl.ExecutionColorSample();
            this.uxExecutingColor = new Obnevio.Workflow.UI.Search.WorkflowTrackingControl.ExecutionColorSample();
            this.uxWarningColor = new Obnevio.Workflow.UI.Search.WorkflowTrackingControl.ExecutionColorSample();
            this.uxErrorColor = new Obnevio.Workflow.UI.Search.WorkflowTrackingControl.ExecutionColorSample();
            this.uxCancelledColor = new Obnevio.Workflow.UI.Search.WorkflowTrackingControl.ExecutionColorSample();
            this.uxWorkflowPanel = new Obnevio.UI.RtlPanel();
            this.uxWorkflowLoadFailed = new System.Windows.Forms.Label();
            this.uxDetailsTab = new Obnevio.UI.RtlTabPage();
            this.uxWorkflowDetailsTab = new Obnevio.Workflow.UI.Search.WorkflowDetailsTab();
            this.uxBusinessProcessTab = new System.Windows.Forms.TabPage();
            this.uxStepsControl = new Obnevio.Workflow.UI.Search.StepDetailsTab();
            this.uxEntriesTab = new Obnevio.UI.RtlTabPage();
            this.uxResolveEntries = new Obnevio.UI.LfLinkLabel();
            this.uxEntriesTabInstructions = new System.Windows.Forms.Label();
            this.uxEntries = new Obnevio.Workflow.UI.Search.EntryGridControl2();
            this.uxActivitiesTab = new Obnevio.UI.RtlTabPage();
            this.uxActivityFilter = new System.Windows.Forms.ComboBox();
            this.uxActivitiesTabInstructions = new System.Windows.Forms.Label();
            this.uxActivities = new Obnevio.Workflow.UI.Search.ActivityGridControl();
            this.uxMessageTab = new Obnevio.UI.RtlTabPage();
            this.uxMessagesTabInstructions = new System.Windows.Forms.Label();
            this.uxMessages = new Obnevio.Workflow.UI.Search.ErrorGridControl();
            this.uxTasksTab = new Obnevio.UI.RtlTabPage();
            this.uxRetryLinkLabel = new System.Windows.Forms.LinkLabel();
            this.uxTasksTabInstructions = new System.Windows.Forms.Label();
            this.uxTaskGridControl = new Obnevio.Workflow.UI.Search.TaskGridControl();
            this.uxConditionTab = new Obnevio.UI.RtlTabPage();
            this.uxConditionTabInstructions = new System.Windows.Forms.Label();
            this.uxCondition = new Obnevio.Workflow.UI.Search.ConditionGridControl();
            this.uxTokenTab = new Obnevio.UI.RtlTabPage();
            this.uxToken = new Obnevio.Workflow.UI.Search.TokenGridControl();
            this.uxUserDataTab = new Obnevio.UI.RtlTabPage();
            this.uxUserTrackingCtrl = new Obnevio.Workflow.UI.Search.TokenGridControl();
            this.uxParametersTab = new Obnevio.UI.RtlTabPage();
            this.uxParameterInstructionsLabel = new System.Windows.Forms.Label();
            this.uxParameterGrid = new Obnevio.Workflow.UI.Search.ParameterGridControl();
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).BeginInit();
            this.uxWFAndRuleContainer.SuspendLayout();
            this.uxStartAndModifiedTimesContainer.SuspendLayout();
            this.uxStartAndModifiedTimesLabelsContainer.SuspendLayout();
            this.uxWFAndRuleLabelContainer.SuspendLayout();
            this.uxTabContainer.SuspendLayout();
            this.uxWorkflowTab.SuspendLayout();
            this.uxColorKey.SuspendLayout();
            this.uxWorkflowPanel.SuspendLayout();
            this.uxDetailsTab.SuspendLayout();
            this.uxBusinessProcessTab.SuspendLayout();
            this.uxEntriesTab.SuspendLayout();
            this.uxActivitiesTab.SuspendLayout();
            this.uxMessageTab.SuspendLayout();
            this.uxTasksTab.SuspendLayout();
            this.uxConditionTab.SuspendLayout();
            this.uxTokenTab.SuspendLayout();
            this.uxUserDataTab.SuspendLayout();
            this.uxParametersTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxTitle
            // 
            resources.ApplyResources(this.uxTitle, "uxTitle");
            this.uxTitle.AutoEllipsis = true;
            this.uxTitle.Name = "uxTitle";
            this.uxTitle.UseMnemonic = false;
            // 
            // uxPicture
            // 
            resources.ApplyResources(this.uxPicture, "uxPicture");
            this.uxPicture.Name = "uxPicture";
            this.uxPicture.TabStop = false;
            // 
            // uxStartTime
            // 
            resources.ApplyResources(this.uxStartTime, "uxStartTime");
            this.uxStartTime.AutoEllipsis = true;
            this.uxStartTime.Name = "uxStartTime";
            // 
            // uxLastModifiedTime
            // 
            resources.ApplyResources(this.uxLastModifiedTime, "uxLastModifiedTime");
            this.uxLastModifiedTime.AutoEllipsis = true;
            this.uxLastModifiedTime.Name = "uxLastModifiedTime";
            // 
            // uxWFAndRuleContainer
            // 
            this.uxWFAndRuleContainer.Controls.Add(this.uxWorkflowName);
            this.uxWFAndRuleContainer.Controls.Add(this.uxRule);
            resources.ApplyResources(this.uxWFAndRuleContainer, "uxWFAndRuleContainer");
            this.uxWFAndRuleContainer.Name = "uxWFAndRuleContainer";
            this.uxWFAndRuleContainer.RightToLeftLayout = false;
            // 
            // uxWorkflowName
            // 
            resources.ApplyResources(this.uxWorkflowName, "uxWorkflowName");
            this.uxWorkflowName.AutoEllipsis = true;
            this.uxWorkflowName.Name = "uxWorkflowName";
            // 
            // uxRule
            // 
            resources.ApplyResources(this.uxRule, "uxRule");
            this.uxRule.AutoEllipsis = true;
            this.uxRule.Name = "uxRule";
            // 
            // uxStartAndModifiedTimesContainer
            // 
            this.uxStartAndModifiedTimesContainer.Controls.Add(this.uxLastModifiedTime);
            this.uxStartAndModifiedTimesContainer.Controls.Add(this.uxStartTime);
            resources.ApplyResources(this.uxStartAndModifiedTimesContainer, "uxStartAndModifiedTimesContainer");
            this.uxStartAndModifiedTimesContainer.Name = "uxStartAndModifiedTimesContainer";
            this.uxStartAndModifiedTimesContainer.RightToLeftLayout = false;
            // 
            // uxStartAndModifiedTimesLabelsContainer
            // 
            resources.ApplyResources(this.uxStartAndModifiedTimesLabelsContainer, "uxStartAndModifiedTimesLabelsContainer");
            this.uxStartAndModifiedTimesLabelsContainer.Controls.Add(this.uxLastModifiedTimeLabel);
            this.uxStartAndModifiedTimesLabelsContainer.Controls.Add(this.uxStartTimeLabel);
            this.uxStartAndModifiedTimesLabelsContainer.Name = "uxStartAndModifiedTimesLabelsContainer";
            this.uxStartAndModifiedTimesLabelsContainer.RightToLeftLayout = false;
            this.uxStartAndModifiedTimesLabelsContainer.Resize += new System.EventHandler(this.uxStartAndModifiedTimesLabelsContainer_Resize);
            // 
            // uxLastModifiedTimeLabel
            // 
            resources.ApplyResources(this.uxLastModifiedTimeLabel, "uxLastModifiedTimeLabel");
            this.uxLastModifiedTimeLabel.Name = "uxLastModifiedTimeLabel";
            // 
            // uxStartTimeLabel
            // 
            resources.ApplyResources(this.uxStartTimeLabel, "uxStartTimeLabel");
            this.uxStartTimeLabel.Name = "uxStartTimeLabel";
            // 
            // uxWFAndRuleLabelContainer
            // 
            resources.ApplyResources(this.uxWFAndRuleLabelContainer, "uxWFAndRuleLabelContainer");
            this.uxWFAndRuleLabelContainer.Controls.Add(this.uxWorkflowNameLabel);
            this.uxWFAndRuleLabelContainer.Controls.Add(this.uxRuleLabel);
            this.uxWFAndRuleLabelContainer.Name = "uxWFAndRuleLabelContainer";
            this.uxWFAndRuleLabelContainer.RightToLeftLayout = false;
            this.uxWFAndRuleLabelContainer.Resize += new System.EventHandler(this.uxWFAndRuleLabelContainer_Resize);
            // 
            // uxWorkflowNameLabel
            // 
            resources.ApplyResources(this.uxWorkflowNameLabel, "uxWorkflowNameLabel");
            this.uxWorkflowNameLabel.Name = "uxWorkflowNameLabel";
            // 
            // uxRuleLabel
            // 
            resources.ApplyResources(this.uxRuleLabel, "uxRuleLabel");
            this.uxRuleLabel.Name = "uxRuleLabel";
            // 
            // uxTabContainer
            // 
            resources.ApplyResources(this.uxTabContainer, "uxTabContainer");
            this.uxTabContainer.Controls.Add(this.uxWorkflowTab);
            this.uxTabContainer.Controls.Add(this.uxDetailsTab);
            this.uxTabContainer.Controls.Add(this.uxBusinessProcessTab);
            this.uxTabContainer.Controls.Add(this.uxEntriesTab);
            this.uxTabContainer.Controls.Add(this.uxActivitiesTab);
            this.uxTabContainer.Controls.Add(this.uxMessageTab);
            this.uxTabContainer.Controls.Add(this.uxTasksTab);
            this.uxTabContainer.Controls.Add(this.uxConditionTab);
            this.uxTabContainer.Controls.Add(this.uxTokenTab);
            this.uxTabContainer.Controls.Add(this.uxUserDataTab);
            this.uxTabContainer.Controls.Add(this.uxParametersTab);
            this.uxTabContainer.Name = "uxTabContainer";
            this.uxTabContainer.SelectedIndex = 0;
            this.uxTabContainer.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.OnTabSelecting);
            // 
            // uxWorkflowTab
            // 
            this.uxWorkflowTab.Controls.Add(this.uxTheme);
            this.uxWorkflowTab.Controls.Add(this.uxColorKey);
            this.uxWorkflowTab.Controls.Add(this.uxWorkflowPanel);
            resources.ApplyResources(this.uxWorkflowTab, "uxWorkflowTab");
            this.uxWorkflowTab.Name = "uxWorkflowTab";
            this.uxWorkflowTab.RightToLeftLayout = false;
            this.uxWorkflowTab.UseVisualStyleBackColor = true;
            this.uxWorkflowTab.Resize += new System.EventHandler(this.HandleTabResized);
            // 
            // uxTheme
            // 
            resources.ApplyResources(this.uxTheme, "uxTheme");
            this.uxTheme.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxTheme.FormattingEnabled = true;
            this.uxTheme.Name = "uxTheme";
            this.uxTheme.SelectedIndexChanged += new System.EventHandler(this.uxTheme_SelectedIndexChanged);
            // 
            // uxColorKey
            // 
            resources.ApplyResources(this.uxColorKey, "uxColorKey");
            this.uxColorKey.ArrangeByTabOrder = true;
            this.uxColorKey.Controls.Add(this.uxCompletedColor);
            this.uxColorKey.Controls.Add(this.uxExecutingColor);
            this.uxColorKey.Controls.Add(this.uxWarningColor);
            this.uxColorKey.Controls.Add(this.uxErrorColor);
            this.uxColorKey.Controls.Add(this.uxCancelledColor);
            this.uxColorKey.Name = "uxColorKey";
            // 
            // uxCompletedColor
            // 
            this.uxCompletedColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(160)))), ((int)(((byte)(0)))));
            resources.ApplyResources(this.uxCompletedColor, "uxCompletedColor");
            this.uxCompletedColor.Name = "uxCompletedColor";
            this.uxCompletedColor.Thickness = 3;
            // 
            // uxExecutingColor
            // 
            this.uxExecutingColor.Color = System.Drawing.Color.Blue;
            resources.ApplyResources(this.uxExecutingColor, "uxExecutingColor");
            this.uxExecutingColor.Name = "uxExecutingColor";
            this.uxExecutingColor.Thickness = 3;
            // 
            // uxWarningColor
            // 
            this.uxWarningColor.Color = System.Drawing.Color.Orange;
            resources.ApplyResources(this.uxWarningColor, "uxWarningColor");
            this.uxWarningColor.Name = "uxWarningColor";
            this.uxWarningColor.Thickness = 3;
            // 
            // uxErrorColor
            // 
            this.uxErrorColor.Color = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(0)))), ((int)(((byte)(40)))));
            resources.ApplyResources(this.uxErrorColor, "uxErrorColor");
            this.uxErrorColor.Name = "uxErrorColor";
            this.uxErrorColor.Thickness = 3;
            // 
            // uxCancelledColor
            // 
            this.uxCancelledColor.Color = System.Drawing.Color.Purple;
            resources.ApplyResources(this.uxCancelledColor, "uxCancelledColor");
            this.uxCancelledColor.Name = "uxCancelledColor";
            this.uxCancelledColor.Thickness = 3;
            // 
            // uxWorkflowPanel
            // 
            resources.ApplyResources(this.uxWorkflowPanel, "uxWorkflowPanel");
            this.uxWorkflowPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxWorkflowPanel.Controls.Add(this.uxWorkflowLoadFailed);
            this.uxWorkflowPanel.Name = "uxWorkflowPanel";
            this.uxWorkflowPanel.RightToLeftLayout = false;
            // 
            // uxWorkflowLoadFailed
            // 
            this.uxWorkflowLoadFailed.BackColor = System.Drawing.SystemColors.AppWorkspace;
            resources.ApplyResources(this.uxWorkflowLoadFailed, "uxWorkflowLoadFailed");
            this.uxWorkflowLoadFailed.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uxWorkflowLoadFailed.Name = "uxWorkflowLoadFailed";
            // 
            // uxDetailsTab
            // 
            this.uxDetailsTab.Controls.Add(this.uxWorkflowDetailsTab);
            resources.ApplyResources(this.uxDetailsTab, "uxDetailsTab");
            this.uxDetailsTab.Name = "uxDetailsTab";
            this.uxDetailsTab.RightToLeftLayout = false;
            this.uxDetailsTab.UseVisualStyleBackColor = true;
            // 
            // uxWorkflowDetailsTab
            // 
            this.uxWorkflowDetailsTab.Host = null;
            resources.ApplyResources(this.uxWorkflowDetailsTab, "uxWorkflowDetailsTab");
            this.uxWorkflowDetailsTab.Name = "uxWorkflowDetailsTab";
            this.uxWorkflowDetailsTab.RightToLeftLayout = false;
            this.uxWorkflowDetailsTab.ShowingBPDetails = false;
            // 
            // uxBusinessProcessTab
            // 
            this.uxBusinessProcessTab.Controls.Add(this.uxStepsControl);
            resources.ApplyResources(this.uxBusinessProcessTab, "uxBusinessProcessTab");
            this.uxBusinessProcessTab.Name = "uxBusinessProcessTab";
            this.uxBusinessProcessTab.UseVisualStyleBackColor = true;
            // 
            // uxStepsControl
            // 
            this.uxStepsControl.Host = null;
            resources.ApplyResources(this.uxStepsControl, "uxStepsControl");
            this.uxStepsControl.Name = "uxStepsControl";
            this.uxStepsControl.RightToLeftLayout = false;
            // 
            // uxEntriesTab
            // 
            this.uxEntriesTab.Controls.Add(this.uxResolveEntries);
            this.uxEntriesTab.Controls.Add(this.uxEntriesTabInstructions);
            this.uxEntriesTab.Controls.Add(this.uxEntries);
            resources.ApplyResources(this.uxEntriesTab, "uxEntriesTab");
            this.uxEntriesTab.Name = "uxEntriesTab";
            this.uxEntriesTab.RightToLeftLayout = false;
            this.uxEntriesTab.UseVisualStyleBackColor = true;
            this.uxEntriesTab.Resize += new System.EventHandler(this.HandleTabResized);
            // 
            // uxResolveEntries
            // 
            resources.ApplyResources(this.uxResolveEntries, "uxResolveEntries");
            this.uxResolveEntries.AutoEllipsis = true;
            this.uxResolveEntries.Cursor = System.Windows.Forms.Cursors.Default;
            this.uxResolveEntries.LookStupidLikeStandardLinkLabel = true;
            this.uxResolveEntries.Name = "uxResolveEntries";
            this.uxResolveEntries.SpaceClicksLink = false;
            this.uxResolveEntries.UseSystemPainting = true;
            this.uxResolveEntries.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleResolveEntriesClicked);
            // 
            // uxEntriesTabInstructions
            // 
            resources.ApplyResources(this.uxEntriesTabInstructions, "uxEntriesTabInstructions");
            this.uxEntriesTabInstructions.AutoEllipsis = true;
            this.uxEntriesTabInstructions.Name = "uxEntriesTabInstructions";
            // 
            // uxEntries
            // 
            this.uxEntries.Host = null;
            resources.ApplyResources(this.uxEntries, "uxEntries");
            this.uxEntries.Name = "uxEntries";
            this.uxEntries.RightToLeftLayout = false;
            // 
            // uxActivitiesTab
            // 
            this.uxActivitiesTab.Controls.Add(this.uxActivityFilter);
            this.uxActivitiesTab.Controls.Add(this.uxActivitiesTabInstructions);
            this.uxActivitiesTab.Controls.Add(this.uxActivities);
            resources.ApplyResources(this.uxActivitiesTab, "uxActivitiesTab");
            this.uxActivitiesTab.Name = "uxActivitiesTab";
            this.uxActivitiesTab.RightToLeftLayout = false;
            this.uxActivitiesTab.UseVisualStyleBackColor = true;
            this.uxActivitiesTab.Resize += new System.EventHandler(this.HandleTabResized);
            // 
            // uxActivityFilter
            // 
            resources.ApplyResources(this.uxActivityFilter, "uxActivityFilter");
            this.uxActivityFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxActivityFilter.FormattingEnabled = true;
            this.uxActivityFilter.Name = "uxActivityFilter";
            this.uxActivityFilter.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedActivityFilterChanged);
            // 
            // uxActivitiesTabInstructions
            // 
            resources.ApplyResources(this.uxActivitiesTabInstructions, "uxActivitiesTabInstructions");
            this.uxActivitiesTabInstructions.Name = "uxActivitiesTabInstructions";
            // 
            // uxActivities
            // 
            this.uxActivities.Host = null;
            resources.ApplyResources(this.uxActivities, "uxActivities");
            this.uxActivities.Name = "uxActivities";
            this.uxActivities.RightToLeftLayout = false;
            // 
            // uxMessageTab
            // 
            this.uxMessageTab.Controls.Add(this.uxMessagesTabInstructions);
            this.uxMessageTab.Controls.Add(this.uxMessages);
            resources.ApplyResources(this.uxMessageTab, "uxMessageTab");
            this.uxMessageTab.Name = "uxMessageTab";
            this.uxMessageTab.RightToLeftLayout = false;
            this.uxMessageTab.UseVisualStyleBackColor = true;
            this.uxMessageTab.Resize += new System.EventHandler(this.HandleTabResized);
            // 
            // uxMessagesTabInstructions
            // 
            resources.ApplyResources(this.uxMessagesTabInstructions, "uxMessagesTabInstructions");
            this.uxMessagesTabInstructions.Name = "uxMessagesTabInstructions";
            // 
            // uxMessages
            // 
            this.uxMessages.Host = null;
            resources.ApplyResources(this.uxMessages, "uxMessages");
            this.uxMessages.Name = "uxMessages";
            this.uxMessages.RightToLeftLayout = false;
            // 
            // uxTasksTab
            // 
            this.uxTasksTab.Controls.Add(this.uxRetryLinkLabel);
            this.uxTasksTab.Controls.Add(this.uxTasksTabInstructions);
            this.uxTasksTab.Controls.Add(this.uxTaskGridControl);
            resources.ApplyResources(this.uxTasksTab, "uxTasksTab");
            this.uxTasksTab.Name = "uxTasksTab";
            this.uxTasksTab.RightToLeftLayout = false;
            this.uxTasksTab.UseVisualStyleBackColor = true;
            // 
            // uxRetryLinkLabel
            // 
            resources.ApplyResources(this.uxRetryLinkLabel, "uxRetryLinkLabel");
            this.uxRetryLinkLabel.Name = "uxRetryLinkLabel";
            this.uxRetryLinkLabel.TabStop = true;
            this.uxRetryLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxRetryLinkLabel_LinkClicked);
            // 
            // uxTasksTabInstructions
            // 
            resources.ApplyResources(this.uxTasksTabInstructions, "uxTasksTabInstructions");
            this.uxTasksTabInstructions.Name = "uxTasksTabInstructions";
            // 
            // uxTaskGridControl
            // 
            this.uxTaskGridControl.Host = null;
            resources.ApplyResources(this.uxTaskGridControl, "uxTaskGridControl");
            this.uxTaskGridControl.Name = "uxTaskGridControl";
            this.uxTaskGridControl.RightToLeftLayout = false;
            // 
            // uxConditionTab
            // 
            this.uxConditionTab.Controls.Add(this.uxConditionTabInstructions);
            this.uxConditionTab.Controls.Add(this.uxCondition);
            resources.ApplyResources(this.uxConditionTab, "uxConditionTab");
            this.uxConditionTab.Name = "uxConditionTab";
            this.uxConditionTab.RightToLeftLayout = false;
            this.uxConditionTab.UseVisualStyleBackColor = true;
            // 
            // uxConditionTabInstructions
            // 
            resources.ApplyResources(this.uxConditionTabInstructions, "uxConditionTabInstructions");
            this.uxConditionTabInstructions.Name = "uxConditionTabInstructions";
            // 
            // uxCondition
            // 
            this.uxCondition.Host = null;
            resources.ApplyResources(this.uxCondition, "uxCondition");
            this.uxCondition.Name = "uxCondition";
            this.uxCondition.RightToLeftLayout = false;
            // 
            // uxTokenTab
            // 
            this.uxTokenTab.Controls.Add(this.uxToken);
            resources.ApplyResources(this.uxTokenTab, "uxTokenTab");
            this.uxTokenTab.Name = "uxTokenTab";
            this.uxTokenTab.RightToLeftLayout = false;
            this.uxTokenTab.UseVisualStyleBackColor = true;
            // 
            // uxToken
            // 
            this.uxToken.Host = null;
            this.uxToken.MessageType = Obnevio.Workflow.Objects.Instances.WorkflowInstanceMessageType.TokenReceived;
            resources.ApplyResources(this.uxToken, "uxToken");
            this.uxToken.Name = "uxToken";
            this.uxToken.RightToLeftLayout = false;
            // 
            // uxUserDataTab
            // 
            this.uxUserDataTab.Controls.Add(this.uxUserTrackingCtrl);
            resources.ApplyResources(this.uxUserDataTab, "uxUserDataTab");
            this.uxUserDataTab.Name = "uxUserDataTab";
            this.uxUserDataTab.RightToLeftLayout = false;
            this.uxUserDataTab.UseVisualStyleBackColor = true;
            // 
            // uxUserTrackingCtrl
            // 
            this.uxUserTrackingCtrl.Host = null;
            this.uxUserTrackingCtrl.MessageType = Obnevio.Workflow.Objects.Instances.WorkflowInstanceMessageType.TokenReceived;
            resources.ApplyResources(this.uxUserTrackingCtrl, "uxUserTrackingCtrl");
            this.uxUserTrackingCtrl.Name = "uxUserTrackingCtrl";
            this.uxUserTrackingCtrl.RightToLeftLayout = false;
            // 
            // uxParametersTab
            // 
            this.uxParametersTab.Controls.Add(this.uxParameterInstructionsLabel);
            this.uxParametersTab.Controls.Add(this.uxParameterGrid);
            resources.ApplyResources(this.uxParametersTab, "uxParametersTab");
            this.uxParametersTab.Name = "uxParametersTab";
            this.uxParametersTab.RightToLeftLayout = false;
            this.uxParametersTab.UseVisualStyleBackColor = true;
            // 
            // uxParameterInstructionsLabel
            // 
            resources.ApplyResources(this.uxParameterInstructionsLabel, "uxParameterInstructionsLabel");
            this.uxParameterInstructionsLabel.Name = "uxParameterInstructionsLabel";
            // 
            // uxParameterGrid
            // 
            this.uxParameterGrid.Host = null;
            resources.ApplyResources(this.uxParameterGrid, "uxParameterGrid");
            this.uxParameterGrid.Name = "uxParameterGrid";
            this.uxParameterGrid.RightToLeftLayout = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.uxTabContainer);
            this.Controls.Add(this.uxStartAndModifiedTimesContainer);
            this.Controls.Add(this.uxStartAndModifiedTimesLabelsContainer);
            this.Controls.Add(this.uxWFAndRuleLabelContainer);
            this.Controls.Add(this.uxTitle);
            this.Controls.Add(this.uxPicture);
            this.Controls.Add(this.uxWFAndRuleContainer);
            this.DoubleBuffered = true;
            this.Name = "WorkflowTrackingControl";
            this.Load += new System.EventHandler(this.WorkflowTrackingControl_Load);
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).EndInit();
            this.uxWFAndRuleContainer.ResumeLayout(false);
            this.uxStartAndModifiedTimesContainer.ResumeLayout(false);
            this.uxStartAndModifiedTimesLabelsContainer.ResumeLayout(false);
            this.uxStartAndModifiedTimesLabelsContainer.PerformLayout();
            this.uxWFAndRuleLabelContainer.ResumeLayout(false);
            this.uxWFAndRuleLabelContainer.PerformLayout();
            this.uxTabContainer.ResumeLayout(false);
            this.uxWorkflowTab.ResumeLayout(false);
            this.uxColorKey.ResumeLayout(false);
            this.uxColorKey.PerformLayout();
            this.uxWorkflowPanel.ResumeLayout(false);
            this.uxDetailsTab.ResumeLayout(false);
            this.uxBusinessProcessTab.ResumeLayout(false);
            this.uxEntriesTab.ResumeLayout(false);
            this.uxActivitiesTab.ResumeLayout(false);
            this.uxActivitiesTab.PerformLayout();
            this.uxMessageTab.ResumeLayout(false);
            this.uxMessageTab.PerformLayout();
            this.uxTasksTab.ResumeLayout(false);
            this.uxTasksTab.PerformLayout();
            this.uxConditionTab.ResumeLayout(false);
            this.uxConditionTab.PerformLayout();
            this.uxTokenTab.ResumeLayout(false);
            this.uxUserDataTab.ResumeLayout(false);
            this.uxParametersTab.ResumeLayout(false);
            this.uxParametersTab.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
		}

        #endregion

        private System.Windows.Forms.Label uxTitle;
        private System.Windows.Forms.PictureBox uxPicture;
        private System.Windows.Forms.TabControl uxTabContainer;
        private Obnevio.UI.RtlTabPage uxWorkflowTab;
        private Obnevio.UI.RtlTabPage uxEntriesTab;
        private Obnevio.UI.RtlTabPage uxActivitiesTab;
        private Obnevio.UI.RtlTabPage uxMessageTab;
        private System.Windows.Forms.Label uxEntriesTabInstructions;
        private EntryGridControl2 uxEntries;
        private Obnevio.UI.RtlPanel uxWorkflowPanel;
        private System.Windows.Forms.Label uxActivitiesTabInstructions;
        private ActivityGridControl uxActivities;
        private System.Windows.Forms.Label uxMessagesTabInstructions;
        private ErrorGridControl uxMessages;
        private System.Windows.Forms.ToolTip uxToolTip;
        private Obnevio.UI.LfLinkLabel uxResolveEntries;
        private System.Windows.Forms.Label uxWorkflowLoadFailed;
        private Obnevio.UI.FlowPanel uxColorKey;
        private WorkflowTrackingControl.ExecutionColorSample uxWarningColor;
        private WorkflowTrackingControl.ExecutionColorSample uxExecutingColor;
        private WorkflowTrackingControl.ExecutionColorSample uxCompletedColor;
        private WorkflowTrackingControl.ExecutionColorSample uxErrorColor;
        private Obnevio.UI.RtlTabPage uxTasksTab;
        private System.Windows.Forms.Label uxTasksTabInstructions;
        private TaskGridControl uxTaskGridControl;
        private WorkflowTrackingControl.ExecutionColorSample uxCancelledColor;
        private Obnevio.UI.RtlTabPage uxConditionTab;
        private ConditionGridControl uxCondition;
        private System.Windows.Forms.Label uxConditionTabInstructions;
        private Obnevio.UI.RtlTabPage uxTokenTab;
        private TokenGridControl uxToken;
        private Obnevio.UI.RtlTabPage uxUserDataTab;
        private TokenGridControl uxUserTrackingCtrl;
        private System.Windows.Forms.Label uxStartTime;
        private System.Windows.Forms.Label uxLastModifiedTime;
        private Obnevio.UI.RtlPanel uxWFAndRuleContainer;
        private System.Windows.Forms.Label uxWorkflowName;
        private System.Windows.Forms.Label uxRule;
        private Obnevio.UI.RtlPanel uxStartAndModifiedTimesContainer;
        private Obnevio.UI.RtlPanel uxStartAndModifiedTimesLabelsContainer;
        private System.Windows.Forms.Label uxLastModifiedTimeLabel;
        private System.Windows.Forms.Label uxStartTimeLabel;
        private Obnevio.UI.RtlPanel uxWFAndRuleLabelContainer;
        private System.Windows.Forms.Label uxWorkflowNameLabel;
        private System.Windows.Forms.Label uxRuleLabel;
        private System.Windows.Forms.LinkLabel uxRetryLinkLabel;
        private System.Windows.Forms.ComboBox uxActivityFilter;
        private System.Windows.Forms.ComboBox uxTheme;
        private Obnevio.UI.RtlTabPage uxDetailsTab;
        private WorkflowDetailsTab uxWorkflowDetailsTab;
        private Obnevio.UI.RtlTabPage uxParametersTab;
        private ParameterGridControl uxParameterGrid;
        private System.Windows.Forms.TabPage uxBusinessProcessTab;
        private StepDetailsTab uxStepsControl;
        private System.Windows.Forms.Label uxParameterInstructionsLabel;
    }
}
