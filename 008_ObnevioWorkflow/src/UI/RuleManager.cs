/*
 * Hosts the rule manager pane. It is a split view: the left side holds either a workflow folder
 * tree or a starting-rule filter, and the right side previews the starting rules of the selected
 * workflow or of the filter. Every reload goes through DoRefresh, which opens the server
 * connection on a BackgroundWorker when needed and then reloads the tree or the preview. Failures
 * from all children go to HandleException, which picks one of three responses: a full error panel
 * with a retry countdown, a not-found prompt, or a clickable message. Child-control events and
 * designer notifications keep the tree's special folders and the preview in step, edit-menu
 * commands go to whichever child owns focus, and ReadXml and WriteXml persist the mode and the
 * layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obnevio.UI;
using Obnevio.ComponentModel;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.Objects;
using Obnevio.Project.Feedback;
using Obnevio.Serialization;
using System.ComponentModel;
using Obnevio.Workflow.Notifications;
using System.Drawing;
using Obnevio.Workflow.Designer.Options;
using Obnevio.Project;
using WindowsTree = System.Windows.Forms.TreeView;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The main backend user control for the workflow designer.
    /// </summary>
    public class RuleManager : BackendUserControl, IBackendItemNotifications, IRefreshView, ISupportEditMenu, IDesignerNotificationProcessor, ISupportPrinting
    {
        #region Constants
        /// <summary>
        /// Element and attribute names used by ReadXml and WriteXml. The filter mode may arrive
        /// either as an attribute or as a child element with the same name.
        /// </summary>
        private const string XmlElementName = "RuleManager";
        private const string XmlElementFilterMode = "IsFilterMode";
        private const string XmlAttributeFilterMode = "IsFilterMode";
        private const string XmlAttributeStartingRulesHeight = "StartingRulesHeight";
        private const string XmlAttributeWorkflowListWidth = "WorkflowListWidth";
        #endregion

        #region Fields

        /// <summary>
        /// Exception behind the current error state. ShowWorkflowTree and ShowFilterControl reset
        /// it to null, and ToggleFilterMode only swaps panels while it is null.
        /// </summary>
        private Exception lastError;
        /// <summary>
        /// Current mode: true shows the filter control, false the workflow tree. Only
        /// ToggleFilterMode changes it.
        /// </summary>
        private bool filterMode;
        /// <summary>
        /// Seconds left before the error panel's automatic retry. ShowErrorPanel sets it from
        /// RetryWait, each timer tick decrements it, and DoRefresh zeroes it so
        /// ResumeAutoRefreshAttempts does not restart a finished countdown.
        /// </summary>
        private int timeLeft;
        /// <summary>
        /// True while the pane is hidden or inactive; it keeps the retry timer from starting or
        /// ticking.
        /// </summary>
        private bool refreshingIsSuspended;
        /// <summary>
        /// Countdown length in seconds. With the timer's 1000 ms interval, 10 means ten ticks
        /// before the automatic refresh.
        /// </summary>
        private int retryWait = 10;
        /// <summary>
        /// Set once the splitter has been positioned, either by the first visible activation or by
        /// ReadXml restoring a saved width, so the default of 200 does not overwrite a restored
        /// layout.
        /// </summary>
        private bool initialized;
        private Obnevio.UI.ToolTip uxToolTip;
        /// <summary>
        /// Guards ShowErrorPanel so that a repeated failure only updates lastError instead of
        /// restarting the countdown.
        /// </summary>
        private bool showingErrorPanel;
        /// <summary>
        /// Created on the first disconnected refresh and reused afterwards.
        /// </summary>
        private BackgroundWorker connectionWorker;

        /// <summary>
        /// Created on first access by ConnectionIssueError. ShowErrorPanel hides the details link
        /// when it is handed this exact instance.
        /// </summary>
        private Exception connectionIssueError;

        private System.ComponentModel.IContainer components;
        private RtlSplitContainer uxContainer;
        private RuleManagerTree uxWorkflows;
        private AutoCenteringPanel uxErrorPanel;
        private LfLinkLabel uxCloseLink;
        private PictureBox uxErrorPicture;
        private LfLinkLabel uxManualRefresh;
        private Label uxTimerLabel;
        private LfLinkLabel uxErrorDetailsLabel;
        private LfLinkLabel uxMessageLabel;
        private Label uxLoadingWorkflowLabel;
        private Label uxErrorLabel;
        private AutoCenteringPanel uxLoadingWorkflowPanel;
        private AutoCenteringPanel uxMessagePanel;
        private WorkflowRulePreview uxRulePreview;
        private Label uxWorkflowsLabel;
        private LfLinkLabel uxToggleFilterMode;
        private StartingRulesFilterControl uxFilterControl;
        private System.Windows.Forms.Timer uxRetryTimer;
        #endregion

        #region Events

        /// <summary>
        /// Re-raised from the rule preview's own wizard events so the host can show the wizard. The
        /// sender passed on is the preview, not this control.
        /// </summary>
        public event EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs> ShowCreateRuleWizard;

        public event EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs> ShowEditRuleWizard;

        #endregion

        #region Constructors

        /// <summary>
        /// Wires the tree, filter and preview events to this control's handlers. This wiring is how
        /// all child activity reaches HandleException, UpdateRulePreviewTarget and the special
        /// folder updates. The control is then registered with the shared DUIManagerBase instance.
        /// </summary>
        public RuleManager()
        {
            this.InitializeComponent();
            this.Key = "Rule Manager";
            uxWorkflows.Notify += new EventHandler<WorkflowCategoryTree.NotificationEventArgs>(Workflows_Notify);
            uxWorkflows.CommandIssued += new EventHandler<RuleManagerTree.CommandIssuedEventArgs>(Workflows_CommandIssued);
            uxFilterControl.FilterChanged += new EventHandler(FilterControl_FilterChanged);
            uxFilterControl.CommandIssued += new EventHandler<StartingRulesFilterControl.CommandIssuedEventArgs>(FilterControl_CommandIssued);
            uxRulePreview.Notify += new EventHandler<StartingRulesControl.NotificationEventArgs>(RulePreview_Notify);
            uxRulePreview.CommandIssued += new EventHandler<StartingRulesControl.CommandIssuedEventArgs>(RulePreview_CommandIssued);
            uxRulePreview.ShowCreateRuleWizard += new EventHandler<StartingRulesControl.ShowCreateRuleWizardEventArgs>(RulePreview_ShowCreateRuleWizard);
            uxRulePreview.ShowEditRuleWizard += new EventHandler<StartingRulesControl.ShowEditRuleWizardEventArgs>(RulePreview_ShowEditRuleWizard);

            // This image is released again in Dispose.
            uxErrorPicture.Image = Resources.failed;

            // The message label starts as plain text. HandleException enables it as a link only
            // when an exception is attached to it.
            uxMessageLabel.Enabled = false;

            uxToggleFilterMode.TabStop = true;

            DUIManagerBase.Instance.AddCommandProcessor(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Read-only here; switching modes must go through ToggleFilterMode so the panels, heading
        /// and tooltip follow.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool FilterMode
        {
            get
            {
                return this.filterMode;
            }
        }

        /// <summary>
        /// ShowErrorPanel reads this each time the error panel first appears, so a new value
        /// applies to the next failure, not to a countdown already running.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int RetryWait
        {
            get
            {
                return this.retryWait;
            }
            set
            {
                this.retryWait = value;
            }
        }

        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanRefresh
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets whether the dynamic rule preview can be printed. This property is unrelated to the user's permissions.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        bool ISupportPrinting.CanPrint
        {
            get
            {
                return uxRulePreview.CanPrint;
            }
        }

        /// <summary>
        /// Gets/sets the page settings to use with the pagesetup dialog or printdocument.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        System.Drawing.Printing.PageSettings ISupportPrinting.PageSettings
        {
            get { return uxRulePreview.PageSettings; }
            set { uxRulePreview.PageSettings = value; }
        }

        /// <summary>
        /// Gets or sets the text that will appear in the message panel.
        /// </summary>
        /// <value>The text that will appear in the message panel.</value>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private string Message
        {
            get
            {
                return this.uxMessageLabel.Text;
            }
            // Acts only when the text changes. Every change resets the label to a disabled state
            // with no tag, so HandleException must attach its exception after assigning the text.
            // Any non-empty value hides the rule preview and shows the message panel, including
            // the single space used elsewhere to blank the message. Callers that want the preview
            // therefore make it visible again afterwards. Null or empty only hides the panel.
            set
            {
                if (this.uxMessageLabel.Text != value)
                {
                    this.uxMessageLabel.Text = value;

                    this.uxMessageLabel.Enabled = false;
                    this.uxMessageLabel.Tag = null;

                    if (!string.IsNullOrEmpty(value))
                    {
                        this.uxRulePreview.Visible = false;
                        this.uxMessagePanel.Visible = true;
                    }
                    else
                    {
                        this.uxMessagePanel.Visible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the exception that is used when there are connection issues to the server.
        /// </summary>
        private Exception ConnectionIssueError
        {
            // Created on first access and cached, so the same instance is returned each time and
            // ShowErrorPanel can recognise it by reference.
            get
            {
                if (this.connectionIssueError == null)
                {
                    this.connectionIssueError = new Exception(String.Empty);
                }
                return this.connectionIssueError;
            }
        }
        #endregion

        #region IPrintable Members

        /// <summary>
        /// All three print dialogs are delegated to the rule preview, which also owns the page
        /// settings and CanPrint.
        /// </summary>
        void ISupportPrinting.ShowPageSetupDialog()
        {
            uxRulePreview.ShowPageSetupDialog();
        }

        void ISupportPrinting.ShowPrintDialog()
        {
            uxRulePreview.ShowPrintDialog();
        }

        void ISupportPrinting.ShowPrintPreviewDialog()
        {
            uxRulePreview.ShowPrintPreviewDialog();
        }

        #endregion

        #region IBackendItemNotifications Members

        /// <summary>
        /// Auto-retry runs only while the pane is both visible and the active window content; any
        /// other combination suspends it. The first such activation also sets the default splitter
        /// position, unless ReadXml already restored one.
        /// </summary>
        void IBackendItemNotifications.OnIsVisibleChanged(bool isVisible)
        {
            if (isVisible && DUIManagerBase.Instance.Form.IsActive(this))
            {
                ResumeAutoRefreshAttempts();
                if (!this.initialized)
                {
                    this.uxContainer.SplitterDistance = 200;

                    this.initialized = true;
                }
                return;
            }

            SuspendAutoRefreshAttempts();
        }

        /// <summary>
        /// Counterpart of OnIsVisibleChanged for activation: retrying resumes only when the pane is
        /// also visible.
        /// </summary>
        void IBackendItemNotifications.OnIsActiveChanged(bool isActive)
        {
            if (isActive && ((IBackendItem)this).Visible)
            {
                ResumeAutoRefreshAttempts();
            }
            else
            {
                SuspendAutoRefreshAttempts();
            }
        }

        #endregion

        #region ISupportEditMenu Members

        /// <summary>
        /// Undo and Redo are redirected from the workflow tree to the rule preview's starting rules
        /// control, so Ctrl+Z with the tree focused still undoes rule edits. Cut, Copy, Paste,
        /// Delete and Select All go to the focused target unchanged. A null target, when focus is
        /// outside any edit-capable child, disables the command.
        /// </summary>
        public bool CanUndo()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target == uxWorkflows)
            {
                target = uxRulePreview.StartingRulesControl;
            }

            return target != null && target.CanUndo();
        }

        public bool CanRedo()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target == uxWorkflows)
            {
                target = uxRulePreview.StartingRulesControl;
            }

            return target != null && target.CanRedo();
        }

        public bool CanCut()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            return target != null && target.CanCut();
        }

        public bool CanCopy()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            return target != null && target.CanCopy();
        }

        public bool CanPaste()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            return target != null && target.CanPaste();
        }

        public bool CanDelete()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            return target != null && target.CanDelete();
        }

        public bool CanSelectAll()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            return target != null && target.CanSelectAll();
        }

        /// <summary>
        /// Uses the same redirection as CanUndo, so the command acts on the control that reported
        /// it could undo.
        /// </summary>
        public void Undo()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target == uxWorkflows)
            {
                target = uxRulePreview.StartingRulesControl;
            }

            if (target != null)
            {
                target.Undo();
            }
        }

        public void Redo()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target == uxWorkflows)
            {
                target = uxRulePreview.StartingRulesControl;
            }

            if (target != null)
            {
                target.Redo();
            }
        }

        /// <summary>
        /// Clipboard and selection commands use the focused edit target as is, without the tree
        /// redirection.
        /// </summary>
        public void Cut()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target != null)
            {
                target.Cut();
            }
        }

        public void Copy()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target != null)
            {
                target.Copy();
            }
        }

        public void Paste()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target != null)
            {
                target.Paste();
            }
        }

        public void Delete()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target != null)
            {
                target.Delete();
            }
        }

        public void SelectAll()
        {
            ISupportEditMenu target = GetEditMenuTarget();
            if (target != null)
            {
                target.SelectAll();
            }
        }

        #endregion

        #region IRefreshView Members

        /// <summary>
        /// Reloads data through DoRefresh rather than only repainting the control.
        /// </summary>
        public void Refresh()
        {
            DoRefresh();
        }

        #endregion

        #region IDesignerNotificationProcessor Members

        /// <summary>
        /// Dispatches designer notifications by type, and each branch casts to the matching
        /// notification class. Types not listed are ignored.
        /// </summary>
        public void ProcessNotification(DesignerNotification notification)
        {
            if (notification.Type == DesignerNotificationType.WorkflowsDeleted)
            {
                IEnumerable<PublishedWorkflow> workflows = (notification as WorkflowsDeletedNotification).Workflows;

                // Both the tree and the preview are told, so a deleted workflow leaves the folders
                // and any rule display that referenced it.
                uxWorkflows.RemoveWorkflows(workflows);
                uxRulePreview.OnWorkflowsDeleted(workflows);
            }
            else if (notification.Type == DesignerNotificationType.WorkflowPublished)
            {
                // Only a first version is added to the tree; later versions are not added again
                // here.
                PublishedWorkflow newWorkflow = (notification as WorkflowPublishedNotification).WorkflowObject;
                bool updateroot = (notification as WorkflowPublishedNotification).PublishedFromRunWorkflow;

                if (newWorkflow != null && newWorkflow.IsFirstVersion)
                {
                    uxWorkflows.AddWorkflow(newWorkflow);
                }

                // Auto-select applies only when the notification carries a workflow and was not
                // published from a workflow run.
                if (!updateroot && newWorkflow != null
                    && ((WFSettings.Current.AutoSelectPublishedWorkflowInRuleManager 
                        && newWorkflow.IsFirstVersion)
                        || WFSettings.Current.AutoSelectUpdatedWorkflowInRuleManager))
                {
                    // The pane is activated and the recently published folder turned on before
                    // DoEvents processes pending messages. Those changes therefore take effect
                    // before SelectWorkflow looks in the Recent category.
                    DUIManagerBase.Instance.Form.Activate(this);
                    WFSettings.Current.RuleManagerShowRecentlyPublishedFolder = true;

                    Application.DoEvents();
                    uxWorkflows.SelectWorkflow(newWorkflow, WorkflowCategory.SpecialCategory.Recent);
                }
            }
            else if (notification.Type == DesignerNotificationType.ServerChanged || notification.Type == DesignerNotificationType.ConnectionIssueResolved)
            {
                // A new default connection replaces the children's connections when it differs
                // from either of them. A ConnectionIssueResolved notification also refreshes when
                // the connection is unchanged, as long as the application is connected. Errors
                // from creating the connection go to HandleException.
                bool needsRefresh = false;
                if (WorkflowApplication.Default.IsConnected)
                {
                    try
                    {
                        WorkflowConnection newConnection = WorkflowConnection.CreateDefaultConnection();
                        if (newConnection != uxWorkflows.Connection || newConnection != uxRulePreview.Connection)
                        {
                            uxWorkflows.Connection = newConnection;
                            uxRulePreview.Connection = newConnection;

                            needsRefresh = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }
                }

                if (needsRefresh || (WorkflowApplication.Default.IsConnected && notification.Type == DesignerNotificationType.ConnectionIssueResolved))
                {
                    DoRefresh();
                }
            }
            else if (notification.Type == DesignerNotificationType.RefreshRules)
            {
                uxRulePreview.RefreshRules();
            }
            else if (notification.Type == DesignerNotificationType.RulesCreated)
            {
                // Newly created rules may move their workflows between the active and inactive
                // rule folders.
                IEnumerable<StartingRule> rules = (notification as RulesCreatedNotification).StartingRules;

                RefreshActiveAndInactiveSpecialFolders(rules);
            }
        }

        /// <summary>
        /// Shows or hides one special category in the tree; the other categories are untouched.
        /// </summary>
        public void UpdateSpecialCategoryVisibilty(WorkflowCategory.SpecialCategory specialCategory, bool show)
        {
            if (show)
            {
                uxWorkflows.ShowSpecialCategory(specialCategory);
            }
            else
            {
                uxWorkflows.HideSpecialCategory(specialCategory);
            }
        }
        #endregion

        #region Methods

		/// <summary>
		/// Does nothing when already suspended. It stops the countdown timer without clearing
		/// timeLeft, so the remaining seconds are kept for resume.
		/// </summary>
		public void SuspendAutoRefreshAttempts()
		{
			if (!this.refreshingIsSuspended)
			{
				this.refreshingIsSuspended = true;
				this.uxRetryTimer.Stop();
			}
		}

		/// <summary>
		/// Restarts the timer only when a countdown was interrupted, that is when timeLeft is above
		/// zero. After DoRefresh zeroes timeLeft, resuming leaves the timer stopped.
		/// </summary>
		public void ResumeAutoRefreshAttempts()
		{
			if (this.refreshingIsSuspended)
			{            
				this.refreshingIsSuspended = false;
				if (this.timeLeft > 0)
				{
					this.uxRetryTimer.Start();
				}
			}
		}

		/// <summary>
		/// Switches between folder and filter mode, and returns false only when the user declines
		/// the confirmation. The prompt appears when confirmation is allowed, the preview has undo
		/// or redo data, and the setting asks for it. The mode name in the message comes from the
		/// current mode, so it names the mode being switched to. Answering Yes stores the dialog's
		/// ShowAgain value back into the setting. The requested value is applied even when it
		/// equals the current mode.
		/// </summary>
		public bool ToggleFilterMode(bool allowConfirm, bool filterMode)
		{
			if (allowConfirm
				&& this.uxRulePreview.HasUndoRedoData
				&& WFSettings.Current.RuleManagerConfirmSwitchModes)
			{
				string targetMode = this.filterMode ? Resources.RuleManager_SwitchMode_Folder : Resources.RuleManager_SwitchMode_Filter;
				string message = string.Format(Resources.RuleManager_SwitchModeWarning, targetMode);
				using (MessagePromptDialog dlg = new MessagePromptDialog(
						message, MessageBoxButtons.YesNo, MessageBoxDefaultButton.Button1,
						MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2))
				{
					dlg.Text = "Obnevio Workflow Designer";
					dlg.AllowKeyboardCancel = true;
					dlg.ShowAgain = false;

					DialogResult result = dlg.ShowDialogRtl(this);
					if (result == DialogResult.Yes)
					{
						WFSettings.Current.RuleManagerConfirmSwitchModes = dlg.ShowAgain;
					}
					else
					{
						return false;
					}
				}
			}

			this.filterMode = filterMode;

			Cursor.Current = Cursors.WaitCursor;

			// The heading over the left pane names the active mode.
			this.uxWorkflowsLabel.Text = this.filterMode ? Resources.RuleManager_FilterStartingRules : Resources.RuleManager_Workflows;

			// The tooltip is deactivated around SetToolTip so the new description is picked up
			// instead of the one already showing. Before load, OnLoad creates it for the current mode.
			if (this.uxToolTip != null)
			{
				this.uxToolTip.Active = false;
				// FilterMode is read after the assignment, so the tooltip describes the mode the
				// link will switch to next.
				this.uxToolTip.SetToolTip(this.uxToggleFilterMode, this.FilterMode ? Resources.RuleManager_FolderMode_Desc : Resources.RuleManager_FilterMode_Desc);
				this.uxToolTip.Active = true;
			}

			// If we've connected successfully then show the appropriate panel
			if (this.lastError == null)
			{
				if (this.filterMode)
				{
					this.ShowFilterControl();
				}
				else
				{
					this.ShowWorkflowTree(false);
				}
			}

			// Runs even when lastError is set, so the preview's filter and target always match the
			// new mode.
			this.UpdateRulePreviewTarget();

			Cursor.Current = Cursors.Default;

			return true;
		}

		/// <summary>
		/// Restores state written by WriteXml. Attributes are read first, while the reader still
		/// sits on the start element. For a non-empty element, a child IsFilterMode element
		/// overrides the attribute, and a differing mode is applied through ToggleFilterMode
		/// without confirmation. The preview then reads its own content, and an optional
		/// TreeRefreshState becomes the tree's initial state; after that the reader must be on the
		/// end element. Defaults of -1 mark the width and height as absent.
		/// </summary>
		public void ReadXml(XmlReader reader)
		{
			bool isFilterMode = XmlUtility.GetAttributeAsBoolean(reader, XmlAttributeFilterMode, false);
            float splitDist = XmlUtility.GetAttributeAsSingle(reader, XmlAttributeWorkflowListWidth, -1f);
            int startingRulesHeight = XmlUtility.GetAttributeAsInt32(reader, XmlAttributeStartingRulesHeight, -1);

			if (reader.IsEmptyElement)
			{
				reader.Read();
			}
			else
			{
				reader.ReadStartElement(XmlElementName);
				if (reader.IsStartElement(XmlElementFilterMode))
				{
					isFilterMode = reader.ReadElementContentAsBoolean(XmlElementFilterMode, string.Empty);
				}
                if (isFilterMode != FilterMode)
                    ToggleFilterMode(false, isFilterMode);

                uxRulePreview.ReadXml(reader);
				if (reader.IsStartElement("TreeRefreshState"))
				{
					uxWorkflows.InitialState = new WorkflowCategoryTree.RefreshStateInfo();
					uxWorkflows.InitialState.ReadXml(reader);
				}

				reader.ReadEndElement();
			}

            // The list width is stored as a fraction of the control width. For example, 0.25 at a
            // width of 800 gives 200, which is applied only if both panels keep their minimum
            // sizes. Any fraction strictly between 0 and 1 marks the layout as initialized, even
            // when the computed distance is rejected or setting it throws.
            if (splitDist > 0 && splitDist < 1)
            {
                try
                {
                    int newSplitDist = (int)(splitDist * base.Width);
                    if (newSplitDist >= uxContainer.Panel1MinSize && newSplitDist <= base.Width - uxContainer.Panel2MinSize)
                    {
                        this.uxContainer.SplitterDistance = newSplitDist;
                    }
                }
                catch
                {
                    //swallow exception
                }

                this.initialized = true;
            }

            // Non-positive values, including the -1 default, leave the preview's height as it is.
            if (startingRulesHeight > 0)
            {
                this.uxRulePreview.StartingRulesHeight = startingRulesHeight;
            }
		}

		/// <summary>
		/// Writes the mode and layout as attributes, then the preview's content, then the tree's
		/// refresh state when there is one, in the order ReadXml reads them. The width is written
		/// as SplitterDistance divided by the container width, for example 200 / 800 = 0.25.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteStartElement(XmlElementName);
			XmlUtility.WriteAttributeString(writer, "IsFilterMode", this.FilterMode);
            XmlUtility.WriteAttributeString(writer, XmlAttributeWorkflowListWidth, (float)uxContainer.SplitterDistance / uxContainer.Width);
            XmlUtility.WriteAttributeString(writer, XmlAttributeStartingRulesHeight, uxRulePreview.StartingRulesHeight);

            this.uxRulePreview.WriteXml(writer);

			WorkflowCategoryTree.RefreshStateInfo refreshState = uxWorkflows.GetRefreshState();
			if (refreshState != null)
			{
				refreshState.WriteXml(writer);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Raises the Load event.
		/// </summary>
		/// <param name="e">An EventArgs containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			// Creates the tooltip once, with right-to-left layout matching the control;
			// ToggleFilterMode updates its text afterwards. Both delays are 1000 ms.
			base.OnLoad(e);

			if (this.uxToolTip == null)
			{
				this.uxToolTip = new Obnevio.UI.ToolTip((this.RightToLeft == RightToLeft.Yes));
				this.uxToolTip.InitialDelay = 1000;
				this.uxToolTip.ReshowDelay = 1000;
				this.uxToolTip.SetToolTip(this.uxToggleFilterMode, this.FilterMode ? Resources.RuleManager_FolderMode_Desc : Resources.RuleManager_FilterMode_Desc);
			}
		}

		/// <summary>
		/// F5 refreshes. Ctrl+Z and Ctrl+Y are consumed even when there is nothing to undo or redo,
		/// so they never reach the base handling. Other keys pass through.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.F5)
			{
                CommandTracker.RecordCommand("RuleManager.Refresh", "CommandKey");
				DoRefresh();
				return true;
			}
			
			if (keyData == (Keys.Control | Keys.Z))
			{
				if (this.CanUndo())
				{
					CommandTracker.RecordCommand("RuleManager.Undo", "CommandKey");
					this.Undo();
				}
				return true;
			}
			
			if (keyData == (Keys.Control | Keys.Y))
			{
				if (this.CanRedo())
				{
					CommandTracker.RecordCommand("RuleManager.Redo", "CommandKey");
					this.Redo();
				}

				return true;
			}
			
			return base.ProcessDialogKey(keyData);
		}

        /// <summary>
        /// Raises ShowEditRuleWizard only when a handler is subscribed; OnShowCreateRuleWizard
        /// below follows the same pattern.
        /// </summary>
        protected virtual void OnShowEditRuleWizard(object sender, StartingRulesControl.ShowEditRuleWizardEventArgs e)
        {
            if (ShowEditRuleWizard != null)
                ShowEditRuleWizard(sender, e);
        }

        protected virtual void OnShowCreateRuleWizard(object sender, StartingRulesControl.ShowCreateRuleWizardEventArgs e)
        {
            if (ShowCreateRuleWizard != null)
                ShowCreateRuleWizard(sender, e);
        }

        /// <summary>
        /// Shows the pane's help topic and marks the request handled before the base handler runs.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Rule Manager Pane", true, HelpEventSource.Menu);
            hevent.Handled = true;

            base.OnHelpRequested(hevent);
        }

		#endregion

		#region Private Methods

		/// <summary>
		/// Routes tree notifications. Server failures and failed search additions go to
		/// HandleException. Selecting the root category in folder mode reveals the tree, optionally
		/// expands All Workflows, and re-enables the mode link that DoRefresh disabled. Selection
		/// changes retarget the preview. Every notification is marked handled.
		/// </summary>
		private void Workflows_Notify(object sender, WorkflowCategoryTree.NotificationEventArgs e)
		{
			if (e.Notification == WorkflowCategoryTree.Notification.ServerOperationFailed || e.Notification == WorkflowCategoryTree.Notification.ServerConnectionFailed)
			{
				this.HandleException((Exception)e.Data);
			}
			else if (e.Notification == WorkflowCategoryTree.Notification.RootFolderSelected)
			{
                if (e.Data is WorkflowCategory && ((WorkflowCategory)e.Data).IsRootCategory && !this.FilterMode)
                {
					this.ShowWorkflowTree(false);
					if (WFSettings.Current.RuleManagerAutoExpandAllWorkflowsFolder)
					{
						this.uxWorkflows.ExpandSpecialCategory(WorkflowCategory.SpecialCategory.AllWorkflows);
					}
					this.uxToggleFilterMode.Enabled = true;
				}
			}
			else if (e.Notification == WorkflowCategoryTree.Notification.RefreshCommandIssued)
			{
				this.uxRulePreview.RefreshRules();
			}
			else if (e.Notification == WorkflowCategoryTree.Notification.ObjectSelected || e.Notification == WorkflowCategoryTree.Notification.CategorySelected)
			{
				this.UpdateRulePreviewTarget();
			}
            else if (e.Notification == WorkflowCategoryTree.Notification.AddSearchResultsFailed)
            {
                HandleException((Exception)e.Data);
            }

			e.Handled = true;
		}

		/// <summary>
		/// Turns tree context commands into preview calls or asynchronous actions. For view, export
		/// and delete, the data is cast to PublishedWorkflow.
		/// </summary>
		private void Workflows_CommandIssued(object sender, RuleManagerTree.CommandIssuedEventArgs e)
		{
            if (e.Notification == RuleManagerTree.Command.CreateNewConditionRule)
            {
                uxRulePreview.CreateNewConditionRule();
            }
            else if (e.Notification == RuleManagerTree.Command.CreateNewScheduleRule)
            {
                uxRulePreview.CreateNewScheduleRule();
            }
			else if (e.Notification == RuleManagerTree.Command.ViewWorkflow)
			{
				OpenWorkflowAction action = new OpenWorkflowAction((PublishedWorkflow)e.Data);
				action.BeginInvoke();
			}
			else if (e.Notification == RuleManagerTree.Command.ExportWorkflow)
			{
				DUIManagerBase.Instance.ExportWorkflows(new List<PublishedWorkflow>() {(PublishedWorkflow)e.Data} );
			}
			else if (e.Notification == RuleManagerTree.Command.DeleteWorkflow)
			{
                DeleteWorkflowAction action = new DeleteWorkflowAction(((PublishedWorkflow)e.Data).Id);
                action.BeginInvoke();
            }
			else if (e.Notification == RuleManagerTree.Command.ShowOptions)
			{
            	DUIManagerBase.Instance.ShowOptionsDialog(typeof(RuleManagerOptions));
			}
            else if (e.Notification == RuleManagerTree.Command.ShowHelp)
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Rule Manager Pane", true, HelpEventSource.ContextMenu);
            }

			e.Handled = true;
		}

		/// <summary>
		/// Rule changes refresh the active and inactive folders for the affected workflows.
		/// Creation and deletion are also reported as designer notifications with this control as
		/// the source. StartingRulesLoaded re-enables the mode link that DoRefresh disabled.
		/// </summary>
		private void RulePreview_Notify(object sender, StartingRulesControl.NotificationEventArgs e)
		{
			if (e.Notification == StartingRulesControl.Notification.StartingRuleCreated 
				|| e.Notification == StartingRulesControl.Notification.StartingRuleDeleted
                || e.Notification == StartingRulesControl.Notification.StartingRuleEnabled
				|| e.Notification == StartingRulesControl.Notification.StartingRuleDisabled)
			{
                // The payload may be a single StartingRule or an array; a single rule is wrapped
                // in a one-element array so the folder update receives one shape.
                StartingRule[] affectedRules = null;
                if (e.Data is StartingRule)
                {
                    affectedRules = new StartingRule[] { (StartingRule)e.Data };
                }
                else if (e.Data is StartingRule[])
                {
                    affectedRules = (StartingRule[])e.Data;
                }

                RefreshActiveAndInactiveSpecialFolders(affectedRules);
			}

            if (e.Notification == StartingRulesControl.Notification.StartingRuleCreated)
			{
                if (e.Data is StartingRule)
                {
                    DesignerNotification notification = new RulesCreatedNotification((StartingRule)e.Data);
                    QueueNotificationAction.Report(notification, this);
                }
                else if (e.Data is StartingRule[])
                {
                    DesignerNotification notification = new RulesCreatedNotification((StartingRule[])e.Data);
                    QueueNotificationAction.Report(notification, this);
                }
			}
            else if (e.Notification == StartingRulesControl.Notification.StartingRuleDeleted)
			{
                if (e.Data is StartingRule)
                {
                    DesignerNotification notification = new RulesDeletedNotification((StartingRule)e.Data);
                    QueueNotificationAction.Report(notification, this);
                }
                else if (e.Data is StartingRule[])
                {
                    DesignerNotification notification = new RulesDeletedNotification((StartingRule[])e.Data);
                    QueueNotificationAction.Report(notification, this);
                }
            }
            else if (e.Notification == StartingRulesControl.Notification.StartingRulesLoaded)
			{
				this.uxToggleFilterMode.Enabled = true;
			}
			else if (e.Notification == StartingRulesControl.Notification.Exception)
			{
				this.HandleException((Exception)e.Data);
			}

            e.Handled = true;
		}

        /// <summary>
        /// Moves each affected workflow into the special folder that matches its current rule
        /// state. Workflows are collected without duplicates, so rules R1 and R2 of workflow A plus
        /// R3 of B refresh A and B once each. Each workflow is refreshed before HasActiveRules is
        /// read, then added to one folder and removed from the other. Tree updates are suspended
        /// for the whole batch and resumed in finally, and errors go to HandleException.
        /// </summary>
        private void RefreshActiveAndInactiveSpecialFolders(IEnumerable<StartingRule> startingRules)
        {
            try
            {
                this.uxWorkflows.BeginUpdate();
                List<PublishedWorkflow> affectedworkflows = new List<PublishedWorkflow>();
                foreach (StartingRule rule in startingRules)
                {
                    if (!affectedworkflows.Contains(rule.Workflow))
                        affectedworkflows.Add(rule.Workflow);
                }

                TreeNode resultNode;
                bool removed;
                foreach (PublishedWorkflow workflow in affectedworkflows)
                {
                    workflow.Refresh();
                    resultNode = null;
                    removed = false;
                    if (workflow.HasActiveRules)
                    {
                        resultNode = this.uxWorkflows.AddWorkflow(workflow, WorkflowCategory.SpecialCategory.HasActiveRules);
                        removed = this.uxWorkflows.RemoveWorkflow(workflow, WorkflowCategory.SpecialCategory.HasInactiveRules);
                    }
                    else
                    {
                        resultNode = this.uxWorkflows.AddWorkflow(workflow, WorkflowCategory.SpecialCategory.HasInactiveRules);
                        removed = this.uxWorkflows.RemoveWorkflow(workflow, WorkflowCategory.SpecialCategory.HasActiveRules);
                    }

                    // set selection only if the workflow is removed from a special category and added back into one
                    if (removed)
                    {
                        // Selects the node returned by AddWorkflow when there is one; otherwise it
                        // searches the matching category for the workflow.
                        if (resultNode != null)
                        {
                            this.uxWorkflows.SelectedNode = resultNode;
                            resultNode.EnsureVisible();
                        }
                        else
                        {
                            this.uxWorkflows.SelectWorkflow(workflow, workflow.HasActiveRules ?
                                                        WorkflowCategory.SpecialCategory.HasActiveRules : WorkflowCategory.SpecialCategory.HasInactiveRules);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                uxWorkflows.EndUpdate();
            }
        }

		/// <summary>
		/// Handles preview commands. A report is run for the workflow's name with WorkflowVersion
		/// set to -1. Refresh does a full DoRefresh in filter mode but only reloads the rules in
		/// folder mode.
		/// </summary>
		private void RulePreview_CommandIssued(object sender, StartingRulesControl.CommandIssuedEventArgs e)
		{
			if (e.Notification == StartingRulesControl.Command.ViewWorkflow)
			{
				OpenWorkflowAction action = new OpenWorkflowAction((PublishedWorkflow)e.Data);
				action.BeginInvoke();
			}
			else if (e.Notification == StartingRulesControl.Command.RunReport)
			{
				SearchFilterOptions filter = new SearchFilterOptions();
				PublishedWorkflow w = (PublishedWorkflow)e.Data;
				filter.WorkflowName = w.Name;
				filter.WorkflowVersion = -1;
				DUIManagerBase.Instance.RunWorkflowReport(filter);
			}
			else if (e.Notification == StartingRulesControl.Command.DeleteWorkflow)
			{
                DeleteWorkflowAction action = new DeleteWorkflowAction(((PublishedWorkflow)e.Data).Id);
                action.BeginInvoke();
			}
			else if (e.Notification == StartingRulesControl.Command.Refresh)
			{
                if (this.FilterMode)
                {
                    DoRefresh();
                }
                else
                {
                    this.uxRulePreview.RefreshRules();
                }
			}

			e.Handled = true;
		}

        private void RulePreview_ShowCreateRuleWizard(object sender, StartingRulesControl.ShowCreateRuleWizardEventArgs e)
        {
            OnShowCreateRuleWizard(sender, e);
        }

        private void RulePreview_ShowEditRuleWizard(object sender, StartingRulesControl.ShowEditRuleWizardEventArgs e)
        {
            OnShowEditRuleWizard(sender, e);
        }

		/// <summary>
		/// Manual retry from the error panel; DoRefresh also stops the countdown.
		/// </summary>
		private void ManualRefresh_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            CommandTracker.RecordCommand("RuleManager.Refresh", "UIElement");
			this.DoRefresh();
		}

		/// <summary>
		/// Shows lastError when it is set. ShowErrorPanel hides this link for null errors and for
		/// the connection-issue instance.
		/// </summary>
		private void ErrorDetailsLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            CommandTracker.RecordCommand("RuleManager.ErrorDetails", "UIElement");
			if (this.lastError != null)
			{
				ShortErrorDialog.ShowDialog(this.lastError, this);
			}
		}

		/// <summary>
		/// Closes the pane from the error panel.
		/// </summary>
		private void CloseLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            CommandTracker.RecordCommand("RuleManager.Close", "UIElement");
			DUIManagerBase.Instance.Form.CloseWindow(this);
		}

		/// <summary>
		/// A user-initiated switch, so the confirmation prompt is allowed; a declined prompt leaves
		/// the mode unchanged.
		/// </summary>
		private void ToggleFilterMode_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            CommandTracker.RecordCommand("RuleManager.ToggleFilterMode", "UIElement");
			this.ToggleFilterMode(true, !this.filterMode);
		}

		/// <summary>
		/// Filter edits reach the preview only in filter mode. In folder mode the filter is applied
		/// later by UpdateRulePreviewTarget when the mode switches.
		/// </summary>
		private void FilterControl_FilterChanged(object sender, EventArgs e)
		{
			if (this.FilterMode)
			{
				this.uxRulePreview.Filter = this.uxFilterControl.Filter;
			}
		}

		/// <summary>
		/// Filter toolbar commands; Refresh runs a full DoRefresh.
		/// </summary>
		private void FilterControl_CommandIssued(object sender, StartingRulesFilterControl.CommandIssuedEventArgs e)
		{
			if (e.Notification == StartingRulesFilterControl.Command.Refresh)
			{
				this.DoRefresh();
			}
			else if (e.Notification == StartingRulesFilterControl.Command.ShowOptions)
			{
				DUIManagerBase.Instance.ShowOptionsDialog(typeof(RuleManagerOptions));
			}
            else if (e.Notification == StartingRulesFilterControl.Command.ShowHelp)
            {
                LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, "Search Starting Rules", true, HelpEventSource.ToolbarButton);
            }
		}

		/// <summary>
		/// Fires every 1000 ms while the error panel counts down. With RetryWait at 10, the label
		/// reads 10, then 9 down to 1. The tenth tick reaches 0 and calls DoRefresh, which stops
		/// the timer.
		/// </summary>
		private void RetryTimer_Tick(object sender, EventArgs e)
		{
			this.timeLeft--;

			if (this.timeLeft <= 0)
			{
				this.DoRefresh();
			}
			else
			{
				this.uxTimerLabel.Text = string.Format(Resources.RuleManager_RefreshCountDown, this.timeLeft);
			}
		}

		/// <summary>
		/// Runs on a worker thread. It opens the default application connection and reports
		/// IsConnected as a bool, or the exception if opening fails, and it touches no control.
		/// </summary>
		private void ConnectionWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				using (WorkflowApplication.Default.Open())
				{
					e.Result = WorkflowApplication.Default.IsConnected;
				}
			}
			catch (Exception ex)
			{
				e.Result = ex;
			}
		}

		/// <summary>
		/// Back on the UI thread, a true result continues as DoRefresh does for an application that
		/// is already connected. A false bool is not an Exception, so HandleException receives null
		/// and returns without changing the display.
		/// </summary>
		private void ConnectionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Result is bool && (bool)e.Result)
			{
				if (this.FilterMode)
				{
					this.UpdateRulePreviewTarget();
				}
				else
				{
					if (this.uxWorkflows.RefreshAll())
					{
						new UpdateWorkflowListingAction().BeginInvoke();
					}
				}
			}
			else
			{
				this.HandleException(e.Result as Exception);
			}
		}

		/// <summary>
		/// Double-clicking the splitter sizes the tree pane to the tree's preferred width plus 6.
		/// In right-to-left layout the distance counts from the other side: a width of 800, a
		/// splitter of 4 and an optimal width of 206 give 800 - 4 - 206 = 590.
		/// </summary>
		private void Container_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (this.uxContainer.SplitterRectangle.Contains(e.Location))
			{
				int optimalWidth = this.uxWorkflows.GetPreferredSize(false).Width + 6;

				this.uxContainer.SplitterDistance = (this.RightToLeft == RightToLeft.No ? optimalWidth : this.uxContainer.Width - this.uxContainer.SplitterWidth - optimalWidth);
			}
		}

		/// <summary>
		/// Caps the message label at the right panel's size so long messages stay within it.
		/// </summary>
		private void Container_Panel2_Resize(object sender, EventArgs e)
		{
			this.uxMessageLabel.MaximumSize = this.uxContainer.Panel2.Bounds.Size;
		}
		
		/// <summary>
		/// The tag holds the exception that HandleException stored; the label is enabled as a link
		/// only while one is attached.
		/// </summary>
		private void MessageLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
            CommandTracker.RecordCommand("RuleManager.MessageLabelClicked", "UIElement");

			ShortErrorDialog.ShowDialog((Exception)this.uxMessageLabel.Tag, this);
		}

		/// <summary>
		/// Switches the left pane to the workflow tree. With loading true it shows only the loading
		/// panel and processes pending messages so the panel paints before the reload. With loading
		/// false it reveals the tree and retargets the preview, but an empty tree first triggers
		/// DoRefresh, which calls back with loading true. Both paths clear the error state.
		/// </summary>
		private void ShowWorkflowTree(bool loading)
		{
			if (!loading && this.uxWorkflows.Nodes.Count == 0)
			{
				this.DoRefresh();
				return;
			}

			this.uxWorkflowsLabel.Visible = (!loading);
			this.uxWorkflows.Visible = (!loading);

			this.uxFilterControl.Visible = false;
			this.uxToggleFilterMode.Visible = (!loading);

			this.uxLoadingWorkflowPanel.Visible = loading;
			if (loading)
			{
				Application.DoEvents();
			}
			else
			{
				this.UpdateRulePreviewTarget();
			}

			this.showingErrorPanel = false;
			this.uxErrorPanel.Visible = false;
			this.uxContainer.Visible = true;
			this.lastError = null;

			if (loading)
			{
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Switches the left pane to the filter control, focuses its name field and shows the
		/// preview. The single-space message clears any stale error link, and then the preview is
		/// made visible again. The error state is cleared and pending messages are processed so the
		/// switch paints at once.
		/// </summary>
		private void ShowFilterControl()
		{
			this.uxWorkflowsLabel.Visible = true;
			this.uxWorkflows.Visible = false;

			this.uxLoadingWorkflowPanel.Visible = false;

			this.uxFilterControl.Visible = true;
			this.uxToggleFilterMode.Visible = true;

			this.uxFilterControl.SetFocusToName();

			this.Message = " ";
			this.uxRulePreview.Visible = true;

            this.showingErrorPanel = false;
			this.uxErrorPanel.Visible = false;
			this.uxContainer.Visible = true;

			this.lastError = null;

			Application.DoEvents();
		}

		/// <summary>
		/// Replaces the whole pane with the error panel and starts the retry countdown from
		/// RetryWait. When refreshing is suspended the timer is not started here;
		/// ResumeAutoRefreshAttempts starts it later. While the panel is already showing, a new
		/// failure only replaces lastError. The details link is shown only for a non-null exception
		/// other than the connection-issue instance.
		/// </summary>
		private void ShowErrorPanel(Exception exception)
		{
			if (this.showingErrorPanel)
			{
				this.lastError = exception;
				return;
			}

			this.showingErrorPanel = true;

			this.timeLeft = this.RetryWait;
			this.uxTimerLabel.Text = string.Format(Resources.RuleManager_RefreshCountDown, this.timeLeft);

			if (!refreshingIsSuspended)
			{
				this.uxRetryTimer.Start();
			}

			this.uxWorkflowsLabel.Visible = false;
			this.uxWorkflows.Visible = false;

			this.uxLoadingWorkflowPanel.Visible = false;

			this.uxFilterControl.Visible = false;
			this.uxToggleFilterMode.Visible = false;

			this.uxRulePreview.Visible = false;
			this.uxMessagePanel.Visible = false;

			this.uxContainer.Visible = false;

			this.uxErrorPanel.Visible = true;
			this.uxErrorDetailsLabel.Visible = (exception != null && exception != this.connectionIssueError);

			this.lastError = exception;
			Application.DoEvents();
		}

		/// <summary>
		/// Shows every non-null exception through BaseProject first, then decides how the pane
		/// reacts. A server-not-found error, direct or as the inner exception, brings up the error
		/// panel. An object-not-found error with a tree selection asks whether to refresh. Anything
		/// else becomes a clickable message that opens the error details.
		/// </summary>
		private void HandleException(Exception exception)
		{
			if (exception == null)
			{
				return;
			}

			BaseProject.ShowErrorMessage(exception, true);
			
			if (exception is WorkflowServerNotFoundException || (exception.InnerException != null && exception.InnerException is WorkflowServerNotFoundException))
			{
				ShowErrorPanel(exception);
			}
			else if (exception is WfsoObjectNotFoundException && this.uxWorkflows.SelectedNode != null)
			{
				WfsoObjectNotFoundException notFoundEx = (WfsoObjectNotFoundException)exception;
                    
				// Check to see if it is a ruler transfer
				if (notFoundEx.TransferType == KnownTransfer.StartingRule.ToString())
				{
                    // The message names the first selected starting rule, the selected tree node
                    // and the server; answering Yes reloads the rules.
                    String template = Obnevio.Workflow.Resources.RuleManager_StartingRuleNotFoundError;
                    String caption = Obnevio.Workflow.Resources.RuleManager_StartingRuleNotFound;
                    StartingRulesControl ruleControl = (StartingRulesControl)uxRulePreview.StartingRulesControl;
                    String body = String.Format(template, ruleControl.SelectedStartingRules[0].Name, this.uxWorkflows.SelectedNode.Text, this.uxWorkflows.Connection.ServerName);

                    DialogResult result = RtlMessageBox.Show(this, body, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
					if (result == DialogResult.Yes)
					{
						this.uxRulePreview.RefreshRules();
						return;
					}
				}
				else
                {
                    // The prompt text depends on whether a workflow or a category is selected.
                    // With neither, no dialog is shown and result stays No. Yes refreshes the
                    // parent node, processes pending messages, and selects the parent again.
                    DialogResult result = DialogResult.No;

                    String template = String.Empty;
                    String caption = String.Empty;
                                        
                    if (uxWorkflows.SelectedWorkflow != null)
                    {
                        template = Obnevio.Workflow.Resources.RuleManager_WorkflowNotFoundError;
                        caption = Obnevio.Workflow.Resources.RuleManager_WorkflowNotFound;
                    }
                    else if (uxWorkflows.SelectedCategory != null)
                    {
                        template = Obnevio.Workflow.Resources.RuleManager_CategoryNotFoundError;
                        caption = Obnevio.Workflow.Resources.RuleManager_CategoryNotFound;
                    }

                    if (!String.IsNullOrEmpty(template))
                    {
                        String body = String.Format(template, this.uxWorkflows.SelectedNode.Text, this.uxWorkflows.Connection.ServerName, this.uxWorkflows.SelectedNode.Parent.Text);
                        result = RtlMessageBox.Show(this, body, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    }

                    if (result == DialogResult.Yes)
					{
						TreeNode selectedNode = this.uxWorkflows.SelectedNode.Parent;
						this.uxWorkflows.Refresh(selectedNode);
						Application.DoEvents();
						this.uxWorkflows.SelectedNode = selectedNode;
						return;
					}
				}
			}
			else
			{
				// The text is assigned before the tag and enabled state because the Message setter
				// clears both whenever the text changes.
				this.Message = exception.Message;

				this.uxMessageLabel.Tag = exception;
				this.uxMessageLabel.Enabled = true;
			}
		}

		/// <summary>
		/// Central reload path used by F5, the links, the retry timer and notifications. It cancels
		/// any countdown and shows the loading or filter UI. It also disables the mode link until a
		/// root-folder or rules-loaded notification re-enables it. When disconnected, the
		/// connection is opened on the background worker, and a call made while the worker is busy
		/// starts nothing new. When connected, the preview or the tree reloads directly, and a
		/// successful RefreshAll also starts UpdateWorkflowListingAction.
		/// </summary>
		private void DoRefresh()
		{
			this.timeLeft = 0;
			this.uxRetryTimer.Stop();

			this.uxToggleFilterMode.Enabled = false;

			if (this.FilterMode)
			{
				this.ShowFilterControl();
			}
			else
			{
				this.ShowWorkflowTree(true);
			}

			if (!WorkflowApplication.Default.IsConnected)
			{
				if (this.connectionWorker == null)
				{
					this.connectionWorker = new BackgroundWorker();
					this.connectionWorker.DoWork += new DoWorkEventHandler(ConnectionWorker_DoWork);
					this.connectionWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ConnectionWorker_RunWorkerCompleted);
				}

				if (!this.connectionWorker.IsBusy)
				{
					this.connectionWorker.RunWorkerAsync();
				}
			}
			else
			{
				if (this.FilterMode)
				{
					this.UpdateRulePreviewTarget();
				}
				else if (this.uxWorkflows.RefreshAll())
				{
					new UpdateWorkflowListingAction().BeginInvoke();
				}
			}
		}

        /// <summary>
        /// Add folde structure to a flat list of search result
        /// and refresh the ForlderView
        /// </summary>
        internal void AddSearchResults(WorkflowDefinitionSearchResults result)
        {
            // May be called from another thread; it re-invokes itself on the tree's UI thread and
            // returns. An empty result only sets a status message, without touching the tree or
            // activating the window.
            if (this.uxWorkflows.InvokeRequired)
            {
                this.uxWorkflows.Invoke(new Action<WorkflowDefinitionSearchResults>(this.AddSearchResults), new object[] { result });
                return;
            }
            
            if (result.ResultCount == 0)
            {
                BaseProject.SetStatusMessage(this, "No results found");
                return;
            }

            uxWorkflows.AddSearchResults(result);
            
            //Bring the application to the front
            DUIManagerBase.Instance.Form.Activate(this);
        }

        /// <summary>
        /// Refresh the folderview
        /// </summary>
        public void RefreshWorkflowTree()
        {
            // Marshals to the UI thread like AddSearchResults; any exception from the reload is
            // discarded.
            if (this.uxWorkflows.InvokeRequired)
            {
                this.uxWorkflows.Invoke(new Action(this.RefreshWorkflowTree));
                return;
            }

            try
            {
                if (uxWorkflows.RefreshAll())
                {
                    new UpdateWorkflowListingAction().BeginInvoke();
                }
            }
            catch { }
        }

		/// <summary>
		/// Updates the drawing to show data for the selected workflow or filter.
		/// </summary>
		private void UpdateRulePreviewTarget()
		{
			// In filter mode the preview gets the filter and an empty workflow target. In folder
			// mode it targets the selected workflow and passes lookup errors to HandleException.
			// With nothing selected, it shows a prompt message and a null target. The single-space
			// message clears any earlier prompt or error link.
			if (this.FilterMode)
			{
				this.uxRulePreview.Filter = this.uxFilterControl.Filter;
                this.uxRulePreview.Workflow = new WorkflowRulePreview.Target();
				
				this.Message = " ";
				this.uxRulePreview.Visible = true;
			}
			else
			{
                if (this.uxWorkflows.SelectedWorkflow != null)
                {
					try
					{
                        WorkflowReference workflow = this.uxWorkflows.SelectedWorkflow;
		            
                        this.uxRulePreview.Filter = null;
                        this.uxRulePreview.Workflow = new WorkflowRulePreview.Target(workflow.ReferencedWorkflow);

                        this.Message = " ";
                        this.uxRulePreview.Visible = true;
					}
                    catch (Exception ex)
					{
                        this.HandleException(ex);
					}
                }
				else
				{
					this.uxRulePreview.Visible = false;
					this.Message = Resources.RuleManager_SelectWorkflow;
					this.uxRulePreview.Filter = null;
                    this.uxRulePreview.Workflow = new WorkflowRulePreview.Target((PublishedWorkflow)null);
				}
			}
		}

		/// <summary>
		/// Walks up from the focused control towards this control and returns the first control
		/// implementing ISupportEditMenu. Returns null when focus lies outside this control or
		/// nothing on the path qualifies.
		/// </summary>
		private ISupportEditMenu GetEditMenuTarget()
		{
			Control currentControl = this.FindFocus();
			while (currentControl != null && currentControl != this)
			{
				if (currentControl is ISupportEditMenu)
				{
					return (ISupportEditMenu)currentControl;
				}

				currentControl = currentControl.Parent;
			}

			return null;
		}

		/// <summary>
		/// Keeps the mode link on the outer edge and stretches the heading over the remaining
		/// width: the link sits on the right in left-to-right layout and on the left in
		/// right-to-left layout.
		/// </summary>
		private void uxToggleFilterMode_Resize(object sender, EventArgs e)
		{
			if (this.RightToLeft == RightToLeft.No)
			{
				this.uxToggleFilterMode.Left = this.uxToggleFilterMode.Parent.Width - this.uxToggleFilterMode.Width;
				this.uxWorkflowsLabel.Bounds = new Rectangle(0, this.uxWorkflowsLabel.Top, this.uxToggleFilterMode.Left, this.uxWorkflowsLabel.Height);
			}
			else
			{
				this.uxToggleFilterMode.Left = 0;
				this.uxWorkflowsLabel.Bounds = new Rectangle(this.uxToggleFilterMode.Width, this.uxWorkflowsLabel.Top, this.uxWorkflowsLabel.Parent.Width - this.uxToggleFilterMode.Width, this.uxWorkflowsLabel.Height);
			}
		}

		/// <summary>
		/// Releases the components container only when disposing, but releases the error picture
		/// and its image in every case.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}

			if (this.uxErrorPicture != null)
			{
				if (this.uxErrorPicture.Image != null)
				{
					this.uxErrorPicture.Image.Dispose();
					this.uxErrorPicture.Image = null;
				}
                this.uxErrorPicture.Dispose();
			}
			
			base.Dispose(disposing);
		}

		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RuleManager));
            this.uxErrorPanel = new Obnevio.UI.AutoCenteringPanel();
            this.uxCloseLink = new Obnevio.UI.LfLinkLabel();
            this.uxErrorPicture = new System.Windows.Forms.PictureBox();
            this.uxManualRefresh = new Obnevio.UI.LfLinkLabel();
            this.uxTimerLabel = new System.Windows.Forms.Label();
            this.uxErrorDetailsLabel = new Obnevio.UI.LfLinkLabel();
            this.uxErrorLabel = new System.Windows.Forms.Label();
            this.uxRetryTimer = new System.Windows.Forms.Timer(this.components);
            this.uxContainer = new Obnevio.UI.RtlSplitContainer();
            this.uxToggleFilterMode = new Obnevio.UI.LfLinkLabel();
            this.uxWorkflowsLabel = new System.Windows.Forms.Label();
            this.uxLoadingWorkflowPanel = new Obnevio.UI.AutoCenteringPanel();
            this.uxLoadingWorkflowLabel = new System.Windows.Forms.Label();
            this.uxWorkflows = new Obnevio.Workflow.UI.RuleManagerTree();
            this.uxFilterControl = new Obnevio.Workflow.UI.StartingRulesFilterControl();
            this.uxRulePreview = new Obnevio.Workflow.UI.WorkflowRulePreview();
            this.uxMessagePanel = new Obnevio.UI.AutoCenteringPanel();
            this.uxMessageLabel = new Obnevio.UI.LfLinkLabel();
            this.uxErrorPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
            this.uxContainer.Panel1.SuspendLayout();
            this.uxContainer.Panel2.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.uxLoadingWorkflowPanel.SuspendLayout();
            this.uxMessagePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxErrorPanel
            // 
            this.uxErrorPanel.BackColor = System.Drawing.Color.White;
            this.uxErrorPanel.Controls.Add(this.uxCloseLink);
            this.uxErrorPanel.Controls.Add(this.uxErrorPicture);
            this.uxErrorPanel.Controls.Add(this.uxManualRefresh);
            this.uxErrorPanel.Controls.Add(this.uxTimerLabel);
            this.uxErrorPanel.Controls.Add(this.uxErrorDetailsLabel);
            this.uxErrorPanel.Controls.Add(this.uxErrorLabel);
            this.uxErrorPanel.ForeColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.uxErrorPanel, "uxErrorPanel");
            this.uxErrorPanel.Name = "uxErrorPanel";
            this.uxErrorPanel.RightToLeftLayout = false;
            // 
            // uxCloseLink
            // 
            resources.ApplyResources(this.uxCloseLink, "uxCloseLink");
            this.uxCloseLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxCloseLink.LookStupidLikeStandardLinkLabel = true;
            this.uxCloseLink.Name = "uxCloseLink";
            this.uxCloseLink.SpaceClicksLink = false;
            this.uxCloseLink.UseSystemPainting = true;
            this.uxCloseLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.CloseLink_LinkClicked);
            // 
            // uxErrorPicture
            // 
            resources.ApplyResources(this.uxErrorPicture, "uxErrorPicture");
            this.uxErrorPicture.Name = "uxErrorPicture";
            this.uxErrorPicture.TabStop = false;
            // 
            // uxManualRefresh
            // 
            resources.ApplyResources(this.uxManualRefresh, "uxManualRefresh");
            this.uxManualRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxManualRefresh.LookStupidLikeStandardLinkLabel = true;
            this.uxManualRefresh.Name = "uxManualRefresh";
            this.uxManualRefresh.SpaceClicksLink = false;
            this.uxManualRefresh.UseSystemPainting = true;
            this.uxManualRefresh.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ManualRefresh_LinkClicked);
            // 
            // uxTimerLabel
            // 
            resources.ApplyResources(this.uxTimerLabel, "uxTimerLabel");
            this.uxTimerLabel.BackColor = System.Drawing.Color.White;
            this.uxTimerLabel.ForeColor = System.Drawing.Color.Gray;
            this.uxTimerLabel.Name = "uxTimerLabel";
            // 
            // uxErrorDetailsLabel
            // 
            resources.ApplyResources(this.uxErrorDetailsLabel, "uxErrorDetailsLabel");
            this.uxErrorDetailsLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxErrorDetailsLabel.LookStupidLikeStandardLinkLabel = true;
            this.uxErrorDetailsLabel.Name = "uxErrorDetailsLabel";
            this.uxErrorDetailsLabel.SpaceClicksLink = false;
            this.uxErrorDetailsLabel.UseSystemPainting = true;
            this.uxErrorDetailsLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ErrorDetailsLabel_LinkClicked);
            // 
            // uxErrorLabel
            // 
            resources.ApplyResources(this.uxErrorLabel, "uxErrorLabel");
            this.uxErrorLabel.AutoEllipsis = true;
            this.uxErrorLabel.BackColor = System.Drawing.Color.White;
            this.uxErrorLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.uxErrorLabel.Name = "uxErrorLabel";
            // 
            // uxRetryTimer
            // 
            this.uxRetryTimer.Interval = 1000;
            this.uxRetryTimer.Tick += new System.EventHandler(this.RetryTimer_Tick);
            // 
            // uxContainer
            // 
            this.uxContainer.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Name = "uxContainer";
            // 
            // uxContainer.Panel1
            // 
            this.uxContainer.Panel1.BackColor = System.Drawing.SystemColors.Window;
            this.uxContainer.Panel1.Controls.Add(this.uxToggleFilterMode);
            this.uxContainer.Panel1.Controls.Add(this.uxWorkflowsLabel);
            this.uxContainer.Panel1.Controls.Add(this.uxLoadingWorkflowPanel);
            this.uxContainer.Panel1.Controls.Add(this.uxWorkflows);
            this.uxContainer.Panel1.Controls.Add(this.uxFilterControl);
            // 
            // uxContainer.Panel2
            // 
            this.uxContainer.Panel2.BackColor = System.Drawing.SystemColors.Window;
            this.uxContainer.Panel2.Controls.Add(this.uxRulePreview);
            this.uxContainer.Panel2.Controls.Add(this.uxMessagePanel);
            this.uxContainer.Panel2.Resize += new System.EventHandler(this.Container_Panel2_Resize);
            this.uxContainer.RightToLeftLayout = false;
            this.uxContainer.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.Container_MouseDoubleClick);
            // 
            // uxToggleFilterMode
            // 
            resources.ApplyResources(this.uxToggleFilterMode, "uxToggleFilterMode");
            this.uxToggleFilterMode.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxToggleFilterMode.LookStupidLikeStandardLinkLabel = true;
            this.uxToggleFilterMode.Name = "uxToggleFilterMode";
            this.uxToggleFilterMode.SpaceClicksLink = true;
            this.uxToggleFilterMode.TabStop = true;
            this.uxToggleFilterMode.UseSystemPainting = true;
            this.uxToggleFilterMode.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ToggleFilterMode_LinkClicked);
            this.uxToggleFilterMode.Resize += new System.EventHandler(this.uxToggleFilterMode_Resize);
            // 
            // uxWorkflowsLabel
            // 
            resources.ApplyResources(this.uxWorkflowsLabel, "uxWorkflowsLabel");
            this.uxWorkflowsLabel.AutoEllipsis = true;
            this.uxWorkflowsLabel.Name = "uxWorkflowsLabel";
            // 
            // uxLoadingWorkflowPanel
            // 
            this.uxLoadingWorkflowPanel.Controls.Add(this.uxLoadingWorkflowLabel);
            resources.ApplyResources(this.uxLoadingWorkflowPanel, "uxLoadingWorkflowPanel");
            this.uxLoadingWorkflowPanel.Name = "uxLoadingWorkflowPanel";
            this.uxLoadingWorkflowPanel.RightToLeftLayout = false;
            // 
            // uxLoadingWorkflowLabel
            // 
            this.uxLoadingWorkflowLabel.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.uxLoadingWorkflowLabel, "uxLoadingWorkflowLabel");
            this.uxLoadingWorkflowLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.uxLoadingWorkflowLabel.Name = "uxLoadingWorkflowLabel";
            // 
            // uxWorkflows
            // 
            this.uxWorkflows.AllowDrop = true;
            resources.ApplyResources(this.uxWorkflows, "uxWorkflows");
            this.uxWorkflows.AutoCollapseMode = false;
            this.uxWorkflows.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.uxWorkflows.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.uxWorkflows.FullRowSelect = true;
            this.uxWorkflows.HideSelection = false;
            this.uxWorkflows.HotTracking = true;
            this.uxWorkflows.InitialState = null;
            this.uxWorkflows.LabelEdit = true;
            this.uxWorkflows.LoadWorkflowsAsychronously = true;
            this.uxWorkflows.Name = "uxWorkflows";
            this.uxWorkflows.ShowRootLines = false;
            this.uxWorkflows.Sorted = true;
            // 
            // uxFilterControl
            // 
            this.uxFilterControl.Anchor = this.uxWorkflows.Anchor;
            this.uxFilterControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.uxFilterControl, "uxFilterControl");
            this.uxFilterControl.Name = "uxFilterControl";
            this.uxFilterControl.RightToLeftLayout = false;
            // 
            // uxRulePreview
            // 
            resources.ApplyResources(this.uxRulePreview, "uxRulePreview");
            this.uxRulePreview.BackColor = System.Drawing.SystemColors.Window;
            this.uxRulePreview.Name = "uxRulePreview";
            this.uxRulePreview.RightToLeftLayout = false;
            this.uxRulePreview.StartingRulesHeight = 191;
            // 
            // uxMessagePanel
            // 
            resources.ApplyResources(this.uxMessagePanel, "uxMessagePanel");
            this.uxMessagePanel.Controls.Add(this.uxMessageLabel);
            this.uxMessagePanel.Name = "uxMessagePanel";
            this.uxMessagePanel.RightToLeftLayout = false;
            // 
            // uxMessageLabel
            // 
            resources.ApplyResources(this.uxMessageLabel, "uxMessageLabel");
            this.uxMessageLabel.BackColor = System.Drawing.Color.White;
            this.uxMessageLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxMessageLabel.DisabledLinkColor = System.Drawing.Color.RoyalBlue;
            this.uxMessageLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(0)))), ((int)(((byte)(30)))));
            this.uxMessageLabel.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.uxMessageLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(0)))), ((int)(((byte)(30)))));
            this.uxMessageLabel.LookStupidLikeStandardLinkLabel = true;
            this.uxMessageLabel.Name = "uxMessageLabel";
            this.uxMessageLabel.SpaceClicksLink = false;
            this.uxMessageLabel.UseSystemPainting = true;
            this.uxMessageLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MessageLabel_LinkClicked);
            // 
            // RuleManager
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.uxErrorPanel);
            this.Controls.Add(this.uxContainer);
            this.Name = "RuleManager";
            this.uxErrorPanel.ResumeLayout(false);
            this.uxErrorPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxErrorPicture)).EndInit();
            this.uxContainer.Panel1.ResumeLayout(false);
            this.uxContainer.Panel1.PerformLayout();
            this.uxContainer.Panel2.ResumeLayout(false);
            this.uxContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
            this.uxContainer.ResumeLayout(false);
            this.uxLoadingWorkflowPanel.ResumeLayout(false);
            this.uxMessagePanel.ResumeLayout(false);
            this.uxMessagePanel.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		#endregion

    }
}
