/*
 * Shows one published workflow, or every workflow's starting rules together, in a control with a
 * header above a split view. The header holds an icon, a name, a description and action links, and
 * the split view holds the rule list and a preview of the selected rules. Setting Workflow drives
 * everything: a single workflow is loaded at once behind a bitmap snapshot of the control, while
 * all rules are fetched on a BackgroundWorker and handed back to the list when it completes.
 * Events from the rule list and the preview are re-raised as this control's own events. Printing
 * builds a fresh print manager from the current target and the rules the list shows, and page
 * settings round-trip through XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Resources;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Xml;

using IO = System.IO;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A user control for displaying the properties of a workflow rule.
    /// </summary>
    public class WorkflowRulePreview :
        Obnevio.UI.RtlUserControl,
        Obnevio.ComponentModel.ISupportPrinting
    {

        /// <summary>
        /// Holds the printing page settings and asks this control for defaults through
        /// RequestDefaultPageSettings; it is also what ReadXml and WriteXml persist.
        /// </summary>
        private Obnevio.UI.Printing.LfPageSettings pageSettings;
        /// <summary>
        /// Becomes true the first time the control is shown; until then StartingRulesHeight is
        /// buffered in startingRulesHeight instead of being applied to the splitter.
        /// </summary>
        private bool initialized;

        #region " ISupportPrinting members "

        /// <summary>
        /// Gets a value indicating if this instance supports printing at the time of the request.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanPrint
        {
            // An empty all-rules view can still be printed. A single-workflow view needs a
            // workflow that is still alive, because Target.Workflow returns null once it has been
            // collected.
            get
            {
                if (Workflow.IsAllStartingRules)
                // We can always print all the rules, even if there aren't any
                    return true;

                // We can only print rules if a workflow is selected
                return ((object)Workflow.Workflow != null);
            }
        }

        /// <summary>
        /// Gets or sets page settings to be used or null to do something reasonable.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PageSettings PageSettings
        {
            // Both accessors delegate to the wrapper, so a saved or assigned value is what the
            // print dialogs below start from.
            get { return pageSettings.PageSettings; }
            set { pageSettings.PageSettings = value; }
        }

        /// <summary>
        /// Shows the page setup dialog.
        /// </summary>
        public void ShowPageSetupDialog()
        {
            // Each dialog gets a new manager, so the title, description and rule list reflect the
            // target and filter at the moment of the call; the manager is disposed when the dialog
            // closes.
            using (var manager = CreatePrintManager())
                manager.ShowPageSetupDialog(this);
        }

        /// <summary>
        /// Shows the print dialog.
        /// </summary>
        public void ShowPrintDialog()
        {
            using (var manager = CreatePrintManager())
                manager.ShowPrintDialog(this);
        }

        /// <summary>
        /// Shows the print preview dialog.
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            using (var manager = CreatePrintManager())
                manager.ShowPrintPreviewDialog(this);
        }
        #endregion

        #region " Public members "

        /// <summary>
        /// Instantiates a new <see cref="WorkflowRulePreview"/>.
        /// </summary>
        public WorkflowRulePreview()
        {
            // The icon is drawn at 32x32 and converted to a bitmap. The icon itself is released at
            // once, while the bitmap stays with uxPicture until Dispose frees it.
            InitializeComponent();

            using (Icon icon = new Icon(Resources.WorkflowRule, 32, 32))
                uxPicture.Image = icon.ToBitmap();


            // All rule-list events are forwarded through the protected On* methods, so a host only
            // has to subscribe to this control.
            this.uxStartingRules.SelectionChanged += new EventHandler(StartingRules_SelectionChanged);
            this.uxStartingRules.Notify += new EventHandler<StartingRulesControl.NotificationEventArgs>(StartingRules_Notify);
            this.uxStartingRules.CommandIssued += new EventHandler<StartingRulesControl.CommandIssuedEventArgs>(StartingRules_CommandIssued);
            this.uxStartingRules.ShowCreateRuleWizard += new EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs>(StartingRules_ShowCreateRuleWizard);
            this.uxStartingRules.ShowEditRuleWizard += new EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs>(StartingRules_ShowEditRuleWizard);

            // The description label can change height when its text wraps, and the layout below it
            // is stacked from its height, so every change re-runs UpdateLayout.
            this.uxDescription.HeightChanged += new EventHandler<Obnevio.ChangedEventArgs<int>>(Description_HeightChanged);

            // Preview failures are reported as exception notifications on the rule list, the same
            // path used for load and refresh errors.
            this.uxStartingRulePreview.Error += new EventHandler<Obnevio.EventArgs<Exception>>(StartingRulePreview_Error);


            // The wrapper has no defaults of its own; defaults come from a print manager built for
            // the current target.
            pageSettings = new Obnevio.UI.Printing.LfPageSettings();
            pageSettings.RequestDefaultPageSettings += new EventHandler<Obnevio.RequestEventArgs<PageSettings>>(PageSettings_RequestDefaultPageSettings);

            // Takes the designer's splitter position as the initial height, which OnVisibleChanged
            // applies on first show unless StartingRulesHeight was set before then.
            this.startingRulesHeight = this.uxContainer.SplitterDistance;
            // Limits the description to three lines of its font.
            this.uxDescription.MaximumHeight = this.uxDescription.Font.Height * 3;

        }

        /// <summary>
        /// Occurs when there is a notification.
        /// </summary>
        public event EventHandler<StartingRulesControl.NotificationEventArgs> Notify;

        /// <summary>
        /// Occurs when the user requests a command.
        /// </summary>
        public event EventHandler<StartingRulesControl.CommandIssuedEventArgs> CommandIssued;

        /// <summary>
        /// Occurs when a "create rule" wizard should be shown.
        /// </summary>
        public event EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs> ShowCreateRuleWizard;

        /// <summary>
        /// Occurs when the user requests to edit a rule.
        /// </summary>
        public event EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs> ShowEditRuleWizard;


        /// <summary>
        /// Gets or sets the currently targetted workflow.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowRulePreview.Target Workflow
        {
            // Never null: the field starts as a target with no workflow, and the setter rejects
            // null.
            get { return this.target; }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // Work is skipped when nothing changed. Any new all-rules Target instance counts
                // as a change, because Target does not override equality. So assigning another
                // all-rules target while already showing all rules reloads them. Two
                // single-workflow targets that resolve to the same live workflow do not.
                if ((target.IsAllStartingRules != value.IsAllStartingRules) ||
                    (target.Workflow != value.Workflow) ||
                    (target.IsAllStartingRules && target != value))
                {
                    Target oldValue = target;
                    this.target = value;

                    // For all rules, the header is updated, the list is cleared with a loading
                    // message, and DoEvents lets that paint before the worker starts. The load
                    // itself is finished by LoadAllStartingRules_RunWorkerCompleted.
                    if (target.IsAllStartingRules)
                    {
                        UpdateNameAndDescription();
                        uxStartingRules.Workflow = null;
                        uxStartingRules.SetStartingRules(null);
                        uxStartingRules.SetMessage(Obnevio.Workflow.Resources.RuleManager_LoadingRules, null);

                        UpdateLayout();
                        Application.DoEvents();

                        BackgroundWorker worker = new BackgroundWorker();
                        worker.WorkerSupportsCancellation = false;
                        worker.WorkerReportsProgress = false;
                        worker.DoWork += new DoWorkEventHandler(LoadAllStartingRules_DoWork);
                        worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(LoadAllStartingRules_RunWorkerCompleted);
                        worker.RunWorkerAsync();
                    }
                    else
                    {
                        // Captures the control as it looks now and lays that picture over
                        // everything, so the name, description, rule list and layout change behind
                        // a still image. The finally block always hides it again and releases the
                        // image.
                        using (Bitmap bmp = Obnevio.UI.HideyScreenForm.ControlToBitmap(this))
                        {
                            try
                            {
                                // Any image left on the overlay is released before it is replaced
                                // by the new snapshot.
                                if (uxHideyScreen.Image != null)
                                {
                                    uxHideyScreen.Image.Dispose();
                                    uxHideyScreen.Image = null;
                                }
                                uxHideyScreen.Image = bmp;
                                uxHideyScreen.Visible = true;
                                uxHideyScreen.BringToFront();

                                // Read once into a local, because the weak reference could be
                                // collected between two reads of target.Workflow.
                                Obnevio.Workflow.Objects.PublishedWorkflow workflow = this.target.Workflow;
                                if (null != workflow)
                                {
                                    uxWorkflowName.Text = workflow.Name;
                                    uxDescription.Text = workflow.Description;
                                    uxStartingRules.SetStartingRules(workflow.StartingRules);
                                    uxStartingRules.Workflow = workflow;
                                    uxActionsPanel.Visible = true;
                                }
                                else
                                {
                                    uxWorkflowName.Text = string.Empty;
                                    uxDescription.Text = string.Empty;
                                    uxStartingRules.SetStartingRules(null);
                                    uxStartingRules.Workflow = null;
                                    uxActionsPanel.Visible = false;
                                }
                                uxStartingRules.SetMessage(" ", null);

                                UpdateLayout();
                            }
                            finally
                            {
                                uxHideyScreen.Visible = false;
                                if (uxHideyScreen.Image != null)
                                    uxHideyScreen.Image.Dispose();
                                uxHideyScreen.Image = null;
                            }
                        }
                    }

                    // Undo/redo history is cleared only when switching between the all-rules view
                    // and a single-workflow view, not when moving from one workflow to another.
                    if (target.IsAllStartingRules != oldValue.IsAllStartingRules)
                        uxStartingRules.ResetUndoRedo();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current image workflow connection.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Obnevio.Workflow.WorkflowConnection Connection
        {
            // The connection lives in the rule list. The all-rules loader and CreatePrintManager
            // read it from there.
            get { return uxStartingRules.Connection; }
            set { uxStartingRules.Connection = value; }
        }

        /// <summary>
        /// Gets a value indicating if establishing the image workflow connection failed.
        /// </summary>
        public Exception ConnectionException
        {
            get { return uxStartingRules.ConnectionException; }
        }

        /// <summary>
        /// Gets or sets the height of the business process rules panel.
        /// </summary>
        public int StartingRulesHeight
        {
            // Before first show, this returns the buffered value, or -1 if none is recorded. After
            // that it returns the live splitter distance.
            get
            {
                if (this.initialized)
                    return uxContainer.SplitterDistance;
                else
                {
                    if (!startingRulesHeight.HasValue)
                        return -1;
                    else
                        return startingRulesHeight.Value;
                }
            }
            set
            {
                if (this.initialized)
                    uxContainer.SplitterDistance = value;
                else
                    startingRulesHeight = value;
            }
        }

        /// <summary>
        /// Gets or sets an image business process rule filter.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StartingRulesFilter Filter
        {
            // The filter is stored on the rule list. This property also refreshes the header and
            // colours the description.
            get { return this.uxStartingRules.Filter; }
            set
            {
                if (this.uxStartingRules.Filter != value)
                {
                    this.uxStartingRules.Filter = value;

                    UpdateNameAndDescription();
                    // The description turns red when the filter can match nothing. Example:
                    // IncludeEnabled and IncludeDisabled both false makes the first group false,
                    // so showEverything is false. It does the same when conditions, schedules and
                    // client rules are all excluded. A null filter counts as showing everything.
                    bool showEverything = value == null || (
                        (value.IncludeEnabled || value.IncludeDisabled) &&
                        (value.IncludeConditions || value.IncludeSchedules || value.IncludeClientRules));
                    this.uxDescription.ForeColor = showEverything ? SystemColors.ControlText : Color.FromArgb(225, 0, 40);
                }
            }
        }

        /// <summary>
        /// Gets a value determining if a undo/redo data is recorded.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasUndoRedoData
        {
            get { return uxStartingRules.HasUndoRedoData; }
        }

        /// <summary>
        /// Gets a <see cref="Obnevio.ComponentModel.ISupportEditMenu"/> interface.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Obnevio.ComponentModel.ISupportEditMenu StartingRulesControl
        {
            get { return uxStartingRules; }
        }

        /// <summary>
        /// Refreshes the current workflow and reloads its rules on the screen.
        /// </summary>
        public void RefreshRules()
        {
            try
            {
                // The workflow is refreshed before its rules are handed to the list. A null
                // workflow (all-rules mode or a collected workflow) passes null, and any failure
                // is reported through Notify instead of being thrown.
                Obnevio.Workflow.Objects.PublishedWorkflow publishedWorkflow = target != null && target.Workflow != null ? target.Workflow : null;
                if (publishedWorkflow != null)
                    publishedWorkflow.Refresh();

                this.uxStartingRules.RefreshRules(publishedWorkflow != null ? publishedWorkflow.StartingRules : null);
            }
            catch (Exception ex)
            {
                OnNotify(this.uxStartingRules, new StartingRulesControl.NotificationEventArgs(Obnevio.Workflow.UI.StartingRulesControl.Notification.Exception, ex));
            }
        }

        /// <summary>
        /// Creates a new <see cref="ScheduleRule"/> and allows the user to populate information about it.
        /// </summary>
        public void CreateNewScheduleRule()
        {
            this.uxStartingRules.CreateNewScheduleRule();
        }

        /// <summary>
        /// Creates a new <see cref="ConditionsRule"/> and allows the user to populate information about it.
        /// </summary>
        public void CreateNewConditionRule()
        {
            this.uxStartingRules.CreateNewConditionRule();
        }

        /// <summary>
        /// Notifies that the specified workflows have been deleted.
        /// </summary>
        /// <param name="workflows"></param>
        public void OnWorkflowsDeleted(IEnumerable<Obnevio.Workflow.Objects.PublishedWorkflow> workflows)
        {
            this.uxStartingRules.OnWorkflowsDeleted(workflows);
        }

        /// <summary>
        /// Reads the XML settings.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            this.pageSettings.ReadXml(reader);
        }

        /// <summary>
        /// Writes the XML settings.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            this.pageSettings.WriteXml(writer);
        }
        #endregion

        #region " Protected members "

        /// <summary>
        /// Raises the <see cref="E:Notify"/> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Arguments for the event.</param>
        protected virtual void OnNotify(object sender, StartingRulesControl.NotificationEventArgs e)
        {
            // Each raiser checks for subscribers first, so raising with no handlers attached does
            // nothing.
            if (Notify != null)
                Notify(sender, e);
        }

        /// <summary>
        /// Raises the <see cref="E:CommandIssued"/> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Arguments for the event.</param>
        protected virtual void OnCommandIssued(object sender, StartingRulesControl.CommandIssuedEventArgs e)
        {
            if (CommandIssued != null)
                CommandIssued(sender, e);
        }

        /// <summary>
        /// Raises the <see cref="E:ShowEditRuleWizard"/> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Arguments for the event.</param>
        protected virtual void OnShowEditRuleWizard(object sender, StartingRulesControl.ShowEditRuleWizardEventArgs e)
        {
            if (ShowEditRuleWizard != null)
                ShowEditRuleWizard(sender, e);
        }

        /// <summary>
        /// Raises the <see cref="E:ShowCreateRuleWizard"/> event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Arguments for the event.</param>
        protected virtual void OnShowCreateRuleWizard(object sender, StartingRulesControl.ShowCreateRuleWizardEventArgs e)
        {
            if (ShowCreateRuleWizard != null)
                ShowCreateRuleWizard(sender, e);
        }

        /// <summary>
        /// Raises the <see cref="System.Windows.Forms.Control.VisibleChanged" /> event.
        /// </summary>
        /// <param name="e">An <see cref="System.EventArgs" /> that contains the event data.</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // Runs once, on the first show, when the splitter has its real height. Panel2 is
            // fixed, so later resizing goes to the rule list. The default splits the space evenly:
            // a height of 400 with a 4-pixel splitter gives (400 - 4) / 2 = 198. An out-of-range
            // value is ignored and the designer position kept, but the control is still marked
            // initialized.
            if (this.Visible && !this.initialized)
            {
                this.uxContainer.FixedPanel = FixedPanel.Panel2;
                int defaultDistance = (this.uxContainer.Height - this.uxContainer.SplitterWidth) / 2;
                try
                {
                    this.uxContainer.SplitterDistance = this.startingRulesHeight.HasValue ? this.startingRulesHeight.Value : defaultDistance;
                }
                catch { }
                this.initialized = true;
            }
        }
        #endregion

        #region " Private members "

        /// <summary>
        /// Title and description depend on the mode. All rules show the filter's print summary, or
        /// a no-filter text, with the connection's server name, so that mode expects Connection to
        /// be set. A live workflow shows its name and description, and otherwise both are empty.
        /// The manager prints only the rules the list currently shows.
        /// </summary>
        private RuleManagerPrintManager CreatePrintManager()
        {
            Target target = this.Workflow;

            string title, description;
            if (target.IsAllStartingRules)
            {

                title = Resources.RuleManager_AllRules;
                description =
                    Filter != null ?
                        Filter.GetPrintSummary(this.Connection.ServerName) :
                        String.Format(Resources.RuleManager_FilterSummary_NoFilter, Connection.ServerName);
            }
            else if (target.Workflow != null)
            {
                title = string.Format(Obnevio.Workflow.Resources.RuleManager_Printing_TitleFormat, target.Workflow.Name);
                description = target.Workflow.Description;
            }
            else
            {
                title = string.Empty;
                description = string.Empty;
            }

            RuleManagerPrintManager printer = new RuleManagerPrintManager(
                title,
                description,
                this.uxStartingRules.VisibleStartingRules,
                target.IsAllStartingRules);

            return printer;
        }

        /// <summary>
        /// Stacks the header from the name label down: the description if it has height, then the
        /// actions panel if visible. The border panel starts below the taller of that stack and the
        /// icon, and fills the rest. Example: name bottom 20, description margin 3 and height 39
        /// gives 62; a visible 20-high panel with margins 3 and 3 gives 88; icon bottom 40 keeps
        /// 88; border margin 6 gives top 94 and height Height - 94.
        /// </summary>
        private void UpdateLayout()
        {
            int top = this.uxWorkflowName.Bottom;
            if (this.uxDescription.Height > 0)
            {
                this.uxDescription.Top = top + this.uxDescription.Margin.Top;
                top += uxDescription.Margin.Top + uxDescription.Height;
            }
            if (this.uxActionsPanel.Visible)
            {
                this.uxActionsPanel.Top = top + this.uxActionsPanel.Margin.Top;
                top += uxActionsPanel.Margin.Top + uxActionsPanel.Height + uxActionsPanel.Margin.Bottom;
            }
            top = Math.Max(top, uxPicture.Bottom + uxPicture.Margin.Bottom);

            top += uxBorderPanel.Margin.Top;
            this.uxBorderPanel.Bounds = new Rectangle(
                this.uxBorderPanel.Left,
                top,
                this.uxBorderPanel.Width,
                this.Height - top);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.ClientSizeChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // The description is stretched to the right edge and reset to three lines before the
            // base handler runs.
            this.uxDescription.Width = this.Width - this.uxDescription.Left;
            this.uxDescription.Height = this.uxDescription.Font.Height * 3;

            base.OnClientSizeChanged(e);
        }


        private void StartingRules_SelectionChanged(object sender, EventArgs e)
        {
            // The preview pane always shows whatever is selected in the list.
            this.uxStartingRulePreview.StartingRules = this.uxStartingRules.SelectedStartingRules;
        }

        private void StartingRules_Notify(object sender, StartingRulesControl.NotificationEventArgs e)
        {
            OnNotify(sender, e);
        }

        private void StartingRules_CommandIssued(object sender, StartingRulesControl.CommandIssuedEventArgs e)
        {
            OnCommandIssued(sender, e);
        }

        private void StartingRules_ShowCreateRuleWizard(object sender, StartingRulesControl.ShowCreateRuleWizardEventArgs e)
        {
            OnShowCreateRuleWizard(sender, e);
        }

        private void StartingRules_ShowEditRuleWizard(object sender, StartingRulesControl.ShowEditRuleWizardEventArgs e)
        {
            OnShowEditRuleWizard(sender, e);
        }

        private void Description_HeightChanged(object sender, Obnevio.ChangedEventArgs<int> e)
        {
            UpdateLayout();
        }

        private void StartingRulePreview_Error(object sender, Obnevio.EventArgs<Exception> e)
        {
            OnNotify(uxStartingRules, new StartingRulesControl.NotificationEventArgs(Obnevio.Workflow.UI.StartingRulesControl.Notification.Exception, e.Value));
        }

        private void Container_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking the splitter bar itself, not the panels, splits the space evenly
            // again, using the same formula as the first show.
            if (this.uxContainer.SplitterRectangle.Contains(e.Location))
            {
                this.uxContainer.SplitterDistance = (this.uxContainer.Height - this.uxContainer.SplitterWidth) / 2;
            }
        }

        private void PageSettings_RequestDefaultPageSettings(object sender, Obnevio.RequestEventArgs<PageSettings> e)
        {
            // Builds a throwaway manager just to get default page settings for the current target,
            // then disposes it.
            using (RuleManagerPrintManager printer = CreatePrintManager())
                e.Value = printer.CreateDefaultPageSettings();
        }

        /// <summary>
        /// The worker result is either the loaded rule list or an exception. With no connection it
        /// is the recorded connection failure, which may be null. Exceptions are stored rather than
        /// thrown, so the completion handler can tell the two apart by type.
        /// </summary>
        private void LoadAllStartingRules_DoWork(object sender, DoWorkEventArgs e)
        {
            Obnevio.Workflow.WorkflowConnection connection = this.Connection;
            if (connection != null)
            {
                try
                {
                    e.Result = new List<Obnevio.Workflow.Objects.StartingRule>(connection.Database.GetAllStartingRules());
                }
                catch (Exception ex)
                {
                    e.Result = ex;
                }
            }
            else
                e.Result = this.ConnectionException;

        }

        /// <summary>
        /// When started from the UI thread, as the Workflow setter does, this runs back on that
        /// thread. The rules are applied only if the control is still in all-rules mode, so a
        /// workflow chosen during the load is not overwritten. A null result matches neither branch
        /// and leaves the loading message in place. The worker is disposed in every case.
        /// </summary>
        private void LoadAllStartingRules_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                Obnevio.Project.BaseProject.SetThreadCulture();

                if (this.Workflow.IsAllStartingRules)
                {
                    IEnumerable<Obnevio.Workflow.Objects.StartingRule> rules = e.Result as IEnumerable<Obnevio.Workflow.Objects.StartingRule>;
                    if (rules != null)
                    {
                        this.uxStartingRules.SetStartingRules(rules);
                        UpdateNameAndDescription();
                    }
                    else
                    {
                        Exception ex = e.Result as Exception;
                        if (ex != null)
                        {
                            uxStartingRules.SetMessage(string.Empty, null);
                            OnNotify(uxStartingRules, new StartingRulesControl.NotificationEventArgs(Obnevio.Workflow.UI.StartingRulesControl.Notification.Exception, ex));
                        }
                    }
                }
            }
            finally
            {
                ((BackgroundWorker)sender).Dispose();
            }
        }

        /// <summary>
        /// Header text per mode. All-rules mode hides the action links and shows the filter
        /// summary, or the plain all-rules title with an empty description when there is no filter.
        /// A live workflow shows its name, description and links; otherwise everything is blank.
        /// </summary>
        private void UpdateNameAndDescription()
        {
            if (target.IsAllStartingRules)
            {
                uxActionsPanel.Visible = false;
                if (Filter != null)
                {
                    this.uxWorkflowName.Text = Obnevio.Workflow.Resources.RuleManager_AllRulesWithFilter;
                    this.uxDescription.Text = Filter.GetSummary();
                }
                else
                {
                    this.uxWorkflowName.Text = Obnevio.Workflow.Resources.RuleManager_AllRules;
                    this.uxDescription.Text = string.Empty;
                }
            }
            else if (target.Workflow != null)
            {
                this.uxWorkflowName.Text = target.Workflow.Name;
                this.uxDescription.Text = target.Workflow.Description;
                uxActionsPanel.Visible = true;
            }
            else
            {
                this.uxWorkflowName.Text = string.Empty;
                this.uxDescription.Text = string.Empty;
                uxActionsPanel.Visible = false;
            }
            UpdateLayout();
        }

        private void uxContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
  
        }

        /// <summary>
        /// Showing or hiding the action links changes how much header space is used, so the border
        /// panel is repositioned.
        /// </summary>
        private void uxActionsPanel_VisibleChanged(object sender, EventArgs e)
        {
            UpdateLayout();
        }

        private void uxViewWorkflow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The command is recorded before it is raised. Any exception from either step,
                // including one from a CommandIssued handler, is shown in an error dialog instead
                // of escaping the click. The workflow passed may be null if it has been collected.
                Obnevio.Project.Feedback.CommandTracker.RecordCommand(
                    "StartingRules.ViewWorkflow",
                    "UserControl",
                    null);
                OnCommandIssued(this, new StartingRulesControl.CommandIssuedEventArgs(Obnevio.Workflow.UI.StartingRulesControl.Command.ViewWorkflow, target.Workflow));
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        private void uxRunReport_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Same pattern as View Workflow, but it issues RunReport for the current workflow.
                Obnevio.Project.Feedback.CommandTracker.RecordCommand(
                    "StartingRules.RunReport",
                    "UserControl",
                    null);
                OnCommandIssued(this, new StartingRulesControl.CommandIssuedEventArgs(Obnevio.Workflow.UI.StartingRulesControl.Command.RunReport, target.Workflow));
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }
        #endregion

        #region " Disposal "

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The icon bitmap and any overlay snapshot were assigned in code, so their images are
            // released explicitly before the boxes themselves are disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (this.uxPicture != null)
            {
                if (uxPicture.Image != null)
                {
                    uxPicture.Image.Dispose();
                    uxPicture.Image = null;
                }
                uxPicture.Dispose();
            }
            if (this.uxHideyScreen != null)
            {
                if (uxHideyScreen.Image != null)
                {
                    uxHideyScreen.Image.Dispose();
                    uxHideyScreen.Image = null;
                }
                uxHideyScreen.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion

        #region " Windows Form Designer generated code "

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowRulePreview));
            this.uxWorkflowName = new System.Windows.Forms.Label();
            this.uxContainer = new System.Windows.Forms.SplitContainer();
            this.uxStartingRules = new Obnevio.Workflow.UI.StartingRulesControl();
            this.uxStartingRulePreview = new Obnevio.Workflow.UI.StartingRulePreviewControl();
            this.uxBorderPanel = new Obnevio.UI.RtlPanel();
            this.uxPicture = new System.Windows.Forms.PictureBox();
            this.uxDescription = new Obnevio.UI.AutoSizingLabel();
            this.uxHideyScreen = new System.Windows.Forms.PictureBox();
            this.uxActionsPanel = new Obnevio.UI.FlowPanel();
            this.uxViewWorkflow = new Obnevio.UI.LfLinkLabel();
            this.uxRunReport = new Obnevio.UI.LfLinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
            this.uxContainer.Panel1.SuspendLayout();
            this.uxContainer.Panel2.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.uxBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxHideyScreen)).BeginInit();
            this.uxActionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxWorkflowName
            // 
            resources.ApplyResources(this.uxWorkflowName, "uxWorkflowName");
            this.uxWorkflowName.AutoEllipsis = true;
            this.uxWorkflowName.Name = "uxWorkflowName";
            // 
            // uxContainer
            // 
            this.uxContainer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Name = "uxContainer";
            // 
            // uxContainer.Panel1
            // 
            this.uxContainer.Panel1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.uxContainer.Panel1.Controls.Add(this.uxStartingRules);
            // 
            // uxContainer.Panel2
            // 
            this.uxContainer.Panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.uxContainer.Panel2.Controls.Add(this.uxStartingRulePreview);
            this.uxContainer.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.uxContainer_SplitterMoved);
            this.uxContainer.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Container_MouseDoubleClick);
            // 
            // uxStartingRules
            // 
            resources.ApplyResources(this.uxStartingRules, "uxStartingRules");
            this.uxStartingRules.Filter = null;
            this.uxStartingRules.Name = "uxStartingRules";
            this.uxStartingRules.RightToLeftLayout = false;
            // 
            // uxStartingRulePreview
            // 
            resources.ApplyResources(this.uxStartingRulePreview, "uxStartingRulePreview");
            this.uxStartingRulePreview.BackColor = System.Drawing.SystemColors.ControlLight;
            this.uxStartingRulePreview.Name = "uxStartingRulePreview";
            this.uxStartingRulePreview.RightToLeftLayout = false;
            this.uxStartingRulePreview.StartingRules = null;
            // 
            // uxBorderPanel
            // 
            resources.ApplyResources(this.uxBorderPanel, "uxBorderPanel");
            this.uxBorderPanel.BackColor = System.Drawing.SystemColors.ControlLight;
            this.uxBorderPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.uxBorderPanel.Controls.Add(this.uxContainer);
            this.uxBorderPanel.Name = "uxBorderPanel";
            this.uxBorderPanel.RightToLeftLayout = false;
            // 
            // uxPicture
            // 
            resources.ApplyResources(this.uxPicture, "uxPicture");
            this.uxPicture.Name = "uxPicture";
            this.uxPicture.TabStop = false;
            // 
            // uxDescription
            // 
            resources.ApplyResources(this.uxDescription, "uxDescription");
            this.uxDescription.AutoEllipsis = true;
            this.uxDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.uxDescription.MaximumHeight = 0;
            this.uxDescription.Name = "uxDescription";
            // 
            // uxHideyScreen
            // 
            resources.ApplyResources(this.uxHideyScreen, "uxHideyScreen");
            this.uxHideyScreen.Name = "uxHideyScreen";
            this.uxHideyScreen.TabStop = false;
            // 
            // uxActionsPanel
            // 
            resources.ApplyResources(this.uxActionsPanel, "uxActionsPanel");
            this.uxActionsPanel.ArrangeByTabOrder = true;
            this.uxActionsPanel.Controls.Add(this.uxViewWorkflow);
            this.uxActionsPanel.Controls.Add(this.uxRunReport);
            this.uxActionsPanel.Name = "uxActionsPanel";
            this.uxActionsPanel.VisibleChanged += new System.EventHandler(this.uxActionsPanel_VisibleChanged);
            // 
            // uxViewWorkflow
            // 
            resources.ApplyResources(this.uxViewWorkflow, "uxViewWorkflow");
            this.uxViewWorkflow.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxViewWorkflow.LookStupidLikeStandardLinkLabel = true;
            this.uxViewWorkflow.Name = "uxViewWorkflow";
            this.uxViewWorkflow.TabStop = true;
            this.uxViewWorkflow.UseSystemPainting = true;
            this.uxViewWorkflow.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxViewWorkflow_LinkClicked);
            // 
            // uxRunReport
            // 
            resources.ApplyResources(this.uxRunReport, "uxRunReport");
            this.uxRunReport.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxRunReport.LookStupidLikeStandardLinkLabel = true;
            this.uxRunReport.Name = "uxRunReport";
            this.uxRunReport.TabStop = true;
            this.uxRunReport.UseSystemPainting = true;
            this.uxRunReport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.uxRunReport_LinkClicked);
            // 
            // WorkflowRulePreview
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.uxPicture);
            this.Controls.Add(this.uxWorkflowName);
            this.Controls.Add(this.uxBorderPanel);
            this.Controls.Add(this.uxDescription);
            this.Controls.Add(this.uxActionsPanel);
            this.Controls.Add(this.uxHideyScreen);
            this.DoubleBuffered = true;
            this.Name = "WorkflowRulePreview";
            this.uxContainer.Panel1.ResumeLayout(false);
            this.uxContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
            this.uxContainer.ResumeLayout(false);
            this.uxBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxHideyScreen)).EndInit();
            this.uxActionsPanel.ResumeLayout(false);
            this.uxActionsPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private Obnevio.UI.AutoSizingLabel uxDescription;
        private System.Windows.Forms.Label uxWorkflowName;
        private System.Windows.Forms.SplitContainer uxContainer;
        private StartingRulesControl uxStartingRules;
        private StartingRulePreviewControl uxStartingRulePreview;
        private Obnevio.UI.RtlPanel uxBorderPanel;
        private System.Windows.Forms.PictureBox uxPicture;
        private System.Windows.Forms.PictureBox uxHideyScreen;
        private Obnevio.UI.FlowPanel uxActionsPanel;
        private Obnevio.UI.LfLinkLabel uxViewWorkflow;
        private Obnevio.UI.LfLinkLabel uxRunReport;
        #endregion

        /// <summary>
        /// Starts with no workflow and not in all-rules mode, so Workflow is never null and nothing
        /// is loaded until it is assigned.
        /// </summary>
        private Target target = new Target(null);
        /// <summary>
        /// Buffered splitter height used until the first show. The constructor fills it from the
        /// designer's splitter distance.
        /// </summary>
        private int? startingRulesHeight = null;

        #region " Target class "
        /// <summary>
        /// Describes a target for <see cref="WorkflowRulePreview"/>.
        /// </summary>
        public class Target
        {
            /// <summary>
            /// Weak, so a target does not keep its workflow alive. Null when the target was built
            /// for all rules.
            /// </summary>
            private WeakReference workflow;
            private bool isAllStartingRules;

            /// <summary>
            /// Instantiates a new <see cref="Target"/>.
            /// </summary>
            public Target()
            {
                // This constructor is the only one that sets all-rules mode. The workflow field
                // stays null, so Workflow returns null.
                this.isAllStartingRules = true;
            }

            /// <summary>
            /// Instantiates a new <see cref="Target"/>.
            /// </summary>
            public Target(Obnevio.Workflow.Objects.PublishedWorkflow workflow)
            {
                // Wraps even a null workflow. IsAlive is then false, so Workflow returns null just
                // as it does after collection.
                this.workflow = new WeakReference(workflow);
            }

            /// <summary>
            /// Gets a value determining if all rules for all workflows are to be shown.
            /// </summary>
            public bool IsAllStartingRules
            {
                get
                {
                    return isAllStartingRules;
                }
            }

            /// <summary>
            /// Gets the workflow whose rules are to be shown.
            /// </summary>
            public Obnevio.Workflow.Objects.PublishedWorkflow Workflow
            {
                get
                {
                    // If the workflow is collected between the IsAlive check and the read, Target
                    // yields null, so the cast still returns null.
                    if (this.workflow != null && this.workflow.IsAlive)
                        return (Obnevio.Workflow.Objects.PublishedWorkflow) workflow.Target;
                    else
                        return null;
                }
            }
        }
        #endregion
    }
}
