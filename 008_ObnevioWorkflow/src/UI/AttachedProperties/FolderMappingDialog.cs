/*
 * Edits a named list of user-to-folder pairs, shown as rows in a list view. Each row keeps its
 * resolved Trustee in the row Tag and its TrusteeDirectory in the third sub-item's Tag. The host
 * passes the searchable directories to SetProviders and the connection profiles to SetProfiles,
 * then assigns FolderMapItems; the rows are resolved against the directories already supplied, so
 * SetProviders must come first. Selecting a row copies its user and folder into the editor fields,
 * and edits in the folder box are written straight back into that row. Reading FolderMapItems
 * rebuilds the pairs from the rows, keeping only rows whose trustee and directory are known.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Connection;
using Obnevio.UI;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.Objects.DirectoryServices;

namespace Obnevio.Workflow.UI.AttachedProperties
{
    public class FolderMappingDialog : AbstractDialogForm
    {
        /// <summary>
        /// Activity context passed to the token box, the user search dialog and the folder browser;
        /// SetProviders also inspects it to choose a default directory.
        /// </summary>
        private ComponentModel.IActivityProxyEx contextProxy;
        private IServiceProvider serviceProvider; 
        /// <summary>
        /// Directories the search dialog may browse; trustees in FolderMapItems are resolved
        /// against this list, which each SetProviders call replaces.
        /// </summary>
        private List<TrusteeDirectory> directories = new List<TrusteeDirectory>();
        /// <summary>
        /// Qualified names of every directory passed to SetProviders; rows whose directory name is
        /// not in this set are dropped on read and fail validation.
        /// </summary>
        private HashSet<string> directoryNames = new HashSet<string>();
        /// <summary>
        /// Candidate profiles that GetSelectedProfile searches by repository before it turns to the
        /// profile manager.
        /// </summary>
        private List<ConnectionProfile> profiles = new List<ConnectionProfile>();
        private ConnectionProfile selectedProfile;
        private bool singleProfileMode;
        private Obnevio.UI.ToolTip toolTip;
        private bool allowEditName;
        /// <summary>
        /// Index into directories of the search dialog's starting provider; it stays 0 until
        /// SetProviders matches an entry.
        /// </summary>
        private int selectedDirectoryIndex;
        
        #region Component Designer generated code
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxCancelButton;
        private LfListView uxFolderPairs;
        private System.Windows.Forms.Button uxAdd;
        private LfLinkLabel uxHelpLink;
        private System.Windows.Forms.Button uxRemove;
        private System.Windows.Forms.Button uxFolderBrowse;
        private System.Windows.Forms.Label uxFolderPairsLabel;
        private LfTextBox uxUser;
        private TokenTextboxWithMenu uxFolder;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Label uxNameLabel;
        private LfTextBox uxName;
        private System.Windows.Forms.ColumnHeader uxAccountColumn;
        private System.Windows.Forms.Label uxUserLabel;
        private System.Windows.Forms.Label uxFolderLabel;
        private FlowPanel uxNameFlowPanel;
        private FlowPanel uxFolderFlowPanel;
        private FlowPanelWithLabels uxNameFolderFlowPanel;
        #endregion

        #region initialization
        /// <summary>
        /// Both handlers run on each TextChanged in subscription order, so HandleFolderTextChanged
        /// writes the raw value into the selected row and UpdateFolder then overwrites it with the
        /// backslash-prefixed form.
        /// </summary>
        public FolderMappingDialog()
        {
            InitializeComponent();
            uxFolder.TextBox.TextChanged += HandleFolderTextChanged;
            uxFolder.TextBox.TextChanged += UpdateFolder;
            this.HelpTopic = "Folder Collections";
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before the proxy tokens
        /// are loaded into the folder box.
        /// </summary>
        public FolderMappingDialog(ComponentModel.IActivityProxyEx proxy, IServiceProvider provider, bool loadActivityTokens)
            : this()
        {
            this.contextProxy = proxy;
            this.uxFolder.SetProxyTokens2(proxy, loadActivityTokens);
            this.serviceProvider = provider;
            this.uxHelpLink.TabStop = true;
        }
        #endregion

        #region properties
        /// <summary>
        /// The getter rebuilds the pairs from the current rows on every read; the setter replaces
        /// all rows and throws on null.
        /// </summary>
        public IEnumerable<ComponentModel.TrusteeFolderMapItem> FolderMapItems
        {
            get 
            {
                return this.GetFolderMapItems();
            }
            set
            {
                this.UpdateList(value);
            }
        }

        /// <summary>
        /// The setter refreshes the buttons because uxName stays read-only unless this is true and
        /// the dialog is not read-only.
        /// </summary>
        public bool AllowEditMapName
        {
            get 
            {
                return this.allowEditName;
            }
            set
            {
                this.allowEditName = value;
                this.UpdateButtons();
            }
        }

        /// <summary>
        /// Setting the text raises TextChanged, which reruns UpdateButtons, so the OK button
        /// follows the name.
        /// </summary>
        public string MapName
        {
            get 
            {
                return this.uxName.Text;
            }
            set
            {
                this.uxName.Text = value;
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// In read-only mode, hides Add, Remove and the browse button and widens the list and the
        /// folder box into the space they leave.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            this.UpdateButtons();
            this.uxAdd.Visible = !ReadOnly;
            this.uxRemove.Visible = !ReadOnly;
            // Example: with uxAdd spanning 320 to 400, the list at Left 10 and both margins 3, the
            // read-only width is 400 - 10 = 390 and the editable width is 320 - 10 - 3 - 3 = 304.
            this.uxFolderPairs.Width = ReadOnly ?
                this.uxAdd.Right - this.uxFolderPairs.Left :
                this.uxAdd.Left - this.uxFolderPairs.Left 
                    - this.uxAdd.Margin.Left - this.uxFolderPairs.Margin.Right;

            this.uxFolder.ShowTokenButton = !ReadOnly;
            this.uxFolderBrowse.Visible = !ReadOnly;
            this.uxFolder.Width = ReadOnly ?
                this.uxFolderBrowse.Right - this.uxFolder.Left :
                this.uxFolderBrowse.Left - this.uxFolder.Left
                    - this.uxFolder.Margin.Right - this.uxFolderBrowse.Margin.Left;
        }
        #endregion
        
        /// <summary>
        /// Picks the default directory in three tiers. The first is an explicit selectedDirectory,
        /// matched by reference or Id. Failing that, for an attached-property activity, it takes
        /// the directory whose QualifiedName matches the stored one, ignoring case. Failing that,
        /// for a workflow profile context, it takes the first LAS directory whose Domain equals the
        /// connection profile's repository. With no match, selectedDirectoryIndex keeps its
        /// previous value.
        /// </summary>
        public void SetProviders(IEnumerable<TrusteeDirectory> providers, TrusteeDirectory selectedDirectory = null)
        {
            // An empty string here means the matching fallback tier is skipped.
            var directoryName = string.Empty;
            var directoryDomain = string.Empty;

            // A stored directory name is read only when the root activity is the property
            // container and this activity has a property id.
            if (selectedDirectory == null
                && contextProxy is ComponentModel.AttachedProperties.IAttachedPropertyActivity<
                    ComponentModel.AttachedProperties.WorkflowTrusteeDirectory>)
            {
                var propActivity = (ComponentModel.AttachedProperties.IAttachedPropertyActivity<
                    ComponentModel.AttachedProperties.WorkflowTrusteeDirectory>)contextProxy;
                var container = contextProxy.RootActivity
                    as ComponentModel.IAttachedPropertyContainer;
                if (container != null && !string.IsNullOrEmpty(propActivity.AttachedPropertyId))
                {
                    var propCollection = ComponentModel.
                        AttachedPropertyUtils.GetTrusteeDirectories(container, false);
                    if (propCollection != null)
                    {
                        var workflowProviderInUse = propCollection.GetProperty(
                            propActivity.AttachedPropertyId);
                        if (workflowProviderInUse != null)
                        {
                            directoryName = workflowProviderInUse.QualifiedName;
                        }
                    }
                }
            }

            // Reached only when neither an explicit directory nor a stored name was found.
            if (selectedDirectory == null 
                && string.IsNullOrEmpty(directoryName) 
                && contextProxy is ComponentModel.IWorkflowProfile)
            { 
                //search for the appropriate directory from repository 
                var contextWorkflowProfile = (ComponentModel.IWorkflowProfile)contextProxy;
                if (contextWorkflowProfile != null)
                {
                    var connectionProfile = contextWorkflowProfile.ConnectionProfile;
                    if (connectionProfile != null)
                    {
                        directoryDomain = connectionProfile.Repository;
                    }
                }
            }

            //sort our directories so that the selected one is always first 
            //  followed by other prefetched directories and make a record of selected index
            this.directories = new List<TrusteeDirectory>(providers);
            bool selectedDetected = false;
            for (int i = 0; i < this.directories.Count; i++)
            {
                var directory = this.directories[i];
                // Every name is recorded, not only the selected one, because the set later decides
                // which rows are kept.
                this.directoryNames.Add(directory.QualifiedName);
                if (selectedDirectory != null &&
                    //select based on reference then id if that fails
                    (directory == selectedDirectory || directory.Id == selectedDirectory.Id))
                {
                    if (selectedDetected == false)
                    {
                        this.selectedDirectoryIndex = i;
                        selectedDetected = true;
                        // Skips the name test for the entry just selected; later entries with the
                        // same Id are not selected again because selectedDetected is already set.
                        continue;
                    }
                }
                // Name matching applies only when no explicit directory was given, and the first
                // match wins.
                if (selectedDirectory == null && !string.IsNullOrEmpty(directoryName)
                    && string.Equals(directoryName, 
                        directory.QualifiedName, StringComparison.OrdinalIgnoreCase)
                    && !selectedDetected)
                {
                    this.selectedDirectoryIndex = i;
                    selectedDetected = true;
                }
            }

            // The domain tier skips null entries and non-LAS directories, and the return stops at
            // the first matching index.
            if (!selectedDetected && !string.IsNullOrEmpty(directoryDomain))
            {
                for (int i = 0; i < this.directories.Count; i++)
                {
                    var directory = this.directories[i];
                    if (directory != null
                        && directory.Type == TrusteeDirectoryType.LASDirectory
                        && string.Equals(directory.Domain, directoryDomain,
                        StringComparison.OrdinalIgnoreCase))
                    {
                        this.selectedDirectoryIndex = i;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Set the source of the connection and settings for browsing users and groups.
        /// </summary>
        /// <param name="singleProfileMode">Display the single profile mode UI.</param>
        public void SetProfiles(List<ConnectionProfile> profiles,
            ConnectionProfile selectedProfile,
            bool singleProfileMode)
        {
            // The list is kept by reference for GetSelectedProfile; a null list skips both its
            // search and the manager lookup, so selectedProfile becomes the result.
            this.profiles = profiles;
            this.selectedProfile = selectedProfile;
            this.singleProfileMode = singleProfileMode;
            UpdateButtons();
        }

        #region events
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The tooltip takes the form's RightToLeft value at the moment the form is first
            // shown.
            this.toolTip = new Obnevio.UI.ToolTip(this.RightToLeft == RightToLeft.Yes);
            this.toolTip.SetToolTip(uxFolderBrowse, global::Obnevio.Workflow.Resources.FolderMapping_FolderBrowseToolTip);
        }

        /// <summary>
        /// Selecting the first row raises SelectedIndexChanged, which fills the user and folder
        /// fields before the form appears.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.UpdateButtons();

            if (uxFolderPairs.Items.Count > 0)
            {
                uxFolderPairs.Items[0].Selected = true;
            }

            uxHelpLink.TabStop = true;
            base.OnLoad(e);
        }

        /// <summary>
        /// The editor fields work only when exactly one row is selected; OK needs a non-empty map
        /// name and at least one row, whether or not those rows are valid.
        /// </summary>
        private void UpdateButtons()
        {
            uxUser.Enabled = uxFolderPairs.SelectedItems.Count == 1;
            uxFolder.Enabled = uxFolderPairs.SelectedItems.Count == 1;
            uxFolder.ReadOnly = ReadOnly;
            uxFolderBrowse.Enabled = uxFolderPairs.SelectedItems.Count == 1 && !ReadOnly;
            uxRemove.Enabled = uxFolderPairs.SelectedItems.Count != 0 && !ReadOnly;
            uxAdd.Enabled = !ReadOnly;
            uxName.ReadOnly = ReadOnly || !allowEditName;
            uxOK.Enabled = !string.IsNullOrEmpty(uxName.Text) && uxFolderPairs.Items.Count > 0;
        }

        /// <summary>
        /// Each item's trustee comes from ActivityActions.GetTrustee over directories. A resolved
        /// row holds name, folder, directory (tagged with the TrusteeDirectory) and account name,
        /// with the Trustee in the row Tag.
        /// </summary>
        private void UpdateList(IEnumerable<ComponentModel.TrusteeFolderMapItem> value)
        {
            if (value == null)
            {
                throw WER.NewArgumentNullException("value");
            }

            uxFolderPairs.Items.Clear();
            bool success = true;
            try
            {
                foreach (ComponentModel.TrusteeFolderMapItem item in value)
                {
                    Trustee trustee = ActivityActions.GetTrustee(item.UserQualifiedName, this.directories);
                    if (trustee != null)
                    {
                        TrusteeDirectory directory = trustee.Directory;
                        ListViewItem listViewItem = new ListViewItem(trustee.ToString());
                        ListViewItem.ListViewSubItem subItem = listViewItem.SubItems.Add(item.Folder);
                        subItem = listViewItem.SubItems.Add(directory.ToString());
                        subItem.Tag = directory;
                        subItem = listViewItem.SubItems.Add(trustee.AccountName);
                        listViewItem.Tag = trustee;
                        this.uxFolderPairs.Items.Add(listViewItem);
                    }
                    else
                    {
                        // An unresolved user keeps its qualified name as text but gets no tags, so
                        // GetFolderMapItems drops the row and ValidateUsers reports it.
                        ListViewItem listViewItem = new ListViewItem(item.UserQualifiedName);
                        listViewItem.SubItems.Add(item.Folder);
                        listViewItem.SubItems.Add(global::Obnevio.Workflow.Resources.FolderMapping_UnknownUser);
                        listViewItem.SubItems.Add(string.Empty);
                        listViewItem.BackColor = SystemColors.InactiveCaption;
                        this.uxFolderPairs.Items.Add(listViewItem);
                        success = false;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Setting success here means only the error dialog is shown, not the generic
                // failure message below as well.
                success = true;
                ShortErrorDialog.ShowDialog(ex, global::Obnevio.Workflow.Resources.FolderMapping_FailedToLoad, this);
            }

            // Shown once, after the loop, when at least one user could not be resolved.
            if (!success)
            {
                RtlMessageBox.ShowError(this, global::Obnevio.Workflow.Resources.FolderMapping_FailedToLoad, this.Text);
            }
        }

        /// <summary>
        /// Sub-item 1 holds the folder and sub-item 2 the directory, following the column order set
        /// in InitializeComponent.
        /// </summary>
        private IEnumerable<ComponentModel.TrusteeFolderMapItem> GetFolderMapItems()
        {
            List<ComponentModel.TrusteeFolderMapItem> descriptors = new List<ComponentModel.TrusteeFolderMapItem>();
            foreach (ListViewItem item in this.uxFolderPairs.Items)
            {
                Trustee trustee = item.Tag as Trustee;
                TrusteeDirectory directory = item.SubItems[2].Tag as TrusteeDirectory;
                string folder = item.SubItems[1].Text;
                // A row with an empty folder is still returned here; only ValidateUsers rejects
                // it.
                if (trustee != null && directory != null 
                    && directoryNames.Contains(directory.QualifiedName))
                {
                    descriptors.Add(new ComponentModel.TrusteeFolderMapItem(trustee.QualifiedName, folder));
                }
                //intentionally exclude items from results that do not match a 
                //  provider in the collection
            }
            return descriptors;
        }

        /// <summary>
        /// Checks the same things as GetFolderMapItems plus a non-empty folder, so every row that
        /// reading would drop fails here too.
        /// </summary>
        private bool ValidateUsers()
        {
            //return false if any item contains unknown users
            foreach (ListViewItem item in uxFolderPairs.Items)
            {
                Trustee trustee = item.Tag as Trustee;
                TrusteeDirectory directory = item.SubItems[2].Tag as TrusteeDirectory;
                string folder = item.SubItems[1].Text;
                if (trustee == null || directory == null || string.IsNullOrEmpty(folder)
                    || !directoryNames.Contains(directory.QualifiedName))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Ensures all folder maps are valid
        /// </summary>
        private void HandleOkButtonClicked(object sender, EventArgs e)
        {
            // uxOK carries DialogResult.OK, so the form closes after this handler unless the
            // result is reset.
            if (!ValidateUsers())
            {
                DialogResult res = RtlMessageBox.Show(this,
                    Workflow.Resources.FolderMapingValidationFailed,
                    this.Text,
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Warning);
                if (res == DialogResult.No)
                {
                    // Setting None cancels the pending close so the user can correct the rows;
                    // answering Yes closes the dialog, and FolderMapItems then leaves out the
                    // unresolved rows.
                    this.DialogResult = DialogResult.None;
                }
            }
        }

        private void HandleItemChosen(object sender, EventArgs e)
        {
            this.UpdateButtons();
            this.UpdateProperties();
        }

        /// <summary>
        /// With no single selection the fields are cleared; the list disallows multi-select, so the
        /// folder handlers then have no row to write to.
        /// </summary>
        private void UpdateProperties()
        {
            if (this.uxFolderPairs.SelectedItems.Count == 1)
            {
                this.uxUser.Text = uxFolderPairs.SelectedItems[0].Text;
                this.uxFolder.Value = uxFolderPairs.SelectedItems[0].SubItems[1].Text;
            }
            else
            {
                this.uxUser.Text = string.Empty;
                this.uxFolder.Value = string.Empty;
            }
        }

        /// <summary>
        /// Example: typing Docs\Reports stores \Docs\Reports in the row; an empty value, or one
        /// that already starts with a backslash, is stored unchanged.
        /// </summary>
        private void UpdateFolder(object sender, EventArgs e)
        {
            if (this.uxFolderPairs.SelectedItems.Count == 1)
            {
                if (!string.IsNullOrEmpty(uxFolder.Value) && !uxFolder.Value.StartsWith(@"\"))
                {
                    this.uxFolderPairs.SelectedItems[0].SubItems[1].Text = "\\" + uxFolder.Value;
                }
                else
                {
                    this.uxFolderPairs.SelectedItems[0].SubItems[1].Text = uxFolder.Value; 
                }
            }
        }

        /// <summary>
        /// BrowseForUser may return a row already in the list, so the Contains check stops it being
        /// added twice; either way the row is selected and focus moves to the folder box.
        /// </summary>
        private void HandleAddButtonClicked(object sender, EventArgs e)
        {
            ListViewItem newItem = this.BrowseForUser();
            if (newItem != null)
            {
                if (!this.uxFolderPairs.Items.Contains(newItem))
                    this.uxFolderPairs.Items.Add(newItem);
                newItem.Selected = true;
                uxFolder.Focus();
            }
            // Runs even after a cancel so the buttons match the current selection.
            UpdateButtons();
        }

        /// <summary>
        /// Display a dialog box prompting the user to choose a user.
        /// </summary>
        /// <returns>ListViewItem with the selected user.</returns>
        private ListViewItem BrowseForUser()
        {
            // The search dialog is limited to the directories from SetProviders and opens on the
            // one at selectedDirectoryIndex; any exception is shown, and null is returned.
            try
            {
                using (WorkflowUserSearchDialog d = new WorkflowUserSearchDialog())
                {
                    d.SingleProfileMode = this.singleProfileMode;
                    d.ContextActivity = this.contextProxy;
                    d.SetProviders(this.directories);
                    d.AllowChangeConnectionProfile = false;
                    d.ViewInPlace = true;
                    d.AllowChanges = false;
                    if (this.directories.Count > 0)
                    {
                        // Guarded because an empty list has no entry at the default index 0.
                        d.SelectedProvider = this.directories[this.selectedDirectoryIndex];
                    }

                    if (d.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        Trustee user = d.SelectedUser;
                        if (user != null)
                        {
                            ListViewItem foundItem = null;
                            foreach (ListViewItem item in this.uxFolderPairs.Items)
                            {
                                // A user already in the list is matched by qualified name,
                                // compared case-insensitively under the current culture, and that
                                // row is returned so its folder is kept.
                                if (item.Tag is Trustee && ((Trustee)item.Tag).QualifiedName.Equals(user.QualifiedName, 
                                    StringComparison.CurrentCultureIgnoreCase))
                                {
                                    foundItem = item;
                                    break;
                                }
                            }
                            if (foundItem == null)
                            {
                                // A new row uses the same layout as UpdateList, with the user's
                                // WorkingFolder as the starting folder and the search dialog's
                                // provider as the directory.
                                ListViewItem newItem = new ListViewItem();
                                newItem.Text = user.ToString();
                                newItem.Tag = user;
                                ListViewItem.ListViewSubItem sub = newItem.SubItems.Add(user.WorkingFolder);
                                sub = newItem.SubItems.Add(d.SelectedProvider.ToString());
                                sub.Tag = d.SelectedProvider;
                                sub = newItem.SubItems.Add(user.AccountName);
                                return newItem;
                            }
                            return foundItem;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, this);
            }
            // Null covers a cancel, no user chosen, and a failure that was already reported.
            return null;
        }

        /// <summary>
        /// Finds the connection profile for the selected row's repository. It tries the stored
        /// selectedProfile, then the first match in profiles, then the manager's user and system
        /// profiles, comparing repositories case-insensitively.
        /// </summary>
        private ConnectionProfile GetSelectedProfile()
        {
            if (this.uxFolderPairs.SelectedIndices.Count > 0 && this.profiles != null)
            {
                Trustee trustee = this.uxFolderPairs.SelectedItems[0].Tag as Trustee;
                if (trustee != null)
                {
                    TrusteeDirectory directory = trustee.Directory;
                    TrusteeDirectorySettings settings = directory.Settings;
                    if (directory.Type == TrusteeDirectoryType.LASDirectory)
                    {
                        if (this.selectedProfile != null && string.Equals(this.selectedProfile.Repository, settings.Repository,
                            StringComparison.OrdinalIgnoreCase))
                        {
                            return this.selectedProfile;
                        }

                        foreach (ConnectionProfile p in this.profiles)
                        {
                            if (string.Equals(p.Repository, settings.Repository,
                                StringComparison.OrdinalIgnoreCase))
                            {
                                return p;
                            }
                        }

                        using (ConnectionProfileManager manager = new ConnectionProfileManager())
                        {
                            List<ConnectionProfile> logonProfiles = new List<ConnectionProfile>();
                            logonProfiles.AddRange(manager.UserProfiles);
                            logonProfiles.AddRange(manager.SystemProfiles);
                            foreach (ConnectionProfile p in logonProfiles)
                            {
                                if (string.Equals(p.Repository, settings.Repository,
                                    StringComparison.OrdinalIgnoreCase))
                                {
                                    return p;
                                }
                            }
                        }
                    }
                }
            }
            // Non-LAS users, unresolved rows, no selection, a null profile list and no repository
            // match all return selectedProfile, which may be null.
            return this.selectedProfile;
        }

        private void HandleRemoveButtonClicked(object sender, EventArgs e)
        {
            if (this.uxFolderPairs.SelectedIndices.Count > 0)
            {
                // The position is recorded before removal so a neighbouring row can be selected
                // afterwards.
                int firstIndex = this.uxFolderPairs.SelectedIndices[0];
                this.uxFolderPairs.Items.Remove(this.uxFolderPairs.SelectedItems[0]);

                //at this point there will not be an item selected, select the next item.
                if (firstIndex >= this.uxFolderPairs.Items.Count
                    && firstIndex != 0)
                {
                    // Example: removing the last of three rows (index 2) leaves two rows, so index
                    // 1 is selected.
                    this.uxFolderPairs.Items[this.uxFolderPairs.Items.Count - 1].Selected = true;
                }
                else if (this.uxFolderPairs.Items.Count != 0)
                {
                    // Otherwise the row that moved into the removed position is selected; removing
                    // the only row leaves nothing selected.
                    this.uxFolderPairs.Items[firstIndex].Selected = true;
                }
            }
            UpdateButtons();
        }

        private void HandleFolderBrowseClicked(object sender, EventArgs e)
        {
            // Browsing starts at the current folder value; a null result leaves the folder as it
            // was.
            string newPath = ActivityActions.ShowFolderBrowser(
                this.GetSelectedProfile(),
                this.uxFolder.Value,
                this,
                this.contextProxy,
                false);
            if (newPath != null)
            {
                this.uxFolder.Value = newPath;
            }
        }

        /// <summary>
        /// Writes the raw folder text; UpdateFolder, subscribed after this handler, then adds the
        /// leading backslash.
        /// </summary>
        private void HandleFolderTextChanged(object sender, EventArgs e)
        {
            if (this.uxFolderPairs.SelectedItems.Count > 0)
            {
                this.uxFolderPairs.SelectedItems[0].SubItems[1].Text = uxFolder.Value;
            }
        }

        /// <summary>
        /// Open a folder browser to choose a folder.
        /// </summary>
        private string ShowFolderBrowser(string currentFolder)
        {
            // Uses the same profile lookup as the browse button; with no profile the user is asked
            // to choose one, and cancelling that choice leaves profile null.
            ConnectionProfile profile = GetSelectedProfile();

            if (profile == null)
            {
                //if we have no profile simply prompt user to choose one.
                using (ChooseConnectionProfileDialog d = new ChooseConnectionProfileDialog())
                {
                    if (d.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        profile = d.SelectedConnectionProfile;
                    }
                }
            }

            if (profile != null)
            {
                try
                {
                    // The connection is disposed when the browser closes, whichever way this
                    // method returns.
                    using (global::Obnevio.Connection.Lfso.LFConnection connection = global::Obnevio.Connection.Lfso.LFConnection.OpenConnection(profile.ToConnectionInfo()))
                    {
                        global::Obnevio.Connection.Lfso.FolderBrowserOptions options = new global::Obnevio.Connection.Lfso.FolderBrowserOptions();
                        options.RightToLeft = this.RightToLeft;
                        options.InitialPath = currentFolder;
                        options.ParentWindow = this;

                        Cursor.Current = Cursors.Default;
                        global::Obnevio.Connection.Lfso.FolderBrowserResults results = connection.Repository.ShowFolderBrowser(options);
                        // A browser error is shown only when the browser did not return OK.
                        if (results.Result == DialogResult.OK)
                        {
                            return results.SelectedPath;
                        }
                        else if (results.Error != null)
                        {
                            ShortErrorDialog.ShowDialog(results.Error, this);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ShortErrorDialog.ShowDialog(ex, this);
                }
            }
            // A cancel, a missing profile or any failure returns the folder unchanged.
            return currentFolder;
        }

        private void HandleDirectorySelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Opens this dialog's help topic, which the constructor sets to Folder Collections.
        /// </summary>
        private void HandleWhatIsFolderMappingClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowDialogHelp(true);
        }

        private void HandleMapNameChanged(object sender, EventArgs e)
        {
            UpdateButtons();
        }
        #endregion

        #region component designer generated code
        /// <summary>
        /// Disposes the designer container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// The column order here sets the sub-item indices used elsewhere: 0 user, 1 folder, 2
        /// directory, 3 account.
        /// </summary>
        private void InitializeComponent()
        {
            ColumnHeader uxNameColumn;
            ColumnHeader uxFolderColumn;
            ColumnHeader uxDirectoryColumn;

            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(FolderMappingDialog));
            
            this.uxFolderLabel = new System.Windows.Forms.Label();
            this.uxUserLabel = new System.Windows.Forms.Label();
            this.uxUser = new LfTextBox();
            this.uxFolderBrowse = new System.Windows.Forms.Button();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancelButton = new System.Windows.Forms.Button();
            this.uxFolderPairs = new LfListView();
            this.uxAccountColumn = new System.Windows.Forms.ColumnHeader();
            this.uxAdd = new System.Windows.Forms.Button();
            this.uxHelpLink = new LfLinkLabel();
            this.uxRemove = new System.Windows.Forms.Button();
            this.uxFolderPairsLabel = new System.Windows.Forms.Label();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxNameLabel = new System.Windows.Forms.Label();
            this.uxName = new LfTextBox();
            this.uxNameFlowPanel = new FlowPanel();
            this.uxFolderFlowPanel = new FlowPanel();
            this.uxNameFolderFlowPanel = new FlowPanelWithLabels();
            this.uxFolder = new TokenTextboxWithMenu();
            uxNameColumn = new ColumnHeader();
            uxFolderColumn = new ColumnHeader();
            uxDirectoryColumn = new ColumnHeader();
            this.uxNameFlowPanel.SuspendLayout();
            this.uxFolderFlowPanel.SuspendLayout();
            this.uxNameFolderFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxNameColumn
            // 
            resources.ApplyResources(uxNameColumn, "uxNameColumn");
            // 
            // uxFolderColumn
            // 
            resources.ApplyResources(uxFolderColumn, "uxFolderColumn");
            // 
            // uxDirectoryColumn
            // 
            resources.ApplyResources(uxDirectoryColumn, "uxDirectoryColumn");
            // 
            // uxFolderLabel
            // 
            resources.ApplyResources(this.uxFolderLabel, "uxFolderLabel");
            this.uxFolderLabel.Name = "uxFolderLabel";
            // 
            // uxUserLabel
            // 
            resources.ApplyResources(this.uxUserLabel, "uxUserLabel");
            this.uxUserLabel.Name = "uxUserLabel";
            // 
            // uxUser
            // 
            resources.ApplyResources(this.uxUser, "uxUser");
            this.uxUser.MaximumSize = new System.Drawing.Size(330, 20);
            this.uxUser.Name = "uxUser";
            this.uxUser.ReadOnly = true;
            this.uxUser.UseInternalContextMenu = true;
            // 
            // uxFolderBrowse
            // 
            resources.ApplyResources(this.uxFolderBrowse, "uxFolderBrowse");
            this.uxFolderBrowse.FlatAppearance.BorderSize = 0;
            this.uxFolderBrowse.Name = "uxFolderBrowse";
            this.uxFolderBrowse.UseVisualStyleBackColor = true;
            this.uxFolderBrowse.Click += new System.EventHandler(this.HandleFolderBrowseClicked);
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.HandleOkButtonClicked);
            // 
            // uxCancelButton
            // 
            resources.ApplyResources(this.uxCancelButton, "uxCancelButton");
            this.uxCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancelButton.Name = "uxCancelButton";
            this.uxCancelButton.UseVisualStyleBackColor = true;
            // 
            // uxFolderPairs
            // 
            resources.ApplyResources(this.uxFolderPairs, "uxFolderPairs");
            this.uxFolderPairs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            uxNameColumn,
            uxFolderColumn,
            uxDirectoryColumn,
            this.uxAccountColumn});
            this.uxFolderPairs.FullRowSelect = true;
            this.uxFolderPairs.HideSelection = false;
            this.uxFolderPairs.MultiSelect = false;
            this.uxFolderPairs.Name = "uxFolderPairs";
            this.uxFolderPairs.ReadOnly = false;
            this.uxFolderPairs.UseCompatibleStateImageBehavior = false;
            this.uxFolderPairs.View = System.Windows.Forms.View.Details;
            this.uxFolderPairs.SelectedIndexChanged += new System.EventHandler(this.HandleItemChosen);
            // 
            // uxAccountColumn
            // 
            resources.ApplyResources(this.uxAccountColumn, "uxAccountColumn");
            // 
            // uxAdd
            // 
            resources.ApplyResources(this.uxAdd, "uxAdd");
            this.uxAdd.Name = "uxAdd";
            this.uxAdd.UseVisualStyleBackColor = true;
            this.uxAdd.Click += new System.EventHandler(this.HandleAddButtonClicked);
            // 
            // uxHelpLink
            // 
            resources.ApplyResources(this.uxHelpLink, "uxHelpLink");
            this.uxHelpLink.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxHelpLink.LookStupidLikeStandardLinkLabel = true;
            this.uxHelpLink.Name = "uxHelpLink";
            this.uxHelpLink.SpaceClicksLink = false;
            this.uxHelpLink.UseSystemPainting = true;
            this.uxHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.HandleWhatIsFolderMappingClicked);
            // 
            // uxRemove
            // 
            resources.ApplyResources(this.uxRemove, "uxRemove");
            this.uxRemove.Name = "uxRemove";
            this.uxRemove.UseVisualStyleBackColor = true;
            this.uxRemove.Click += new System.EventHandler(this.HandleRemoveButtonClicked);
            // 
            // uxFolderPairsLabel
            // 
            resources.ApplyResources(this.uxFolderPairsLabel, "uxFolderPairsLabel");
            this.uxFolderPairsLabel.Name = "uxFolderPairsLabel";
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // uxNameLabel
            // 
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.Name = "uxNameLabel";
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.Name = "uxName";
            this.uxName.ReadOnly = true;
            this.uxName.TextChanged += new System.EventHandler(this.HandleMapNameChanged);
            // 
            // uxNameFlowPanel
            // 
            resources.ApplyResources(this.uxNameFlowPanel, "uxNameFlowPanel");
            this.uxNameFlowPanel.ArrangeByTabOrder = true;
            this.uxNameFlowPanel.Controls.Add(this.uxNameLabel);
            this.uxNameFlowPanel.Controls.Add(this.uxName);
            this.uxNameFlowPanel.Controls.Add(this.uxHelpLink);
            this.uxNameFlowPanel.Name = "uxNameFlowPanel";
            // 
            // uxFolderFlowPanel
            // 
            this.uxFolderFlowPanel.ArrangeByTabOrder = true;
            this.uxFolderFlowPanel.Controls.Add(this.uxFolder);
            this.uxFolderFlowPanel.Controls.Add(this.uxFolderBrowse);
            resources.ApplyResources(this.uxFolderFlowPanel, "uxFolderFlowPanel");
            this.uxFolderFlowPanel.Name = "uxFolderFlowPanel";
            // 
            // uxNameFolderFlowPanel
            // 
            resources.ApplyResources(this.uxNameFolderFlowPanel, "uxNameFolderFlowPanel");
            this.uxNameFolderFlowPanel.Control1 = this.uxUser;
            this.uxNameFolderFlowPanel.Control2 = this.uxFolderFlowPanel;
            this.uxNameFolderFlowPanel.Controls.Add(this.uxUserLabel);
            this.uxNameFolderFlowPanel.Controls.Add(this.uxFolderLabel);
            this.uxNameFolderFlowPanel.Controls.Add(this.uxUser);
            this.uxNameFolderFlowPanel.Controls.Add(this.uxFolderFlowPanel);
            this.uxNameFolderFlowPanel.Label1 = this.uxUserLabel;
            this.uxNameFolderFlowPanel.Label2 = this.uxFolderLabel;
            this.uxNameFolderFlowPanel.Name = "uxNameFolderFlowPanel";
            // 
            // uxFolder
            // 
            resources.ApplyResources(this.uxFolder, "uxFolder");
            this.uxFolder.BackColor = System.Drawing.Color.Transparent;
            this.uxFolder.CacheTokensForTextBox = false;
            this.uxFolder.MaximumSize = new System.Drawing.Size(356, 20);
            this.uxFolder.Name = "uxFolder";
            this.uxFolder.RightToLeftLayout = false;
            this.uxFolder.ShowTokenDialogItem = true;
            this.uxFolder.SupportsGoToDefinition = false;
            this.uxFolder.SupportsTokenEditor = true;
            // 
            // FolderMappingDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancelButton;
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxFolderPairsLabel);
            this.Controls.Add(this.uxRemove);
            this.Controls.Add(this.uxAdd);
            this.Controls.Add(this.uxFolderPairs);
            this.Controls.Add(this.uxCancelButton);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxNameFlowPanel);
            this.Controls.Add(this.uxNameFolderFlowPanel);
            this.HelpButton = this.uxHelp;
            this.Name = "FolderMappingDialog";
            this.uxNameFlowPanel.ResumeLayout(false);
            this.uxNameFlowPanel.PerformLayout();
            this.uxFolderFlowPanel.ResumeLayout(false);
            this.uxNameFolderFlowPanel.ResumeLayout(false);
            this.uxNameFolderFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
