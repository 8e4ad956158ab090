/*
 * Shows workflow starting rules in a grid with filtering, sorting, selection and a context menu,
 * and turns user actions into rule changes. Public calls such as SetStartingRules, RefreshRules,
 * EditRule, ToggleRulesState, Paste and Delete hand the work to the nested Manager. Manager
 * changes rules on the server, raises the wizard events through its weakly held host, records each
 * change in an undo history per workflow, and then calls the control's private On... handlers to
 * patch grid rows. Each row keeps its StartingRule in Tag. Every add, change or filter pass
 * re-runs FilterRow, so row visibility keeps up with the Filter property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.Controls;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Workflow.Objects;
using Obnevio.Serialization;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Implements ISupportEditMenu, so an outer menu can drive Undo, Redo, Copy, Paste, Delete and
    /// SelectAll. CanCut always returns false and Cut throws NotSupportedException, so cut is never
    /// offered.
    /// </summary>
    public class StartingRulesControl : RtlUserControl, ISupportEditMenu
    {
        #region Member Variables

        /// <summary>
        /// Created on first read of Connection when nothing has been assigned. It stays null after
        /// a failed attempt, so the next read tries again.
        /// </summary>
        private WorkflowConnection connection;
        /// <summary>
        /// Cached row images, built on first use by the matching properties. Each property hands
        /// out one shared instance, which SortCompare and GetStartTypeFromImageCell rely on when
        /// they compare by reference.
        /// </summary>
        private Image enabledImage;
        private Image disabledImage;
        private Image conditionImage;
        private Image clientImage;
        private Image scheduleImage;
        /// <summary>
        /// While true, RuleGrid_SelectionChanged still refreshes the links but does not raise
        /// SelectionChanged. It is set around bulk clears and the right-click selection so that
        /// listeners hear one event at the end instead of one per row.
        /// </summary>
        private bool suspendSelectionChangedEvent;
        /// <summary>
        /// Built lazily by StartingRulesManager and disposed in Dispose, which also resets its undo
        /// histories.
        /// </summary>
        private Manager manager;
        /// <summary>
        /// Null means the grid lists rules from several workflows. In that case the workflow column
        /// is shown, GetWorkflow asks the user to pick a workflow, and the view and delete workflow
        /// menu items appear. When set, it also selects which undo history Manager uses.
        /// </summary>
        private PublishedWorkflow workflow;
        /// <summary>
        /// Null shows every row; FilterRow checks this before looking at any criterion.
        /// </summary>
        private StartingRulesFilter filter;
        /// <summary>
        /// Holds the failure from the last automatic connection attempt. It is cleared on success
        /// and whenever Connection is assigned.
        /// </summary>
        private Exception connectionException;

        #endregion

        #region Public events and structures

        /// <summary>
        /// The data passed with each notification depends on the kind: a StartingRule array for
        /// enable, disable and delete; a single rule or an array for create (single from the
        /// wizards, array from paste); null for StartingRulesLoaded; and the caught Exception for
        /// Exception.
        /// </summary>
        public enum Notification
        {
            StartingRuleEnabled,
            StartingRuleDisabled,
            StartingRuleCreated,
            StartingRuleDeleted,
            StartingRulesLoaded,
            Exception
        }

        /// <summary>
        /// Concrete argument type for Notify; the base generic class carries the notification kind
        /// and its data.
        /// </summary>
        public class NotificationEventArgs : NotificationEventArgs<Notification>
        {
            public NotificationEventArgs(Notification notification, object data) : base(notification, data) { }
        }

        /// <summary>
        /// Raised through CommandIssued for actions the control leaves to its owner. ViewWorkflow
        /// and DeleteWorkflow carry the PublishedWorkflow of the first selected rule, and Refresh
        /// carries null.
        /// </summary>
        public enum Command
        {
            ViewWorkflow,
            DeleteWorkflow,
            Refresh,
            RunReport,
        }

        public class CommandIssuedEventArgs : NotificationEventArgs<Command>
        {
            public CommandIssuedEventArgs(Command command, object data) : base(command, data) { }

            public string AdditionalData { get; set; }
        }

        /// <summary>
        /// Passed to ShowEditRuleWizard. The handler answers by setting Value, which
        /// OnShowEditRuleWizard returns. A null Value, or no handler at all, makes Manager treat
        /// the edit or paste as cancelled.
        /// </summary>
        public class ShowEditRuleWizardEventArgs : RequestEventArgs<StartingRule>
        {
            private PublishedWorkflow workflow;
            private StartingRule rule;
            private bool paste;

            public ShowEditRuleWizardEventArgs(PublishedWorkflow workflow, StartingRule rule, bool paste)
            {
                this.workflow = workflow;
                this.rule = rule;
                this.paste = paste;
            }

            public string WorkflowName
            {
                get { return workflow.Name; }
            }

            public PublishedWorkflow Workflow
            {
                get { return workflow; }
            }

            public StartingRule Rule
            {
                get { return rule; }
            }

            /// <summary>
            /// True when the wizard is shown for a rule built from copied data in PasteRules, and
            /// false for an ordinary edit from Manager.EditRule.
            /// </summary>
            public bool Paste
            {
                get { return paste; }
            }
        }

        /// <summary>
        /// Passed to ShowCreateRuleWizard. Manager.AddSchedule sets createNewSchedule to true and
        /// AddConditionRule sets it to false. The rule put into Value is what gets added to the
        /// grid and to the undo history.
        /// </summary>
        public class ShowCreateRuleWizardEventArgs : RequestEventArgs<StartingRule>
        {
            private bool createNewSchedule;
            private PublishedWorkflow workflow;

            public ShowCreateRuleWizardEventArgs(
                PublishedWorkflow workflow,
                bool createNewSchedule)
            {
                this.workflow = workflow;
                this.createNewSchedule = createNewSchedule;
            }

            public string WorkflowName
            {
                get
                {
                    return workflow.Name;
                }
            }

            public PublishedWorkflow PublishedWorkflow
            {
                get { return workflow; }
            }

            public bool CreateNewSchedule
            {
                get { return createNewSchedule; }
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Builds the child controls and then gives the context menu items their 16x16 images.
        /// </summary>
        public StartingRulesControl()
        {
            InitializeComponent();
            // The message link is clickable only while SetMessage has an exception attached.
            // Message_LinkClicked casts Tag to Exception, so it must not fire without one.
            uxMessage.Enabled = false;

            // Bold marks Edit as the item that a double-click on a row also performs.
            uxEditMenuItem.Font = new Font(uxEditMenuItem.Font, FontStyle.Bold);

            // Each Icon is disposed when its using block ends. The bitmap made from it is a
            // separate object that stays with the menu item.
            using (Icon icon = new Icon(Resources.UndoIcon, 16, 16))
            {
                uxUndoMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.RedoIcon, 16, 16))
            {
                uxRedoMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.CopyIcon, 16, 16))
            {
                uxCopyMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.PasteIcon, 16, 16))
            {
                uxPasteMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.DeleteIcon, 16, 16))
            {
                uxDeleteMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.Schedule, 16, 16))
            {
                uxAddScheduleMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.Rule, 16, 16))
            {
                uxAddRuleMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.Download, 16, 16))
            {
                uxViewWorkflowMenuItem.Image = icon.ToBitmap();
            }

            using (Icon icon = new Icon(Resources.DeleteWorkflow, 16, 16))
            {
                uxDeleteWorkflowMenuItem.Image = icon.ToBitmap();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Reports finished operations and caught exceptions. Most public actions catch their
        /// failures and raise Exception here instead of throwing to the caller.
        /// </summary>
        public event EventHandler<NotificationEventArgs> Notify;

        public event EventHandler<CommandIssuedEventArgs> CommandIssued;

        /// <summary>
        /// Raised after selection changes made by the user or by the control, except while
        /// suspendSelectionChangedEvent is set; those batches end with one explicit call.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// A handler must put the new rule into Value; without a handler OnShowCreateRuleWizard
        /// returns null and nothing is added.
        /// </summary>
        public event EventHandler<ShowCreateRuleWizardEventArgs> ShowCreateRuleWizard;

        public event EventHandler<ShowEditRuleWizardEventArgs> ShowEditRuleWizard;

        #endregion

        #region Properties

        /// <summary>
        /// Reading creates the default connection when none exists. If creation throws, the getter
        /// returns null and keeps the exception in ConnectionException instead of throwing.
        /// Assigning a different connection clears that exception and makes Manager drop every undo
        /// history, because the recorded rule ids belong to the old server.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkflowConnection Connection
        {
            get
            {
                if (connection == null)
                {
                    try
                    {
                        connection = WorkflowConnection.CreateDefaultConnection();
                        connectionException = null;
                    }
                    catch (Exception e)
                    {
                        connection = null;
                        connectionException = e;
                    }
                }

                return connection;
            }
            set
            {
                if (connection != value)
                {
                    connection = value;
                    connectionException = null;

                    if (StartingRulesManager != null)
                    {
                        StartingRulesManager.OnServerChanged();
                    }
                }
            }
        }

        public Exception ConnectionException
        {
            get { return connectionException; }
        }

        /// <summary>
        /// Builds a new array from the grid's SelectedRows on each read, in that collection's
        /// order. It returns an empty array when nothing is selected, so callers that index [0]
        /// rely on an enabled link or menu item having checked the count first.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public StartingRule[] SelectedStartingRules
        {
            get
            {
                StartingRule[] rules = new StartingRule[uxRuleGrid.SelectedRows.Count];

                for (int i = 0; i < uxRuleGrid.SelectedRows.Count; ++i)
                {
                    rules[i] = (StartingRule)(uxRuleGrid.SelectedRows[i].Tag);
                }

                return rules;
            }
        }

        /// <summary>
        /// A null workflow shows the workflow column, because rows can come from several workflows.
        /// Any change re-balances the description column width. Since Manager keys its undo
        /// histories by this workflow's Id, changing it also changes which history CanUndo and
        /// CanRedo consult.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PublishedWorkflow Workflow
        {
            get { return workflow; }
            set
            {
                if (workflow != value)
                {
                    workflow = value;
                    uxWorkflowColumn.Visible = workflow == null;
                    UpdateDescriptionColumnWidth();
                }
            }
        }

        /// <summary>
        /// Replaces the grid contents. A non-null sequence is loaded and the first visible row
        /// becomes current and selected. Null clears the grid. Both paths end by refreshing
        /// messages, links and widths and then raising StartingRulesLoaded.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public void SetStartingRules(IEnumerable<StartingRule> startingRules)
        {
            if (startingRules != null)
            {
                LoadRules(startingRules);

                if (uxRuleGrid.Rows.Count > 0)
                {
                    uxRuleGrid.ClearSelection();
                    // A current cell has to lie in a visible column. When the workflow column at
                    // index 0 is hidden, the enabled column at index 1 is the first visible one.
                    int columnIndex = uxWorkflowColumn.Visible ? 0 : 1;

                    // Rows hidden by the filter are skipped. If every row is hidden, nothing is
                    // selected and UpdateFilterMessage reports that no rule matches.
                    foreach (DataGridViewRow row in uxRuleGrid.Rows)
                    {
                        if (row.Visible)
                        {
                            uxRuleGrid.CurrentCell = row.Cells[columnIndex];
                            row.Selected = true;
                            break;
                        }
                    }
                }
                else
                {
                    // With an empty grid no selection change happens, so listeners are told
                    // directly that the selection is now empty.
                    OnSelectionChanged();
                }
            }
            else
            {
                // Clearing rows would raise a SelectionChanged event for each removed selection.
                // The flag swallows those, and one event follows below.
                suspendSelectionChangedEvent = true;
                uxRuleGrid.Rows.Clear();
                suspendSelectionChangedEvent = false;
                OnSelectionChanged();
            }

            // UpdateMessage runs first so that an error attached through SetMessage is kept.
            // UpdateFilterMessage then runs unconditionally after the width update and sets the
            // filter or empty-grid text.
            UpdateMessage();
            UpdateLinks();
            UpdateDescriptionColumnWidth();
            UpdateFilterMessage();

            OnNotify(Notification.StartingRulesLoaded, null);
        }

        /// <summary>
        /// Returns a read-only snapshot of the rows that pass the filter, in current sort order.
        /// Later grid changes do not alter a list already returned.
        /// </summary>
        public ReadOnlyCollection<StartingRule> VisibleStartingRules
        {
            get
            {
                List<StartingRule> visibleRules = new List<StartingRule>();
                foreach (DataGridViewRow row in uxRuleGrid.Rows)
                {
                    if (row.Visible)
                    {
                        visibleRules.Add((StartingRule)row.Tag);
                    }
                }

                return visibleRules.AsReadOnly();
            }
        }

        /// <summary>
        /// Applying a filter that StartingRulesFilter.IsEqual considers equal does nothing.
        /// Otherwise every row is re-filtered while layout and column autosizing are paused, and
        /// the earlier selection is restored for the rows that stay visible.
        /// </summary>
        public StartingRulesFilter Filter
        {
            get { return filter; }
            set
            {
                if (!StartingRulesFilter.IsEqual(filter, value))
                {
                    filter = value;

                    // perform the filtering
                    {
                        uxRuleGrid.SuspendLayout();

                        // temporarily turn off the autosizing because it interferes with row visibility
                        DataGridViewAutoSizeColumnMode[] oldAutoSizeColumnModes;
                        uxRuleGrid.SuspendColumnAutoSizing(out oldAutoSizeColumnModes);

                        // retrieve the current selection
                        ArrayList oldSelection = new ArrayList(uxRuleGrid.SelectedRows);

                        // deselect everything
                        uxRuleGrid.ClearSelection();

                        // update row visibility
                        foreach (DataGridViewRow row in uxRuleGrid.Rows)
                        {
                            // FilterRow sets only Visible. Cell values and Tag are left alone, so
                            // clearing the filter later shows the same rows again.
                            FilterRow(row);
                        }

                        // reselect the selected filters
                        foreach (DataGridViewRow row in oldSelection)
                        {
                            // Rows hidden by the new filter stay deselected, so
                            // SelectedStartingRules never returns a rule the user cannot see after
                            // a filter change.
                            if (row.Visible)
                            {
                                row.Selected = true;
                            }
                        }

                        // restore the autosizing for the columns
                        uxRuleGrid.ResumeColumnAutoSizing(oldAutoSizeColumnModes);

                        uxRuleGrid.ResumeLayout();

                        // update the description column width
                        UpdateDescriptionColumnWidth();

                        // set the message
                        UpdateFilterMessage();
                    }
                }
            }
        }

        /// <summary>
        /// Created on first use with this control as its host. Manager keeps only a weak reference
        /// to the control, so the manager does not keep a disposed control alive.
        /// </summary>
        private Manager StartingRulesManager
        {
            get
            {
                if (manager == null)
                {
                    manager = new Manager();
                    manager.Host = this;
                }
                return manager;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tag doubles as the error flag. A non-null exception marks the message as an error, which
        /// UpdateMessage and the last branch of UpdateFilterMessage leave in place. Passing null or
        /// whitespace text hides the label; for example, SetMessage(" ", null) hides it and clears
        /// the error.
        /// </summary>
        public void SetMessage(string message, Exception exception)
        {
            uxMessage.Text = message;
            uxMessage.Visible = !String.IsNullOrWhiteSpace(message);
            uxMessage.Tag = exception;
            uxMessage.Enabled = exception != null;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Rows are cleared before the shared images are disposed, because every row's cells point
        /// at those same image instances. The manager is disposed last, which drops its host
        /// reference and resets all undo histories.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose images
                if (components != null)
                {
                    components.Dispose();
                }
                uxRuleGrid.Rows.Clear(); // this will dispose of all the status images
                if (enabledImage != null)
                {
                    enabledImage.Dispose();
                    enabledImage = null;
                }
                if (disabledImage != null)
                {
                    disabledImage.Dispose();
                    disabledImage = null;
                }
                if (conditionImage != null)
                {
                    conditionImage.Dispose();
                    conditionImage = null;
                }
                if (scheduleImage != null)
                {
                    scheduleImage.Dispose();
                    scheduleImage = null;
                }
                // Dispose managers
                if (manager != null)
                {
                    manager.Dispose();
                    manager = null;
                }
            }

            base.Dispose(disposing);
        }

        // Fires the SelectionChanged event
        protected virtual void OnSelectionChanged()
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, EventArgs.Empty);
            }
        }

        // Fires the Notify event
        protected virtual void OnNotify(Notification notification, object data)
        {
            if (Notify != null)
            {
                Notify(this, new NotificationEventArgs(notification, data));
            }
        }

        // Fires the CommandIssued event
        protected virtual void OnCommandIssued(Command command, object data)
        {
            if (CommandIssued != null)
            {
                CommandIssued(this, new CommandIssuedEventArgs(command, data));
            }
        }

        // Fires the ShowEditRuleWizardEvent event
        protected virtual StartingRule OnShowEditRuleWizard(PublishedWorkflow workflow, StartingRule rule, bool paste)
        {
            // Returns null when nobody handles the event. Callers such as PasteRules and
            // Manager.EditRule read null as a cancelled wizard.
            if (ShowEditRuleWizard != null)
            {
                ShowEditRuleWizardEventArgs e = new ShowEditRuleWizardEventArgs(workflow, rule, paste);
                ShowEditRuleWizard(this, e);
                return e.Value;
            }
            return null;
        }

        // Fires the ShowCreateRuleWizardEvent event
        protected virtual StartingRule OnShowCreateRuleWizard(PublishedWorkflow workflow, bool createNewSchedule)
        {
            // Same contract as OnShowEditRuleWizard: the handler's Value is returned, or null when
            // there is no handler.
            if (ShowCreateRuleWizard != null)
            {
                ShowCreateRuleWizardEventArgs e = new ShowCreateRuleWizardEventArgs(workflow, createNewSchedule);
                ShowCreateRuleWizard(this, e);
                return e.Value;
            }
            return null;
        }

        #endregion

        #region Private Members

        #region Rule Management Methods

        /// <summary>
        /// Rebuilds every row from the sequence while layout and column autosizing are paused, then
        /// sorts and refreshes the links. It does not choose a selection; SetStartingRules and
        /// RefreshRules do that afterwards, each in its own way.
        /// </summary>
        private void LoadRules(IEnumerable<StartingRule> startingRules)
        {
            uxRuleGrid.SuspendLayout();

            // temporarily turn off the autosizing because it will kill performance
            DataGridViewAutoSizeColumnMode[] oldAutoSizeColumnModes;
            uxRuleGrid.SuspendColumnAutoSizing(out oldAutoSizeColumnModes);

            // temporarily turn off the selection changed event
            suspendSelectionChangedEvent = true;

            uxRuleGrid.Rows.Clear();

            // restore the selection changed event
            suspendSelectionChangedEvent = false;

            // All rows are built first and added with a single AddRange. Adding them one by one
            // would make the grid lay out and autosize after each row.
            List<DataGridViewRow> rows = new List<DataGridViewRow>();

            if (startingRules != null)
            {
                //  Create new rows
                DataGridViewRow row;
                foreach (StartingRule rule in startingRules)
                {
                    row = CreateRow(rule);
                    rows.Add(row);
                }
            }

            uxRuleGrid.Rows.AddRange(rows.ToArray());

            // restore the autosizing for the columns
            uxRuleGrid.ResumeColumnAutoSizing(oldAutoSizeColumnModes);

            uxRuleGrid.ResumeLayout();

            // Sorting waits until autosizing is back on, so that the re-applied sort column or the
            // default name order sees the finished row set.
            SortRules();
            UpdateLinks();
        }

        /// <summary>
        /// Builds a row whose cell values follow the grid's column order: workflow, enabled image,
        /// type image, name, description. The row keeps the rule in Tag and its effective rights,
        /// and is filtered before it is returned, so callers can test Visible straight away.
        /// </summary>
        private DataGridViewRow CreateRow(StartingRule rule)
        {
            // BackingObject must be a WorkflowStartingRuleInfo here; any other object makes the
            // cast throw and stops the whole load.
            WorkflowStartingRuleInfo info = (WorkflowStartingRuleInfo)rule.BackingObject;

            Image enabledImage = rule.IsActive ? EnabledImage : DisabledImage;
            Image startTypeImage = GetStartTypeImageFromType(info.StartType);
            string startTypeString = GetStringFromWorkflowStartType(info.StartType);
            string workflowName = info.WorkflowName;
            // An empty workflow name in the info falls back to the name of the rule's
            // PublishedWorkflow, so the workflow column and the workflow filter never see an empty
            // value from this path.
            if (String.IsNullOrEmpty(workflowName)) { workflowName = rule.Workflow.Name; }

            DataGridViewRuleRow row = new DataGridViewRuleRow();
            row.CreateCells(uxRuleGrid, new object[] {
                workflowName,
                enabledImage,
                startTypeImage,
                rule.Name,
                rule.Description});
            // The type column shows only an image, so its text goes in the tooltip. For
            // WorkflowStartType.None the text is null and no tooltip appears.
            row.Cells[uxTypeColumn.Index].ToolTipText = startTypeString;

            row.Tag = rule;
            // Rights are read once, when the row is built. UpdateRow does not read them again, so
            // UpdateLinks and CanDelete go on using the values from this moment.
            row.Rights = rule.GetEffectiveRights();

            // filter the row
            FilterRow(row);

            return row;
        }

        /// <summary>
        /// Rewrites the cells of an existing row from the rule in its Tag and re-runs the filter,
        /// because an edit can move a rule into or out of the filter. Rows with a null Tag are
        /// skipped. Callers replace Tag first and then call this.
        /// </summary>
        private void UpdateRow(DataGridViewRow row)
        {
            StartingRule rule = (StartingRule)row.Tag;
            if (rule != null)
            {
                WorkflowStartingRuleInfo info = (WorkflowStartingRuleInfo)rule.BackingObject;

                Image enabledImage = rule.IsActive ? EnabledImage : DisabledImage;
                Image startTypeImage = GetStartTypeImageFromType(info.StartType);
                string startTypeString = GetStringFromWorkflowStartType(info.StartType);
                // The name is taken from rule.WorkflowName here, whereas CreateRow reads it from
                // the backing info; both fall back to the workflow's own name when it is empty.
                string workflowName = rule.WorkflowName;
                if (string.IsNullOrEmpty(workflowName)) { workflowName = rule.Workflow.Name; }

                row.SetValues(new object[] {
                    workflowName,
                    enabledImage,
                    startTypeImage,
                    rule.Name,
                    rule.Description});

                // filter the row
                FilterRow(row);

                UpdateFilterMessage();
            }
        }

        /// <summary>
        /// Counts visible rows and picks a message. With 4 rows and 0 visible it reports that no
        /// rules satisfy the filter. With 0 rows it reports that there are no rules. Otherwise,
        /// when no error is attached, it hides the label by setting " ". The first two branches
        /// pass a null exception and so replace any error message.
        /// </summary>
        private void UpdateFilterMessage()
        {
            // update the count of visible rows
            int visibleRowCount = 0;
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                if (row.Visible)
                {
                    ++visibleRowCount;
                }
            }
            if (visibleRowCount == 0 && uxRuleGrid.Rows.Count > 0)
            {
                SetMessage(Resources.RuleManager_NoRulesSatisfyFilter, null);
            }
            else if (uxRuleGrid.Rows.Count == 0)
            {
                SetMessage(Resources.RuleManager_NoRules, null);
            }
            else if (uxMessage.Tag == null)
            {
                SetMessage(" ", null);
            }
        }

        /// <summary>
        /// Leaves an attached error message alone; only without one does it fall through to the
        /// filter and empty-grid messages.
        /// </summary>
        private void UpdateMessage()
        {
            if (uxMessage.Tag == null) // if we don't have an error
            {
                UpdateFilterMessage();
            }
        }


        /// <summary>
        /// Enables the link labels for the current selection and sets the toggle link text. Delete
        /// stays enabled only while every selected row whose rights are known has CanDelete; rows
        /// with null rights do not block it. Edit starts out enabled only for exactly one selected
        /// row.
        /// </summary>
        private void UpdateLinks()
        {
            bool deleteRuleLinkEnabled = uxRuleGrid.SelectedRows.Count > 0;
            bool toggleRuleStateLinkEnabled = uxRuleGrid.SelectedRows.Count > 0;
            bool editRuleLinkEnabled = uxRuleGrid.SelectedRows.Count == 1;

            // The cast holds because every row comes from CreateRow, which builds
            // DataGridViewRuleRow.
            foreach (DataGridViewRuleRow row in uxRuleGrid.SelectedRows)
            {
                // disable the delete if the user doesn't have delete permissions on one of the selections
                EffectiveRights rights = row.Rights;
                if (rights != null)
                {
                    deleteRuleLinkEnabled = rights.CanDelete ? deleteRuleLinkEnabled : false;
                    toggleRuleStateLinkEnabled = true;
                    editRuleLinkEnabled = true;
                }
            }

            uxDeleteRule.Enabled = deleteRuleLinkEnabled;
            uxToggleRuleState.Enabled = toggleRuleStateLinkEnabled;
            uxEditRule.Enabled = editRuleLinkEnabled;

            // update the toggle text
            DataGridViewRow currentRow = (uxRuleGrid.CurrentRow != null && uxRuleGrid.CurrentRow.Selected) ? uxRuleGrid.CurrentRow : (uxRuleGrid.SelectedRows.Count > 0) ? uxRuleGrid.SelectedRows[0] : null;
            // The text follows the current row when it is selected, else the first selected row.
            // For an enabled rule the link offers Disable. With no selection the previous text
            // stays.
            if (currentRow != null)
            {
                //update the toggle text based on the state of the currently selected row
                uxToggleRuleState.Text = ((StartingRule)currentRow.Tag).IsActive ? Resources.RuleManager_DisableRule : Resources.RuleManager_EnableRule;
            }
        }

        /// <summary>
        /// Makes the description column fill the width left over by the other visible columns. For
        /// example, a grid 600 wide with a visible 17-pixel scrollbar and other columns of 150, 30,
        /// 25 and 120 leaves 600 - 17 - 325 = 258, so the minimum becomes 255. The minimum never
        /// drops below 100, and the AllCells resize can still make the column wider for long
        /// descriptions.
        /// </summary>
        private void UpdateDescriptionColumnWidth()
        {
            // get the current width of the scrollbar
            int scrollbarWidth = 0;
            // The grid's vertical scrollbar is looked for as its second child control and checked
            // by type. A scrollbar that is present but hidden counts as 0 width.
            if (uxRuleGrid.Controls.Count > 1 && uxRuleGrid.Controls[1] is VScrollBar)
            {
                scrollbarWidth = uxRuleGrid.Controls[1].Visible ? uxRuleGrid.Controls[1].Width : 0;
            }

            int displayedWidth = uxRuleGrid.Width - scrollbarWidth;

            foreach (DataGridViewColumn col in uxRuleGrid.Columns)
            {
                // disregard Description column since we're setting its size
                // and disregard non-visible columns since we want them to be 0 width
                if (col != uxDescriptionColumn && col.Visible)
                {
                    displayedWidth -= col.Width;
                }
            }

            // The 3 pixels kept back stop the columns from filling the width exactly; a narrow
            // grid still gets a description column at least 100 wide, scrolling horizontally if
            // needed.
            uxDescriptionColumn.MinimumWidth = Math.Max(displayedWidth - 3, 100);
            uxRuleGrid.AutoResizeColumn(uxDescriptionColumn.Index, DataGridViewAutoSizeColumnMode.AllCells);
        }

        /// <summary>
        /// A row is shown only if it passes every active criterion: workflow name and rule name
        /// contain the filter text, its enabled state is included, its rule type is included, and
        /// its description contains the description text. For example, a disabled schedule rule
        /// with the filter's IncludeDisabled set but IncludeSchedules cleared is hidden. Row text
        /// is lowercased before Contains, while the filter strings are used as they are.
        /// </summary>
        private void FilterRow(DataGridViewRow row)
        {
            // if we have no filter, all rows are visible
            if (filter == null)
            {
                row.Visible = true;
                return;
            }

            bool showRow = true;

            StartingRule rule = (StartingRule)row.Tag;

            // filter based on rule workflow name
            if (!string.IsNullOrEmpty(filter.Workflow))
            {
                // The workflow test reads the displayed cell rather than the rule, so it matches
                // the same fallback name that CreateRow and UpdateRow put on screen.
                string ruleWorkflowName = ((string)row.Cells[uxWorkflowColumn.Index].Value).ToLower();
                showRow &= ruleWorkflowName.Contains(filter.Workflow);
            }

            // filter based on rule name
            if (!string.IsNullOrEmpty(filter.RuleName))
            {
                string ruleName = rule.Name.ToLower();
                showRow &= ruleName.Contains(filter.RuleName);
            }

            // filter based on rule status
            if (rule.IsActive)
            {
                showRow &= filter.IncludeEnabled;
            }
            else
            {
                showRow &= filter.IncludeDisabled;
            }

            // filter based on rule type
            if (rule is ConditionStartingRule)
            {
                showRow &= filter.IncludeConditions;
            }
            else if (rule is ScheduledStartingRule)
            {
                showRow &= filter.IncludeSchedules;
            }
            else if (rule is ClientStartingRule)
            {
                showRow &= filter.IncludeClientRules;
            }

            // With description text in the filter, a rule with an empty description can never
            // match, whatever the other criteria say.
            if (!string.IsNullOrEmpty(filter.RuleDescription))
            {
                if (!string.IsNullOrEmpty(rule.Description))
                {
                    showRow &= rule.Description.ToLower().Contains(filter.RuleDescription);
                }
                else // description is blank
                {
                    showRow = false;
                }
            }

            row.Visible = showRow;
        }

        #endregion

        #region RuleGrid Event Handlers

        /// <summary>
        /// The links are refreshed on every grid selection change, even while the public event is
        /// suspended, so the link states never lag behind the grid.
        /// </summary>
        private void RuleGrid_SelectionChanged(object sender, EventArgs e)
        {
            UpdateLinks();

            // fire our event
            if (!suspendSelectionChangedEvent)
            {
                OnSelectionChanged();
            }
        }

        #endregion

        #region uxLinkContainer Event Handlers

        #region uxNewRule Event Handlers

        /// <summary>
        /// Records the command and then starts the condition rule wizard; errors are handled inside
        /// CreateNewConditionRule.
        /// </summary>
        private void AddRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.AddRule", "UIElement");
            CreateNewConditionRule();
        }

        #endregion

        private void AddSchedule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            CreateNewScheduleRule();
        }

        #region uxEditRule Event Handlers

        /// <summary>
        /// The link is enabled only when something is selected, so index 0 exists. The rule is
        /// refreshed from the server before editing, and any failure is reported through Notify
        /// rather than thrown.
        /// </summary>
        private void EditRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.EditRule", "UIElement");
            try
            {
                SelectedStartingRules[0].Refresh();
                EditRule(SelectedStartingRules[0]);
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        #endregion

        #region uxToggleRuleState Event Handlers

        /// <summary>
        /// ToggleRulesState catches failures of the server call itself; this catch also covers
        /// errors before and after it, such as reading the reference row.
        /// </summary>
        private void ToggleRuleState_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.ToggleEnabled", "UIElement");
            try
            {
                ToggleRulesState();
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        #endregion

        #region uxMessage Event Handlers

        /// <summary>
        /// The label is enabled only while SetMessage holds an exception in Tag, so the cast
        /// receives that exception and the dialog shows its details.
        /// </summary>
        private void Message_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShortErrorDialog.ShowDialog((Exception)uxMessage.Tag, this);
        }

        #endregion

        #region uxDeleteRule Event Handlers

        /// <summary>
        /// Delete catches its own exceptions and reports them through Notify.
        /// </summary>
        private void DeleteRule_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.DeleteRule", "UIElement");
            Delete();
        }

        #endregion

        #endregion

        #region uxContextMenu Event Handlers

        #region Updating and setting appropriate menu item states

        /// <summary>
        /// Sets item states just before the menu shows. Edit needs exactly one selected row, while
        /// toggle needs at least one despite its variable name. Undo, redo, copy, paste and delete
        /// ask the matching Can methods. The workflow items are shown only when no workflow is
        /// bound, and they need exactly one selected rule.
        /// </summary>
        private void ContextMenu_Opening(object sender, CancelEventArgs e)
        {
            bool singleRowSelection = uxRuleGrid.SelectedRows.Count > 0;
            bool singleRuleSelected = uxRuleGrid.SelectedRows.Count == 1;

            uxEditMenuItem.Enabled = singleRuleSelected;
            uxToggleMenuItem.Enabled = singleRowSelection;

            uxUndoMenuItem.Enabled = CanUndo();
            uxRedoMenuItem.Enabled = CanRedo();
            uxCopyMenuItem.Enabled = CanCopy();
            uxPasteMenuItem.Enabled = CanPaste();
            uxDeleteMenuItem.Enabled = CanDelete();

            uxAddRuleMenuItem.Enabled = true;
            uxAddScheduleMenuItem.Enabled = true;

            // With a bound workflow every row belongs to it, so viewing or deleting "the rule's
            // workflow" from here is not offered.
            bool areWeForSelectedWorkflows = workflow == null;

            uxWorkflowSeparator.Visible = areWeForSelectedWorkflows;

            uxViewWorkflowMenuItem.Enabled = areWeForSelectedWorkflows && singleRuleSelected;
            uxViewWorkflowMenuItem.Visible = areWeForSelectedWorkflows;

            uxDeleteWorkflowMenuItem.Enabled = areWeForSelectedWorkflows && singleRuleSelected;
            uxDeleteWorkflowMenuItem.Visible = areWeForSelectedWorkflows;

            // update the toggle text
            DataGridViewRow currentRow = (uxRuleGrid.CurrentRow != null && uxRuleGrid.CurrentRow.Selected) ? uxRuleGrid.CurrentRow : (uxRuleGrid.SelectedRows.Count > 0) ? uxRuleGrid.SelectedRows[0] : null;
            // Uses the same choice of reference row as UpdateLinks and ToggleRulesState, so the
            // menu text matches what the toggle will do.
            if (currentRow != null)
            {
                //update the toggle text based on the state of the currently selected row
                uxToggleMenuItem.Text = ((StartingRule)currentRow.Tag).IsActive ? Resources.RuleManager_DisableRule : Resources.RuleManager_EnableRule;
            }
        }

        #endregion

        #region Menu item click handlers

        /// <summary>
        /// Dispatches on the clicked item. Most branches close the menu explicitly before acting,
        /// so it is already gone when a wizard, prompt or dialog opens. Each branch records the
        /// command with "ContextMenu" as its source.
        /// </summary>
        private void ContextMenu_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Handle custom menu items
            if (e.ClickedItem == uxEditMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Edit", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                try
                {
                    EditRule(SelectedStartingRules[0]);
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }
            else if (e.ClickedItem == uxToggleMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.ToggleEnabled", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                ToggleRulesState();
            }
            else if (e.ClickedItem == uxUndoMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Undo", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                Undo();
            }
            else if (e.ClickedItem == uxRedoMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Redo", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                Redo();
            }
            else if (e.ClickedItem == uxRefreshRulesItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.RefreshRules", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                // The control reloads nothing by itself here; whether the grid is refreshed
                // depends on the CommandIssued handler.
                OnCommandIssued(Command.Refresh, null);
            }
            else if (e.ClickedItem == uxCopyMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Copy", "ContextMenu");
                Copy();
            }
            else if (e.ClickedItem == uxPasteMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Paste", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                Paste();
            }
            else if (e.ClickedItem == uxDeleteMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.Delete", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                Delete();
            }
            else if (e.ClickedItem == uxAddRuleMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.NewRule", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                CreateNewConditionRule();
            }
            else if (e.ClickedItem == uxAddScheduleMenuItem)
            {
                Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.NewSchedule", "ContextMenu");
                uxContextMenu.Close(ToolStripDropDownCloseReason.ItemClicked);
                CreateNewScheduleRule();
            }
            else if (e.ClickedItem == uxViewWorkflowMenuItem)
            {
                try
                {
                    Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.ViewWorkflow", "ContextMenu");
                    // The item is enabled only for a single selected rule, so
                    // SelectedStartingRules has an entry at index 0. The owner receives the rule's
                    // workflow as command data.
                    PublishedWorkflow workflowToView = SelectedStartingRules[0].Workflow;
                    OnCommandIssued(Command.ViewWorkflow, workflowToView);
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }
            else if (e.ClickedItem == uxDeleteWorkflowMenuItem)
            {
                try
                {
                    Obnevio.Project.Feedback.CommandTracker.RecordCommand("StartingRules.DeletewWorkflow", "ContextMenu");
                    PublishedWorkflow workflowToDelete = SelectedStartingRules[0].Workflow;
                    OnCommandIssued(Command.DeleteWorkflow, workflowToDelete);
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }
        }

        #endregion

        #endregion

        #region uxRuleGrid Event Handlers

        /// <summary>
        /// Moving the current cell can change which row the toggle text follows, so the links are
        /// refreshed.
        /// </summary>
        private void RuleGrid_CurrentCellChanged(object sender, EventArgs e)
        {
            UpdateLinks();
        }

        /// <summary>
        /// Right-clicks do not change the selection in a DataGridView, so this handler applies
        /// left-click selection rules first, and the context menu then acts on the clicked row.
        /// Clicks on headers (index -1) or outside the grid are ignored. The SelectionChanged event
        /// is held back during the changes, and exactly one is raised in the finally block.
        /// </summary>
        private void RuleGrid_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right &&
                e.RowIndex >= 0 && e.RowIndex < uxRuleGrid.Rows.Count &&
                e.ColumnIndex >= 0 && e.ColumnIndex < uxRuleGrid.Columns.Count)
            {
                // set focus to the control
                uxRuleGrid.Focus();

                try
                {
                    // Temporarily disable SelectionChanged event on the uxRuleGrid so
                    // its child links aren't updated until their all done selecting
                    suspendSelectionChangedEvent = true;

                    DataGridViewRow clickedRow = uxRuleGrid.Rows[e.RowIndex];

                    if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
                    {
                        // handle the shift key by selecting everything between two selected indexes
                        if (uxRuleGrid.CurrentCell != null)
                        {
                            // Both bounds use CurrentRow before the current cell moves on the next
                            // line, because moving it changes CurrentRow. A Shift right-click on
                            // row 7 with row 3 current selects rows 3 to 7 and makes row 7
                            // current.
                            int firstIndex = Math.Min(e.RowIndex, uxRuleGrid.CurrentRow.Index);
                            int lastIndex = Math.Max(e.RowIndex, uxRuleGrid.CurrentRow.Index);
                            uxRuleGrid.CurrentCell = uxRuleGrid[e.ColumnIndex, e.RowIndex];
                            for (int i = firstIndex; i <= lastIndex; ++i)
                            {
                                uxRuleGrid.Rows[i].Selected = true;
                            }
                        }
                        else
                        {
                            uxRuleGrid.CurrentCell = uxRuleGrid[e.ColumnIndex, e.RowIndex];
                            clickedRow.Selected = true;
                        }
                    }
                    else
                    {
                        // Remember the previous selection
                        DataGridViewRow[] oldSelectedRows = new DataGridViewRow[uxRuleGrid.SelectedRows.Count];
                        // The old selection is copied out because ClearSelection below empties
                        // SelectedRows.
                        uxRuleGrid.SelectedRows.CopyTo(oldSelectedRows, 0);

                        bool controlIsPressed = (Control.ModifierKeys & Keys.Control) == Keys.Control;
                        bool rowWasAlreadySelected = clickedRow.Selected;
                        // Ctrl flips the clicked row's state; without Ctrl the clicked row always
                        // ends up selected.
                        bool newRowSelectedState = controlIsPressed ? !rowWasAlreadySelected : true;

                        // Clear and then reselect the other rows
                        uxRuleGrid.ClearSelection();
                        uxRuleGrid.CurrentCell = uxRuleGrid[e.ColumnIndex, e.RowIndex];

                        // The old selection comes back when Ctrl is held or the clicked row was
                        // already selected. So a plain right-click inside a multi-row selection
                        // keeps all of it, while a plain right-click on an unselected row leaves
                        // only that row selected.
                        if (controlIsPressed || rowWasAlreadySelected)
                        {
                            // Select the previous selection
                            foreach (DataGridViewRow row in oldSelectedRows)
                            {
                                row.Selected = true;
                            }
                        }

                        // Select the clicked-on row based on its previous selected state
                        clickedRow.Selected = newRowSelectedState;
                    }
                }
                finally // un-suspend the selection changed event on the grid
                {
                    suspendSelectionChangedEvent = false;

                    // fire the selection changed event
                    OnSelectionChanged();
                }
            }
        }

        /// <summary>
        /// The filler width depends on the grid width, so it is recomputed whenever the grid
        /// resizes.
        /// </summary>
        private void RuleGrid_Resize(object sender, EventArgs e)
        {
            UpdateDescriptionColumnWidth();
        }

        /// <summary>
        /// UpdateDescriptionColumnWidth resizes the description column itself, so reacting to that
        /// column's own width change would call the method again from inside its own resize.
        /// </summary>
        private void RuleGrid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // if someone resized a column, and it was not the description column
            // then update the width of the description column
            //
            if (e.Column != uxDescriptionColumn)
            {
                UpdateDescriptionColumnWidth();
            }
        }

        /// <summary>
        /// Image cells have no natural order, so the two image columns are compared through the
        /// values they stand for. All other columns fall through to the grid's default comparison
        /// because Handled stays false.
        /// </summary>
        private void RuleGrid_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == uxTypeColumn)
            {
                // Convert the image cells into an enum value
                WorkflowStartType valueOne = GetStartTypeFromImageCell(e.CellValue1);
                WorkflowStartType valueTwo = GetStartTypeFromImageCell(e.CellValue2);

                // The enum's own order decides, so ascending sorts by the numeric order of
                // WorkflowStartType.
                e.SortResult = valueOne.CompareTo(valueTwo);
                e.Handled = true;
            }
            else if (e.Column == uxEnabledColumn)
            {
                // Convert the image cells into bools
                bool valueOne = e.CellValue1 == DisabledImage;
                bool valueTwo = e.CellValue2 == DisabledImage;

                e.SortResult = valueOne.CompareTo(valueTwo);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A double-click on the enabled column toggles the whole selection, not just the clicked
        /// row. Anywhere else it edits the clicked row's rule. Header clicks, which have row index
        /// -1, are ignored.
        /// </summary>
        private void RuleGrid_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0 && e.RowIndex < uxRuleGrid.Rows.Count)
            {
                StartingRule startingRule = (StartingRule)uxRuleGrid.Rows[e.RowIndex].Tag;

                if (e.ColumnIndex == uxEnabledColumn.Index)
                {
                    ToggleRulesState();
                }
                else
                {
                    EditRule(startingRule);
                }
            }
        }

        #endregion

        #region Edit Actions

        /// <summary>
        /// Returns the bound workflow when there is one. Otherwise it asks the user with a
        /// single-choice workflow dialog and returns the first pick, or null when the dialog is
        /// cancelled or nothing was picked. Every caller skips its action on null.
        /// </summary>
        private PublishedWorkflow GetWorkflow()
        {
            // if we have a workflow bound, use it
            if (this.Workflow != null)
            {
                return this.Workflow;
            }

            // otherwise, prompt the user for a workflow
            using (SelectWorkflowDialog dialog = new SelectWorkflowDialog(this.Connection, false))
            {
                dialog.Title = Resources.RuleManager_SelectWorkflowDialog;
                dialog.ButtonText = Resources.RuleManager_SelectWorkflowDialogButton;
                dialog.Instructions = Resources.RuleManager_SelectWorkflowDialogInstructions;

                if (DUIManagerBase.Instance.ShowDialog(dialog) == DialogResult.OK &&
                    dialog.SelectedWorkflows != null &&
                    dialog.SelectedWorkflows.Count > 0)
                {
                    return dialog.SelectedWorkflows[0];
                }
            }

            return null;
        }

        /// <summary>
        /// Re-applies the user's last sort column and direction after rows change. With no sort
        /// yet, or SortOrder.None, it falls back to ascending by name.
        /// </summary>
        private void SortRules()
        {
            // honor our last sorted column, if there is none use name
            if (uxRuleGrid.SortedColumn != null && uxRuleGrid.SortOrder != SortOrder.None)
            {

                ListSortDirection direction = uxRuleGrid.SortOrder == SortOrder.Ascending ?
                    ListSortDirection.Ascending : ListSortDirection.Descending;

                uxRuleGrid.Sort(uxRuleGrid.SortedColumn, direction);
            }
            else
            {
                uxRuleGrid.Sort(uxNameColumn, ListSortDirection.Ascending);
            }
        }

        #region Event handlers exposed to the manager

        /// <summary>
        /// Called by Manager once a new rule exists on the server. The row is added and sorted into
        /// place. If the filter shows it, it becomes the only selection, so the user sees where it
        /// went; a hidden new rule leaves the selection as it was.
        /// </summary>
        private void OnRuleAdded(StartingRule ruleAdded)
        {
            // grab the current row
            DataGridViewRow rule = CreateRow(ruleAdded);
            uxRuleGrid.Rows.Add(rule);
            SortRules();

            // select the previous one
            if (rule.Visible)
            {
                uxRuleGrid.ClearSelection();
                // This uses the column of the current cell so the caret stays in the same column.
                // When no current cell exists, the first visible column is used instead.
                uxRuleGrid.CurrentCell = rule.Cells[uxRuleGrid.CurrentCell != null ? uxRuleGrid.CurrentCell.ColumnIndex : (uxWorkflowColumn.Visible ? 0 : 1)];
                rule.Selected = true;
            }

            UpdateMessage();
            UpdateLinks();
            UpdateDescriptionColumnWidth();
        }

        /// <summary>
        /// Batch form of OnRuleAdded, used for pasting and for undoing a multi-rule delete. The
        /// first visible new row becomes current and every visible new row is selected. An empty
        /// array changes nothing, not even the messages.
        /// </summary>
        private void OnRulesAdded(StartingRule[] rulesAdded)
        {
            if (rulesAdded.Length > 0)
            {
                // create the rules
                DataGridViewRow[] rules = new DataGridViewRow[rulesAdded.Length];
                List<DataGridViewRow> visibleRules = new List<DataGridViewRow>();
                for (int i = 0; i < rulesAdded.Length; ++i)
                {
                    rules[i] = CreateRow(rulesAdded[i]);
                    if (rules[i].Visible)
                    {
                        visibleRules.Add(rules[i]);
                    }
                }

                uxRuleGrid.Rows.AddRange(rules);
                SortRules();

                // select the previous ones
                if (visibleRules.Count > 0)
                {
                    uxRuleGrid.ClearSelection();
                    uxRuleGrid.CurrentCell = visibleRules[0].Cells[uxRuleGrid.CurrentCell != null ? uxRuleGrid.CurrentCell.ColumnIndex : (uxWorkflowColumn.Visible ? 0 : 1)];
                    foreach (DataGridViewRow row in visibleRules)
                    {
                        row.Selected = true;
                    }
                }

                UpdateMessage();
                UpdateLinks();
                UpdateDescriptionColumnWidth();
            }
        }

        /// <summary>
        /// Finds the row by RuleId rather than by reference, because the rule passed in can be a
        /// different object for the same server rule. An example is the one UndoRuleAdded fetches
        /// from the database. A rule with no row is ignored.
        /// </summary>
        private void OnRuleDeleted(StartingRule ruleDeleted)
        {
            DataGridViewRow actualRule = null;
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                if (row.Tag is StartingRule &&
                    ((StartingRule)row.Tag).RuleId == ruleDeleted.RuleId)
                {
                    actualRule = row;
                    break;
                }
            }

            if (actualRule != null)
            {
                uxRuleGrid.Rows.Remove(actualRule);

                UpdateMessage();
                UpdateLinks();
                UpdateDescriptionColumnWidth();
            }
        }

        /// <summary>
        /// Matching rows are collected first and removed afterwards, since removing rows while
        /// enumerating Rows would break the loop. Each row is compared with every deleted id, so
        /// the cost is rows times deleted rules.
        /// </summary>
        private void OnRulesDeleted(StartingRule[] rulesDeleted)
        {
            List<DataGridViewRow> actualRules = new List<DataGridViewRow>();
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                for (int j = 0; j < rulesDeleted.Length; ++j)
                {
                    if (row.Tag is StartingRule &&
                        ((StartingRule)row.Tag).RuleId == rulesDeleted[j].RuleId)
                    {
                        actualRules.Add(row);
                        break;
                    }
                }
            }

            if (actualRules.Count > 0)
            {
                foreach (DataGridViewRow row in actualRules)
                {
                    uxRuleGrid.Rows.Remove(row);
                }

                UpdateMessage();
                UpdateLinks();
                UpdateDescriptionColumnWidth();
            }
        }

        /// <summary>
        /// Looks up the row by the id in the pre-edit snapshot and gives it the rule object
        /// returned by the wizard, then rebuilds its cells. Selection listeners are told, because
        /// the object behind a selected row may now be a different instance.
        /// </summary>
        private void OnRuleChanged(WorkflowStartingRuleInfo oldInfo, StartingRule rule)
        {
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                if (row.Tag is StartingRule &&
                    ((StartingRule)row.Tag).RuleId == oldInfo.RuleId)
                {
                    row.Tag = rule;
                    UpdateRow(row);
                    break;
                }
            }

            SortRules();

            UpdateDescriptionColumnWidth();

            // Selection might have changed publicly
            OnSelectionChanged();
        }

        /// <summary>
        /// Replaces each matching row's Tag with the updated rule and redraws it. Only a sort on
        /// the enabled column can be put out of order by a state change, so only then is the grid
        /// sorted again. The links follow so that the toggle text flips.
        /// </summary>
        private void OnRulesEnabled(StartingRule[] rulesEnabled)
        {
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                for (int j = 0; j < rulesEnabled.Length; ++j)
                {
                    if (row.Tag is StartingRule &&
                        ((StartingRule)row.Tag).RuleId == rulesEnabled[j].RuleId)
                    {
                        row.Tag = rulesEnabled[j];
                        UpdateRow(row);
                        break;
                    }
                }
            }

            if (uxRuleGrid.SortedColumn == uxEnabledColumn)
            {
                SortRules();
            }

            UpdateLinks();
        }

        /// <summary>
        /// Mirror of OnRulesEnabled for rules switched off.
        /// </summary>
        private void OnRulesDisabled(StartingRule[] rulesDisabled)
        {
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                for (int j = 0; j < rulesDisabled.Length; ++j)
                {
                    if (row.Tag is StartingRule &&
                        ((StartingRule)row.Tag).RuleId == rulesDisabled[j].RuleId)
                    {
                        row.Tag = rulesDisabled[j];
                        UpdateRow(row);
                        break;
                    }
                }
            }

            if (uxRuleGrid.SortedColumn == uxEnabledColumn)
            {
                SortRules();
            }

            UpdateLinks();
        }

        #endregion

        #endregion

        #region Rule Status, Schedule Status, and Link Rendering

        /// <summary>
        /// With full-row selection the grid draws no focus cue for a single cell. When the grid has
        /// focus, this draws a focus rectangle around the current cell, in colors that match
        /// whether the row is selected.
        /// </summary>
        private void RuleGrid_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            if (uxRuleGrid.Focused &&
                uxRuleGrid.CurrentCell != null &&
                uxRuleGrid.CurrentCell.RowIndex == e.RowIndex)
            {
                {
                    DataGridViewCell currentCell = uxRuleGrid.CurrentCell;

                    DataGridViewCellStyle cellStyle = currentCell.InheritedStyle;
                    bool selected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
                    Color foreColor = selected ? cellStyle.SelectionForeColor : cellStyle.ForeColor;
                    Color backColor = selected ? cellStyle.SelectionBackColor : cellStyle.BackColor;

                    Rectangle rect = uxRuleGrid.GetCellDisplayRectangle(
                        currentCell.ColumnIndex,
                        currentCell.RowIndex,
                        false);
                    rect = new Rectangle(rect.X, rect.Y, (rect.Width - 1), (rect.Height - 1)); //Subtracting one so we don't overwrite the line between controls
                    DrawingUtil.DrawFocusRectangle(e.Graphics, rect, foreColor, backColor, false);
                }
            }
        }

        #endregion

        #region Key Handling

        /// <summary>
        /// Space in the enabled column toggles the selected rules. Space is marked handled in every
        /// column, so the grid does no further processing of it.
        /// </summary>
        private void RuleGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Space)
            {
                if (uxRuleGrid.CurrentCellAddress.X == uxEnabledColumn.Index)
                {
                    ToggleRulesState();
                }

                e.Handled = true;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Maps a type cell back to its start type by comparing against the cached images by
        /// reference. Because GetStartTypeImageFromType draws None with the condition image, such
        /// rows sort as Condition. Any other value gives None.
        /// </summary>
        private WorkflowStartType GetStartTypeFromImageCell(object cellValue)
        {
            if (cellValue == ConditionImage)
            {
                return WorkflowStartType.Condition;
            }
            else if (cellValue == ScheduleImage)
            {
                return WorkflowStartType.Schedule;
            }
            else if (cellValue == ClientImage)
            {
                return WorkflowStartType.Client;
            }

            return WorkflowStartType.None;
        }

        /// <summary>
        /// Condition, None and any unlisted value all share the condition image.
        /// </summary>
        private Image GetStartTypeImageFromType(WorkflowStartType type)
        {
            switch (type)
            {
                case WorkflowStartType.Schedule:
                    return ScheduleImage;

                case WorkflowStartType.Client:
                    return ClientImage;

                case WorkflowStartType.Condition:
                case WorkflowStartType.None:
                default:
                    return ConditionImage;
            }
        }

        /// <summary>
        /// The returned text becomes the type column's tooltip; null for None or unlisted values
        /// means no tooltip.
        /// </summary>
        private string GetStringFromWorkflowStartType(WorkflowStartType type)
        {
            switch (type)
            {
                case WorkflowStartType.Client:
                    return CommonWorkflowStrings.CategoryBusinessProcess;

                case WorkflowStartType.Schedule:
                    return CommonWorkflowStrings.StartingRule_Schedule;

                case WorkflowStartType.Condition:
                    return CommonWorkflowStrings.Condition;

                default:
                    return null;
            }
        }

        #endregion

        #region Images

        /// <summary>
        /// Caches the first image obtained from the resource, so every row and every sort
        /// comparison uses the same instance.
        /// </summary>
        private Image EnabledImage
        {
            get
            {
                if (enabledImage == null)
                {
                    enabledImage = Resources.StartingRule_Enabled;
                }

                return enabledImage;
            }
        }

        private Image DisabledImage
        {
            get
            {
                if (disabledImage == null)
                {
                    disabledImage = Resources.StartingRule_Disabled;
                }

                return disabledImage;
            }
        }

        /// <summary>
        /// Converted from the rule icon at 16x16; the temporary Icon is disposed and only the
        /// bitmap is kept.
        /// </summary>
        private Image ConditionImage
        {
            get
            {
                if (conditionImage == null)
                {
                    using (Icon icon = new Icon(Resources.Rule, 16, 16))
                    {
                        conditionImage = icon.ToBitmap();
                    }
                }
                return conditionImage;
            }
        }

        /// <summary>
        /// Built from the business process icon and, like the other type images, created once and
        /// shared by all rows.
        /// </summary>
        private Image ClientImage
        {
            get
            {
                if (clientImage == null)
                {
                    using (Icon icon = new Icon(CommonWorkflowIcons.BusinessProcessIcon, 16, 16))
                    {
                        clientImage = icon.ToBitmap();
                    }
                }
                return clientImage;
            }
        }

        private Image ScheduleImage
        {
            get
            {
                if (scheduleImage == null)
                {
                    using (Icon icon = new Icon(Resources.Schedule, 16, 16))
                    {
                        scheduleImage = icon.ToBitmap();
                    }
                }
                return scheduleImage;
            }
        }

        #endregion

        #endregion

        #region ISupportEditMenu Implementation

        /// <summary>
        /// Asks the undo history for the currently bound workflow, or the shared one when none is
        /// bound. A history is created on demand if none exists yet.
        /// </summary>
        public bool CanUndo()
        {
            return StartingRulesManager.CanUndo();
        }

        public bool CanRedo()
        {
            return StartingRulesManager.CanRedo();
        }

        public bool CanCut()
        {
            return false;
        }

        /// <summary>
        /// Copying needs a selection and no selected rule of type ClientFunction. PasteRules can
        /// rebuild only Condition or Schedule rules from copied data. One client rule among ten
        /// selected disables copy for all of them.
        /// </summary>
        public bool CanCopy()
        {
            bool canCopy = uxRuleGrid.SelectedRows.Count > 0;

            if (canCopy)
            {
                // if we have any client rules selected, do not allow the user to copy them
                StartingRule rule;
                foreach (DataGridViewRuleRow row in uxRuleGrid.SelectedRows)
                {
                    rule = row.Tag as StartingRule;
                    if (rule != null && rule.RuleType == StartingRuleType.ClientFunction)
                    {
                        canCopy = false;
                        break;
                    }
                }
            }

            return canCopy;
        }

        public bool CanPaste()
        {
            return StartingRulesManager.CanPaste();
        }

        /// <summary>
        /// Deleting needs a selection in which every row with known rights allows deletion. The
        /// loop stops at the first row that forbids it. Rows whose rights are null never block the
        /// delete.
        /// </summary>
        public bool CanDelete()
        {
            bool canDelete = uxRuleGrid.SelectedRows.Count > 0;

            if (canDelete)
            {
                foreach (DataGridViewRuleRow row in uxRuleGrid.SelectedRows)
                {
                    // cannot be deleted if the user doesn't have delete rights
                    EffectiveRights rights = row.Rights;
                    if (rights != null)
                    {
                        canDelete = rights.CanDelete ? canDelete : false;
                        if (!canDelete)
                        {
                            break;
                        }
                    }
                }
            }
            return canDelete;
        }

        /// <summary>
        /// False once every row is selected, and also for an empty grid, since 0 is not less than
        /// 0.
        /// </summary>
        public bool CanSelectAll()
        {
            return (uxRuleGrid.SelectedRows.Count < uxRuleGrid.Rows.Count);
        }

        /// <summary>
        /// Failures while replaying the history go to Notify as Exception instead of reaching the
        /// menu that called Undo.
        /// </summary>
        public void Undo()
        {
            try
            {
                StartingRulesManager.Undo();
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        public void Redo()
        {
            try
            {
                StartingRulesManager.Redo();
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        public void Cut()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Serializes the selected rules into Manager's own copy list, replacing the previous copy;
        /// the system clipboard is not used. A selection that is empty leaves the old copy in
        /// place.
        /// </summary>
        public void Copy()
        {
            StartingRulesManager.CopyRules(SelectedStartingRules);
        }

        /// <summary>
        /// Pastes into the bound workflow, or into one the user picks. The workflow is refreshed
        /// first, then each copied rule goes through the edit wizard in paste mode, and the rules
        /// the wizards return are sent with StartingRuleCreated. A cancelled workflow choice ends
        /// the paste quietly.
        /// </summary>
        public void Paste()
        {
            try
            {
                StartingRule[] rulesAdded;
                PublishedWorkflow workflow = GetWorkflow();
                if (workflow != null)
                {
                    workflow.Refresh();
                }

                if (workflow != null && StartingRulesManager.PasteRules(workflow, out rulesAdded))
                {
                    OnNotify(Notification.StartingRuleCreated, rulesAdded);
                }
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        /// <summary>
        /// Deletes the selected rules, with confirmation when the setting asks for it. Only a
        /// single selected rule is refreshed first. When the grid ends up with no selection, focus
        /// moves to the add rule link; otherwise it returns to the grid.
        /// </summary>
        public void Delete()
        {
            try
            {
                StartingRule[] selectedRules = SelectedStartingRules;

                // refresh the rule before testing whether it can be deleted
                if (selectedRules.Length == 1)
                {
                    selectedRules[0].Refresh();
                }

                // DeleteRules returns false only when the confirmation is declined. In that case
                // no notification is raised, but focus is still moved below.
                if (StartingRulesManager.DeleteRules(selectedRules, true))
                {
                    OnNotify(Notification.StartingRuleDeleted, selectedRules);
                }

                if (SelectedStartingRules.Length == 0)
                {
                    this.uxAddRule.Focus();
                }
                else
                {
                    uxRuleGrid.Focus();
                }
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        public void SelectAll()
        {
            uxRuleGrid.SelectAll();
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// True when any workflow's history, not only the current one, holds undo or redo steps.
        /// </summary>
        public bool HasUndoRedoData
        {
            get { return StartingRulesManager.HasUndoRedoData; }
        }

        public void ResetUndoRedo()
        {
            StartingRulesManager.ResetUndoRedo();
        }

        /// <summary>
        /// Switches all selected rules to the opposite of the reference row's state. The reference
        /// row is the current row when it is selected, else the first selected row. With A enabled
        /// and current, B disabled and C enabled, all three are turned off; B is skipped by
        /// EnableRules because it is already off.
        /// </summary>
        public void ToggleRulesState()
        {
            StartingRule[] selectedRules = SelectedStartingRules;

            if (selectedRules != null && selectedRules.Length > 0)
            {
                // Use the current row, otherwise use the first selected row
                DataGridViewRow referenceRow = (uxRuleGrid.CurrentRow != null && uxRuleGrid.CurrentRow.Selected) ? uxRuleGrid.CurrentRow : uxRuleGrid.SelectedRows[0];
                bool ruleState = !(bool)((StartingRule)referenceRow.Tag).IsActive;

                try
                {
                    // refresh all the rules before testing whether they can be changed
                    foreach (StartingRule rule in selectedRules)
                    {
                        // Each rule is reloaded first, so EnableRules compares IsActive against
                        // the server state rather than what the grid last showed.
                        rule.Refresh();
                    }

                    if (StartingRulesManager.EnableRules(selectedRules, ruleState))
                    {
                        OnNotify(ruleState ? Notification.StartingRuleEnabled : Notification.StartingRuleDisabled, selectedRules);
                    }
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }

            // Runs even with nothing selected, so the links always match the state after the
            // toggle.
            UpdateLinks();
        }

        /// <summary>
        /// Reloads the rule, lets Manager run the edit wizard, and on acceptance refreshes its row
        /// through the private enable or disable handlers. Those handlers only update the grid; the
        /// undo entry for the edit was already recorded by Manager. A cancelled wizard changes
        /// nothing.
        /// </summary>
        public void EditRule(StartingRule rule)
        {
            try
            {
                rule.Refresh();

                if (StartingRulesManager.EditRule(rule))
                {
                    UpdateDescriptionColumnWidth();

                    if (rule.IsActive)
                    {
                        OnRulesEnabled(new StartingRule[] { rule });
                    }
                    else
                    {
                        OnRulesDisabled(new StartingRule[] { rule });
                    }
                }
            }
            catch (Exception exception)
            {
                OnNotify(Notification.Exception, exception);
            }
        }

        /// <summary>
        /// Refresh the rule list,  keeping any selected rules (which still exist) selected.
        /// </summary>
        /// <param name="startingRules"></param>
        public void RefreshRules(IEnumerable<StartingRule> startingRules)
        {
            // clear the error
            SetMessage(String.Empty, null);

            // save off the selected indices
            StartingRule[] selectedRules = SelectedStartingRules;
            // Selection is remembered by RuleId because LoadRules replaces every row and rule
            // object; ids are what stay the same across the reload.
            int[] selectedRuleIds = new int[selectedRules.Length];
            // -1 stands for "no current row" and matches none of the reloaded rows.
            int currentRuleId = uxRuleGrid.CurrentRow != null ? ((StartingRule)uxRuleGrid.CurrentRow.Tag).RuleId : -1;
            for (int i = 0; i < selectedRules.Length; ++i)
            {
                selectedRuleIds[i] = selectedRules[i].RuleId;
            }

            // load the new list of rules
            LoadRules(startingRules);

            // reselect the prior rules
            int ruleId;
            bool updatedCurrentCell = false;
            // First pass: the old current rule becomes current again if it still exists and is
            // visible. The name column is used because it is never hidden.
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                ruleId = ((StartingRule)row.Tag).RuleId;
                if (currentRuleId == ruleId && row.Visible)
                {
                    uxRuleGrid.CurrentCell = row.Cells[uxNameColumn.Index];
                    updatedCurrentCell = true;
                }
            }
            bool rowSelected = false;
            // Second pass: rows whose ids were selected before are selected again and all others
            // are deselected. If the old current rule was lost, the first reselected visible row
            // becomes current.
            foreach (DataGridViewRow row in uxRuleGrid.Rows)
            {
                ruleId = ((StartingRule)row.Tag).RuleId;
                if (selectedRuleIds.Contains(ruleId))
                {
                    if (!updatedCurrentCell && row.Visible)
                    {
                        // Like the loop above, only a visible row can become current.
                        uxRuleGrid.CurrentCell = row.Cells[uxNameColumn.Index];
                        updatedCurrentCell = true;
                    }
                    row.Selected = true;
                    rowSelected = true;
                }
                else
                {
                    row.Selected = false;
                }
            }
            // When none of the old selection survives, the first row is selected, so the edit
            // links have something to act on.
            if (!rowSelected && uxRuleGrid.Rows.Count > 0)
            {
                uxRuleGrid.Rows[0].Selected = true;
            }

            UpdateMessage();
            UpdateLinks();
            UpdateDescriptionColumnWidth();
        }

        /// <summary>
        /// Creates and launches the wizard to create a  new schedule rule.
        /// </summary>
        public void CreateNewScheduleRule()
        {
            // Picks a workflow, refreshes it and asks the owner's create wizard for a schedule.
            // Success raises StartingRuleCreated with the single new rule; a cancelled choice or
            // wizard does nothing.
            StartingRule startingRule;

            PublishedWorkflow workflow = GetWorkflow();
            if (workflow != null)
            {
                try
                {
                    workflow.Refresh();

                    if (StartingRulesManager.AddSchedule(workflow, out startingRule))
                    {
                        OnNotify(Notification.StartingRuleCreated, startingRule);
                    }
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }
        }

        /// <summary>
        /// Creates and launches the wizard to create a new condition rule.
        /// </summary>
        public void CreateNewConditionRule()
        {
            // Same flow as CreateNewScheduleRule, with the wizard asked for a condition rule
            // instead.
            StartingRule startingRule;

            PublishedWorkflow workflow = GetWorkflow();
            if (workflow != null)
            {
                try
                {
                    workflow.Refresh();
                    if (StartingRulesManager.AddConditionRule(workflow, out startingRule))
                    {
                        OnNotify(Notification.StartingRuleCreated, startingRule);
                    }
                }
                catch (Exception exception)
                {
                    OnNotify(Notification.Exception, exception);
                }
            }
        }

        /// <summary>
        /// Drops the undo history of each deleted workflow, so steps that refer to its rules can no
        /// longer be replayed. The shared history used when no workflow is bound is kept.
        /// </summary>
        public void OnWorkflowsDeleted(IEnumerable<PublishedWorkflow> workflows)
        {
            foreach (var workflow in workflows)
            {
                StartingRulesManager.OnWorkflowDeleted(workflow);
            }
        }

        #endregion

        #region Sub Classes

        #region Manager

        /// <summary>
        /// Performs rule operations for its host control and keeps their undo histories. Each
        /// operation changes the server, records an undo entry in the history for the host's
        /// current workflow, and then calls the matching private handler on the host to patch the
        /// grid. Undo handlers registered per history reverse those entries the same way.
        /// </summary>
        private class Manager
        {
            #region Member Variables

            /// <summary>
            /// Weak, so that this manager never keeps its control alive. Host returns null once the
            /// control has been collected or after Dispose.
            /// </summary>
            private WeakReference host;

            /// <summary>
            /// Holds serialized snapshots, so a paste works from the rule data as it was at copy
            /// time and each paste deserializes fresh, separate objects.
            /// </summary>
            private List<string> copiedRules = new List<string>();

            /// <summary>
            /// One history per workflow Id, plus key -1 for the unbound case. Switching the host's
            /// Workflow therefore changes which steps Undo and Redo see.
            /// </summary>
            private Dictionary<int, UndoSystem<RuleManagerOperation>> undoManagers = new Dictionary<int, UndoSystem<RuleManagerOperation>>();

            #endregion

            #region Public Properties

            public StartingRulesControl Host
            {
                get
                {
                    if (host != null && host.IsAlive)
                    {
                        return (StartingRulesControl)host.Target;
                    }
                    return null;
                }
                set
                {
                    if (value != null)
                    {
                        this.host = new WeakReference(value);
                    }
                    else
                    {
                        this.host = null;
                    }
                }
            }

            /// <summary>
            /// Scans every history and returns true at the first one with an undo or redo step.
            /// </summary>
            public bool HasUndoRedoData
            {
                get
                {
                    if (undoManagers != null)
                    {
                        foreach (UndoSystem<RuleManagerOperation> undoManager in undoManagers.Values)
                        {
                            if (undoManager.HasUndoTransactions || undoManager.HasRedoTransactions)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }

            #endregion

            #region Public Methods

            /// <summary>
            /// True after any successful copy, whatever workflow is bound now; the paste target is
            /// chosen later.
            /// </summary>
            public bool CanPaste()
            {
                return (copiedRules.Count > 0);
            }

            /// <summary>
            /// False while there is no host; otherwise it defers to the history for the host's
            /// workflow.
            /// </summary>
            public bool CanUndo()
            {
                if (Host != null)
                {
                    IUndo<RuleManagerOperation> undoManager = GetManager();
                    if (undoManager != null)
                    {
                        return undoManager.CanUndo();
                    }
                }
                return false;
            }

            public bool CanRedo()
            {
                if (Host != null)
                {
                    IUndo<RuleManagerOperation> undoManager = GetManager();
                    if (undoManager != null)
                    {
                        return undoManager.CanRedo();
                    }
                }
                return false;
            }

            /// <summary>
            /// Replaces the copy list only when at least one rule is given. Each rule's backing
            /// info is serialized after PreFetchData has run for rules whose ConditionXml is empty.
            /// A rule that fails is passed to HandleException and left out, while the rest are
            /// still copied and the method returns true.
            /// </summary>
            public bool CopyRules(StartingRule[] rules)
            {
                if (rules != null && rules.Length > 0)
                {
                    copiedRules.Clear();
                    foreach (StartingRule rule in rules)
                    {
                        try
                        {
                            WorkflowStartingRuleInfo info = (WorkflowStartingRuleInfo)rule.BackingObject;
                            if (String.IsNullOrEmpty(info.ConditionXml))
                            {
                                rule.PreFetchData();
                            }

                            string ruleInfo = ObjectSerializer.Instance.Serialize(info);
                            copiedRules.Add(ruleInfo);
                        }
                        catch (Exception exception)
                        {
                            HandleException(exception);
                        }
                    }
                    return true;
                }
                return false;
            }

            /// <summary>
            /// For each copied snapshot, it builds a new rule for the target workflow and lets the
            /// user confirm or adjust it in the edit wizard in paste mode. The rules the wizards
            /// return are recorded as one RulesAdded undo step and added to the grid. A failure for
            /// one snapshot goes to HandleException and the loop goes on.
            /// </summary>
            public bool PasteRules(PublishedWorkflow workflow, out StartingRule[] rules)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    List<StartingRule> startingRules = new List<StartingRule>();

                    WorkflowStartingRuleInfo info;
                    StartingRule newRule;
                    StartingRule newRuleFromWizard;
                    foreach (string ruleInfo in copiedRules)
                    {
                        try
                        {
                            info = ObjectSerializer.Instance.Deserialize<WorkflowStartingRuleInfo>(ruleInfo);
                            // Clearing the id and pointing the info at the target workflow keep
                            // the pasted copy from being tied to the rule it was copied from.
                            info.RuleId = -1;
                            info.WorkflowId = workflow.Id;
                            // Any start type other than Condition is built as a Schedule rule;
                            // client rules never get here because CanCopy refuses to copy them.
                            newRule = workflow.ConstructNewStartingRule(info.StartType == WorkflowStartType.Condition ? StartingRuleType.Condition : StartingRuleType.Schedule);
                            newRule.SetObject(info);
                            newRuleFromWizard = Host.OnShowEditRuleWizard(workflow, newRule, true);
                            if (newRuleFromWizard != null)
                            {
                                startingRules.Add(newRuleFromWizard);
                            }
                        }
                        catch (Exception exception)
                        {
                            HandleException(exception);
                        }
                    }

                    rules = startingRules.ToArray();
                    // When every wizard was cancelled, nothing is recorded and the grid is left as
                    // it was.
                    if (rules.Length > 0)
                    {
                        OnRulesAdded(rules);
                    }
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
                return true;
            }

            /// <summary>
            /// Sets the given rules to the wanted state and skips those already in it. Client
            /// function rules are collected and switched together through
            /// ToggleBusinessProcessAction; all others get IsActive set and Update called one by
            /// one. The rules that did change are then recorded as one undo step and redrawn in the
            /// grid.
            /// </summary>
            public bool EnableRules(StartingRule[] rules, bool enable)
            {
                bool rulesChanged = false;

                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    List<StartingRule> rulesUpdateed = new List<StartingRule>();
                    List<ClientStartingRule> businessProcessRules = new List<ClientStartingRule>();
                    foreach (StartingRule rule in rules)
                    {
                        try
                        {
                            if (rule.IsActive != enable)
                            {
                                if (rule.RuleType == StartingRuleType.ClientFunction)
                                {
                                    businessProcessRules.Add((ClientStartingRule)rule);
                                }
                                else
                                {
                                    rule.IsActive = enable;
                                    rule.Update();

                                    rulesChanged = true;
                                    rulesUpdateed.Add(rule);
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            // WER: Rule {0} cannot be enabled / disabled.
                            WER.NewInvalidOperationException(360, exception, rule.Name);
                            // A rule that fails to update is reported through HandleException and
                            // the loop moves on, so the other rules are still switched.
                            HandleException(exception);
                        }
                    }

                    if (businessProcessRules.Count > 0)
                    {
                        ToggleBusinessProcessAction toggleAction = new ToggleBusinessProcessAction(businessProcessRules, enable);
                        toggleAction.Invoke();
                        if (toggleAction.UpdatedRules != null)
                        {
                            if (toggleAction.UpdatedRules.Count == 0)
                            {
                                return false;
                            }

                            // The rules returned by the action, not the ones passed in, go to the
                            // grid and the undo entry, so only rules it reports as updated are
                            // recorded.
                            foreach (ClientStartingRule rule in toggleAction.UpdatedRules)
                            {
                                rulesUpdateed.Add(rule);
                            }
                        }
                    }

                    // Only the rules actually switched are passed on. Disabling [A on, B off]
                    // therefore records and redraws just A.
                    if (enable)
                    {
                        OnRulesEnabled(rulesUpdateed.ToArray());
                    }
                    else
                    {
                        OnRulesDisabled(rulesUpdateed.ToArray());
                    }
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
                return rulesChanged;
            }

            /// <summary>
            /// Deletes rules on the server, after an optional confirmation whose text depends on
            /// the count. When confirm is true and the setting asks for it, declining returns false
            /// with nothing deleted. On Yes, the dialog's show-again choice is saved to the
            /// setting. Past the prompt the method returns true, and only the rules deleted
            /// successfully reach the grid and the undo history.
            /// </summary>
            public bool DeleteRules(StartingRule[] rules, bool confirm)
            {
                if (confirm && WFSettings.Current.RuleManagerConfirmDeleteRule)
                {
                    string message;
                    string title;
                    if (rules.Length == 1)
                    {
                        message = String.Format(Resources.RuleManager_ConfirmDeleteRule, rules[0].Name);
                        title = Resources.RuleManager_ConfirmDeleteRuleTitle;
                    }
                    else
                    {
                        message = String.Format(Resources.RuleManager_ConfirmDeleteRules, rules.Length);
                        title = Resources.RuleManager_ConfirmDeleteRulesTitle;
                    }

                    using (MessagePromptDialog prompt = new MessagePromptDialog(
                        message,
                        MessageBoxButtons.YesNo,
                        MessageBoxDefaultButton.Button1,
                        MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button2))
                    {
                        prompt.Text = title;
                        prompt.AllowKeyboardCancel = true;
                        DialogResult dialogResult = prompt.ShowDialogRtl(Host);
                        if (dialogResult == DialogResult.Yes)
                        {
                            WFSettings.Current.RuleManagerConfirmDeleteRule = prompt.ShowAgain;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    List<StartingRule> deletedRules = new List<StartingRule>();
                    if (rules.Length > 1)
                    {
                        Exception wer;
                        foreach (StartingRule rule in rules)
                        {
                            try
                            {
                                // PreFetchData runs before Delete, while the rule still exists on
                                // the server. The same object is then stored in the RulesDeleted
                                // undo entry, which UndoRulesDeleted clones to recreate the rule.
                                rule.PreFetchData();
                                rule.Delete();
                                deletedRules.Add(rule);
                            }
                            catch (Exception exception)
                            {
                                // WER: Rule {0} cannot be deleted.
                                wer = WER.NewInvalidOperationException(361, exception, rule.Name);
                                // With several rules, each failure is shown in its own error
                                // message and the loop goes on, so one bad rule does not stop the
                                // others from being deleted.
                                BaseProject.ShowErrorMessage(wer, true);
                            }
                        }
                    }
                    else
                    {
                        try
                        {
                            rules[0].PreFetchData();
                            rules[0].Delete();
                            deletedRules.Add(rules[0]);
                        }
                        catch (Exception exception)
                        {
                            // WER: Rule {0} cannot be deleted.
                            Exception wer = WER.NewInvalidOperationException(361, exception, rules[0].Name);
                            // A single failed delete goes through HandleException instead, which
                            // can put the error in the message link and empty the grid.
                            HandleException(wer);
                        }
                    }

                    // Only the rules whose Delete succeeded are removed from the grid and
                    // recorded for undo.
                    OnRulesDeleted(deletedRules.ToArray());
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
                return true;
            }

            /// <summary>
            /// Asks the host's create wizard for a condition rule. On success it records a
            /// RuleAdded step and adds the row; when the wizard returns null it returns false and
            /// records nothing.
            /// </summary>
            public bool AddConditionRule(PublishedWorkflow workflow, out StartingRule newRule)
            {
                newRule = Host.OnShowCreateRuleWizard(workflow, false);
                if (newRule != null)
                {
                    OnRuleAdded(newRule);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same as AddConditionRule, but asks the wizard for a new schedule.
            /// </summary>
            public bool AddSchedule(PublishedWorkflow workflow, out StartingRule newRule)
            {
                newRule = Host.OnShowCreateRuleWizard(workflow, true);
                if (newRule != null)
                {
                    OnRuleAdded(newRule);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Clones the backing info before the wizard runs, so the RuleChanged undo entry holds
            /// the values from before the edit even if the wizard changes the same backing object.
            /// A null wizard result returns false and records nothing. The wait cursor is reset in
            /// every case.
            /// </summary>
            public bool EditRule(StartingRule rule)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    if (String.IsNullOrEmpty(((WorkflowStartingRuleInfo)rule.BackingObject).ConditionXml))
                    {
                        rule.PreFetchData();
                    }
                    WorkflowStartingRuleInfo oldInfo = ((WorkflowStartingRuleInfo)rule.BackingObject).Clone();
                    StartingRule rulesFromWizard = Host.OnShowEditRuleWizard(rule.Workflow, rule, false);
                    if (rulesFromWizard != null)
                    {
                        OnRuleChanged(oldInfo, rulesFromWizard);
                        return true;
                    }
                    return false;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Removes and resets only the history keyed by this workflow's Id; workflows without
            /// one are ignored.
            /// </summary>
            public void OnWorkflowDeleted(PublishedWorkflow workflow)
            {
                if (undoManagers.ContainsKey(workflow.Id))
                {
                    UndoSystem<RuleManagerOperation> manager = undoManagers[workflow.Id];
                    DisposeUndoManager(manager);
                    undoManagers.Remove(workflow.Id);
                }
            }

            /// <summary>
            /// Called when the host gets a new connection. Every history is reset and dropped,
            /// because its rule ids refer to the old server.
            /// </summary>
            public void OnServerChanged()
            {
                foreach (UndoSystem<RuleManagerOperation> manager in undoManagers.Values)
                {
                    DisposeUndoManager(manager);
                }
                undoManagers.Clear();
            }

            /// <summary>
            /// Does nothing while there is no host. Otherwise it replays the last step of the
            /// current workflow's history through the handlers registered in GetManager.
            /// </summary>
            public void Undo()
            {
                if (Host != null)
                {
                    IUndo<RuleManagerOperation> undoSystem = GetManager();
                    if (undoSystem != null)
                    {
                        undoSystem.Undo();
                    }
                }
            }

            public void Redo()
            {
                if (Host != null)
                {
                    IUndo<RuleManagerOperation> undoSystem = GetManager();
                    if (undoSystem != null)
                    {
                        undoSystem.Redo();
                    }
                }
            }

            /// <summary>
            /// Drops the host first, then clears every history. After this Host returns null, so
            /// the guarded methods do nothing.
            /// </summary>
            public void Dispose()
            {
                host = null;
                ResetUndoRedo();
            }

            public void ResetUndoRedo()
            {
                foreach (UndoSystem<RuleManagerOperation> manager in undoManagers.Values)
                {
                    DisposeUndoManager(manager);
                }
                undoManagers.Clear();
            }

            #endregion

            #region Protected  Methods

            #region Undo Manager

            /// <summary>
            /// Unregisters the same seven operations that GetManager registers before resetting the
            /// history. A new operation added in GetManager needs a matching line here.
            /// </summary>
            private void DisposeUndoManager(UndoSystem<RuleManagerOperation> manager)
            {
                manager.Unregister(RuleManagerOperation.RuleAdded);
                manager.Unregister(RuleManagerOperation.RulesAdded);
                manager.Unregister(RuleManagerOperation.RuleDeleted);
                manager.Unregister(RuleManagerOperation.RulesDeleted);
                manager.Unregister(RuleManagerOperation.RuleChanged);
                manager.Unregister(RuleManagerOperation.RulesEnabled);
                manager.Unregister(RuleManagerOperation.RulesDisabled);
                manager.Reset();
            }

            /// <summary>
            /// Returns the history for the host's workflow Id, or key -1 when none is bound, and
            /// creates it on first use. For example, a host bound to workflow 42 uses history 42
            /// and, when unbound, history -1. The caller must make sure Host is not null, because
            /// Host.Workflow is read without a check.
            /// </summary>
            private IUndo<RuleManagerOperation> GetManager()
            {
                Workflow.Objects.PublishedWorkflow workflow = Host.Workflow;
                int key = workflow != null ? workflow.Id : -1;
                if (!undoManagers.ContainsKey(key))
                {
                    UndoSystem<RuleManagerOperation> manager = new UndoSystem<RuleManagerOperation>(false);
                    manager.Register<RuleAddedData>(RuleManagerOperation.RuleAdded, new UndoHandler<RuleAddedData>(UndoRuleAdded));
                    manager.Register<RuleAddedData[]>(RuleManagerOperation.RulesAdded, new UndoHandler<RuleAddedData[]>(UndoRulesAdded));
                    manager.Register<StartingRule>(RuleManagerOperation.RuleDeleted, new UndoHandler<StartingRule>(UndoRuleDeleted));
                    manager.Register<StartingRule[]>(RuleManagerOperation.RulesDeleted, new UndoHandler<StartingRule[]>(UndoRulesDeleted));
                    manager.Register<WorkflowStartingRuleInfo>(RuleManagerOperation.RuleChanged, new UndoHandler<WorkflowStartingRuleInfo>(UndoRuleChanged));
                    manager.Register<StartingRule[]>(RuleManagerOperation.RulesEnabled, new UndoHandler<StartingRule[]>(UndoRulesEnabled));
                    manager.Register<StartingRule[]>(RuleManagerOperation.RulesDisabled, new UndoHandler<StartingRule[]>(UndoRulesDisabled));
                    undoManagers[key] = manager;
                }
                return undoManagers[key];
            }

            /// <summary>
            /// Reverses an add by fetching the rule again by its stored id and deleting it without
            /// a prompt. DeleteRules then removes the row through the usual delete path. Failures
            /// go to the host's Notify.
            /// </summary>
            private void UndoRuleAdded(RuleAddedData ruleAdded)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    StartingRule rule = Host.Connection.Database.GetStartingRule(ruleAdded.RuleId);
                    DeleteRules(new StartingRule[] { rule }, false);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Batch form of UndoRuleAdded: every rule is fetched by id first, then all are deleted
            /// in one DeleteRules call.
            /// </summary>
            private void UndoRulesAdded(RuleAddedData[] rulesAdded)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    StartingRule[] rules = new StartingRule[rulesAdded.Length];
                    for (int i = 0; i < rulesAdded.Length; ++i)
                    {
                        rules[i] = Host.Connection.Database.GetStartingRule(rulesAdded[i].RuleId);
                    }
                    DeleteRules(rules, false);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Reverses a delete by creating a clone of the stored rule on the server, which gives
            /// it a new id. ProcessRuleIdChange then rewrites the old id in every history, and the
            /// new row is added and recorded as RuleAdded.
            /// </summary>
            private void UndoRuleDeleted(StartingRule ruleDeleted)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    StartingRule rule = ruleDeleted.Workflow.ConstructClonedStartingRule(ruleDeleted);
                    rule.Create();
                    ProcessRuleIdChange(ruleDeleted.RuleId, rule.RuleId);
                    OnRuleAdded(rule);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Recreates every stored rule, rewriting each old id as soon as its copy exists. The
            /// grid gets the new rows in one batch only after all of them have been created.
            /// </summary>
            private void UndoRulesDeleted(StartingRule[] rulesDeleted)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    StartingRule[] rules = new StartingRule[rulesDeleted.Length];
                    for (int i = 0; i < rulesDeleted.Length; ++i)
                    {
                        StartingRule rule = rulesDeleted[i].Workflow.ConstructClonedStartingRule(rulesDeleted[i]);
                        rule.Create();
                        rules[i] = rule;
                        ProcessRuleIdChange(rulesDeleted[i].RuleId, rule.RuleId);
                    }
                    OnRulesAdded(rules);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Reverses an edit by loading the current rule by id, applying the stored pre-edit
            /// info and saving it. The business process side is updated through
            /// ModifyBusinessProcessAction. The rule read before SetObject is recorded as a new
            /// RuleChanged entry and its row is refreshed. A rule that no longer exists is skipped
            /// quietly.
            /// </summary>
            private void UndoRuleChanged(WorkflowStartingRuleInfo ruleChanged)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    StartingRule rule = Host.Connection.Database.GetStartingRule(ruleChanged.RuleId, false);
                    if (rule != null)
                    {
                        WorkflowStartingRuleInfo oldInfo = (WorkflowStartingRuleInfo)rule.BackingObject;
                        if (String.IsNullOrEmpty(oldInfo.ConditionXml))
                        {
                            rule.PreFetchData();
                        }
                        rule.SetObject(ruleChanged);
                        rule.Update();
                        ModifyBusinessProcessAction clientAction = new ModifyBusinessProcessAction(rule.Workflow, rule);
                        clientAction.Invoke();
                        OnRuleChanged(oldInfo.Clone(), rule);
                    }
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Reverses an enable by disabling the same rules; EnableRules skips any that are
            /// already off.
            /// </summary>
            private void UndoRulesEnabled(StartingRule[] rulesEnabled)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    EnableRules(rulesEnabled, false);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Reverses a disable by enabling the same rules again.
            /// </summary>
            private void UndoRulesDisabled(StartingRule[] rulesDisabled)
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    EnableRules(rulesDisabled, true);
                }
                catch (Exception exception)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }
            }

            /// <summary>
            /// Records only the new rule's id, since UndoRuleAdded fetches the current rule by id,
            /// and then lets the host add the row.
            /// </summary>
            private void OnRuleAdded(StartingRule ruleAdded)
            {
                IUndo<RuleManagerOperation> manager = GetManager();
                if (manager != null)
                {
                    manager.Add<RuleAddedData>(
                        RuleManagerOperation.RuleAdded,
                        new RuleAddedData(ruleAdded.RuleId));
                }

                Host.OnRuleAdded(ruleAdded);
            }

            /// <summary>
            /// An empty array records nothing and leaves the grid alone. Otherwise one RulesAdded
            /// entry covers every id, so one undo removes the whole batch.
            /// </summary>
            private void OnRulesAdded(StartingRule[] rulesAdded)
            {
                if (rulesAdded.Length > 0)
                {
                    RuleAddedData[] rules = new RuleAddedData[rulesAdded.Length];
                    for (int i = 0; i < rulesAdded.Length; ++i)
                    {
                        rules[i] = new RuleAddedData(rulesAdded[i].RuleId);
                    }
                    IUndo<RuleManagerOperation> manager = GetManager();
                    if (manager != null)
                    {
                        manager.Add<RuleAddedData[]>(
                            RuleManagerOperation.RulesAdded,
                            rules);
                    }
                    Host.OnRulesAdded(rulesAdded);
                }
            }

            private void OnRuleDeleted(StartingRule ruleDeleted)
            {
                IUndo<RuleManagerOperation> manager = GetManager();
                if (manager != null)
                {
                    manager.Add<StartingRule>(
                        RuleManagerOperation.RuleDeleted,
                        ruleDeleted);
                }

                Host.OnRuleDeleted(ruleDeleted);
            }

            /// <summary>
            /// The deleted rule objects themselves are stored, because UndoRulesDeleted needs their
            /// full data to recreate them. Empty arrays, such as when every delete failed, record
            /// nothing.
            /// </summary>
            private void OnRulesDeleted(StartingRule[] rulesDeleted)
            {
                if (rulesDeleted.Length > 0)
                {
                    IUndo<RuleManagerOperation> manager = GetManager();
                    if (manager != null)
                    {
                        manager.Add<StartingRule[]>(
                             RuleManagerOperation.RulesDeleted,
                             rulesDeleted);
                    }

                    Host.OnRulesDeleted(rulesDeleted);
                }
            }

            /// <summary>
            /// The pre-edit snapshot is what gets recorded, and the host uses its id to find the
            /// row that now shows the edited rule.
            /// </summary>
            private void OnRuleChanged(WorkflowStartingRuleInfo oldInfo, StartingRule rule)
            {
                IUndo<RuleManagerOperation> manager = GetManager();
                if (manager != null)
                {
                    manager.Add<WorkflowStartingRuleInfo>(
                        RuleManagerOperation.RuleChanged,
                        oldInfo);
                }

                Host.OnRuleChanged(oldInfo, rule);
            }

            /// <summary>
            /// The rules recorded are the ones EnableRules actually switched, so the undo turns
            /// only those back off.
            /// </summary>
            private void OnRulesEnabled(StartingRule[] rulesEnabled)
            {
                IUndo<RuleManagerOperation> manager = GetManager();
                if (manager != null)
                {
                    manager.Add<StartingRule[]>(
                        RuleManagerOperation.RulesEnabled,
                        rulesEnabled);
                }

                Host.OnRulesEnabled(rulesEnabled);
            }

            private void OnRulesDisabled(StartingRule[] rulesDisabled)
            {
                IUndo<RuleManagerOperation> manager = GetManager();
                if (manager != null)
                {
                    manager.Add<StartingRule[]>(
                        RuleManagerOperation.RulesDisabled,
                        rulesDisabled);
                }

                Host.OnRulesDisabled(rulesDisabled);
            }

            #endregion

            /// <summary>
            /// A missing server is reported to the host's Notify. Any other error is put in the
            /// message link with the exception attached, so it stays until SetMessage is called
            /// again. In that case the grid is also emptied, so the grid does not keep showing
            /// rules after the failure.
            /// </summary>
            private void HandleException(Exception exception)
            {
                if (exception is WorkflowServerNotFoundException ||
                    exception.InnerException is WorkflowServerNotFoundException)
                {
                    Host.OnNotify(Notification.Exception, exception);
                }
                else
                {
                    Host.SetMessage(exception.Message, exception);
                    Host.uxRuleGrid.Rows.Clear();
                }
            }

            /// <summary>
            /// Recreating a deleted rule gives it a new id. This walks every history and every
            /// stored step and rewrites references to the old id, so later undo or redo steps find
            /// the recreated rule. For example, when rule 17 comes back as 23, a stored RuleAdded
            /// for 17 becomes 23, and a stored rule object with id 17 gets 23 in its backing info.
            /// </summary>
            private void ProcessRuleIdChange(int oldRuleId, int newRuleId)
            {
                foreach (UndoSystem<RuleManagerOperation> manager in undoManagers.Values)
                {
                    foreach (IUndoAction<RuleManagerOperation> action in manager.GetAllUndoRedoActions())
                    {
                        if (action.Operation == RuleManagerOperation.RuleAdded)
                        {
                            RuleAddedData data = (RuleAddedData)action.Data;
                            if (data.RuleId == oldRuleId)
                            {
                                data.RuleId = newRuleId;
                            }
                        }
                        else if (action.Operation == RuleManagerOperation.RulesAdded)
                        {
                            foreach (RuleAddedData data in (RuleAddedData[])action.Data)
                            {
                                if (data.RuleId == oldRuleId)
                                {
                                    data.RuleId = newRuleId;
                                }
                            }
                        }
                        else if (action.Operation == RuleManagerOperation.RuleDeleted)
                        {
                            StartingRule rule = (StartingRule)action.Data;
                            if (rule.RuleId == oldRuleId)
                            {
                                ((WorkflowStartingRuleInfo)rule.BackingObject).RuleId = newRuleId;
                            }
                        }
                        else if (action.Operation == RuleManagerOperation.RulesDeleted
                            || action.Operation == RuleManagerOperation.RulesEnabled
                            || action.Operation == RuleManagerOperation.RulesDisabled)
                        {
                            foreach (StartingRule rule in (StartingRule[])action.Data)
                            {
                                if (rule.RuleId == oldRuleId)
                                {
                                    ((WorkflowStartingRuleInfo)rule.BackingObject).RuleId = newRuleId;
                                }
                            }
                        }
                        else if (action.Operation == RuleManagerOperation.RuleChanged)
                        {
                            WorkflowStartingRuleInfo rule = (WorkflowStartingRuleInfo)action.Data;
                            if (rule.RuleId == oldRuleId)
                            {
                                rule.RuleId = newRuleId;
                            }
                        }
                    }
                }
            }

            #endregion

            /// <summary>
            /// RuleAdded Undo/Redo Data
            /// </summary>
            private class RuleAddedData
            {
                /// <summary>
                /// Settable only so that ProcessRuleIdChange can point it at a recreated rule; -1
                /// is the value before construction assigns the real id.
                /// </summary>
                private int ruleId = -1;

                public RuleAddedData(int ruleId)
                {
                    this.ruleId = ruleId;
                }

                public int RuleId
                {
                    get { return ruleId; }
                    set { ruleId = value; }
                }
            }
        }

        #endregion

        /// <summary>
        /// Grid row that also carries the rule's effective rights, read once by CreateRow.
        /// UpdateLinks and CanDelete read the rights from here rather than asking the rule again.
        /// </summary>
        private class DataGridViewRuleRow : DataGridViewRow
        {
            public EffectiveRights Rights { get; set; }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Owns components such as the context menu; Dispose disposes it together with them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Obnevio.UI.LfLinkLabel uxEditRule;
        private Obnevio.UI.LfLinkLabel uxDeleteRule;
        private Obnevio.UI.LfLinkLabel uxAddSchedule;
        private Obnevio.UI.LfLinkLabel uxAddRule;
        private Obnevio.UI.LfLinkLabel uxToggleRuleState;
        private System.Windows.Forms.ContextMenuStrip uxContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxToggleMenuItem;
        private System.Windows.Forms.ToolStripSeparator uxActionSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxCopyMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxPasteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxDeleteMenuItem;
        private System.Windows.Forms.ToolStripSeparator uxEditSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxAddRuleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxAddScheduleMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxEditMenuItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.ToolStripMenuItem uxUndoMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxRedoMenuItem;
        private System.Windows.Forms.ToolStripSeparator uxUndoSeparator;
        private Obnevio.UI.LfLinkLabel uxMessage;
        private System.Windows.Forms.ToolStripSeparator uxWorkflowSeparator;
        private System.Windows.Forms.ToolStripMenuItem uxViewWorkflowMenuItem;
        private System.Windows.Forms.ToolStripMenuItem uxDeleteWorkflowMenuItem;
        private Obnevio.UI.FlowPanel uxLinkContainer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem uxRefreshRulesItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        /// <summary>
        /// Read-only and set to select full rows; the rules reach the grid only through the rows
        /// built by CreateRow and through this control's handlers.
        /// </summary>
        private System.Windows.Forms.DataGridView uxRuleGrid;
        /// <summary>
        /// Must stay the first grid column: the code picks cell index 0 or 1 depending on whether
        /// this column is visible, and CreateCells fills values in column order.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn uxWorkflowColumn;
        private System.Windows.Forms.DataGridViewImageColumn uxEnabledColumn;
        private System.Windows.Forms.DataGridViewImageColumn uxTypeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn uxDescriptionColumn;

        /// <summary>
        /// Creates the menu, links, message label and grid, adds the five grid columns in the order
        /// CreateRow expects, and connects every event handler used above. Resource data supplies
        /// texts and layout. The three extra text box columns are configured here but are not added
        /// to the grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartingRulesControl));
            System.Windows.Forms.DataGridViewCellStyle rowsCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle workflowColumnCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle nameColumnCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle textBoxColumn1CellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle textBoxColumn2CellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.uxContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxEditMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxToggleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxActionSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxUndoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxRedoMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxUndoSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxCopyMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxPasteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDeleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.uxRefreshRulesItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxEditSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxAddRuleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxAddScheduleMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxWorkflowSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.uxViewWorkflowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxDeleteWorkflowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.uxEditRule = new Obnevio.UI.LfLinkLabel();
            this.uxDeleteRule = new Obnevio.UI.LfLinkLabel();
            this.uxAddSchedule = new Obnevio.UI.LfLinkLabel();
            this.uxAddRule = new Obnevio.UI.LfLinkLabel();
            this.uxToggleRuleState = new Obnevio.UI.LfLinkLabel();
            this.uxMessage = new Obnevio.UI.LfLinkLabel();
            this.uxLinkContainer = new Obnevio.UI.FlowPanel();
            this.uxRuleGrid = new System.Windows.Forms.DataGridView();
            this.uxWorkflowColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxEnabledColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxTypeColumn = new System.Windows.Forms.DataGridViewImageColumn();
            this.uxNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxDescriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.uxContextMenu.SuspendLayout();
            this.uxLinkContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxRuleGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // uxContextMenu
            // 
            this.uxContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.uxEditMenuItem,
                this.uxToggleMenuItem,
                this.uxActionSeparator,
                this.uxUndoMenuItem,
                this.uxRedoMenuItem,
                this.uxUndoSeparator,
                this.uxCopyMenuItem,
                this.uxPasteMenuItem,
                this.uxDeleteMenuItem,
                this.toolStripSeparator1,
                this.uxRefreshRulesItem,
                this.uxEditSeparator,
                this.uxAddRuleMenuItem,
                this.uxAddScheduleMenuItem,
                this.uxWorkflowSeparator,
                this.uxViewWorkflowMenuItem,
                this.uxDeleteWorkflowMenuItem});
            this.uxContextMenu.Name = "uxRuleGridContextMenu";
            resources.ApplyResources(this.uxContextMenu, "uxContextMenu");
            this.uxContextMenu.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenu_Opening);
            this.uxContextMenu.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ContextMenu_ItemClicked);
            // 
            // uxEditMenuItem
            // 
            this.uxEditMenuItem.Name = "uxEditMenuItem";
            resources.ApplyResources(this.uxEditMenuItem, "uxEditMenuItem");
            // 
            // uxToggleMenuItem
            // 
            this.uxToggleMenuItem.Name = "uxToggleMenuItem";
            resources.ApplyResources(this.uxToggleMenuItem, "uxToggleMenuItem");
            // 
            // uxActionSeparator
            // 
            this.uxActionSeparator.Name = "uxActionSeparator";
            resources.ApplyResources(this.uxActionSeparator, "uxActionSeparator");
            // 
            // uxUndoMenuItem
            // 
            this.uxUndoMenuItem.Name = "uxUndoMenuItem";
            resources.ApplyResources(this.uxUndoMenuItem, "uxUndoMenuItem");
            // 
            // uxRedoMenuItem
            // 
            this.uxRedoMenuItem.Name = "uxRedoMenuItem";
            resources.ApplyResources(this.uxRedoMenuItem, "uxRedoMenuItem");
            // 
            // uxUndoSeparator
            // 
            this.uxUndoSeparator.Name = "uxUndoSeparator";
            resources.ApplyResources(this.uxUndoSeparator, "uxUndoSeparator");
            // 
            // uxCopyMenuItem
            // 
            this.uxCopyMenuItem.Name = "uxCopyMenuItem";
            resources.ApplyResources(this.uxCopyMenuItem, "uxCopyMenuItem");
            // 
            // uxPasteMenuItem
            // 
            this.uxPasteMenuItem.Name = "uxPasteMenuItem";
            resources.ApplyResources(this.uxPasteMenuItem, "uxPasteMenuItem");
            // 
            // uxDeleteMenuItem
            // 
            this.uxDeleteMenuItem.Name = "uxDeleteMenuItem";
            resources.ApplyResources(this.uxDeleteMenuItem, "uxDeleteMenuItem");
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // uxRefreshRulesItem
            // 
            this.uxRefreshRulesItem.Name = "uxRefreshRulesItem";
            resources.ApplyResources(this.uxRefreshRulesItem, "uxRefreshRulesItem");
            // 
            // uxEditSeparator
            // 
            this.uxEditSeparator.Name = "uxEditSeparator";
            resources.ApplyResources(this.uxEditSeparator, "uxEditSeparator");
            // 
            // uxAddRuleMenuItem
            // 
            this.uxAddRuleMenuItem.Name = "uxAddRuleMenuItem";
            resources.ApplyResources(this.uxAddRuleMenuItem, "uxAddRuleMenuItem");
            // 
            // uxAddScheduleMenuItem
            // 
            this.uxAddScheduleMenuItem.Name = "uxAddScheduleMenuItem";
            resources.ApplyResources(this.uxAddScheduleMenuItem, "uxAddScheduleMenuItem");
            // 
            // uxWorkflowSeparator
            // 
            this.uxWorkflowSeparator.Name = "uxWorkflowSeparator";
            resources.ApplyResources(this.uxWorkflowSeparator, "uxWorkflowSeparator");
            // 
            // uxViewWorkflowMenuItem
            // 
            this.uxViewWorkflowMenuItem.Name = "uxViewWorkflowMenuItem";
            resources.ApplyResources(this.uxViewWorkflowMenuItem, "uxViewWorkflowMenuItem");
            // 
            // uxDeleteWorkflowMenuItem
            // 
            this.uxDeleteWorkflowMenuItem.Name = "uxDeleteWorkflowMenuItem";
            resources.ApplyResources(this.uxDeleteWorkflowMenuItem, "uxDeleteWorkflowMenuItem");
            // 
            // uxEditRule
            // 
            resources.ApplyResources(this.uxEditRule, "uxEditRule");
            this.uxEditRule.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxEditRule.LookStupidLikeStandardLinkLabel = true;
            this.uxEditRule.Name = "uxEditRule";
            this.uxEditRule.TabStop = true;
            this.uxEditRule.UseSystemPainting = true;
            this.uxEditRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EditRule_LinkClicked);
            // 
            // uxDeleteRule
            // 
            resources.ApplyResources(this.uxDeleteRule, "uxDeleteRule");
            this.uxDeleteRule.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxDeleteRule.LookStupidLikeStandardLinkLabel = true;
            this.uxDeleteRule.Name = "uxDeleteRule";
            this.uxDeleteRule.TabStop = true;
            this.uxDeleteRule.UseSystemPainting = true;
            this.uxDeleteRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.DeleteRule_LinkClicked);
            // 
            // uxAddSchedule
            // 
            resources.ApplyResources(this.uxAddSchedule, "uxAddSchedule");
            this.uxAddSchedule.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxAddSchedule.LookStupidLikeStandardLinkLabel = true;
            this.uxAddSchedule.Name = "uxAddSchedule";
            this.uxAddSchedule.TabStop = true;
            this.uxAddSchedule.UseSystemPainting = true;
            this.uxAddSchedule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddSchedule_LinkClicked);
            // 
            // uxAddRule
            // 
            resources.ApplyResources(this.uxAddRule, "uxAddRule");
            this.uxAddRule.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxAddRule.LookStupidLikeStandardLinkLabel = true;
            this.uxAddRule.Name = "uxAddRule";
            this.uxAddRule.TabStop = true;
            this.uxAddRule.UseSystemPainting = true;
            this.uxAddRule.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.AddRule_LinkClicked);
            // 
            // uxToggleRuleState
            // 
            resources.ApplyResources(this.uxToggleRuleState, "uxToggleRuleState");
            this.uxToggleRuleState.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxToggleRuleState.LookStupidLikeStandardLinkLabel = true;
            this.uxToggleRuleState.Name = "uxToggleRuleState";
            this.uxToggleRuleState.TabStop = true;
            this.uxToggleRuleState.UseSystemPainting = true;
            this.uxToggleRuleState.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ToggleRuleState_LinkClicked);
            // 
            // uxMessage
            // 
            resources.ApplyResources(this.uxMessage, "uxMessage");
            this.uxMessage.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.uxMessage.ContextMenuStrip = this.uxContextMenu;
            this.uxMessage.DisabledLinkColor = System.Drawing.SystemColors.HighlightText;
            this.uxMessage.ForeColor = System.Drawing.Color.FromArgb(200, 0, 30);
            this.uxMessage.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.uxMessage.LinkColor = System.Drawing.Color.FromArgb(200, 0, 30);
            this.uxMessage.LookStupidLikeStandardLinkLabel = true;
            this.uxMessage.Name = "uxMessage";
            this.uxMessage.SpaceClicksLink = false;
            this.uxMessage.UseSystemPainting = true;
            this.uxMessage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Message_LinkClicked);
            // 
            // uxLinkContainer
            // 
            resources.ApplyResources(this.uxLinkContainer, "uxLinkContainer");
            this.uxLinkContainer.ArrangeByTabOrder = true;
            this.uxLinkContainer.Controls.Add(this.uxAddRule);
            this.uxLinkContainer.Controls.Add(this.uxEditRule);
            this.uxLinkContainer.Controls.Add(this.uxDeleteRule);
            this.uxLinkContainer.Controls.Add(this.uxAddSchedule);
            this.uxLinkContainer.Controls.Add(this.uxToggleRuleState);
            this.uxLinkContainer.Name = "uxLinkContainer";
            // 
            // uxRuleGrid
            // 
            this.uxRuleGrid.AllowUserToAddRows = false;
            this.uxRuleGrid.AllowUserToDeleteRows = false;
            this.uxRuleGrid.AllowUserToResizeRows = false;
            resources.ApplyResources(this.uxRuleGrid, "uxRuleGrid");
            this.uxRuleGrid.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.uxRuleGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.uxRuleGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.uxRuleGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
                this.uxWorkflowColumn,
                this.uxEnabledColumn,
                this.uxTypeColumn,
                this.uxNameColumn,
                this.uxDescriptionColumn});
            this.uxRuleGrid.ContextMenuStrip = this.uxContextMenu;
            this.uxRuleGrid.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.uxRuleGrid.Name = "uxRuleGrid";
            this.uxRuleGrid.ReadOnly = true;
            this.uxRuleGrid.RowHeadersVisible = false;
            this.uxRuleGrid.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            rowsCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxRuleGrid.RowsDefaultCellStyle = rowsCellStyle;
            this.uxRuleGrid.RowTemplate.DefaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.uxRuleGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.uxRuleGrid.StandardTab = true;
            this.uxRuleGrid.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.RuleGrid_CellMouseDoubleClick);
            this.uxRuleGrid.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.RuleGrid_CellMouseDown);
            this.uxRuleGrid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.RuleGrid_ColumnWidthChanged);
            this.uxRuleGrid.CurrentCellChanged += new System.EventHandler(this.RuleGrid_CurrentCellChanged);
            this.uxRuleGrid.RowPostPaint += new System.Windows.Forms.DataGridViewRowPostPaintEventHandler(this.RuleGrid_RowPostPaint);
            this.uxRuleGrid.SelectionChanged += new System.EventHandler(this.RuleGrid_SelectionChanged);
            this.uxRuleGrid.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.RuleGrid_SortCompare);
            this.uxRuleGrid.KeyUp += new System.Windows.Forms.KeyEventHandler(this.RuleGrid_KeyUp);
            this.uxRuleGrid.Resize += new System.EventHandler(this.RuleGrid_Resize);
            // 
            // uxWorkflowColumn
            // 
            this.uxWorkflowColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            workflowColumnCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.uxWorkflowColumn.DefaultCellStyle = workflowColumnCellStyle;
            resources.ApplyResources(this.uxWorkflowColumn, "uxWorkflowColumn");
            this.uxWorkflowColumn.Name = "uxWorkflowColumn";
            this.uxWorkflowColumn.ReadOnly = true;
            this.uxWorkflowColumn.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // uxEnabledColumn
            // 
            this.uxEnabledColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.uxEnabledColumn.FillWeight = 30F;
            resources.ApplyResources(this.uxEnabledColumn, "uxEnabledColumn");
            this.uxEnabledColumn.Name = "uxEnabledColumn";
            this.uxEnabledColumn.ReadOnly = true;
            this.uxEnabledColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxTypeColumn
            // 
            this.uxTypeColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.uxTypeColumn.FillWeight = 25F;
            resources.ApplyResources(this.uxTypeColumn, "uxTypeColumn");
            this.uxTypeColumn.Name = "uxTypeColumn";
            this.uxTypeColumn.ReadOnly = true;
            this.uxTypeColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // uxNameColumn
            // 
            this.uxNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            nameColumnCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.uxNameColumn.DefaultCellStyle = nameColumnCellStyle;
            this.uxNameColumn.FillWeight = 50F;
            resources.ApplyResources(this.uxNameColumn, "uxNameColumn");
            this.uxNameColumn.Name = "uxNameColumn";
            this.uxNameColumn.ReadOnly = true;
            // 
            // uxDescriptionColumn
            // 
            this.uxDescriptionColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.uxDescriptionColumn, "uxDescriptionColumn");
            this.uxDescriptionColumn.Name = "uxDescriptionColumn";
            this.uxDescriptionColumn.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            textBoxColumn1CellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn1.DefaultCellStyle = textBoxColumn1CellStyle;
            this.dataGridViewTextBoxColumn1.FillWeight = 50F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            textBoxColumn2CellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            this.dataGridViewTextBoxColumn2.DefaultCellStyle = textBoxColumn2CellStyle;
            this.dataGridViewTextBoxColumn2.FillWeight = 50F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn3, "dataGridViewTextBoxColumn3");
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // StartingRulesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxMessage);
            this.Controls.Add(this.uxRuleGrid);
            this.Controls.Add(this.uxLinkContainer);
            this.DoubleBuffered = true;
            this.Name = "StartingRulesControl";
            this.uxContextMenu.ResumeLayout(false);
            this.uxLinkContainer.ResumeLayout(false);
            this.uxLinkContainer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxRuleGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
