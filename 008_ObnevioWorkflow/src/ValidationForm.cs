/*
 * Runs workflow validation on a background thread, shows progress as it goes, then expands into a
 * grid of errors and warnings. OnShown sizes the progress bar from the activity tree and starts a
 * BackgroundWorker whose DoWork passes the root activity and this form to
 * WorkflowValidator.Validate. The public methods AddError, SetActionString, SetActivityName,
 * IncrementProgress and AllowPublishing take progress from any thread. The UI updates are
 * re-posted to the UI thread with BeginInvoke and skipped once IsClosed is set. When the worker
 * ends, CompleteValidation either closes with OK or calls ShowFinish, which fills the grid and
 * picks result text and button states from the highest error level and the form type.
 */
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Project;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.Workflow
{
    public class ValidationForm : Form
    {
        /// <summary>
        /// Source of the workflow being validated and of the designer where activities get
        /// selected; Dispose sets it to null, which is why SelectActivity checks it first.
        /// </summary>
        private IWorkflowUIControl control;
        private ValidationFormOptions options;
        /// <summary>
        /// Kept in arrival order; ShowFinish writes one grid row per entry and CompleteValidation
        /// selects the activity of the first entry.
        /// </summary>
        private List<MetadataValidationError> errors = new List<MetadataValidationError>();
        /// <summary>
        /// Delegate types let the UI methods re-post themselves through BeginInvoke with the same
        /// argument.
        /// </summary>
        private delegate void VoidCallback();
        private delegate void AddErrorCallback(MetadataValidationError error);
        private delegate void UpdateTextCallback(string text);

        /// <summary>
        /// The small size holds only the progress view; ShowFinish switches to the full size and
        /// full minimums.
        /// </summary>
        private const int SmallWidth = 390;
        private const int SmallHeight = 115;
        private const int FullWidth = 590;
        private const int FullHeight = 350;
        private const int FullMinWidth = 315;
        private const int FullMinHeight = 250;

        /// <summary>
        /// Filled lazily by the ErrorImage and WarningImage properties.
        /// </summary>
        private Image errorImage = null;
        private Image warningImage = null;
        /// <summary>
        /// Highest level seen so far by CompareTo, starting at None; it decides the result text in
        /// ShowFinish and whether CompleteValidation closes the publishing form with OK.
        /// </summary>
        private ErrorLevel errorLevel = ErrorLevel.None;

        private IContainer components;
        private ProgressBar uxProgress;
        private DataGridView uxErrors;
        private Label uxErrorsLabel;
        private Label uxResultLabel;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewImageColumn uxErrorIcons;
        private DataGridViewTextBoxColumn uxActivity;
        private DataGridViewTextBoxColumn uxError;
        private FlowPanelWithLabels uxActionActivityFlowPanel;
        private Label uxAction;
        private Label uxActivityName;
        private Label uxActionLabel;
        private Label uxActivityLabel;
        private Button uxPublish;
        private Button uxCancel;
        private ContextMenuStrip uxItemContextMenu;
        private ToolStripMenuItem uxItemHelp;

        /// <summary>
        /// Creates a new validation form.
        /// </summary>
        /// <param name="control">The workflow control to validate.</param>
        /// <param name="options">Options to configure how validation behaves and how the dialog prompts the user.</param>
        public ValidationForm(IWorkflowUIControl control, ValidationFormOptions options)
        {
            this.control = control;
            this.options = options;
            InitializeComponent();
            // Layout of the action/activity panel is held until ResumeLayout(true) below, so the
            // label changes here cause one layout pass.
            this.uxActionActivityFlowPanel.SuspendLayout();
            // Minimum and maximum height are both SmallHeight, so the progress view can only be
            // widened; ShowFinish lifts these limits.
            this.Size = new System.Drawing.Size(SmallWidth, SmallHeight);
            this.MinimumSize = new System.Drawing.Size(SmallWidth, SmallHeight);
            this.MaximumSize = new System.Drawing.Size(int.MaxValue, SmallHeight);
            uxAction.Text = "";
            uxActivityName.Text = "";
            // Publish is shown only for publishing and run-current forms; as AcceptButton it
            // answers Enter, and it returns DialogResult.OK as set in InitializeComponent.
            if (this.options.FormType == ValidationFormType.WorkflowPublishing ||
                this.options.FormType == ValidationFormType.RunCurrentWorkflow)
            {
                uxPublish.Visible = true;
                this.AcceptButton = this.uxPublish;
            }

            // Custom text wins; without it, non-publishing forms get the common Cancel string and
            // publishing forms keep the resource text until ShowFinish sets it.
            if (false == string.IsNullOrEmpty(this.options.CancelButtonText))
            {
                uxCancel.Text = this.options.CancelButtonText;
            }
            else if (options.FormType != ValidationFormType.WorkflowPublishing)
            {
                uxCancel.Text = CommonWorkflowSR.Buttons.CancelButton;
            }

            this.uxActionActivityFlowPanel.ResumeLayout(true);
        }

        /// <summary>
        /// Set true in OnFormClosed; every UI callback tests it so posts that arrive after closing
        /// do nothing.
        /// </summary>
        public bool IsClosed { get; set; }

        
        /// <summary>
        /// Adds an error to the error list.
        /// </summary>
        /// <param name="error">Error to add.</param>
        public void AddError(MetadataValidationError error)
        {
            // The error is stored only while the form is open, but the level is raised either way;
            // this method touches no control, so it runs on whichever thread calls it.
            if (false == this.IsClosed)
            {
                errors.Add(error);
            }

            // Keeps the maximum: receiving Warning then Error leaves errorLevel at Error, and a
            // later Warning does not lower it.
            if (error.ErrorLevel.CompareTo(errorLevel) > 0)
            {
                errorLevel = error.ErrorLevel;
            }
        }

        /// <summary>
        /// Sets the label for the activity name
        /// </summary>
        /// <param name="activity">Name of the activity.</param>
        public void SetActivityName(string activity)
        {
            // IsClosed is checked before posting and again before the label is written.
            if (this.InvokeRequired && false == this.IsClosed)
            {
                // BeginInvoke returns at once, so the worker never waits on the UI; the posted
                // call re-enters here on the UI thread and takes the else branch, which checks
                // IsClosed again in case the form closed meanwhile.
                this.BeginInvoke(
                    new UpdateTextCallback(SetActivityName),
                    new object[] { activity });
            }
            else if (false == this.InvokeRequired && false == this.IsClosed)
            {
                uxActivityName.Text = activity;
            }
        }

        /// <summary>
        /// Sets the label for the current operation.
        /// </summary>
        /// <param name="action">String to set, for example "Validating".</param>
        public void SetActionString(string action)
        {
            if ( false == this.IsClosed )
            {
                // Off the UI thread the call is posted back to this method; on the UI thread the
                // label is written directly.
                if (this.InvokeRequired && false == this.IsClosed )
                {
                    this.BeginInvoke(
                        new UpdateTextCallback(SetActionString),
                        new object[] { action });
                }
                else
                {
                    uxAction.Text = action;
                }
            }
        }

        /// <summary>
        /// Advances the progress bar.
        /// </summary>
        public void IncrementProgress()
        {
            if (false == this.IsClosed )
            {
                if (this.InvokeRequired && false == this.IsClosed )
                {
                    this.BeginInvoke(
                        new VoidCallback(IncrementProgress)
                        );
                }
                else
                {
                    // Step is 1, so each call moves one unit toward the Maximum that OnShown
                    // computed.
                    uxProgress.PerformStep();
                }
            }
        }

        /// <summary>
        /// Returns true if there are any warnings.
        /// </summary>
        public bool HasWarnings()
        {
            // Any stored entry whose IsError is false counts as a warning; errors dropped after
            // closing are not seen.
            foreach (MetadataValidationError error in errors)
            {
                if (!error.IsError)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Makes the Publish button available.
        /// </summary>
        public void AllowPublishing()
        {
            if (false == this.IsClosed)
            {
                // Only publishing forms react; other form types ignore the call. ShowFinish
                // disables Publish again if errorLevel ends at Error.
                if (options.FormType == ValidationFormType.WorkflowPublishing)
                {
                    if (this.InvokeRequired && false == this.IsClosed )
                    {
                        this.BeginInvoke(
                            new VoidCallback(AllowPublishing)
                            );
                    }
                    else
                    {
                        uxPublish.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Displays final validation results.
        /// </summary>
        public void ShowFinish()
        {
            if (false == this.IsClosed )
            {
                // Re-posts itself to the UI thread when called from another thread.
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(
                        new VoidCallback(ShowFinish)
                        );
                }
                else
                {
                    // The help context menu is attached only now, so it appears only once result
                    // rows exist.
                    uxErrors.ContextMenuStrip = uxItemContextMenu;

                    // MaximumSize is lifted first, otherwise the new Size would be clamped to
                    // SmallHeight.
                    this.MaximumSize = new Size(int.MaxValue, int.MaxValue);
                    this.Size = new Size(FullWidth, FullHeight);
                    this.MinimumSize = new Size(FullMinWidth, FullMinHeight);
                    // Half of the growth in each direction: (590-390)/2 = 100 and (350-115)/2 =
                    // 117.5, truncated to 117, keeps the enlarged dialog roughly where it was
                    // centred.
                    this.Left += -100;
                    this.Top += -117;


                    foreach (MetadataValidationError error in errors)
                    {
                        // Rows.Add() returns the new row's index, which is used to fetch the row.
                        DataGridViewRow row = uxErrors.Rows[uxErrors.Rows.Add()];
                        // Only ErrorLevel.Error gets the error icon; every other level, None
                        // included, gets the warning icon.
                        if (error.ErrorLevel == ErrorLevel.Error)
                        {
                            row.Cells[0].Value = ErrorImage;
                            row.Cells[0].ToolTipText = CommonWorkflowStrings.Error;
                        }
                        else
                        {
                            row.Cells[0].Value = WarningImage;
                            row.Cells[0].ToolTipText = CommonWorkflowStrings.Warning;
                        }

                        // Reads error.Activity.DisplayName, so each listed error needs an
                        // activity.
                        row.Cells[1].Value = error.Activity.DisplayName;
                        row.Cells[1].ToolTipText = error.Activity.DisplayName;
                        string errorMessage = error.ToString();
                        row.Cells[2].Value = errorMessage;
                        row.Cells[2].ToolTipText = errorMessage;
                        // The error is kept on the row so selection, double-click and help
                        // handlers can get back to it and its activity.
                        row.Tag = error;
                    }

                    this.Text = Resources.Validation_Complete;
                    uxErrors.Visible = true;
                    uxErrorsLabel.Visible = true;
                    uxResultLabel.Visible = true;

                    // An empty list or an errorLevel still at None both report no errors; Error
                    // and the remaining levels are handled below.
                    if (errors.Count == 0)
                    {
                        uxResultLabel.Text = Resources.Validation_NoErrors;
                    }
                    else if (errorLevel == ErrorLevel.None)
                    {
                        uxResultLabel.Text = Resources.Validation_NoErrors;
                    }
                    else if (errorLevel == ErrorLevel.Error)
                    {
                        // Publishing with errors disables Publish even if AllowPublishing enabled
                        // it earlier.
                        if (options.FormType == ValidationFormType.WorkflowPublishing)
                        {
                            uxResultLabel.Text = WER.FormatErrorMessage(524);
                            uxPublish.Enabled = false;
                        }
                        else if (options.FormType == ValidationFormType.RunCurrentWorkflow)
                        {
                            // With errors, a run-current form offers to run the previous version
                            // instead; when none was ever published, the text differs and the
                            // button stays disabled.
                            if (this.options.PreviouslyUnpublished)
                            {
                                uxResultLabel.Text = Resources.Warning_RunningWorkflowWithoutPublishNeverPublished;
                            }
                            else
                            {
                                uxResultLabel.Text = Resources.Warning_RunningWorkflowWithoutPublish;
                            }
                            uxPublish.Text = Resources.RunCurrentWorkflow_RunPrevious;
                            uxPublish.Enabled = !this.options.PreviouslyUnpublished;

                        }
                        else
                        {
                            uxResultLabel.Text = Resources.ValidationHasErrors;
                        }
                    }
                    else
                    {
                        // Any level that is neither None nor Error counts as warnings only; a
                        // run-current form may then run the workflow.
                        uxResultLabel.Text = Resources.ValidationHasWarnings;
                        if (options.FormType == ValidationFormType.RunCurrentWorkflow)
                        {
                            uxPublish.Text = CommonWorkflowStrings.RunWorkflow;
                            uxPublish.Enabled = true;
                        }
                    }
                    // The progress-phase controls are hidden now that the grid and result label
                    // take their place.
                    uxProgress.Visible = false;
                    uxAction.Visible = false;
                    uxActionLabel.Visible = false;
                    uxActivityName.Visible = false;
                    uxActivityLabel.Visible = false;

                    // Publishing forms always end with the publish label and a Cancel button;
                    // other forms switch to Close and focus it, unless custom cancel text was
                    // given.
                    if (options.FormType == ValidationFormType.WorkflowPublishing)
                    {
                        uxPublish.Text = Resources.ValidationPublish;
                        uxCancel.Text = CommonWorkflowSR.Buttons.CancelButton;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(options.CancelButtonText))
                        {
                            uxCancel.Text = CommonWorkflowSR.Buttons.CloseButton;
                            this.uxCancel.Focus();
                        }
                    }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Clears the rows and the error list and drops the control reference, so a later
            // SelectActivity call does nothing.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                control = null;
                uxErrors.Rows.Clear();
                errors.Clear();
            }

            base.Dispose(disposing);
        }

        protected override void OnShown(EventArgs e)
        {
            // Buttons are positioned once the form is shown and its client size is known.
            this.UpdateButtonLayout();
            base.OnShown(e);

            if (options == null || false == options.SkipValidation)
            {
                uxAction.Text = Resources.ValidationInitializing;
                // Maximum is the number of activities in the tree: a root with three leaf children
                // gives 4, doubled to 8 when metadata validation is requested.
                uxProgress.Maximum = this.GetActivityCount(control.Workflow.RootActivity);
                if (options.ValidateMetadata)
                {
                    uxProgress.Maximum *= 2;
                }
                // DoValidate runs on a pool thread; because the worker starts from the UI thread
                // here, RunWorkerCompleted comes back on the UI thread.
                BackgroundWorker bg = new BackgroundWorker();
                bg.DoWork += new DoWorkEventHandler(DoValidate);
                bg.WorkerSupportsCancellation = true;
                bg.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ValidateComplete);
                bg.RunWorkerAsync();
            }
            else
            {
                // With SkipValidation no worker runs and no errors exist, so a publishing form
                // closes with OK straight away.
                this.CompleteValidation();
            }
        }

        private void DoValidate(object sender, DoWorkEventArgs e)
        {
            // Set first on the worker thread, before any validation text is produced;
            // CompleteValidation does the same on its own thread.
            BaseProject.SetThreadCulture();
            // Design validation is on only when the root activity exposes canvas metadata carrying
            // the ValidateDesign flag; otherwise it stays false.
            ISupportCanvasMetadata canvasMetadata = control.Workflow.RootActivity as ISupportCanvasMetadata;
            bool validateDesign = false;
            if (canvasMetadata != null)
            {
                validateDesign = canvasMetadata.MetadataStore.HasAttribute(CanvasAttributeFlag.ValidateDesign);
            }
            // An exception thrown here reaches ValidateComplete as e.Error.
            WorkflowValidator.Validate(
                control.Workflow.RootActivity,
                this,
                options.ValidateMetadata,
                validateDesign);
        }

        private void ValidateComplete(object sender, RunWorkerCompletedEventArgs e)
        {
            // A validator that failed is listed as an error on the workflow, so the result is
            // not taken as a pass.
            if (e.Error != null && false == this.IsClosed)
            {
                AddError(new MetadataValidationError(e.Error.Message, control.Workflow.RootActivity, ErrorLevel.Error));
            }
            // Runs whether or not the validator threw.
            CompleteValidation();
        }

        private void CompleteValidation()
        {
            BaseProject.SetThreadCulture();

            if (false == this.IsClosed)
            {
                // A publishing form with errorLevel still at None closes with OK without the
                // results being reviewed.
                if (options.FormType == ValidationFormType.WorkflowPublishing && errorLevel == ErrorLevel.None)
                {
                    this.DialogResult = DialogResult.OK;
                    Close();
                }

                ShowFinish();
                // The first error's activity is selected in the designer so the user starts at it.
                if (errors.Count > 0)
                {
                    SelectActivity(errors[0].Activity);
                }
            }
        }

        /// <summary>
        /// Counts the node itself plus all descendants: a root with two children, one of which has
        /// three children, gives 1 + 1 + (1 + 3) = 6.
        /// </summary>
        private int GetActivityCount(IActivityProxyEx proxy)
        {
            int count = 0;
            if (proxy is ICompositeActivityProxyEx)
            {
                foreach (IActivityProxyEx child in (proxy as ICompositeActivityProxyEx).Children)
                {
                    count += GetActivityCount(child);
                }
            }

            return count + 1;
        }

        private void uxErrors_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A RowIndex of -1 is the header row and is ignored.
            if (e.RowIndex >= 0)
            {
                MetadataValidationError error = uxErrors.Rows[e.RowIndex].Tag as MetadataValidationError;
                if (error != null)
                {
                    // The message column opens the full message; any other column selects the
                    // activity and closes the dialog with Cancel so the user lands on it.
                    if (e.ColumnIndex == uxError.Index)
                    {
                        ShowMessageBox(error.Error.Message);
                    }
                    else
                    {
                        SelectActivity(error.Activity);
                        DialogResult = DialogResult.Cancel;
                        this.Close();
                    }
                }
            }
        }

        private void ShowMessageBox(string message)
        {
            using (ScrollableMessageBox dlg = new ScrollableMessageBox())
            {
                dlg.ScrollToCaret = false;
                dlg.Title = string.Empty;
                dlg.Message = message;
                // Line endings are normalised before the message is shown.
                dlg.Message = RegExUtility.NormalizeLineEndings(dlg.Message);
                dlg.HelpButton = false;
                dlg.ShowDialogRtl(this);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // Set after the base call, so FormClosed handlers still see the form as open.
            this.IsClosed = true;
        }

        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            LfHelpProvider.ShowHelp(this,
                                    HelpNavigator.Topic, "Main Menu Options",
                                    true,
                                    HelpEventSource.FormHelpButton);
            // Marked handled so the form's help topic is the one shown for the help button.
            hevent.Handled = true;

            base.OnHelpRequested(hevent);
        }

        private void uxErrors_SelectionChanged(object sender, EventArgs e)
        {
            // MultiSelect is false from InitializeComponent, so this single-row branch is the
            // normal path.
            if (!uxErrors.MultiSelect)
            {
                if (uxErrors.SelectedRows.Count > 0)
                {
                    DataGridViewRow row = uxErrors.SelectedRows[0];
                    IActivityProxyEx activity = row.Tag is MetadataValidationError ? ((MetadataValidationError)row.Tag).Activity : null;
                    if (activity != null)
                    {
                        this.SelectActivity(activity);
                    }
                }
            }
            else
            {
                // Collects each distinct activity once, in selection order; the current row's
                // activity becomes the primary one.
                IActivityProxyEx primaryActivity = null;
                List<IActivityProxyEx> sortedActivities = new List<IActivityProxyEx>();
                foreach (DataGridViewRow row in uxErrors.SelectedRows)
                {
                    IActivityProxyEx proxy = row.Tag is MetadataValidationError ? ((MetadataValidationError)row.Tag).Activity : null;
                    if (proxy != null)
                    {
                        if (!sortedActivities.Contains(proxy))
                        {
                            sortedActivities.Add(proxy);
                        }
                        if (row == uxErrors.CurrentRow)
                        {
                            primaryActivity = proxy;
                        }
                    }
                }
                // When the current row is not among the selected rows, its activity is still taken
                // as primary and appended to the list.
                if (primaryActivity == null && uxErrors.CurrentRow != null && uxErrors.CurrentRow.Tag is MetadataValidationError)
                {
                    primaryActivity = ((MetadataValidationError)uxErrors.CurrentRow.Tag).Activity;
                    sortedActivities.Add(primaryActivity);
                }
                this.SelectActivity(primaryActivity, sortedActivities.AsReadOnly());
            }
        }

        /// <summary>
        /// Loaded from resources on first use and reused for every later row.
        /// </summary>
        private Image ErrorImage
        {
            get
            {
                if (errorImage == null)
                {
                    errorImage = Resources.ValidationErrorMini;
                }

                return errorImage;
            }
        }

        private Image WarningImage
        {
            get
            {
                if (warningImage == null)
                {
                    warningImage = Resources.ValidationWarningMini;
                }

                return warningImage;
            }
        }

        /// <summary>
        /// Layout is redone whenever a button or label changes size, for example after its text
        /// changes.
        /// </summary>
        private void uxCancel_Resize(object sender, EventArgs e)
        {
            UpdateButtonLayout();
        }

        private void uxPublish_Resize(object sender, EventArgs e)
        {
            UpdateButtonLayout();
        }

        private void uxActionLabel_Resize(object sender, EventArgs e)
        {
            UpdateButtonLayout();
        }

        private void uxActivityLabel_Resize(object sender, EventArgs e)
        {
            UpdateButtonLayout();
        }

        private void UpdateButtonLayout()
        {
            // Cancel sits 12 px from the right edge; with client width 374 and button width 75,
            // Left is 287, and Publish with width 75 and margins of 3 then gets 287 - 3 - 3 - 75 =
            // 206.
            this.uxCancel.Left = this.ClientSize.Width - 12 - this.uxCancel.Width;
            this.uxPublish.Left = this.uxCancel.Left - this.uxCancel.Margin.Left - this.uxPublish.Margin.Right - this.uxPublish.Width;

            // The panel stops just before Publish on publishing forms and before Cancel on the
            // others.
            Button rightmost = options.FormType == ValidationFormType.WorkflowPublishing ? uxPublish : uxCancel;
            uxActionActivityFlowPanel.Width = rightmost.Left - rightmost.Margin.Left - uxActionActivityFlowPanel.Margin.Right - uxActionActivityFlowPanel.Left;
        }

        private void SelectActivity(IActivityProxyEx activity, ReadOnlyCollection<IActivityProxyEx> activitiesToSelect = null)
        {
            // Does nothing once Dispose cleared control, or when there is no designer UI or no UI
            // element for the activity.
            if (control != null && control.WorkflowUI != null)
            {
                IActivitySelector selector = control.WorkflowUI.SelectionManager;
                IActivityUI ui = control.WorkflowUI.GetActivityUI(activity);
                if (selector != null && ui != null)
                {
                    // With a list, all listed activities are selected with this one as primary;
                    // without a list only this activity is selected. In both cases it is scrolled
                    // into view.
                    if (activitiesToSelect != null)
                    {
                        selector.SelectActivities(activitiesToSelect, activity);
                    }
                    else
                    {
                        selector.SelectActivity(ui, true);
                    }
                    control.ScrollIntoView(ui, true);
                }
            }
        }

        private void uxItemContextMenuHelp_Click(object sender, EventArgs e)
        {
            if (uxErrors.SelectedRows.Count > 0)
            {
                DataGridViewRow row = uxErrors.SelectedRows[0];
                if (row.Tag is MetadataValidationError)
                {
                    MetadataValidationError error = (MetadataValidationError)row.Tag;
                    // Help opens only for an error that has a non-empty HelpLink.
                    if (!string.IsNullOrEmpty(error.Error.HelpLink))
                    {
                        LfHelpProvider.ShowHelp(
                            this,
                            HelpNavigator.Topic,
                            error.Error.HelpLink,
                            true,
                            HelpEventSource.ContextMenuStrip
                            );
                    }
                }
            }
        }

        private void uxErrors_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // Selects the row under the mouse so a right-click's context menu and help handler
                // act on that row.
                uxErrors.Rows[e.RowIndex].Selected = true;
                if (uxErrors.Rows[e.RowIndex].Tag is MetadataValidationError)
                {
                    uxItemHelp.Enabled = ((MetadataValidationError)uxErrors.Rows[e.RowIndex].Tag).Error.HelpLink != null;
                }
            }
        }

        /// <summary>
        /// Builds the controls and applies the localised resources for layout and text; it wires
        /// the grid and menu handlers and gives Publish the OK result and Cancel the Cancel result.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ValidationForm));
            DataGridViewCellStyle errorIconCellStyle = new DataGridViewCellStyle();
            this.uxProgress = new ProgressBar();
            this.uxErrors = new DataGridView();
            this.uxErrorIcons = new DataGridViewImageColumn();
            this.uxActivity = new DataGridViewTextBoxColumn();
            this.uxError = new DataGridViewTextBoxColumn();
            this.uxErrorsLabel = new Label();
            this.uxResultLabel = new Label();
            this.uxPublish = new Button();
            this.uxCancel = new Button();
            this.uxActionActivityFlowPanel = new FlowPanelWithLabels();
            this.uxAction = new Label();
            this.uxActivityName = new Label();
            this.uxActionLabel = new Label();
            this.uxActivityLabel = new Label();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.uxItemContextMenu = new ContextMenuStrip(this.components);
            this.uxItemHelp = new ToolStripMenuItem();
            ((ISupportInitialize)(this.uxErrors)).BeginInit();
            this.uxActionActivityFlowPanel.SuspendLayout();
            this.uxItemContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxProgress
            // 
            resources.ApplyResources(this.uxProgress, "uxProgress");
            this.uxProgress.Name = "uxProgress";
            this.uxProgress.Step = 1;
            this.uxProgress.Style = ProgressBarStyle.Continuous;
            // 
            // uxErrors
            // 
            this.uxErrors.AllowUserToAddRows = false;
            this.uxErrors.AllowUserToDeleteRows = false;
            this.uxErrors.AllowUserToResizeColumns = false;
            this.uxErrors.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxErrors, "uxErrors");
            this.uxErrors.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.uxErrors.Columns.AddRange(new DataGridViewColumn[] {
                this.uxErrorIcons,
                this.uxActivity,
                this.uxError});
            this.uxErrors.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.uxErrors.MultiSelect = false;
            this.uxErrors.Name = "uxErrors";
            this.uxErrors.RowHeadersVisible = false;
            this.uxErrors.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.uxErrors.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.uxErrors.CellDoubleClick += new DataGridViewCellEventHandler(this.uxErrors_CellDoubleClick);
            this.uxErrors.CellMouseDown += new DataGridViewCellMouseEventHandler(this.uxErrors_CellMouseDown);
            this.uxErrors.SelectionChanged += new EventHandler(this.uxErrors_SelectionChanged);
            // 
            // uxErrorIcons
            // 
            errorIconCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            errorIconCellStyle.NullValue = null;
            this.uxErrorIcons.DefaultCellStyle = errorIconCellStyle;
            resources.ApplyResources(this.uxErrorIcons, "uxErrorIcons");
            this.uxErrorIcons.Name = "uxErrorIcons";
            this.uxErrorIcons.ReadOnly = true;
            this.uxErrorIcons.Resizable = DataGridViewTriState.False;
            // 
            // uxActivity
            // 
            resources.ApplyResources(this.uxActivity, "uxActivity");
            this.uxActivity.Name = "uxActivity";
            this.uxActivity.Resizable = DataGridViewTriState.True;
            // 
            // uxError
            // 
            this.uxError.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxError, "uxError");
            this.uxError.Name = "uxError";
            this.uxError.Resizable = DataGridViewTriState.False;
            // 
            // uxErrorsLabel
            // 
            resources.ApplyResources(this.uxErrorsLabel, "uxErrorsLabel");
            this.uxErrorsLabel.Name = "uxErrorsLabel";
            // 
            // uxResultLabel
            // 
            resources.ApplyResources(this.uxResultLabel, "uxResultLabel");
            this.uxResultLabel.AutoEllipsis = true;
            this.uxResultLabel.Name = "uxResultLabel";
            // 
            // uxPublish
            // 
            resources.ApplyResources(this.uxPublish, "uxPublish");
            this.uxPublish.DialogResult = DialogResult.OK;
            this.uxPublish.Name = "uxPublish";
            this.uxPublish.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxActionActivityFlowPanel
            // 
            resources.ApplyResources(this.uxActionActivityFlowPanel, "uxActionActivityFlowPanel");
            this.uxActionActivityFlowPanel.Control1 = this.uxAction;
            this.uxActionActivityFlowPanel.Control2 = this.uxActivityName;
            this.uxActionActivityFlowPanel.Controls.Add(this.uxAction);
            this.uxActionActivityFlowPanel.Controls.Add(this.uxActivityName);
            this.uxActionActivityFlowPanel.Controls.Add(this.uxActionLabel);
            this.uxActionActivityFlowPanel.Controls.Add(this.uxActivityLabel);
            this.uxActionActivityFlowPanel.Label1 = this.uxActionLabel;
            this.uxActionActivityFlowPanel.Label2 = this.uxActivityLabel;
            this.uxActionActivityFlowPanel.MinimumControlWidth = 0;
            this.uxActionActivityFlowPanel.Name = "uxActionActivityFlowPanel";
            // 
            // uxAction
            // 
            resources.ApplyResources(this.uxAction, "uxAction");
            this.uxAction.AutoEllipsis = true;
            this.uxAction.Name = "uxAction";
            // 
            // uxActivityName
            // 
            resources.ApplyResources(this.uxActivityName, "uxActivityName");
            this.uxActivityName.AutoEllipsis = true;
            this.uxActivityName.Name = "uxActivityName";
            // 
            // uxActionLabel
            // 
            resources.ApplyResources(this.uxActionLabel, "uxActionLabel");
            this.uxActionLabel.Name = "uxActionLabel";
            // 
            // uxActivityLabel
            // 
            resources.ApplyResources(this.uxActivityLabel, "uxActivityLabel");
            this.uxActivityLabel.Name = "uxActivityLabel";
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 30F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.Resizable = DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.FillWeight = 70F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.Resizable = DataGridViewTriState.True;
            // 
            // uxItemContextMenu
            // 
            this.uxItemContextMenu.Items.AddRange(new ToolStripItem[] {
                this.uxItemHelp});
            this.uxItemContextMenu.Name = "uxItemContextMenu";
            resources.ApplyResources(this.uxItemContextMenu, "uxItemContextMenu");
            // 
            // uxItemHelp
            // 
            this.uxItemHelp.Name = "uxItemHelp";
            resources.ApplyResources(this.uxItemHelp, "uxItemHelp");
            this.uxItemHelp.Click += new EventHandler(this.uxItemContextMenuHelp_Click);
            // 
            // ValidationForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxPublish);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxErrorsLabel);
            this.Controls.Add(this.uxErrors);
            this.Controls.Add(this.uxProgress);
            this.Controls.Add(this.uxResultLabel);
            this.Controls.Add(this.uxActionActivityFlowPanel);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValidationForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)(this.uxErrors)).EndInit();
            this.uxActionActivityFlowPanel.ResumeLayout(false);
            this.uxActionActivityFlowPanel.PerformLayout();
            this.uxItemContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }



    /// <summary>
    /// Options to configure how validation behaves and how the dialog
    /// prompts the user.
    /// </summary>
    public class ValidationFormOptions
    {
        //What does the user look at to initiate this?  Different titles and buttons
        private ValidationFormType formType = ValidationFormType.UserRequested;

        /// <summary>
        /// Both flags default to false; ValidateMetadata doubles the progress range and is passed
        /// to the validator.
        /// </summary>
        private bool validateMetadata = false, previouslyUnpublished = false;
        /// <summary>
        /// When true, OnShown starts no worker and goes straight to completion.
        /// </summary>
        private bool skipValidation = false;
        /// <summary>
        /// Empty text lets the form choose the button label from the form type.
        /// </summary>
        private string cancelButtonText = String.Empty;

        /// <summary>
        /// Leaves FormType at UserRequested, since it has no setter.
        /// </summary>
        public ValidationFormOptions()
        {
            
        }

        /// <summary>
        /// The form type is fixed here because FormType exposes only a getter.
        /// </summary>
        public ValidationFormOptions(bool validateMetadata, ValidationFormType type)
        {
            this.ValidateMetadata = validateMetadata;
            this.formType = type;
        }

        public bool ValidateMetadata
        {
            get { return validateMetadata; }
            set { validateMetadata = value; }
        }

        public bool SkipValidation
        {
            get { return skipValidation; }
            set { skipValidation = value; }
        }

        /// <summary>
        /// Read only when a run-current form ends with errors, to decide the message and whether
        /// the previous version can run.
        /// </summary>
        public bool PreviouslyUnpublished
        {
            get { return previouslyUnpublished; }
            set { previouslyUnpublished = value; }
        }

        public string CancelButtonText
        {
            get { return cancelButtonText; }
            set { cancelButtonText = value; }
        }

        public ValidationFormType FormType
        {
            get { return formType; }
        }

    }

}
