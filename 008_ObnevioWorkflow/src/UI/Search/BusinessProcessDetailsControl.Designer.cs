namespace Obnevio.Workflow.UI.Search
{
    partial class BusinessProcessDetailsControl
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
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxSelectAStepLabel = new System.Windows.Forms.Label();
            this.uxStepParticipantsLabel = new System.Windows.Forms.Label();
            this.uxStepInstructionsLabel = new System.Windows.Forms.Label();
            this.uxStepInstructions = new Obnevio.UI.LfTextBox();
            this.uxStepParticipants = new Obnevio.UI.FlowPanel();
            this.uxStepDetails = new Obnevio.UI.FlowPanelWithLabels();
            this.uxStepNameValue = new Obnevio.UI.LfTextBox();
            this.uxStartDateValue = new Obnevio.UI.LfTextBox();
            this.uxEndDateValue = new Obnevio.UI.LfTextBox();
            this.uxDueDateValue = new Obnevio.UI.LfTextBox();
            this.uxDurationValue = new Obnevio.UI.LfTextBox();
            this.uxAvgDurationValue = new Obnevio.UI.LfTextBox();
            this.uxStepNameLabel = new System.Windows.Forms.Label();
            this.uxStartDateLabel = new System.Windows.Forms.Label();
            this.uxEndDateLabel = new System.Windows.Forms.Label();
            this.uxDueDateLabel = new System.Windows.Forms.Label();
            this.uxDurationLabel = new System.Windows.Forms.Label();
            this.uxAvgDurationLabel = new System.Windows.Forms.Label();
            this.uxSelectAStep = new Obnevio.UI.FlowPanelWithLabels();
            this.uxCurrentStepsCombo = new System.Windows.Forms.ComboBox();
            this.uxStepCombo = new System.Windows.Forms.ComboBox();
            this.uxCurrentStepRadio = new System.Windows.Forms.RadioButton();
            this.uxLastStepRadio = new System.Windows.Forms.RadioButton();
            this.uxSpecificStepRadio = new System.Windows.Forms.RadioButton();
            this.uxRefresh = new Obnevio.UI.LfLinkLabel();
            this.uxInstanceDetailsLabel = new System.Windows.Forms.Label();
            this.uxInstanceDetails = new Obnevio.UI.FlowPanelWithLabels();
            this.uxInstanceName = new Obnevio.UI.LfTextBox();
            this.uxStatus = new Obnevio.UI.LfTextBox();
            this.uxInstanceNameLabel = new System.Windows.Forms.Label();
            this.uxStatusLabel = new System.Windows.Forms.Label();
            this.uxErrorLabel = new System.Windows.Forms.Label();
            this.uxStepDetails.SuspendLayout();
            this.uxSelectAStep.SuspendLayout();
            this.uxInstanceDetails.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxSelectAStepLabel
            // 
            this.uxSelectAStepLabel.AutoSize = true;
            this.uxSelectAStepLabel.Location = new System.Drawing.Point(0, 86);
            this.uxSelectAStepLabel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.uxSelectAStepLabel.Name = "uxSelectAStepLabel";
            this.uxSelectAStepLabel.Size = new System.Drawing.Size(155, 13);
            this.uxSelectAStepLabel.TabIndex = 4;
            this.uxSelectAStepLabel.Text = "Select a step to view its details:";
            // 
            // uxStepParticipantsLabel
            // 
            this.uxStepParticipantsLabel.AutoSize = true;
            this.uxStepParticipantsLabel.Location = new System.Drawing.Point(19, 376);
            this.uxStepParticipantsLabel.Margin = new System.Windows.Forms.Padding(19, 12, 0, 0);
            this.uxStepParticipantsLabel.Name = "uxStepParticipantsLabel";
            this.uxStepParticipantsLabel.Size = new System.Drawing.Size(65, 13);
            this.uxStepParticipantsLabel.TabIndex = 10;
            this.uxStepParticipantsLabel.Text = "&Participants:";
            // 
            // uxStepInstructionsLabel
            // 
            this.uxStepInstructionsLabel.AutoSize = true;
            this.uxStepInstructionsLabel.Location = new System.Drawing.Point(19, 276);
            this.uxStepInstructionsLabel.Margin = new System.Windows.Forms.Padding(19, 12, 0, 0);
            this.uxStepInstructionsLabel.Name = "uxStepInstructionsLabel";
            this.uxStepInstructionsLabel.Size = new System.Drawing.Size(64, 13);
            this.uxStepInstructionsLabel.TabIndex = 8;
            this.uxStepInstructionsLabel.Text = "&Instructions:";
            // 
            // uxStepInstructions
            // 
            this.uxStepInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStepInstructions.Location = new System.Drawing.Point(22, 292);
            this.uxStepInstructions.Margin = new System.Windows.Forms.Padding(22, 3, 0, 0);
            this.uxStepInstructions.MaxLength = 7000;
            this.uxStepInstructions.Multiline = true;
            this.uxStepInstructions.Name = "uxStepInstructions";
            this.uxStepInstructions.ReadOnly = true;
            this.uxStepInstructions.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.uxStepInstructions.Size = new System.Drawing.Size(317, 72);
            this.uxStepInstructions.TabIndex = 9;
            this.uxStepInstructions.UseInternalContextMenu = true;
            // 
            // uxStepParticipants
            // 
            this.uxStepParticipants.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStepParticipants.ArrangeByTabOrder = true;
            this.uxStepParticipants.AutoScroll = true;
            this.uxStepParticipants.Location = new System.Drawing.Point(19, 392);
            this.uxStepParticipants.Margin = new System.Windows.Forms.Padding(19, 3, 0, 0);
            this.uxStepParticipants.Name = "uxStepParticipants";
            this.uxStepParticipants.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.uxStepParticipants.Size = new System.Drawing.Size(320, 116);
            this.uxStepParticipants.TabIndex = 11;
            this.uxStepParticipants.VisibleChanged += new System.EventHandler(this.uxParticipantsFlowPanel_VisibleChanged);
            this.uxStepParticipants.Resize += new System.EventHandler(this.uxParticipantsFlowPanel_Resize);
            // 
            // uxStepDetails
            // 
            this.uxStepDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStepDetails.AutoSizeHeight = true;
            this.uxStepDetails.Control1 = this.uxStepNameValue;
            this.uxStepDetails.Control2 = this.uxStartDateValue;
            this.uxStepDetails.Control3 = this.uxEndDateValue;
            this.uxStepDetails.Control4 = this.uxDueDateValue;
            this.uxStepDetails.Control5 = this.uxDurationValue;
            this.uxStepDetails.Control6 = this.uxAvgDurationValue;
            this.uxStepDetails.Controls.Add(this.uxStepNameValue);
            this.uxStepDetails.Controls.Add(this.uxStartDateValue);
            this.uxStepDetails.Controls.Add(this.uxEndDateValue);
            this.uxStepDetails.Controls.Add(this.uxDueDateValue);
            this.uxStepDetails.Controls.Add(this.uxDurationValue);
            this.uxStepDetails.Controls.Add(this.uxAvgDurationValue);
            this.uxStepDetails.Controls.Add(this.uxStepNameLabel);
            this.uxStepDetails.Controls.Add(this.uxStartDateLabel);
            this.uxStepDetails.Controls.Add(this.uxEndDateLabel);
            this.uxStepDetails.Controls.Add(this.uxDueDateLabel);
            this.uxStepDetails.Controls.Add(this.uxDurationLabel);
            this.uxStepDetails.Controls.Add(this.uxAvgDurationLabel);
            this.uxStepDetails.Label1 = this.uxStepNameLabel;
            this.uxStepDetails.Label2 = this.uxStartDateLabel;
            this.uxStepDetails.Label3 = this.uxEndDateLabel;
            this.uxStepDetails.Label4 = this.uxDueDateLabel;
            this.uxStepDetails.Label5 = this.uxDurationLabel;
            this.uxStepDetails.Label6 = this.uxAvgDurationLabel;
            this.uxStepDetails.Location = new System.Drawing.Point(19, 171);
            this.uxStepDetails.Margin = new System.Windows.Forms.Padding(19, 6, 0, 0);
            this.uxStepDetails.MinimumControlWidth = 0;
            this.uxStepDetails.Name = "uxStepDetails";
            this.uxStepDetails.Size = new System.Drawing.Size(320, 93);
            this.uxStepDetails.TabIndex = 7;
            // 
            // uxStepNameValue
            // 
            this.uxStepNameValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStepNameValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxStepNameValue.Location = new System.Drawing.Point(97, 0);
            this.uxStepNameValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxStepNameValue.MaxLength = 7000;
            this.uxStepNameValue.Name = "uxStepNameValue";
            this.uxStepNameValue.ReadOnly = true;
            this.uxStepNameValue.Size = new System.Drawing.Size(223, 13);
            this.uxStepNameValue.TabIndex = 1;
            this.uxStepNameValue.Text = "<Step Name>";
            this.uxStepNameValue.UseInternalContextMenu = true;
            // 
            // uxStartDateValue
            // 
            this.uxStartDateValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStartDateValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxStartDateValue.Location = new System.Drawing.Point(97, 16);
            this.uxStartDateValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxStartDateValue.MaxLength = 7000;
            this.uxStartDateValue.Name = "uxStartDateValue";
            this.uxStartDateValue.ReadOnly = true;
            this.uxStartDateValue.Size = new System.Drawing.Size(223, 13);
            this.uxStartDateValue.TabIndex = 3;
            this.uxStartDateValue.Text = "<Start date>";
            this.uxStartDateValue.UseInternalContextMenu = true;
            // 
            // uxEndDateValue
            // 
            this.uxEndDateValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxEndDateValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxEndDateValue.Location = new System.Drawing.Point(97, 32);
            this.uxEndDateValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxEndDateValue.MaxLength = 7000;
            this.uxEndDateValue.Name = "uxEndDateValue";
            this.uxEndDateValue.ReadOnly = true;
            this.uxEndDateValue.Size = new System.Drawing.Size(223, 13);
            this.uxEndDateValue.TabIndex = 5;
            this.uxEndDateValue.Text = "<End date>";
            this.uxEndDateValue.UseInternalContextMenu = true;
            // 
            // uxDueDateValue
            // 
            this.uxDueDateValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxDueDateValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxDueDateValue.Location = new System.Drawing.Point(97, 48);
            this.uxDueDateValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxDueDateValue.MaxLength = 7000;
            this.uxDueDateValue.Name = "uxDueDateValue";
            this.uxDueDateValue.ReadOnly = true;
            this.uxDueDateValue.Size = new System.Drawing.Size(223, 13);
            this.uxDueDateValue.TabIndex = 7;
            this.uxDueDateValue.Text = "<Due date>";
            this.uxDueDateValue.UseInternalContextMenu = true;
            // 
            // uxDurationValue
            // 
            this.uxDurationValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxDurationValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxDurationValue.Location = new System.Drawing.Point(97, 64);
            this.uxDurationValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxDurationValue.MaxLength = 7000;
            this.uxDurationValue.Name = "uxDurationValue";
            this.uxDurationValue.ReadOnly = true;
            this.uxDurationValue.Size = new System.Drawing.Size(223, 13);
            this.uxDurationValue.TabIndex = 9;
            this.uxDurationValue.Text = "<Duration>";
            this.uxDurationValue.UseInternalContextMenu = true;
            // 
            // uxAvgDurationValue
            // 
            this.uxAvgDurationValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxAvgDurationValue.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxAvgDurationValue.Location = new System.Drawing.Point(97, 80);
            this.uxAvgDurationValue.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.uxAvgDurationValue.MaxLength = 7000;
            this.uxAvgDurationValue.Name = "uxAvgDurationValue";
            this.uxAvgDurationValue.ReadOnly = true;
            this.uxAvgDurationValue.Size = new System.Drawing.Size(223, 13);
            this.uxAvgDurationValue.TabIndex = 11;
            this.uxAvgDurationValue.Text = "<Average duration>";
            this.uxAvgDurationValue.UseInternalContextMenu = true;
            // 
            // uxStepNameLabel
            // 
            this.uxStepNameLabel.AutoSize = true;
            this.uxStepNameLabel.Location = new System.Drawing.Point(0, 0);
            this.uxStepNameLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxStepNameLabel.Name = "uxStepNameLabel";
            this.uxStepNameLabel.Size = new System.Drawing.Size(38, 13);
            this.uxStepNameLabel.TabIndex = 0;
            this.uxStepNameLabel.Text = "Name:";
            // 
            // uxStartDateLabel
            // 
            this.uxStartDateLabel.AutoSize = true;
            this.uxStartDateLabel.Location = new System.Drawing.Point(0, 16);
            this.uxStartDateLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxStartDateLabel.Name = "uxStartDateLabel";
            this.uxStartDateLabel.Size = new System.Drawing.Size(56, 13);
            this.uxStartDateLabel.TabIndex = 2;
            this.uxStartDateLabel.Text = "Start date:";
            // 
            // uxEndDateLabel
            // 
            this.uxEndDateLabel.AutoSize = true;
            this.uxEndDateLabel.Location = new System.Drawing.Point(0, 32);
            this.uxEndDateLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxEndDateLabel.Name = "uxEndDateLabel";
            this.uxEndDateLabel.Size = new System.Drawing.Size(53, 13);
            this.uxEndDateLabel.TabIndex = 4;
            this.uxEndDateLabel.Text = "End date:";
            // 
            // uxDueDateLabel
            // 
            this.uxDueDateLabel.AutoSize = true;
            this.uxDueDateLabel.Location = new System.Drawing.Point(0, 48);
            this.uxDueDateLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxDueDateLabel.Name = "uxDueDateLabel";
            this.uxDueDateLabel.Size = new System.Drawing.Size(54, 13);
            this.uxDueDateLabel.TabIndex = 6;
            this.uxDueDateLabel.Text = "Due date:";
            // 
            // uxDurationLabel
            // 
            this.uxDurationLabel.AutoSize = true;
            this.uxDurationLabel.Location = new System.Drawing.Point(0, 64);
            this.uxDurationLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxDurationLabel.Name = "uxDurationLabel";
            this.uxDurationLabel.Size = new System.Drawing.Size(50, 13);
            this.uxDurationLabel.TabIndex = 8;
            this.uxDurationLabel.Text = "Duration:";
            // 
            // uxAvgDurationLabel
            // 
            this.uxAvgDurationLabel.AutoSize = true;
            this.uxAvgDurationLabel.Location = new System.Drawing.Point(0, 80);
            this.uxAvgDurationLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.uxAvgDurationLabel.Name = "uxAvgDurationLabel";
            this.uxAvgDurationLabel.Size = new System.Drawing.Size(91, 13);
            this.uxAvgDurationLabel.TabIndex = 10;
            this.uxAvgDurationLabel.Text = "Average duration:";
            // 
            // uxSelectAStep
            // 
            this.uxSelectAStep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxSelectAStep.AutoSizeHeight = true;
            this.uxSelectAStep.Control1 = this.uxCurrentStepsCombo;
            this.uxSelectAStep.Control3 = this.uxStepCombo;
            this.uxSelectAStep.Controls.Add(this.uxStepCombo);
            this.uxSelectAStep.Controls.Add(this.uxCurrentStepsCombo);
            this.uxSelectAStep.Controls.Add(this.uxCurrentStepRadio);
            this.uxSelectAStep.Controls.Add(this.uxLastStepRadio);
            this.uxSelectAStep.Controls.Add(this.uxSpecificStepRadio);
            this.uxSelectAStep.Label1 = this.uxCurrentStepRadio;
            this.uxSelectAStep.Label2 = this.uxLastStepRadio;
            this.uxSelectAStep.Label3 = this.uxSpecificStepRadio;
            this.uxSelectAStep.Location = new System.Drawing.Point(3, 102);
            this.uxSelectAStep.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
            this.uxSelectAStep.MinimumControlWidth = 0;
            this.uxSelectAStep.Name = "uxSelectAStep";
            this.uxSelectAStep.Size = new System.Drawing.Size(336, 63);
            this.uxSelectAStep.TabIndex = 5;
            // 
            // uxCurrentStepsCombo
            // 
            this.uxCurrentStepsCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxCurrentStepsCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxCurrentStepsCombo.Enabled = false;
            this.uxCurrentStepsCombo.FormattingEnabled = true;
            this.uxCurrentStepsCombo.Location = new System.Drawing.Point(97, 0);
            this.uxCurrentStepsCombo.Margin = new System.Windows.Forms.Padding(0);
            this.uxCurrentStepsCombo.Name = "uxCurrentStepsCombo";
            this.uxCurrentStepsCombo.Size = new System.Drawing.Size(239, 21);
            this.uxCurrentStepsCombo.TabIndex = 1;
            this.uxCurrentStepsCombo.SelectedIndexChanged += new System.EventHandler(this.uxCurrentStepsCombo_SelectedIndexChanged);
            // 
            // uxStepCombo
            // 
            this.uxStepCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStepCombo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxStepCombo.FormattingEnabled = true;
            this.uxStepCombo.Location = new System.Drawing.Point(97, 42);
            this.uxStepCombo.Margin = new System.Windows.Forms.Padding(0);
            this.uxStepCombo.Name = "uxStepCombo";
            this.uxStepCombo.Size = new System.Drawing.Size(239, 21);
            this.uxStepCombo.TabIndex = 4;
            this.uxStepCombo.SelectedIndexChanged += new System.EventHandler(this.uxStepCombo_SelectedIndexChanged);
            // 
            // uxCurrentStepRadio
            // 
            this.uxCurrentStepRadio.AutoSize = true;
            this.uxCurrentStepRadio.Location = new System.Drawing.Point(0, 2);
            this.uxCurrentStepRadio.Margin = new System.Windows.Forms.Padding(0, 2, 3, 2);
            this.uxCurrentStepRadio.Name = "uxCurrentStepRadio";
            this.uxCurrentStepRadio.Size = new System.Drawing.Size(59, 17);
            this.uxCurrentStepRadio.TabIndex = 0;
            this.uxCurrentStepRadio.Text = "&Current";
            this.uxCurrentStepRadio.UseVisualStyleBackColor = true;
            this.uxCurrentStepRadio.CheckedChanged += new System.EventHandler(this.HandleRadioSelectionChanged);
            // 
            // uxLastStepRadio
            // 
            this.uxLastStepRadio.AutoSize = true;
            this.uxLastStepRadio.Location = new System.Drawing.Point(0, 23);
            this.uxLastStepRadio.Margin = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.uxLastStepRadio.Name = "uxLastStepRadio";
            this.uxLastStepRadio.Size = new System.Drawing.Size(97, 17);
            this.uxLastStepRadio.TabIndex = 2;
            this.uxLastStepRadio.Text = "&Last completed";
            this.uxLastStepRadio.UseVisualStyleBackColor = true;
            this.uxLastStepRadio.CheckedChanged += new System.EventHandler(this.HandleRadioSelectionChanged);
            // 
            // uxSpecificStepRadio
            // 
            this.uxSpecificStepRadio.AutoSize = true;
            this.uxSpecificStepRadio.Checked = true;
            this.uxSpecificStepRadio.Location = new System.Drawing.Point(0, 44);
            this.uxSpecificStepRadio.Margin = new System.Windows.Forms.Padding(0, 2, 3, 2);
            this.uxSpecificStepRadio.Name = "uxSpecificStepRadio";
            this.uxSpecificStepRadio.Size = new System.Drawing.Size(54, 17);
            this.uxSpecificStepRadio.TabIndex = 3;
            this.uxSpecificStepRadio.TabStop = true;
            this.uxSpecificStepRadio.Text = "&Other:";
            this.uxSpecificStepRadio.UseVisualStyleBackColor = true;
            // 
            // uxRefresh
            // 
            this.uxRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxRefresh.Location = new System.Drawing.Point(0, 70);
            this.uxRefresh.LookStupidLikeStandardLinkLabel = true;
            this.uxRefresh.Margin = new System.Windows.Forms.Padding(0);
            this.uxRefresh.Name = "uxRefresh";
            this.uxRefresh.Size = new System.Drawing.Size(339, 13);
            this.uxRefresh.SpaceClicksLink = true;
            this.uxRefresh.TabIndex = 3;
            this.uxRefresh.TabStop = true;
            this.uxRefresh.Text = "Refresh";
            this.uxRefresh.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.uxRefresh.UseSystemPainting = true;
            this.uxRefresh.Visible = false;
            this.uxRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxErrorLabel_LinkClicked);
            // 
            // uxInstanceDetailsLabel
            // 
            this.uxInstanceDetailsLabel.AutoSize = true;
            this.uxInstanceDetailsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.uxInstanceDetailsLabel.Location = new System.Drawing.Point(0, 0);
            this.uxInstanceDetailsLabel.Margin = new System.Windows.Forms.Padding(0);
            this.uxInstanceDetailsLabel.Name = "uxInstanceDetailsLabel";
            this.uxInstanceDetailsLabel.Size = new System.Drawing.Size(149, 13);
            this.uxInstanceDetailsLabel.TabIndex = 0;
            this.uxInstanceDetailsLabel.Text = "Business Process Details";
            // 
            // uxInstanceDetails
            // 
            this.uxInstanceDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxInstanceDetails.AutoSizeHeight = true;
            this.uxInstanceDetails.Control1 = this.uxInstanceName;
            this.uxInstanceDetails.Control2 = this.uxStatus;
            this.uxInstanceDetails.Controls.Add(this.uxInstanceName);
            this.uxInstanceDetails.Controls.Add(this.uxStatus);
            this.uxInstanceDetails.Controls.Add(this.uxInstanceNameLabel);
            this.uxInstanceDetails.Controls.Add(this.uxStatusLabel);
            this.uxInstanceDetails.Label1 = this.uxInstanceNameLabel;
            this.uxInstanceDetails.Label2 = this.uxStatusLabel;
            this.uxInstanceDetails.Location = new System.Drawing.Point(0, 16);
            this.uxInstanceDetails.Margin = new System.Windows.Forms.Padding(0, 3, 0, 12);
            this.uxInstanceDetails.MinimumControlWidth = 0;
            this.uxInstanceDetails.Name = "uxInstanceDetails";
            this.uxInstanceDetails.Size = new System.Drawing.Size(339, 29);
            this.uxInstanceDetails.TabIndex = 1;
            // 
            // uxInstanceName
            // 
            this.uxInstanceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxInstanceName.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxInstanceName.Location = new System.Drawing.Point(88, 0);
            this.uxInstanceName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this.uxInstanceName.MaxLength = 7000;
            this.uxInstanceName.Name = "uxInstanceName";
            this.uxInstanceName.ReadOnly = true;
            this.uxInstanceName.Size = new System.Drawing.Size(251, 13);
            this.uxInstanceName.TabIndex = 13;
            this.uxInstanceName.Text = "<Instance Name>";
            this.uxInstanceName.UseInternalContextMenu = true;
            // 
            // uxStatus
            // 
            this.uxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxStatus.Location = new System.Drawing.Point(88, 16);
            this.uxStatus.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.uxStatus.MaxLength = 7000;
            this.uxStatus.Name = "uxStatus";
            this.uxStatus.ReadOnly = true;
            this.uxStatus.Size = new System.Drawing.Size(251, 13);
            this.uxStatus.TabIndex = 15;
            this.uxStatus.Text = "<Status>";
            this.uxStatus.UseInternalContextMenu = true;
            // 
            // uxInstanceNameLabel
            // 
            this.uxInstanceNameLabel.AutoSize = true;
            this.uxInstanceNameLabel.Location = new System.Drawing.Point(0, 0);
            this.uxInstanceNameLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
            this.uxInstanceNameLabel.Name = "uxInstanceNameLabel";
            this.uxInstanceNameLabel.Size = new System.Drawing.Size(82, 13);
            this.uxInstanceNameLabel.TabIndex = 12;
            this.uxInstanceNameLabel.Text = "Instance Name:";
            // 
            // uxStatusLabel
            // 
            this.uxStatusLabel.AutoSize = true;
            this.uxStatusLabel.Location = new System.Drawing.Point(0, 16);
            this.uxStatusLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this.uxStatusLabel.Name = "uxStatusLabel";
            this.uxStatusLabel.Size = new System.Drawing.Size(77, 13);
            this.uxStatusLabel.TabIndex = 14;
            this.uxStatusLabel.Text = "Current Status:";
            // 
            // uxErrorLabel
            // 
            this.uxErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.uxErrorLabel.Location = new System.Drawing.Point(0, 57);
            this.uxErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.uxErrorLabel.Name = "uxErrorLabel";
            this.uxErrorLabel.Size = new System.Drawing.Size(339, 13);
            this.uxErrorLabel.TabIndex = 2;
            this.uxErrorLabel.Text = "This business process has not run any steps.";
            this.uxErrorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.uxErrorLabel.Visible = false;
            // 
            // BusinessProcessDetailsControl
            // 
            this.ArrangeByTabOrder = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxErrorLabel);
            this.Controls.Add(this.uxInstanceDetails);
            this.Controls.Add(this.uxInstanceDetailsLabel);
            this.Controls.Add(this.uxRefresh);
            this.Controls.Add(this.uxStepInstructions);
            this.Controls.Add(this.uxStepParticipants);
            this.Controls.Add(this.uxStepInstructionsLabel);
            this.Controls.Add(this.uxSelectAStepLabel);
            this.Controls.Add(this.uxStepDetails);
            this.Controls.Add(this.uxSelectAStep);
            this.Controls.Add(this.uxStepParticipantsLabel);
            this.Name = "BusinessProcessDetailsControl";
            this.Orientation = System.Windows.Forms.Orientation.Vertical;
            this.Size = new System.Drawing.Size(339, 508);
            this.uxStepDetails.ResumeLayout(false);
            this.uxStepDetails.PerformLayout();
            this.uxSelectAStep.ResumeLayout(false);
            this.uxSelectAStep.PerformLayout();
            this.uxInstanceDetails.ResumeLayout(false);
            this.uxInstanceDetails.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Obnevio.UI.FlowPanel uxStepParticipants;
        private System.Windows.Forms.ComboBox uxStepCombo;
        private Obnevio.UI.FlowPanelWithLabels uxSelectAStep;
        private System.Windows.Forms.RadioButton uxCurrentStepRadio;
        private System.Windows.Forms.RadioButton uxLastStepRadio;
        private System.Windows.Forms.RadioButton uxSpecificStepRadio;
        private System.Windows.Forms.Label uxSelectAStepLabel;
        private System.Windows.Forms.Label uxStepParticipantsLabel;
        private Obnevio.UI.FlowPanelWithLabels uxStepDetails;
        private System.Windows.Forms.Label uxStartDateLabel;
        private System.Windows.Forms.Label uxEndDateLabel;
        private System.Windows.Forms.Label uxDueDateLabel;
        private System.Windows.Forms.Label uxDurationLabel;
        private System.Windows.Forms.ComboBox uxCurrentStepsCombo;
        private System.Windows.Forms.Label uxStepNameLabel;
        private System.Windows.Forms.Label uxStepInstructionsLabel;
        private Obnevio.UI.LfTextBox uxStepInstructions;
        private System.Windows.Forms.Label uxAvgDurationLabel;
        private Obnevio.UI.LfLinkLabel uxRefresh;
        private Obnevio.UI.LfTextBox uxStepNameValue;
        private Obnevio.UI.LfTextBox uxStartDateValue;
        private Obnevio.UI.LfTextBox uxEndDateValue;
        private Obnevio.UI.LfTextBox uxDueDateValue;
        private Obnevio.UI.LfTextBox uxDurationValue;
        private Obnevio.UI.LfTextBox uxAvgDurationValue;
        private System.Windows.Forms.Label uxInstanceDetailsLabel;
        private Obnevio.UI.FlowPanelWithLabels uxInstanceDetails;
        private Obnevio.UI.LfTextBox uxInstanceName;
        private Obnevio.UI.LfTextBox uxStatus;
        private System.Windows.Forms.Label uxInstanceNameLabel;
        private System.Windows.Forms.Label uxStatusLabel;
        private System.Windows.Forms.Label uxErrorLabel;
    }
}
