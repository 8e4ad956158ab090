/*
 * A dialog base builds its controls in code, reads the server's published workflows when the form
 * loads, narrows them by a name filter, and passes the chosen ones to a virtual accept hook.
 * GetWorkflows fills allWorkflows in ReloadWorkflows, and FillList rebuilds the list view from
 * that copy, with each row's Tag holding its WorkflowObject. Accept reads the tags back and hands
 * them to OnAccept, and it stores the published ones in SelectedWorkflows only if the hook returns
 * true. The choose and select dialogs only set texts, while the delete dialog confirms, deletes,
 * reloads and returns false, so it stays open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The base of the dialogs that pick workflows of the workflow server (in place of the
    /// platform's file dialogs): the instructions, a box that narrows the list by name, the list
    /// of the workflows with their version, publishing time and description, and the accept and
    /// cancel buttons. The workflows are read when the dialog is shown; an error reading them is
    /// shown and leaves the list empty.
    /// </summary>
    public class WorkflowCommonDialog : Obnevio.UI.AbstractDialogForm
    {
        private readonly WorkflowConnection connection;
        private readonly Label uxInstructions = new Label();
        private readonly Label uxFilterLabel = new Label();
        private readonly TextBox uxFilter = new TextBox();
        private readonly ListView uxWorkflows = new ListView();
        private readonly Button uxAccept = new Button();
        private readonly Button uxCancel = new Button();
        /// <summary>
        /// Holds the unfiltered result of the last read, so typing in the filter box rebuilds the
        /// list from memory without asking the server again.
        /// </summary>
        private readonly List<WorkflowObject> allWorkflows = new List<WorkflowObject>();
        /// <summary>
        /// Replaced, not added to, on each accepted choice; it stays empty when the dialog is
        /// cancelled.
        /// </summary>
        private List<PublishedWorkflow> selectedWorkflows = new List<PublishedWorkflow>();

        /// <summary>
        /// Only for the forms designer.
        /// </summary>
        protected WorkflowCommonDialog()
            : this(null, false)
        {
        }

        /// <summary>
        /// The connection may be null, as the designer constructor passes; GetWorkflows then yields
        /// nothing and the list stays empty.
        /// </summary>
        protected WorkflowCommonDialog(WorkflowConnection connection, bool allowMultipleSelection)
        {
            this.connection = connection;
            this.SuspendLayout();

            this.uxInstructions.Name = "uxInstructions";
            this.uxInstructions.AutoSize = false;
            this.uxInstructions.SetBounds(12, 9, 476, 32);
            this.uxInstructions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            this.uxFilterLabel.Name = "uxFilterLabel";
            this.uxFilterLabel.AutoSize = true;
            this.uxFilterLabel.Text = DesignerStrings.GetString("WorkflowDialog_Filter");
            this.uxFilterLabel.Location = new Point(12, 47);

            this.uxFilter.Name = "uxFilter";
            this.uxFilter.SetBounds(80, 44, 408, 20);
            this.uxFilter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Each change of the filter text rebuilds the whole list from allWorkflows.
            this.uxFilter.TextChanged += delegate { this.FillList(); };

            this.uxWorkflows.Name = "uxWorkflows";
            this.uxWorkflows.View = View.Details;
            this.uxWorkflows.FullRowSelect = true;
            this.uxWorkflows.HideSelection = false;
            this.uxWorkflows.MultiSelect = allowMultipleSelection;
            // Ascending sorting orders the rows by item text, which is the workflow name in the
            // first column.
            this.uxWorkflows.Sorting = SortOrder.Ascending;
            this.uxWorkflows.SetBounds(12, 72, 476, 250);
            this.uxWorkflows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.uxWorkflows.Columns.Add(DesignerStrings.GetString("WorkflowDialog_Name"), 170);
            this.uxWorkflows.Columns.Add(DesignerStrings.GetString("WorkflowDialog_Version"), 60, HorizontalAlignment.Right);
            this.uxWorkflows.Columns.Add(DesignerStrings.GetString("WorkflowDialog_LastPublished"), 120);
            this.uxWorkflows.Columns.Add(DesignerStrings.GetString("WorkflowDialog_Description"), 120);
            this.uxWorkflows.SelectedIndexChanged += delegate { this.UpdateButtons(); };
            // Activating a row, by double click or Enter, takes the same path as the accept
            // button.
            this.uxWorkflows.ItemActivate += delegate { this.Accept(); };

            this.uxAccept.Name = "uxAccept";
            this.uxAccept.Text = Resources.Button_OK;
            this.uxAccept.SetBounds(332, 332, 75, 23);
            this.uxAccept.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.uxAccept.Click += delegate { this.Accept(); };

            this.uxCancel.Name = "uxCancel";
            this.uxCancel.Text = Resources.Button_Cancel;
            // Only Cancel has a DialogResult; the accept button has none because Accept itself
            // decides whether the form closes.
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.SetBounds(413, 332, 75, 23);
            this.uxCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.AcceptButton = this.uxAccept;
            this.CancelButton = this.uxCancel;
            this.ClientSize = new Size(500, 367);
            this.MinimumSize = new Size(360, 260);
            this.MinimizeBox = false;
            this.MaximizeBox = false;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.Controls.AddRange(new Control[] { this.uxInstructions, this.uxFilterLabel, this.uxFilter, this.uxWorkflows, this.uxAccept, this.uxCancel });
            this.Name = "WorkflowCommonDialog";
            this.ResumeLayout(false);
            // Starts with the accept button disabled, since the list is still empty and nothing is
            // selected.
            this.UpdateButtons();
        }

        [Browsable(false)]
        public WorkflowConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Gets or sets the caption of the dialog.
        /// </summary>
        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text of the accept button.
        /// </summary>
        public string ButtonText
        {
            get { return this.uxAccept.Text; }
            set { this.uxAccept.Text = value; }
        }

        /// <summary>
        /// Gets or sets the text of the cancel button.
        /// </summary>
        public string CancelButtonText
        {
            get { return this.uxCancel.Text; }
            set { this.uxCancel.Text = value; }
        }

        public string Instructions
        {
            get { return this.uxInstructions.Text; }
            set { this.uxInstructions.Text = value; }
        }

        /// <summary>
        /// Gets the workflows chosen when the dialog was accepted.
        /// </summary>
        [Browsable(false)]
        public List<PublishedWorkflow> SelectedWorkflows
        {
            get { return selectedWorkflows; }
        }

        /// <summary>
        /// The workflows the list offers: the published workflows of the server.
        /// </summary>
        protected virtual IEnumerable<WorkflowObject> GetWorkflows()
        {
            // The connection's published workflows are cast to the WorkflowObject base that the
            // list and OnAccept work with.
            return connection == null ? Enumerable.Empty<WorkflowObject>() : connection.Database.GetAllPublishedWorkflows().Cast<WorkflowObject>();
        }

        /// <summary>
        /// Called when the user accepts the chosen workflows; true closes the dialog with OK.
        /// </summary>
        protected virtual bool OnAccept(IList<WorkflowObject> chosen)
        {
            return true;
        }

        /// <summary>
        /// Reads the workflows again and shows them.
        /// </summary>
        protected void ReloadWorkflows()
        {
            // Clearing before the read means entries from an earlier read can't survive a failing
            // one.
            this.allWorkflows.Clear();
            try
            {
                this.allWorkflows.AddRange(this.GetWorkflows());
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
            // Runs even after an error, so the view matches allWorkflows and the accept button is
            // brought up to date.
            this.FillList();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Reading here, not in the constructor, contacts the server only when the form is
            // shown; DeletingTemplates checks IsHandleCreated to know whether this first read has
            // already happened.
            this.ReloadWorkflows();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Focus goes to the list so arrow keys and Enter act on it at once.
            this.uxWorkflows.Focus();
        }

        private void FillList()
        {
            // The text is trimmed, so a filter of only spaces shows every workflow.
            string filter = this.uxFilter.Text.Trim();
            this.uxWorkflows.BeginUpdate();
            try
            {
                this.uxWorkflows.Items.Clear();
                foreach (WorkflowObject workflow in this.allWorkflows)
                {
                    // A row is kept when its name contains the filter anywhere, with case ignored
                    // under the current culture; for example, "inv" keeps "Invoice" and "Review
                    // Invites". A null name counts as empty, so any non-empty filter hides it.
                    if (filter.Length > 0 && (workflow.Name ?? string.Empty).IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        continue;
                    }
                    ListViewItem item = new ListViewItem(workflow.Name);
                    item.Tag = workflow;
                    // Items that aren't PublishedWorkflow get only the name column.
                    PublishedWorkflow published = workflow as PublishedWorkflow;
                    if (published != null)
                    {
                        item.SubItems.Add(published.Version.ToString(CultureInfo.CurrentCulture));
                        // The UTC time is shown in local time, with the current culture's general
                        // short date and time pattern.
                        item.SubItems.Add(published.LastUpdatedUTC.ToLocalTime().ToString("g", CultureInfo.CurrentCulture));
                        item.SubItems.Add(published.Description);
                    }
                    this.uxWorkflows.Items.Add(item);
                }
            }
            finally
            {
                // In finally, so the list redraws even if building a row throws.
                this.uxWorkflows.EndUpdate();
            }
            // Clearing the items drops the selection, so the accept button turns off after each
            // filter change.
            this.UpdateButtons();
        }

        private void UpdateButtons()
        {
            // The button also stays off while the base form's ReadOnly is set.
            this.uxAccept.Enabled = this.uxWorkflows.SelectedItems.Count > 0 && !this.ReadOnly;
        }

        private void Accept()
        {
            // The tags set in FillList carry the WorkflowObject behind each selected row.
            List<WorkflowObject> chosen = this.uxWorkflows.SelectedItems.Cast<ListViewItem>().Select(i => (WorkflowObject)i.Tag).ToList();
            // Activation with no selected rows does nothing.
            if (chosen.Count == 0)
            {
                return;
            }
            if (this.OnAccept(chosen))
            {
                // Only PublishedWorkflow items are kept here, though OnAccept saw every chosen
                // item.
                this.selectedWorkflows = chosen.OfType<PublishedWorkflow>().ToList();
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
        }
    }

    /// <summary>
    /// Picks the workflows to open in the designer.
    /// </summary>
    public class ChooseWorkflowDialog : WorkflowCommonDialog
    {
        public ChooseWorkflowDialog(bool allowMultipleSelection, WorkflowConnection connection)
            : base(connection, allowMultipleSelection)
        {
            this.Name = "ChooseWorkflowDialog";
            this.Title = DesignerStrings.GetString("ChooseWorkflow_Title");
            this.ButtonText = DesignerStrings.GetString("ChooseWorkflow_Button");
            // The instruction text is picked by whether several workflows may be chosen.
            this.Instructions = DesignerStrings.GetString(allowMultipleSelection ? "ChooseWorkflow_InstructionsMultiple" : "ChooseWorkflow_Instructions");
            this.HelpTopic = "Open Workflow";
        }
    }

    /// <summary>
    /// Picks a workflow for something (a starting rule, for instance); the caller sets the
    /// title, the button text and the instructions.
    /// </summary>
    public class SelectWorkflowDialog : WorkflowCommonDialog
    {
        public SelectWorkflowDialog(WorkflowConnection connection, bool allowMultipleSelection)
            : base(connection, allowMultipleSelection)
        {
            this.Name = "SelectWorkflowDialog";
            this.Title = Resources.RuleManager_SelectWorkflowDialog;
            this.ButtonText = Resources.RuleManager_SelectWorkflowDialogButton;
        }
    }

    /// <summary>
    /// Deletes workflows from the server: each accepted choice is confirmed, deleted (with its
    /// starting rules) and taken out of the list, and the dialog stays open until closed.
    /// <see cref="DeletedWorkflows"/> tells what went.
    /// </summary>
    public class DeleteWorkflowDialog : WorkflowCommonDialog
    {
        private readonly List<WorkflowObject> deletedWorkflows = new List<WorkflowObject>();
        /// <summary>
        /// Backing field read by GetWorkflows; it decides whether the list is empty.
        /// </summary>
        private bool deletingTemplates;

        public DeleteWorkflowDialog(WorkflowConnection connection)
            : base(connection, true)
        {
            this.Name = "DeleteWorkflowDialog";
            this.ButtonText = DesignerStrings.GetString("DeleteWorkflow_Button");
            this.CancelButtonText = Resources.Button_Close;
            // Going through the property sets the title and instructions; the handle doesn't exist
            // yet, so no reload happens here.
            this.DeletingTemplates = false;
            this.HelpTopic = "Delete Workflows";
        }

        /// <summary>
        /// Gets or sets whether templates are deleted instead of published workflows. The server
        /// offers no list of templates, so the list is then empty.
        /// </summary>
        public bool DeletingTemplates
        {
            get { return deletingTemplates; }
            set
            {
                deletingTemplates = value;
                this.Title = DesignerStrings.GetString(value ? "DeleteTemplate_Title" : "DeleteWorkflow_Title");
                this.Instructions = DesignerStrings.GetString(value ? "DeleteTemplate_Instructions" : "DeleteWorkflow_Instructions");
                // Before the handle exists, OnLoad does the first read; after that, the list is
                // read again so it matches the new mode.
                if (this.IsHandleCreated)
                {
                    this.ReloadWorkflows();
                }
            }
        }

        [Browsable(false)]
        public List<WorkflowObject> DeletedWorkflows
        {
            get { return deletedWorkflows; }
        }

        protected override IEnumerable<WorkflowObject> GetWorkflows()
        {
            return deletingTemplates ? Enumerable.Empty<WorkflowObject>() : base.GetWorkflows();
        }

        protected override bool OnAccept(IList<WorkflowObject> chosen)
        {
            // One item is named in the question; several are counted, so three chosen items give
            // the many-item text formatted with 3.
            string message = chosen.Count == 1
                ? string.Format(CultureInfo.CurrentCulture, Resources.DeleteWorkflowConfirmation, chosen[0].Name)
                : string.Format(CultureInfo.CurrentCulture, DesignerStrings.GetString("DeleteWorkflow_ConfirmMany"), chosen.Count);
            // Right-to-left forms get a mirrored message box; 0 means no extra options.
            MessageBoxOptions options = this.RightToLeft == RightToLeft.Yes ? MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading : 0;
            // The second button, No, is the default, so pressing Enter doesn't confirm the
            // deletion.
            if (MessageBox.Show(this, message, this.Title, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2, options) != DialogResult.Yes)
            {
                return false;
            }
            foreach (WorkflowObject workflow in chosen)
            {
                try
                {
                    PublishedWorkflow published = workflow as PublishedWorkflow;
                    if (published != null)
                    {
                        published.Delete();
                    }
                    // Recorded only after Delete returned; an item that isn't a PublishedWorkflow
                    // is recorded without a Delete call.
                    this.deletedWorkflows.Add(workflow);
                }
                catch (Exception ex)
                {
                    ShortErrorDialog.ShowDialog(ex, this);
                    // The first failure stops the loop, so later items stay on the server, while
                    // the ones before it remain in DeletedWorkflows.
                    break;
                }
            }
            // Reading again removes the deleted workflows from the list, also after a failure part
            // way through.
            this.ReloadWorkflows();
            // Returning false keeps the dialog open and leaves SelectedWorkflows unset; the caller
            // learns the outcome from DeletedWorkflows after the user closes it.
            return false;
        }
    }
}
