/*
 * Shows one business process instance from the host's current context: its name and status, a
 * chosen step's dates, durations and instructions or resolution, and one details panel per
 * participant of that step. RefreshView reads the data from Host.CurrentContext, rebuilds the step
 * list, the participant map and the frozen duration maps, fills both combo boxes, then calls
 * UpdateShownDataToSelection to render. Every render method asks GetSelectedStep, which picks the
 * step from whichever radio button is checked (current, last completed or a specific step). Radio
 * and combo handlers re-render through the same path, and the refreshing flag stops the combo
 * handlers from running while RefreshView sets selections itself. Each render ends by raising
 * SelectedStepChanged with the step shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Obnevio.UI;
using Obnevio.Workflow.Objects.Instances;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI.Search
{
    public partial class BusinessProcessDetailsControl : Obnevio.UI.FlowPanel
    {
        /// <summary>
        /// Set through Instance, but RefreshView replaces it with the host context's workflow
        /// instance on every refresh.
        /// </summary>
        private WorkflowInstance workflowInstance;
        /// <summary>
        /// Stays null until RefreshView finds a business process; UpdateErrorLabel uses null here
        /// to hide everything except the not-loaded message and the Refresh link.
        /// </summary>
        private BusinessProcessInstance bpInstance;
        /// <summary>
        /// This list will be used to maintain all business process steps of this instance.
        /// </summary>
        private List<BusinessProcessStep> allSteps;

        /// <summary>
        /// This list will be updated in the method <c>FindCurrentSteps</c>. It will contain all business process steps that do not have an EndDateUTC, representing steps that have not ended.
        /// </summary>
        private List<BusinessProcessStep> currentSteps = new List<BusinessProcessStep>();

        /// <summary>
        /// This field will be updated by the method <c>FindLastCompletedStep</c>. It will contain the business process step that has the most recent EndDateUTC among all the steps that have a EndDateUTC.
        /// </summary>
        private BusinessProcessStep lastCompletedStep;

        /// <summary>
        /// This dictionary is assigned when the control is refreshed and is used to display the participants' duration per participant ID.
        /// </summary>
        private Dictionary<long, TimeSpan> durationOnRefreshPerParticipant = new Dictionary<long, TimeSpan>();

        /// <summary>
        /// This dictionary is assigned when the combobox of steps is refreshed and remains static until it is refreshed again after changing the instance associated with the control. It is used to display the elapsed time since the start of each step.
        /// </summary>
        private Dictionary<long, string> durationStringOnRefreshPerStep = new Dictionary<long, string>();


        /// <summary>
        /// This field holds the current step's participants per StepID
        /// </summary>
        private Dictionary<long, List<BusinessProcessInstanceParticipant>> stepParticipantsByStepId = new Dictionary<long, List<BusinessProcessInstanceParticipant>>();

        /// <summary>
        /// This eventhandler fires when the selected step of the combo-box changes due to radio selection change or the user selecting a step from the combo-box.
        /// </summary>
        private EventHandler<SelectedStepChangedEventArgs> selectedStepChangedHandler;
        /// <summary>
        /// Subscribers get the step each time UpdateShownDataToSelection finishes, including during
        /// RefreshView, but only when a step is selected.
        /// </summary>
        public event EventHandler<SelectedStepChangedEventArgs> SelectedStepChanged
        {
            // Lock-free add: read the current delegate, combine it with the new one, and store the
            // result only if no other thread changed the field in between; otherwise loop and
            // retry with the fresh value.
            add
            {
                EventHandler<SelectedStepChangedEventArgs> prior;
                EventHandler<SelectedStepChangedEventArgs> original;
                do
                {
                    original = this.selectedStepChangedHandler;
                    EventHandler<SelectedStepChangedEventArgs> combined = (EventHandler<SelectedStepChangedEventArgs>)Delegate.Combine(original, value);
                    prior = System.Threading.Interlocked.CompareExchange<EventHandler<SelectedStepChangedEventArgs>>(ref this.selectedStepChangedHandler, combined, original);
                } while (prior != original);
            }
            // Same compare-and-retry pattern as add, using Delegate.Remove; removing a handler
            // that was never added leaves the list unchanged.
            remove
            {
                EventHandler<SelectedStepChangedEventArgs> prior;
                EventHandler<SelectedStepChangedEventArgs> original;
                do
                {
                    original = this.selectedStepChangedHandler;
                    EventHandler<SelectedStepChangedEventArgs> removed = (EventHandler<SelectedStepChangedEventArgs>)Delegate.Remove(original, value);
                    prior = System.Threading.Interlocked.CompareExchange<EventHandler<SelectedStepChangedEventArgs>>(ref this.selectedStepChangedHandler, removed, original);
                } while (prior != original);
            }
        }

        /// <summary>
        /// While this is null, or its CurrentContext is null, RefreshView returns without changing
        /// anything on screen.
        /// </summary>
        private ISearchInstanceHost host;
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
        /// Recomputed on each read; reading it while the Current or Last completed radio has no
        /// step to offer switches the selection to the specific-step radio and returns null.
        /// </summary>
        public BusinessProcessStep SelectedStep
        {
            get
            {
                return GetSelectedStep();
            }
        }

        /// <summary>
        /// Borderless read-only text boxes are given the Window background when visual styles are
        /// on, so the value fields share one background colour.
        /// </summary>
        public BusinessProcessDetailsControl()
        {
            InitializeComponent();

            if (Application.RenderWithVisualStyles)
            {
                uxInstanceName.BackColor = SystemColors.Window;
                uxStatus.BackColor = SystemColors.Window;
                uxStepNameValue.BackColor = SystemColors.Window;
                uxStartDateValue.BackColor = SystemColors.Window;
                uxEndDateValue.BackColor = SystemColors.Window;
                uxDueDateValue.BackColor = SystemColors.Window;
                uxDurationValue.BackColor = SystemColors.Window;
                uxAvgDurationValue.BackColor = SystemColors.Window;
            }
        }

        /// <summary>
        /// Setting this does not refresh the view; RefreshView must be called, and it overwrites
        /// the value from Host anyway.
        /// </summary>
        public WorkflowInstance Instance
        {
            get
            {
                return workflowInstance;
            }
            set
            {
                workflowInstance = value;
            }
        }

        /// <summary>
        /// Rebuilds the participants panel with one empty Details control per participant of the
        /// selected step, in list order; RefreshParticipantDetails fills them by position
        /// afterwards.
        /// </summary>
        private void InitParticipantsView()
        {
            try
            {
                // The children are copied to an array first, so they can still be disposed after
                // Clear has removed them from the panel.
                Control[] oldControls = uxStepParticipants.Controls.Cast<Control>().ToArray();
                uxStepParticipants.Controls.Clear();
                foreach (Control oldControl in oldControls)
                {
                    oldControl.Dispose();
                }
                uxStepParticipants.SuspendLayout();
                BusinessProcessStep currentStep = GetSelectedStep();
                // With no selected step the panel stays empty; the finally block still resumes
                // layout.
                if (currentStep == null) { return; }
                // The key exists for every step that RefreshView put into allSteps, because the
                // map gets one entry per step before participants are added.
                List<BusinessProcessInstanceParticipant> participants = stepParticipantsByStepId[currentStep.Id];

                foreach (BusinessProcessInstanceParticipant participant in participants)
                {
                    Details detailsControl = CreateDetailsControl();
                    detailsControl.Expanded = true;
                    uxStepParticipants.Controls.Add(detailsControl);
                }
            }
            finally
            {
                // Layout is resumed with a pass so the new Details controls are placed once, not
                // after each Add.
                uxStepParticipants.ResumeLayout(true);
            }
        }

        /// <summary>
        /// Rebuilds the specific-step combo and the per-step duration strings; both are rebuilt
        /// only from RefreshView, so the strings stay as they were at that refresh.
        /// </summary>
        private void PopulateStepCombo()
        {
            uxStepCombo.Items.Clear();
            durationStringOnRefreshPerStep.Clear();
            foreach (BusinessProcessStep step in allSteps)
            {
                // Finished steps use their stored Duration in milliseconds (90000 becomes a 1.5
                // minute TimeSpan); running steps use the time elapsed since start, measured now
                // and then frozen until the next refresh.
                durationStringOnRefreshPerStep[step.Id] = step.Duration.HasValue ? Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(TimeSpan.FromMilliseconds((double)step.Duration.Value), 2, false) : GetTimeSinceStartTime(step.StartDateUtc);
                // A null, empty or whitespace name is shown as a single space.
                string comboLabel = string.IsNullOrWhiteSpace(step.Name) ? " " : step.Name;
                Obnevio.Collections.Display<BusinessProcessStep> display = new Obnevio.Collections.Display<BusinessProcessStep>(step, comboLabel);
                uxStepCombo.Items.Add(display);
            }
            if (uxStepCombo.Items.Count > 0)
            {
                // Restores the user's last pick, clamped to the new list: a remembered index of 5
                // with 3 items selects index 2. The SelectedIndexChanged this raises is ignored
                // because refreshing is true.
                this.uxStepCombo.SelectedIndex = Math.Min(this.newestSelectedIndexForSpecificCombo, this.uxStepCombo.Items.Count - 1);
            }
        }

        /// <summary>
        /// Makes a participant panel as wide as this control, with AutoSize off so that width is
        /// kept.
        /// </summary>
        private Details CreateDetailsControl()
        {
            Details detailsControl = new Details();
            detailsControl.HeaderLinkVisible = false;
            detailsControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            detailsControl.Width = this.Width;
            detailsControl.AutoSize = false;
            detailsControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3); // Vertical margin.
            return detailsControl;
        }

        /// <summary>
        /// Determines what to display when the bpInstance or Steps (allSteps) is null, or the step list is empty.
        /// </summary>
        private void UpdateErrorLabel()
        {
            this.SuspendLayout();
            // Steps count as present only when an instance is loaded and its step list is
            // non-empty.
            bool hasSteps = this.bpInstance != null && this.allSteps != null && this.allSteps.Count > 0;
            this.uxInstanceDetailsLabel.Visible = this.bpInstance != null;
            this.uxInstanceDetails.Visible = this.bpInstance != null;
            this.uxSelectAStepLabel.Visible = hasSteps;
            this.uxSelectAStep.Visible = hasSteps;
            this.uxStepDetails.Visible = hasSteps;
            this.uxStepInstructionsLabel.Visible = hasSteps;
            this.uxStepInstructions.Visible = hasSteps;
            this.uxStepParticipantsLabel.Visible = hasSteps;
            this.uxStepParticipants.Visible = hasSteps;
            // No instance gives the not-loaded text; an instance with no steps gives the no-steps
            // text, with name and status still shown above it.
            this.uxErrorLabel.Text = this.bpInstance == null ? Resources.BusinessProcessDetails_NotLoadedYet : Resources.BusinessProcessDetails_NoSteps;
            this.uxErrorLabel.Visible = !hasSteps || this.bpInstance == null;
            this.uxRefresh.Visible = !hasSteps || this.bpInstance == null;
            this.ResumeLayout(true);
        }

        /// <summary>
        /// Reloads everything from Host.CurrentContext and renders the selected step.
        /// </summary>
        public void RefreshView()
        {
            try
            {
                // Set first so that combo selections made during the refresh do not overwrite the
                // remembered indexes; finally clears it even on early return or exception.
                this.refreshing = true;
                if (host == null || host.CurrentContext == null) { return; }
                this.workflowInstance = host.CurrentContext.WorkflowInstance;
                // A missing business process leaves the earlier step lists in place, but
                // UpdateErrorLabel hides them because bpInstance is now null.
                this.bpInstance = this.workflowInstance.GetBusinessProcessInstance();
                if (this.bpInstance == null)
                {
                    this.UpdateErrorLabel();
                    return;
                }

                // Display instance name and state.
                this.uxInstanceName.Text = this.bpInstance.InstanceName;
                this.uxStatus.Text = this.bpInstance.CurrentStatus;

                // Make list of steps and update visibility based on its population.
                this.allSteps = new List<BusinessProcessStep>(this.bpInstance.GetBusinessProcessInstanceSteps());
                // Called after allSteps is replaced so visibility matches the new step count.
                this.UpdateErrorLabel();

                // Every step gets an empty list first, so steps without participants still have a
                // key for later lookups.
                stepParticipantsByStepId.Clear();
                foreach (BusinessProcessStep step in this.allSteps)
                {
                    stepParticipantsByStepId[step.Id] = new List<BusinessProcessInstanceParticipant>();
                }

                List<BusinessProcessInstanceParticipant> participants = bpInstance.GetBusinessProcessInstanceParticipants();
                foreach (BusinessProcessInstanceParticipant participant in participants)
                {
                    // Each participant's StepId must be one of the loaded steps; an unknown id
                    // makes the indexer throw KeyNotFoundException and the rest of the refresh is
                    // skipped.
                    stepParticipantsByStepId[participant.StepId].Add(participant);
                    // An unfinished participant is measured up to now: a start at 10:00 read at
                    // 10:45 stores 45 minutes, which stays until the next refresh.
                    durationOnRefreshPerParticipant[participant.Id] = (participant.EndTimeUTC ?? DateTime.UtcNow) - participant.StartTimeUTC;
                }

                // Both must run before PopulateStepCombo and UpdateShownDataToSelection, which
                // read currentSteps and lastCompletedStep through GetSelectedStep.
                FindCurrentSteps();
                FindLastCompletedStep();

                PopulateStepCombo();
                UpdateShownDataToSelection();
            }
            finally
            {
                this.refreshing = false;
            }
        }

        /// <summary>
        /// Order matters: InitParticipantsView creates the empty panels that
        /// RefreshParticipantDetails fills, height is adjusted after the content changes, and the
        /// event is raised last.
        /// </summary>
        private void UpdateShownDataToSelection()
        {
            InitParticipantsView();
            RefreshStepDetails();
            RefreshParticipantDetails();
            AdjustHeight();
            FireSelectedStepAnnounce();
        }

        /// <summary>
        /// Stores the step with the latest end date and shows the Last completed radio only when at
        /// least one step has ended.
        /// </summary>
        private void FindLastCompletedStep()
        {
            this.lastCompletedStep = null;
            int indexOfLastCompleted = -1;

            DateTime? latestCompleted = null;

            int currentIndex = 0;
            foreach (BusinessProcessStep step in this.allSteps)
            {
                if (step.EndDateUtc.HasValue)
                {
                    // DateTime.CompareTo returns 1 only for a strictly later value, so on a tie
                    // the earlier step in the list wins: end dates 09:00, 11:00, 11:00 pick index
                    // 1.
                    if (latestCompleted == null || step.EndDateUtc.Value.CompareTo(latestCompleted) == 1)
                    {
                        latestCompleted = step.EndDateUtc;
                        indexOfLastCompleted = currentIndex;
                    }
                }
                currentIndex++;
            }

            // latestCompleted being set guarantees indexOfLastCompleted points at a valid step.
            if (latestCompleted != null)
            {
                this.lastCompletedStep = allSteps[indexOfLastCompleted];
                this.uxLastStepRadio.Visible = true;
            }
            else
            {
                this.uxLastStepRadio.Visible = false;
            }
        }

        /// <summary>
        /// Populates <c>CurrentSteps</c> with the business process steps of this insance that do not have an ending date.
        /// </summary>
        private void FindCurrentSteps()
        {
            currentSteps.Clear();
            foreach (BusinessProcessStep step in allSteps)
            {
                if (!step.EndDateUtc.HasValue)
                {
                    currentSteps.Add(step);
                }
            }

            // None open hides the option; one open shows the radio alone with no colon; more than
            // one adds a colon and a combo to choose among them.
            if (currentSteps.Count == 0)
            {
                this.uxCurrentStepRadio.Visible = false;
                this.uxCurrentStepsCombo.Visible = false;
            }
            else if (currentSteps.Count == 1)
            {
                this.uxCurrentStepRadio.Text = Resources.BusinessProcessDetails_CurrentStepLabel;
                this.uxCurrentStepRadio.Visible = true;
                this.uxCurrentStepsCombo.Visible = false;
            }
            else // currentSteps.Count > 1
            {
                this.uxCurrentStepRadio.Text = string.Format("{0}:", Resources.BusinessProcessDetails_CurrentStepLabel);
                this.uxCurrentStepRadio.Enabled = true;
                this.uxCurrentStepRadio.Visible = true;
                this.uxCurrentStepsCombo.Visible = true;

                // Populate combobox
                this.uxCurrentStepsCombo.Items.Clear();
                foreach (BusinessProcessStep step in currentSteps)
                {
                    Obnevio.Collections.Display<BusinessProcessStep> display = new Obnevio.Collections.Display<BusinessProcessStep>(step, step.Name);
                    this.uxCurrentStepsCombo.Items.Add(display);
                }
                if (this.uxCurrentStepsCombo.Items.Count > 0)
                {
                    // Same clamped restore as the specific combo; the handler ignores this change
                    // because RefreshView has set refreshing.
                    this.uxCurrentStepsCombo.SelectedIndex = Math.Min(this.newestSelectedIndexForCurrentCombo, this.uxCurrentStepsCombo.Items.Count - 1);
                }
            }
        }

        /// <summary>
        /// Returns the selected step of all the useful lists relevant to the currently selected radio button.
        /// </summary>
        /// <returns>The business process step if successful, <c>null</c> otherwise.</returns>
        private BusinessProcessStep GetSelectedStep()
        {
            try
            {
                if (this.allSteps == null || this.allSteps.Count == 0)
                {
                    return null;
                }

                // Fill the step details as per the selection in radio buttons.
                if (this.uxSpecificStepRadio.Checked)
                {
                    // A null SelectedItem makes this throw, which the catch below turns into null.
                    return ((Obnevio.Collections.Display<BusinessProcessStep>)uxStepCombo.SelectedItem).Value;
                }
                else if (this.uxCurrentStepRadio.Checked)
                {
                    if (currentSteps != null) // There is only one or more current step(s).
                    {
                        if (currentSteps.Count == 1)
                        {
                            return currentSteps[0];
                        }
                        else if (currentSteps.Count == 0)
                        {
                            // Checking Other unchecks the Current radio, whose CheckedChanged
                            // handler re-renders for the specific step before this call returns
                            // null.
                            uxSpecificStepRadio.Checked = true;
                            return null;
                        }
                        else
                        {
                            Obnevio.Collections.Display<BusinessProcessStep> display = (Obnevio.Collections.Display<BusinessProcessStep>)this.uxCurrentStepsCombo.SelectedItem;
                            if (display != null)
                            {
                                return display.Value;
                            }
                        }
                    }
                }
                else if (this.uxLastStepRadio.Checked)
                {
                    if (this.lastCompletedStep == null)
                    {
                        // Switches to Other the same way when no step has ended, so the view falls
                        // back to the specific-step combo.
                        uxSpecificStepRadio.Checked = true;
                        return null;
                    }
                    return this.lastCompletedStep;
                }
                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Shows nothing new when no step is selected, leaving the previous values in place.
        /// </summary>
        private void RefreshStepDetails()
        {
            BusinessProcessStep currentStep = GetSelectedStep();
            if (currentStep == null) { return; }
            this.uxStepNameValue.Text = currentStep.Name;

            // Ended steps show their resolution in the text box, open steps their instructions;
            // the label text is switched to match below.
            this.uxStepInstructions.Text = currentStep.EndDateUtc.HasValue ? currentStep.Resolution : currentStep.Instructions;

            // Step times are kept in UTC and shown in local time.
            this.uxStartDateValue.Text = Obnevio.Workflow.StringConvert.GetDateTimeString(currentStep.StartDateUtc.ToLocalTime());
            if (currentStep.EndDateUtc != null)
            {
                this.uxEndDateLabel.Visible = true;
                this.uxEndDateValue.Visible = true;
                this.uxEndDateValue.Text = Obnevio.Workflow.StringConvert.GetDateTimeString(currentStep.EndDateUtc.Value.ToLocalTime());
                this.uxStepInstructionsLabel.Text = string.Format("{0}:", Obnevio.Workflow.CommonWorkflowStrings.BusinessProcessResolution);
            }
            else
            {
                this.uxEndDateLabel.Visible = false;
                this.uxEndDateValue.Visible = false;
                this.uxStepInstructionsLabel.Text = string.Format("{0}:", Obnevio.Workflow.CommonWorkflowStrings.Instructions);
            }
            if (currentStep.DueDateUtc != null)
            {
                this.uxDueDateLabel.Visible = true;
                this.uxDueDateValue.Visible = true;
                this.uxDueDateValue.Text = Obnevio.Workflow.StringConvert.GetDateTimeString(currentStep.DueDateUtc.Value.ToLocalTime());
            }
            else
            {
                this.uxDueDateLabel.Visible = false;
                this.uxDueDateValue.Visible = false;
            }
            // Takes the string frozen by PopulateStepCombo, so a running step's duration does not
            // move until the next refresh.
            this.uxDurationValue.Text = durationStringOnRefreshPerStep[currentStep.Id];
            if (currentStep.AverageDuration.HasValue)
            {
                this.uxAvgDurationLabel.Visible = true;
                this.uxAvgDurationValue.Visible = true;
                this.uxAvgDurationValue.Text = Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(currentStep.AverageDuration.Value, 2, false);
            }
            else
            {
                this.uxAvgDurationLabel.Visible = false;
                this.uxAvgDurationValue.Visible = false;
            }
        }

        /// <summary>
        /// Returns the time span string since the startTime passed to the method.
        /// </summary>
        /// <param name="startTime">start time to calculated time lapsed since it.</param>
        /// <returns>The string represents the time lapsed since the startTime.</returns>
        private string GetTimeSinceStartTime(DateTime startTime)
        {
            // startTime is treated as UTC; DateTime subtraction ignores Kind, so a local value
            // would shift the result by the zone offset.
            return Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(DateTime.UtcNow - startTime, 2, false);
        }

        /// <summary>
        /// Sets the necessary information for each participant control created by <c>InitParticipantsView</c>. This method will not make changes in visibility of <c>uxStepParticipants</c>.
        /// </summary>
        private void RefreshParticipantDetails()
        {
            // Position counter: the i-th child control is paired with the i-th participant of the
            // selected step.
            int i = 0;
            BusinessProcessStep currentStep = GetSelectedStep();
            if (currentStep == null) { return; }
            List<BusinessProcessInstanceParticipant> participants = stepParticipantsByStepId[currentStep.Id];
            this.uxStepParticipants.SuspendLayout();

            // Pairing by position relies on InitParticipantsView having added one Details per
            // participant in the same order.
            foreach (Control c in this.uxStepParticipants.Controls)
            {
                if (c is Details && participants != null && i < participants.Count)
                {
                    BusinessProcessInstanceParticipant participant = participants[i];
                    if (participant != null)
                    {
                        // Participants without a role are skipped, so their panel stays empty; the
                        // counter still advances so later pairs stay aligned.
                        if (participant.RoleId != null)
                        {
                            Details detailsControl = (Details)c;
                            detailsControl.ResetHiddenLabels();
                            detailsControl.SetName(participant.RoleName);
                            detailsControl.SetNameLabelText(string.Format("{0}:", Obnevio.Workflow.CommonWorkflowStrings.ParticipantRole));
                            detailsControl.AddInformation(Obnevio.Workflow.CommonWorkflowStrings.Trustee, participant.AccountName);
                            if (!string.IsNullOrWhiteSpace(participant.Email))
                            {
                                detailsControl.AddInformation(Obnevio.Workflow.CommonWorkflowStrings.Email, participant.Email);
                            }
                            // Uses the duration stored at refresh time, so open participants'
                            // durations do not tick between refreshes.
                            TimeSpan elapsedTime = durationOnRefreshPerParticipant[participant.Id];
                            detailsControl.AddInformation(Obnevio.Workflow.CommonWorkflowStrings.Duration, Obnevio.Workflow.CommonWorkflowSR.Convert.ConvertTimeSpanToShortString(elapsedTime, 2, false));
                        }
                    }
                }
                ++i;
            }
            // The label is hidden when the selected step has no participants.
            this.uxStepParticipantsLabel.Visible = participants.Count > 0;
            this.uxStepParticipants.ResumeLayout(true);
        }

        /// <summary>
        /// Index last chosen by the user in the specific-step combo, reapplied, clamped, after each
        /// refresh.
        /// </summary>
        private int newestSelectedIndexForSpecificCombo;
        /// <summary>
        /// True only inside RefreshView; combo handlers do nothing while it is set.
        /// </summary>
        private bool refreshing;
        /// <summary>
        /// Index last chosen in the current-steps combo, reapplied the same way.
        /// </summary>
        private int newestSelectedIndexForCurrentCombo;

        /// <summary>
        /// Only the Current and Last completed radios are wired here; choosing Other still arrives
        /// because the radio it unchecks raises CheckedChanged. One switch can therefore run the
        /// update more than once.
        /// </summary>
        private void HandleRadioSelectionChanged(object sender, EventArgs e)
        {
            if (this.uxSpecificStepRadio.Checked)
            {
                this.uxStepCombo.Enabled = true;
                this.uxCurrentStepsCombo.Enabled = false;
            }
            else if (this.uxCurrentStepRadio.Checked)
            {
                this.uxStepCombo.Enabled = false;
                this.uxCurrentStepsCombo.Enabled = true;
            }
            else if (this.uxLastStepRadio.Checked)
            {
                this.uxStepCombo.Enabled = false;
                this.uxCurrentStepsCombo.Enabled = false;
            }
            // Unlike the combo handlers this runs even during a refresh, since the refreshing flag
            // is not checked.
            UpdateShownDataToSelection();
        }

        private void uxStepCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.refreshing)
            {
                // A cleared selection is remembered as index 0.
                this.newestSelectedIndexForSpecificCombo = this.uxStepCombo.SelectedItem == null ? 0 : this.uxStepCombo.SelectedIndex;
                UpdateShownDataToSelection();
            }
        }

        /// <summary>
        /// Does nothing until the control has a parent. Example: parent height 600 and Top 20 give
        /// height 580; participants Top 392 then gets height 188.
        /// </summary>
        private void AdjustHeight()
        {
            if (Parent != null)
            {
                this.Height = Parent.Height - this.Top; // Use the whole vertical space that is left.
                this.uxStepParticipants.Height = this.Height - this.uxStepParticipants.Top; // We may need to adjust the height of uxStepParticipants if the control is bottom anchored.
            }
        }

        /// <summary>
        /// The participants panel is anchored top and bottom, so its resizes also re-fit this
        /// control to the parent.
        /// </summary>
        private void uxParticipantsFlowPanel_Resize(object sender, EventArgs e)
        {
            AdjustHeight();
        }

        private void uxCurrentStepsCombo_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!this.refreshing)
            {
                // A cleared selection is remembered as index 0.
                this.newestSelectedIndexForCurrentCombo = this.uxCurrentStepsCombo.SelectedItem == null ? 0 : this.uxCurrentStepsCombo.SelectedIndex;
                UpdateShownDataToSelection();
            }
        }

        /// <summary>
        /// Nothing is raised when there are no subscribers or no selected step.
        /// </summary>
        private void FireSelectedStepAnnounce()
        {
            if (selectedStepChangedHandler != null)
            {
                BusinessProcessStep selectedStep = GetSelectedStep();
                if (selectedStep != null)
                {
                    selectedStepChangedHandler(this, new SelectedStepChangedEventArgs(selectedStep));
                }
            }


        }

        /// <summary>
        /// This class wraps <c>BusinessProcessStep</c> in <see cref="SelectedStepChangedEventArgs.SelectedStep"/> property, which this task is used to return the selected step to the parentControl that created this control.
        /// </summary>
        public class SelectedStepChangedEventArgs : EventArgs
        {
            public BusinessProcessStep SelectedStep { get; set; }
            /// <summary>
            /// Carries the step that the control is showing at the moment the event is raised.
            /// </summary>
            public SelectedStepChangedEventArgs(BusinessProcessStep step)
            {
                this.SelectedStep = step;
            }
        }

        /// <summary>
        /// Selects the step with this Id in the specific-step combo and checks Other; returns false
        /// and changes nothing if no loaded step matches, which includes any call before the first
        /// RefreshView.
        /// </summary>
        public bool OpenToSpecificStepId(long stepId)
        {
            foreach (Obnevio.Collections.Display<BusinessProcessStep> item in this.uxStepCombo.Items)
            {
                if (item.Value.Id == stepId)
                {
                    // Setting SelectedItem raises the combo handler, which remembers the index and
                    // re-renders unless a refresh is running.
                    this.uxStepCombo.SelectedItem = item;
                    this.uxSpecificStepRadio.Checked = true;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When the control is placed in a parent, children anchored on both sides are stretched to
        /// this control's width minus their margins: width 339 and a left margin of 19 give 320.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);

            foreach (Control c in this.Controls)
            {
                if (c.Anchor.HasFlag(AnchorStyles.Left) && c.Anchor.HasFlag(AnchorStyles.Right))
                {
                    c.Width = this.Width - c.Margin.Horizontal;
                }
            }
        }

        /// <summary>
        /// UpdateErrorLabel can hide the participants panel; when it is shown again its panels are
        /// refilled and the height re-fitted.
        /// </summary>
        private void uxParticipantsFlowPanel_VisibleChanged(object sender, EventArgs e)
        {
            if (this.uxStepParticipants.Visible)
            {
                this.RefreshParticipantDetails();
                this.AdjustHeight();
            }
        }

        /// <summary>
        /// Walks up from this control itself through each parent and asks the first IRefreshView
        /// found to refresh, but only when it reports CanRefresh; with none found the click does
        /// nothing.
        /// </summary>
        private void uxErrorLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Obnevio.UI.IRefreshView refreshView = null;
            for (Control parent = this; refreshView == null && parent != null; parent = parent.Parent)
            {
                refreshView = parent as Obnevio.UI.IRefreshView;
            }

            if (refreshView != null && refreshView.CanRefresh)
            {
                refreshView.Refresh();
            }
        }
    }
}
