/*
 * Implements a modal Windows Forms dialog that searches one or more trustee directories for a user
 * or group, shows the found trustee's fields, groups, members, managers and extra properties, and
 * can write edits back. A search goes through RunSearch, ProcessResults and
 * FilterProxiesBySearchMode, and a single match or a pick from WorkflowUserSelectionForm is stored
 * through SelectedUser, whose setter calls UpdateUser to fill the controls and rebuild the tab
 * pages; ClearUser returns the form to its search state. Edits typed into the fields or made to
 * the manager list collect in the shared changes dictionary and are committed by ApplyChanges from
 * Apply or OK. Viewing a listed trustee and adding a manager open nested instances of this same
 * dialog, and static helpers pick a connection profile and supply a default handler for the
 * FolderBrowse event.
 */
using System;

using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.DirectoryServices;


namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Serves as a general directory service connector that supports user validation and browsing.
    /// </summary>
    [HelpTopic("Defining Trustee Information")]
    public class WorkflowUserSearchDialog : AbstractDialogForm
    {
        /// <summary>
        /// Describes the ways in which the WorkflowUserSearchDialog can search for a user.
        /// </summary>
        public enum SearchMode
        {
            /// <summary>
            /// Requires a user.
            /// </summary>
            Users,
            /// <summary>
            /// Requires a group.
            /// </summary>
            Groups,
            /// <summary>
            /// Allows either a user or a group
            /// </summary>
            Both
        };

        /// <summary>
        /// Names the pages of the collapsible additional-properties group; None means the group is
        /// collapsed or no known page is selected, as read by ShowAdditionalProperties.
        /// </summary>
        public enum AdditionalPropertyTypes
        {
            None,
            GroupMembers,
            Groups,
            Managers,
            Properties,
        };

        #region Private Variables

        /// <summary>
        /// Directories offered for searching, copied by SetProviders; null until SetProviders or
        /// the SelectedProvider setter runs, and SelectedProvider returns the only entry when it
        /// holds exactly one.
        /// </summary>
        private List<TrusteeDirectory> providers;
        /// <summary>
        /// Trustee shown in the dialog; null means the form is in its search state. Change it
        /// through SelectedUser so the controls are refreshed.
        /// </summary>
        private Trustee currentUser;

        /// <summary>
        /// Pending edits keyed by property name with the new string value. The text box handlers
        /// and HandleManagersChanged add entries, a value typed back to the stored one removes its
        /// entry, and ApplyChanges, UpdateUser and ClearUser empty it; its count drives the Apply
        /// button.
        /// </summary>
        private Dictionary<string, string> changes = new Dictionary<string, string>();

        /// <summary>
        /// Backs SingleProfileMode and, inverted, AllowChangeConnectionProfile;
        /// ProcessProfilesForSingleDirectoryConfiguration writes it directly.
        /// </summary>
        private bool singleProfileMode;

        // Allow changes to the fields and properties displayed in the dialog
        private bool allowChanges = true;

        // View the current user and all related information in place
        private bool viewInPlace;

        /// <summary>
        /// Set by ApplyChanges and when a nested dialog opened from ViewListBoxItem reports
        /// changes, so a caller can tell the directory was written to even if the dialog is
        /// cancelled afterwards.
        /// </summary>
        private bool madeChanges;

        // Control what type of search is performed.
        private SearchMode searchMode = WorkflowUserSearchDialog.SearchMode.Both;

        // Profile to use if authentication is required for LF directories
        private Obnevio.Connection.ConnectionProfile selectedProfile;

        /// <summary>
        /// Passed to ChooseConnectionProfileDialog in DefaultFolderBrowserHandler and released in
        /// Dispose.
        /// </summary>
        private IActivityProxyEx contextActivity;

        // Event that gets raised when the Folder Browser is requested
        private EventHandler folderBrowse;

        #endregion Private Variables


        #region Constructors

        /// <summary>
        /// InitializeComponent has to run first because InitializeUI moves and hides the controls
        /// it creates and calls ClearUser, leaving the form in its search state with only the
        /// Properties tab.
        /// </summary>
        public WorkflowUserSearchDialog()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            
            // Initialize environment
            InitializeUI();

            // Override the help ID with this control's help ID.
            LfHelpProvider.RegisterControl(this);
        }


        /// <summary>
        /// Occurs when the user is prompted to browse for a valid folder for workflow.
        /// </summary>
        public event EventHandler FolderBrowse
        {
            // Explicit accessors keep subscribers in the folderBrowse field so OnFolderBrowse can
            // invoke the combined delegate directly.
            add { folderBrowse = (EventHandler)Delegate.Combine(folderBrowse, value); }
            remove { folderBrowse = (EventHandler)Delegate.Remove(folderBrowse, value); }
        }

        /// <summary>
        /// An IActivityProxyEx which this object can use to access the activity's ParentEngine
        /// Required if you want to display a ChooseConnectionProfileDialog. For example, if a
        /// DirectoryServices activity calls this dialog's OnUserBrowse method.
        /// </summary>
        public IActivityProxyEx ContextActivity
        {
            get { return contextActivity; }
            set { contextActivity = value; }
        }

        /// <summary>
        /// Gets or sets the search mode.
        /// </summary>
        /// <remarks>
        /// Defaults to SearchMode.Both.
        /// <seealso cref="SearchMode">See SearchMode for potential values.</seealso>
        /// </remarks>
        public SearchMode SearchModeSetting
        {
            get { return this.searchMode; }
            set
            {
                // The mode is stored before OK is re-evaluated. With a trustee loaded, OK is
                // enabled only when its kind fits: in Users mode a loaded group disables OK. With
                // no trustee, OK is enabled only in Both mode, so a caller can accept an empty
                // selection there.
                this.searchMode = value;

                Trustee user = this.SelectedUser;
                if (user != null)
                {
                    switch (value)
                    {
                        case SearchMode.Users:
                            uxOK.Enabled = !user.IsGroup;
                            break;

                        case SearchMode.Groups:
                            uxOK.Enabled = user.IsGroup;
                            break;

                        default:
                            uxOK.Enabled = true;
                            break;
                    }
                }
                else
                    uxOK.Enabled = this.searchMode == SearchMode.Both;
            }
        }

        /// <summary>
        /// Determines which addition property type to view.
        /// </summary>
        /// <seealso cref="ShowAdditionalProperties"/>
        public AdditionalPropertyTypes ShowAdditionalProperties
        {
            get
            {
                // Reports None while the group is collapsed, and also when the selected tab is
                // none of the four known pages.
                if (uxGroupAdditionalProperties.Expanded)
                {
                    TabPage activePage = uxPropertiesTabControl.SelectedTab;
                    if (activePage == uxGroupPage)
                        return AdditionalPropertyTypes.Groups;
                    else if (activePage == uxManagersPage)
                        return AdditionalPropertyTypes.Managers;
                    else if (activePage == uxMembersPage)
                        return AdditionalPropertyTypes.GroupMembers;
                    else if (activePage == uxPropertiesPage)
                        return AdditionalPropertyTypes.Properties;
                }
                return AdditionalPropertyTypes.None;
            }
            set
            {
                // Setting None returns at once without collapsing the group or changing the tab.
                // Any other value expands the group, which raises ExpandedChanged and resizes the
                // form, before selecting the page.
                if (value != AdditionalPropertyTypes.None)
                {
                    // Update the collapse state before switching
                    uxGroupAdditionalProperties.Expanded = (value != AdditionalPropertyTypes.None);

                    if (value == AdditionalPropertyTypes.Groups)
                        uxPropertiesTabControl.SelectedTab = uxGroupPage;
                    else if (value == AdditionalPropertyTypes.Managers)
                        uxPropertiesTabControl.SelectedTab = uxManagersPage;
                    else if (value == AdditionalPropertyTypes.GroupMembers)
                        uxPropertiesTabControl.SelectedTab = uxMembersPage;
                    else if (value == AdditionalPropertyTypes.Properties)
                        uxPropertiesTabControl.SelectedTab = uxPropertiesPage;
                }
            }
        }

        /// <summary>
        /// Gets or sets the search value.
        /// Upon initialization, this value will be used as the default search value.
        /// </summary>
        /// <value>A <see cref="System.String"/> that defines the search value.</value>
        public string SearchValue
        {
            // Reads and writes the search box directly; writing it raises TextChanged, which
            // enables Find when the text is not empty.
            get { return uxSearchValue.Text; }
            set { uxSearchValue.Text = value; }
        }

        /// <summary>
        /// Determines if user membership, group members, and manager lookups will occur in place or if an additional dialog will be raised.
        /// </summary>
        public bool ViewInPlace
        {
            // False by default, so ViewListBoxItem opens a nested dialog; true replaces the
            // displayed trustee in this dialog instead.
            get { return viewInPlace; }
            set { viewInPlace = value; }
        }

        /// <summary>
        /// Determines whether edits are allowed in the dialog.
        /// </summary>
        public bool AllowChanges
        {
            get { return allowChanges; }
            set
            {
                // UpdateTabUI runs only on an actual change, refreshing the Add and Remove manager
                // buttons. Set this before SelectedUser, because UpdateUser reads allowChanges
                // when deciding which fields are read-only and whether to show the Managers tab.
                if (this.allowChanges != value)
                {
                    this.allowChanges = value;
                    UpdateTabUI();
                }
            }
        }

        /// <summary>
        /// Determines whether changes were submitted through the dialog.
        /// </summary>
        public bool MadeChanges
        {
            get { return madeChanges; }
            set { madeChanges = value; }
        }

        /// <summary>
        /// Bool indicating whether or not the connection profile combobox is visible, to allow the user to change the profile that's used.
        /// </summary>
        public bool AllowChangeConnectionProfile
        {
            get
            {
                // Inverse of SingleProfileMode; both share the singleProfileMode field.
                return !SingleProfileMode;
            }
            set
            {
                SingleProfileMode = !value;
            }
        }

        /// <summary>
        /// Gets and sets whether or not the Activity uses the selected profile when attempting to connect.
        /// </summary>
        public bool SingleProfileMode
        {
            get
            {
                return singleProfileMode;
            }
            set
            {
                singleProfileMode = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected folder.
        /// </summary>
        /// <value>A <see cref="System.String"/> that contains the full path of the selected folder.</value>
        public string FolderPath
        {
            get { return uxWorkingFolder.Text; }
            // Writing the folder text raises TextChanged, so HandleWorkflowFolderChanged records
            // it as a pending change when it differs from the user's stored folder.
            // DefaultFolderBrowserHandler sets the chosen path here.
            set { uxWorkingFolder.Text = value; }
        }

        /// <summary>
        /// Profile that DefaultFolderBrowserHandler uses to open a repository connection; when null
        /// the handler asks the user to choose one and stores the choice back here.
        /// </summary>
        public ConnectionProfile SelectedProfile
        {
            get { return selectedProfile; }
            set { selectedProfile = value; }
        }

        /// <summary>
        /// Determines which directory services provider should be queried for data.
        /// </summary>
        public TrusteeDirectory SelectedProvider
        {
            get
            {
                // With exactly one provider the combo box is hidden, so the list entry is
                // returned; otherwise the combo box selection is used, which is null when nothing
                // is selected.
                if (providers != null && providers.Count == 1)
                {
                    return providers[0];
                }
                TrusteeDirectory selected = (TrusteeDirectory)uxProviders.SelectedItem;
                return selected;
            }
            set
            {
                // On a dialog with no providers yet, the value becomes the only provider and is
                // shown as a label; with more than one it is selected in the combo box; with
                // exactly one the call has no effect.
                if (providers == null)
                {
                    List<TrusteeDirectory> singleProvider = new List<TrusteeDirectory>();
                    singleProvider.Add(value);
                    SetProviders(singleProvider);
                }
                else if (providers.Count > 1)
                {
                    uxProviders.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Acquires or sets the selected user.
        /// </summary>
        public Trustee SelectedUser
        {
            get { return currentUser; }
            set
            {
                if (currentUser != value)
                {
                    currentUser = value;
                }
                // UpdateUser runs even when the same trustee is assigned again, so reassigning
                // reloads every control and discards pending edits in changes.
                UpdateUser();
            }
        }

        protected override bool SaveLayout
        {
            get { return false; }
        }

        #endregion Constructors


        #region Functions

        public void SetProviders(IEnumerable<TrusteeDirectory> providers)
        {
            // The enumerable is copied, so later changes to the caller's collection are not seen.
            // One provider is shown as plain text in the first slot of the search flow panel; any
            // other count, zero included, shows the combo box with every provider added to its
            // items.
            this.providers = new List<TrusteeDirectory>(providers);

            if (this.providers.Count == 1)
            {
                uxProviderLabel.Text = this.providers[0].ToString();

                uxProviderLabel.Visible = true;
                uxProviders.Visible = false;

                this.uxSearchFlowPanel.Control1 = uxProviderLabel;
            }
            else
            {
                uxProviderLabel.Visible = false;
                uxProviders.Items.AddRange(this.providers.ToArray());

                this.uxSearchFlowPanel.Control1 = uxProviders;
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter normally triggers the form's AcceptButton, which is OK. While the search box
            // has focus and Find is enabled, Enter runs the search instead and is reported as
            // handled.
            if (keyData == Keys.Enter && uxSearchValue.ContainsFocus && uxFind.Enabled == true)
            {
                uxFind.PerformClick();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Raises FolderBrowse with this dialog as the sender.
        /// </summary>
        protected void OnFolderBrowse()
        {
            OnFolderBrowse(this);
        }

        #endregion


        #region Protected Functions

        /// <summary>
        /// Raises the FolderBrowse event.
        /// </summary>
        /// <param name="sender">The dialog that requested the folder browser.</param>
        protected virtual void OnFolderBrowse(Object sender)
        {
            // Nothing happens when there are no subscribers. DefaultFolderBrowserHandler is a
            // ready-made subscriber that expects the sender to be a WorkflowUserSearchDialog.
            if (folderBrowse != null)
                folderBrowse(sender, EventArgs.Empty);
        }

        #endregion Protected Functions

        #region Private Functions

        private void UpdateUser()
        {
            // Reloads the display and discards pending edits.
            UpdateUser(true);
        }

        private void UpdateUser(bool resetChanges)
        {
            // A null trustee sends the form back to the search state.
            if (currentUser == null)
            {
                ClearUser();
            }
            else
            {
                TrusteeDirectory provider = this.SelectedProvider;

                // Setting each text box raises its TextChanged handler, which compares the text
                // with the same value on currentUser and so records no edit.
                uxDisplayName.Text = currentUser.DisplayName;
                uxAccountName.Text = currentUser.AccountName;
                uxWorkingFolder.Text = currentUser.WorkingFolder;
                uxEmail.Text = currentUser.Email;
                uxTrusteeLabel.Text = currentUser.ToString();

                // The search controls give way to the result label in the second slot of the
                // search flow panel, and New Search replaces Find on the same spot set in
                // InitializeUI.
                uxNewSearch.Visible = true;
                uxSearchValueLabel.Visible = true;
                uxTrusteeResultLabel.Visible = true;

                uxSearchValueLabel.Visible = false;
                uxFind.Visible = false;
                uxTrusteeLabel.Visible = true;
                uxSearchValue.Visible = false;

                uxSearchFlowPanel.Label2 = uxTrusteeResultLabel;
                uxSearchFlowPanel.Control2 = uxTrusteeLabel;

                // The tab pages are rebuilt for every trustee while keeping the selected index.
                // Properties always comes first; a group gets Members and a user gets Groups. If
                // Managers was selected at index 2 and the new trustee gets no Managers page,
                // TabCount is 2, which is not greater than 2, so the old index is not restored.
                int tab = uxPropertiesTabControl.SelectedIndex;
                uxPropertiesTabControl.TabPages.Clear();
                uxPropertiesTabControl.TabPages.Add(uxPropertiesPage);

                if (SelectedUser.IsGroup)
                    uxPropertiesTabControl.TabPages.Add(uxMembersPage);
                else
                    uxPropertiesTabControl.TabPages.Add(uxGroupPage);

                // The managers are copied once into a list used both for the tab decision and to
                // fill the list box.
                List<Trustee> managers = new List<Trustee>(SelectedUser.Managers);

                // If the provider supports managers, show the tab.
                if ((managers.Count > 0) || !SelectedProvider.Properties.ManagerProperty.IsReadOnly || !allowChanges)
                {
                    uxPropertiesTabControl.TabPages.Add(uxManagersPage);
                }

                if (uxPropertiesTabControl.TabCount > tab)
                    uxPropertiesTabControl.SelectedIndex = tab;

                // A field is editable only if the provider defines the property, the property is
                // writable and changes are allowed; the Browse button follows the folder box.
                uxAccountName.ReadOnly = IsReadOnly(provider.Properties.AccountNameProperty);
                uxEmail.ReadOnly = IsReadOnly(provider.Properties.EmailProperty);
                uxDisplayName.ReadOnly = IsReadOnly(provider.Properties.DisplayNameProperty);
                uxWorkingFolder.ReadOnly = IsReadOnly(provider.Properties.FolderProperty);
                uxBrowse.Enabled = !uxWorkingFolder.ReadOnly;

                uxAdditionalProperties.Items.Clear();
                // Each row shows the property's display name and the trustee's value, and its Tag
                // keeps the TrusteeProperty so UpdateSelectedProperty and
                // HandlePropertyValueChanged can find the name and read-only flag.
                foreach (TrusteeProperty property in provider.Properties.AdditionalProperties)
                {
                    ListViewItem item = new ListViewItem(property.Display);
                    item.SubItems.Add(currentUser.GetPropertyValue(property.Name));
                    item.Tag = property;
                    uxAdditionalProperties.Items.Add(item);
                }

                uxGroups.Items.Clear();
                foreach (Trustee group in currentUser.Groups)
                {
                    uxGroups.Items.Add(group);
                }

                uxMembers.Items.Clear();
                foreach (Trustee member in currentUser.GroupMembers)
                {
                    uxMembers.Items.Add(member);
                }

                uxManagers.Items.Clear();
                foreach (Trustee manager in managers)
                {
                    uxManagers.Items.Add(manager);
                }

                // Has to follow the list refills, since the view and remove buttons depend on
                // their lists' selections.
                UpdateTabUI();

                // OK is enabled when the trustee's kind fits the search mode; the && pairs bind
                // before ||. This branch only turns OK on and leaves it as it was otherwise.
                if (currentUser.IsGroup && searchMode == SearchMode.Groups || !currentUser.IsGroup && searchMode == SearchMode.Users || searchMode == SearchMode.Both)
                    uxOK.Enabled = true;
            }
            // ViewListBoxItem passes false so a refresh after a nested dialog keeps the
            // dictionary.
            if (resetChanges)
                changes.Clear();
        }

        private void ClearUser()
        {
            // Restores the search state: empty fields, Find visible, the search box back in the
            // second slot with focus, all lists empty, and every field read-only until a trustee
            // is loaded.
            uxDisplayName.Text = String.Empty;
            uxAccountName.Text = String.Empty;
            uxEmail.Text = String.Empty;
            uxWorkingFolder.Text = String.Empty;
            uxNewSearch.Visible = false;
            uxFind.Visible = true;
            uxTrusteeLabel.Visible = false;
            uxTrusteeResultLabel.Visible = false;
            uxSearchValueLabel.Visible = true;

            uxAccountName.ReadOnly = true;
            uxEmail.ReadOnly = true;
            uxDisplayName.ReadOnly = true;
            uxWorkingFolder.ReadOnly = true;
            uxBrowse.Enabled = false;

            uxAdditionalProperties.Items.Clear();
            uxMembers.Items.Clear();
            uxGroups.Items.Clear();
            uxManagers.Items.Clear();

            uxSearchValue.Visible = true;
            uxSearchValue.Select();

            uxSearchFlowPanel.Label2 = uxSearchValueLabel;

            uxSearchFlowPanel.Control2 = uxSearchValue;

            UpdateTabUI();
            // Pending edits belong to the previous trustee, so they are dropped; OK is then
            // enabled only in Both mode, matching SearchModeSetting.
            changes.Clear();

            uxOK.Enabled = this.searchMode == SearchMode.Both;
        }

        /// <summary>
        /// A null property means the provider does not expose that field, and it counts as
        /// read-only just like a read-only property or a dialog with changes disallowed.
        /// </summary>
        private bool IsReadOnly(TrusteeProperty workflowUserProperty)
        {
            return workflowUserProperty == null || workflowUserProperty.IsReadOnly || !allowChanges;
        }

        private void RunSearch()
        {
            // The wait cursor is restored in finally whether the search succeeds, returns early
            // for a missing provider or throws.
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Search requires provider
                if (this.SelectedProvider == null)
                {
                    ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersSearchWithoutProvider));
                    return;
                }

                // Search for the provided string.
                IEnumerable<TrusteeSearchResult> proxies = this.SelectedProvider.Search(null, uxSearchValue.Text.Trim());

                // The trimmed search text is passed to the provider with a null first argument;
                // any exception from the search or from handling its results is shown wrapped as a
                // search failure.
                ProcessResults(proxies);
            }
            catch (Exception error)
            {
                this.ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersSearchFailed, error, error.Message));
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void ProcessResults(IEnumerable<TrusteeSearchResult> results)
        {
            // Results are copied into a list so filtering can remove entries without touching the
            // provider's sequence.
            List<TrusteeSearchResult> filteredResults = new List<TrusteeSearchResult>(results);
            FilterProxiesBySearchMode(filteredResults);

            // Exactly one match is reloaded as a full Trustee by qualified name and shown, with
            // focus moved to OK so Enter accepts it. Several matches open the selection form. No
            // match clears the form, selects the search text for retyping and shows a message
            // chosen by the mode.
            if (filteredResults.Count == 1)
            {
                Trustee loadedUser = this.SelectedProvider.GetTrusteeByQualifiedName(filteredResults[0].QualifiedName);

                if (loadedUser != null)
                {
                    this.SelectedUser = loadedUser;
                    uxOK.Focus();
                }
                else
                    ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersLoadFailed, filteredResults[0].QualifiedName));
            }
            else if (filteredResults.Count > 1)
            {
                ShowUserSelectionForm(filteredResults);
            }
            else
            {
                ClearUser();
                uxSearchValue.SelectAll();

                // Users mode keeps the users message; Groups and Both replace it.
                string noneFoundMessage = Obnevio.Workflow.Resources.NoUsersFound;

                if (searchMode == SearchMode.Groups)
                {
                    noneFoundMessage = Obnevio.Workflow.Resources.NoGroupsFound;
                }
                else if (searchMode == SearchMode.Both)
                {
                    noneFoundMessage = Obnevio.Workflow.Resources.NoUsersOrGroupsFound;
                }



                RtlMessageBox.Show(this, noneFoundMessage, "Obnevio Workflow Designer", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
        }

        private void FilterProxiesBySearchMode(List<TrusteeSearchResult> results)
        {
            // Both keeps every result.
            if (searchMode == SearchMode.Both)
                return;

            // Walking backwards means RemoveAt only shifts entries already checked. With results
            // group, user, group in Users mode, index 2 and then index 0 are removed, leaving the
            // user.
            for (int i = results.Count - 1; i >= 0; i--)
            {
                switch (searchMode)
                {
                    case SearchMode.Users:
                        if (results[i].IsGroup)
                            results.RemoveAt(i);
                        break;

                    case SearchMode.Groups:
                        if (!results[i].IsGroup)
                            results.RemoveAt(i);
                        break;
                }
            }
        }

        private void ShowUserSelectionForm(List<TrusteeSearchResult> proxies)
        {
            // Nothing is shown unless providers have been set. The form receives all providers and
            // the filtered results; on OK its pick is loaded through GetTrustee and shown, and a
            // failed load reports the qualified name. Cancel leaves the current trustee in place.
            if (providers != null && proxies != null)
            {
                using (WorkflowUserSelectionForm select = new WorkflowUserSelectionForm())
                {
                    select.SetFormInformation(providers, proxies);

                    if (select.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        TrusteeSearchResult result = select.SelectedUser;
                        if (result != null)
                        {
                            Trustee loadedUser = result.GetTrustee();
                            if (loadedUser != null)
                                this.SelectedUser = loadedUser;
                            else
                                ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersLoadFailed, result.QualifiedName));
                        }
                    }
                }
            }
        }

        private bool ApplyChanges()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // Returns false without writing when changes are disallowed; the finally block
                // still restores the cursor.
                if (!AllowChanges)
                    return false;

                // A copy of the pending edits is written, each set by property name, before Update
                // sends the trustee back to the directory.
                Dictionary<string, string> changes = CompileChanges();
                foreach (KeyValuePair<string, string> change in changes)
                {
                    currentUser.SetPropertyValue(change.Key, change.Value);
                }

                // madeChanges is set before Update is called.
                madeChanges = true;
                currentUser.Update();

                // After a successful update the pending edits are cleared, Apply is disabled and
                // the trustee is reloaded into the controls. Any exception is shown and false is
                // returned, which HandleOKClicked turns into a DialogResult of No.
                this.changes.Clear();
                uxApply.Enabled = false;

                UpdateUser();
            }
            catch (Exception error)
            {
                ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersPropertyUpdateError, error, error.Message));
                return false;
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// Returns a copy of the pending edits.
        /// </summary>
        private Dictionary<string, string> CompileChanges()
        {
            return new Dictionary<string, string>(changes);
        }

        private void ViewListBoxItem(ListBox view)
        {
            if (view == null)
                throw new ArgumentNullException("view");

            if (view.SelectedItems.Count == 0)
                ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersViewNoSelection));

            this.Cursor = Cursors.WaitCursor;
            try
            {
                Trustee user = view.SelectedItems[0] as Trustee;
                if (user == null)
                {
                    ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersLoadFailed, user.QualifiedName));
                    return;
                }

                // In place, the chosen trustee replaces the current one through SelectedUser,
                // which drops pending edits. Otherwise a nested dialog opens with the same
                // provider, profile and edit setting, offset 20 pixels down and 20 pixels toward
                // the reading direction, which is left in right-to-left layout.
                if (ViewInPlace)
                {
                    this.SelectedUser = user;
                }
                else
                {
                    // The normal cursor is restored before the nested dialog is shown modally.
                    this.Cursor = Cursors.Default;
                    using (WorkflowUserSearchDialog dialog = new WorkflowUserSearchDialog())
                    {
                        dialog.AllowChanges = this.AllowChanges;
                        dialog.SelectedProvider = this.SelectedProvider;
                        dialog.SelectedUser = user;
                        dialog.SelectedProfile = this.SelectedProfile;
                        // The nested dialog's folder requests are forwarded to this dialog's
                        // FolderBrowse subscribers with the nested dialog as sender, so a handler
                        // such as DefaultFolderBrowserHandler updates the nested dialog's folder.
                        dialog.FolderBrowse += (sender, e) => { this.OnFolderBrowse(dialog); };
                        dialog.StartPosition = FormStartPosition.Manual;
                        dialog.Location = new Point(this.Left + (this.RightToLeft == RightToLeft.Yes ? -20 : 20), this.Top + 20);
                        dialog.ShowDialogRtl(this);

                        // If the nested dialog wrote to the directory, this dialog reports changes
                        // too. When no edits are pending here, the trustee is refreshed from the
                        // directory and redisplayed so its groups, members and managers reflect
                        // the write; with pending edits the refresh is skipped so they survive.
                        if (dialog.madeChanges)
                        {
                            madeChanges = true;
                            if (changes.Count == 0)
                            {
                                if (currentUser != null)
                                {
                                    currentUser.Refresh();
                                }
                                UpdateUser(false);
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ShowError(WER.NewInvalidOperationException(WorkflowErrors.UsersSearchFailed, error, error.Message));
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        private void UpdateSelectedProperty()
        {
            // The value box edits the first selected row. Setting its text raises
            // HandlePropertyValueChanged, which compares it with the stored value and so records
            // nothing. With no selection the box and its label are disabled.
            if (uxAdditionalProperties.SelectedItems.Count > 0)
            {
                TrusteeProperty property = (TrusteeProperty)uxAdditionalProperties.SelectedItems[0].Tag;

                uxPropertyValue.Enabled = true;
                uxPropertyValue.Text = uxAdditionalProperties.SelectedItems[0].SubItems[1].Text;
                uxPropertyValue.ReadOnly = property.IsReadOnly || !allowChanges;
                uxPropertyValueLabel.Enabled = true;
            }
            else
            {
                uxPropertyValueLabel.Enabled = false;
                uxPropertyValue.Enabled = false;
            }
        }

        private void HandleAddManagerClicked(object sender, EventArgs e)
        {
            // The manager is picked in a nested dialog limited to users, with editing and profile
            // switching turned off, the same provider and profile, and this dialog's right-to-left
            // setting.
            using (WorkflowUserSearchDialog search = new WorkflowUserSearchDialog())
            {
                search.RightToLeftLayout = true;
                search.RightToLeft = this.RightToLeft;
                search.SearchModeSetting = SearchMode.Users;
                search.SelectedProfile = this.SelectedProfile;
                search.AllowChanges = false;
                search.SelectedProvider = this.SelectedProvider;
                search.AllowChangeConnectionProfile = false;
                // The nested dialog's HandleOKClicked raises Validating, and setting Cancel keeps
                // that dialog open. A pick is rejected when empty, when it is the trustee being
                // edited, when it is already listed, or when the pick already has the edited
                // trustee as its manager, which would form a one-step cycle. Every check compares
                // qualified names.
                search.Validating += (sender2, cancelError) =>
                {
                    Trustee user = search.SelectedUser;
                    if (user == null)
                    {
                        cancelError.Cancel = true;
                        RtlMessageBox.ShowValidationError(this, WorkflowErrors.ManagerAdd_NoUserValidation, "Obnevio Workflow Designer");
                        return;
                    }

                    if (user.QualifiedName == this.SelectedUser.QualifiedName)
                    {
                        cancelError.Cancel = true;
                        RtlMessageBox.ShowValidationError(this, WorkflowErrors.ManagerAdd_Self, "Obnevio Workflow Designer");
                        return;
                    }

                    foreach (Trustee manager in uxManagers.Items)
                    {
                        if (manager.QualifiedName == user.QualifiedName)
                        {
                            cancelError.Cancel = true;
                            RtlMessageBox.ShowValidationError(this, WorkflowErrors.ManagerAdd_AlreadyAManager, "Obnevio Workflow Designer");
                            break;
                        }
                    }

                    foreach (Trustee potentialCyclicalManager in user.Managers)
                    {
                        if (potentialCyclicalManager.QualifiedName == this.SelectedUser.QualifiedName)
                        {
                            cancelError.Cancel = true;
                            RtlMessageBox.ShowValidationError(this, String.Format(WorkflowErrors.ManagerAdd_CircularOneStep, user, this.SelectedUser), "Obnevio Workflow Designer");
                            break;
                        }
                    }
                };
                search.StartPosition = FormStartPosition.WindowsDefaultLocation;
                // On OK the new manager is appended to the list box and the whole list is recorded
                // as a pending change; nothing reaches the directory until ApplyChanges.
                if (search.ShowDialogRtl(this) == DialogResult.OK)
                {
                    Trustee manager = search.SelectedUser;
                    uxManagers.Items.Add(manager);
                    this.HandleManagersChanged();
                }
            }
        }

        private void HandleRemoveManagerClicked(object sender, EventArgs e)
        {
            // After the selected entry is removed, the selection stays at the same index, or moves
            // to the last entry when the removed one was last. With three managers and index 2
            // removed, the count becomes 2, so index 1 is selected. The list is recorded as
            // changed even when it was already empty.
            int len = uxManagers.Items.Count;
            if (len > 0)
            {
                int index = uxManagers.SelectedIndex;
                uxManagers.Items.RemoveAt(index);
                len = uxManagers.Items.Count;
                if (index < len)
                {
                    uxManagers.SelectedIndex = index;
                }
                else if (index >= len)
                {
                    uxManagers.SelectedIndex = (len - 1);
                }
            }
            this.HandleManagersChanged();
        }

        private string FormatManagerString()
        {
            // Joins the listed managers' qualified names with line breaks and no trailing break:
            // two managers give the first name, a newline, then the second, and an empty list
            // gives an empty string.
            StringBuilder managers = new StringBuilder();
            Trustee manager;
            for (int i = 0; i < uxManagers.Items.Count; i++)
            {
                manager = uxManagers.Items[i] as Trustee;
                if (i != uxManagers.Items.Count - 1)
                {
                    managers.AppendLine(manager.QualifiedName);
                }
                else
                {
                    managers.Append(manager.QualifiedName);
                }
            }
            return managers.ToString();
        }

        /// <summary>
        /// Shows the given error in a short error dialog.
        /// </summary>
        /// <param name="error">The error to show.</param>
        private void ShowError(Exception error)
        {
            ShortErrorDialog.ShowDialog(error, this);
        }

        #endregion Private Functions

        #region UI Handling
        /// <summary>
        /// Initializes the UI by setting starting control locations and hiding unnecessary controls.
        /// </summary>
        private void InitializeUI()
        {
            // New Search and the result label are placed on Find and the search label so that
            // ClearUser and UpdateUser can switch each pair by visibility in the same spot.
            uxNewSearch.Location = uxFind.Location;
            uxTrusteeResultLabel.Location = uxSearchValueLabel.Location;
            ClearUser();

            // Only the Properties page remains until a trustee is loaded; UpdateUser adds the
            // others as needed.
            uxPropertiesTabControl.TabPages.Remove(uxGroupPage);
            uxPropertiesTabControl.TabPages.Remove(uxMembersPage);
            uxPropertiesTabControl.TabPages.Remove(uxManagersPage);

            // Starting collapsed means the first expansion goes through the expand branch of
            // HandleAdditionalPropertiesCollapsedChanged.
            uxGroupAdditionalProperties.Expanded = false;
        }

        /// <summary>
        /// Adjusts the label margins so that they align in both RTL and LTR.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // The wider of the directory and search-value labels is paired with the result label,
            // and AdjustMargins pads the narrower of that pair to the wider one's footprint so the
            // values in the search flow panel line up whichever label is showing.
            if (uxDirectoryLabel.Width > uxSearchValueLabel.Width)
            {
                AdjustMargins(this.uxDirectoryLabel, this.uxTrusteeResultLabel);
            }
            else
            {
                AdjustMargins(this.uxSearchValueLabel, this.uxTrusteeResultLabel);
            }

            // In right-to-left layout the provider label is moved so its right edge meets the
            // search box's right edge.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                uxProviderLabel.Location = new Point(this.uxSearchValue.Right - uxProviderLabel.Width, uxProviderLabel.Location.Y);
            }
        }

        protected override void OnReadOnlyChanged()
        {
            // UpdateTabUI hides OK and Apply and relabels Cancel when the form becomes read-only.
            this.UpdateTabUI();
            base.OnReadOnlyChanged();
        }

        /// <summary>
        /// Adjusts the margins of two controls so they are next to each other and of the same width
        /// </summary>
        /// <param name="control1">Control that is visible when the search mode is Directory</param>
        /// <param name="control2">Control that is visible when the search mode is Search</param>
        private void AdjustMargins(Control control1, Control control2)
        {
            // leftControl is the wider control and rightControl the narrower. The narrower gets
            // extra margin on its trailing side, right in left-to-right and left in right-to-left,
            // so its width plus margins equals the wider's. With widths 80 and 50 and margins of 3
            // on every side, the new margin is 80 + 6 - 50 - 3 = 33, and 50 + 3 + 33 = 86.
            Control leftControl = control1.Width > control2.Width ? control1 : control2;
            Control rightControl = control1.Width <= control2.Width ? control1 : control2;

            if (this.RightToLeft == RightToLeft.Yes)
            {
                rightControl.Margin = new Padding(leftControl.Width + leftControl.Margin.Horizontal - rightControl.Width - rightControl.Margin.Right, rightControl.Margin.Top, rightControl.Margin.Right, rightControl.Margin.Bottom);
            }
            else
            {
                rightControl.Margin = new Padding(rightControl.Margin.Left, rightControl.Margin.Top, leftControl.Width + leftControl.Margin.Horizontal - rightControl.Width - rightControl.Margin.Left, rightControl.Margin.Bottom);
            }
        }

        private void HandleManagersChanged()
        {
            string managers = FormatManagerString();
            // The whole newline-joined list is stored under the provider's manager property name,
            // replacing any earlier pending manager value.
            changes[SelectedProvider.Properties.ManagerProperty.Name] = managers;
            uxApply.Enabled = true;
        }

        private void HandlePropertyValueChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke in the value box and when UpdateSelectedProperty fills it.
            // The edit is tracked against the trustee's stored value, and the row's displayed
            // value is kept in step with the box.
            if (uxAdditionalProperties.SelectedItems.Count > 0)
            {
                TrusteeProperty property = uxAdditionalProperties.SelectedItems[0].Tag as TrusteeProperty;
                this.HandleUserPropertyChanged(uxPropertyValue.Text, currentUser.GetPropertyValue(property.Name), property);
                uxAdditionalProperties.SelectedItems[0].SubItems[1].Text = uxPropertyValue.Text;
            }
        }

        private void HandleDisplayNameChanged(object sender, EventArgs e)
        {
            this.HandleUserPropertyChanged(uxDisplayName.Text, currentUser.DisplayName, this.SelectedProvider.Properties.DisplayNameProperty);
        }

        private void HandleEmailChanged(object sender, EventArgs e)
        {
            this.HandleUserPropertyChanged(uxEmail.Text, currentUser.Email, this.SelectedProvider.Properties.EmailProperty);
        }

        private void HandleWorkflowFolderChanged(object sender, EventArgs e)
        {
            this.HandleUserPropertyChanged(uxWorkingFolder.Text, this.SelectedUser.WorkingFolder, this.SelectedProvider.Properties.FolderProperty);
        }

        /// <summary>
        /// Shared by all four editable fields. Nothing is tracked when changes are disallowed. A
        /// differing value on a writable property is recorded; a value equal to the stored one, or
        /// a read-only property, removes any entry, and Apply stays enabled only while other
        /// entries remain. Typing a new display name and then restoring the original text leaves no
        /// pending change.
        /// </summary>
        private void HandleUserPropertyChanged(string newValue, string currentValue, TrusteeProperty property)
        {
            if (!allowChanges)
            {
                return;
            }

            if (!String.Equals(newValue, currentValue) && !property.IsReadOnly)
            {
                changes[property.Name] = newValue;
                uxApply.Enabled = true;
            }
            else
            {
                changes.Remove(property.Name);
                uxApply.Enabled = changes.Count > 0;
            }
        }

        private void HandleSearchValueKeyDown(object sender, KeyEventArgs e)
        {
            // Enter is marked handled and clicks Find.
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                uxFind.PerformClick();
            }
        }

        private void HandleFindClicked(object sender, EventArgs e)
        {
            RunSearch();
        }

        private void HandleNewSearchClicked(object sender, EventArgs e)
        {
            // Discards the current trustee and pending edits and returns to the search box.
            ClearUser();
        }

        private void HandleApplyClicked(object sender, EventArgs e)
        {
            ApplyChanges();
        }

        private void HandleSelectedPropertyChanged(object sender, EventArgs e)
        {
            UpdateSelectedProperty();
        }

        private void UpdateTabUI()
        {
            bool read = false;
            // Without a provider the manager property is not read and the Add and Remove buttons
            // are hidden.
            if (this.SelectedProvider != null)
                read = SelectedProvider.Properties.ManagerProperty.IsReadOnly;

            uxViewGroup.Enabled = !(uxGroups.SelectedItems.Count == 0);
            uxViewMember.Enabled = !(uxMembers.SelectedItems.Count == 0);
            // Add and Remove are visible whenever the provider allows writing managers but enabled
            // only when changes are allowed; Remove also needs a selected manager, and each View
            // button needs a selection in its list.
            uxAddManager.Enabled = this.SelectedProvider != null && !read && allowChanges;
            uxRemoveManager.Enabled = this.SelectedProvider != null && !read && !(uxManagers.SelectedItems.Count == 0) && allowChanges;

            uxAddManager.Visible = this.SelectedProvider != null && !read;
            uxRemoveManager.Visible = this.SelectedProvider != null && !read;

            uxViewManager.Enabled = !(uxManagers.SelectedItems.Count == 0);

            // A read-only form hides OK and Apply and renames Cancel to Close.
            uxOK.Visible = !this.ReadOnly;
            uxApply.Visible = !this.ReadOnly;

            if (this.ReadOnly)
            {
                uxCancel.Text = Workflow.Resources.Button_Close;
            }
        }

        private void HandleGroupSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTabUI();
        }

        private void HandleMembersSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTabUI();
        }

        private void HandleManagersSelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateTabUI();
        }

        private void HandleViewGroupClicked(object sender, EventArgs e)
        {
            ViewListBoxItem(uxGroups);
        }

        private void HandleViewMemberClicked(object sender, EventArgs e)
        {
            ViewListBoxItem(uxMembers);
        }

        private void HandleViewManagersClicked(object sender, EventArgs e)
        {
            ViewListBoxItem(uxManagers);
        }

        private void HandleOKClicked(object sender, EventArgs e)
        {
            // Clicking OK sets the form's DialogResult to OK from the button before this handler
            // runs. Pending edits are applied when allowed, and a failed apply sets the result to
            // No. Validating is then raised, and a cancel from any handler, such as the one
            // HandleAddManagerClicked attaches, sets the result to None so the dialog stays open.
            if (changes.Count > 0 && allowChanges)
            {
                if (!ApplyChanges())
                    DialogResult = DialogResult.No;
            }

            CancelEventArgs validation = new CancelEventArgs();
            this.OnValidating(validation);

            if (validation.Cancel)
            {
                DialogResult = DialogResult.None;
            }

            return;
        }

        private void HandleSearchValueTextChanged(object sender, EventArgs e)
        {
            // Find is enabled for any non-empty text, spaces only included, though RunSearch trims
            // the text before searching.
            uxFind.Enabled = !String.IsNullOrEmpty(uxSearchValue.Text);
        }

        private void HandleBrowseClicked(object sender, EventArgs e)
        {
            // Raises FolderBrowse; with no subscriber the Browse button does nothing.
            OnFolderBrowse();
        }

        #endregion UI Handling

        #region OnFolderBrowse Handling
        /// <summary>
        /// Scans through the passed in profiles to only show group and user searches on the user searching dialog
        /// for the passed in directory.
        /// </summary>
        /// <param name="dialog">The global WorkflowUserSearchDialog</param>
        /// <param name="directory">TrusteeDirectory to filter the profiles by, usually an SSO directory.</param>
        /// <param name="proxy">IActivityProxyEx, used to construct a list of profiles if profiles is null.</param>
        public static void ProcessProfilesForSingleDirectoryConfiguration(WorkflowUserSearchDialog dialog, TrusteeDirectory directory, IActivityProxyEx proxy)
        {
            // Get the embedded connection profile from the parent engine.
            List<ConnectionProfile> profiles = new List<ConnectionProfile>();
            ConnectionProfile connectionProfile = null;
            bool embedded = false;

            // With an IWorkflowProfile proxy the dialog goes into single-profile mode and only the
            // proxy's own profile is offered, read through IConnectionProfile. Otherwise the
            // profiles attached to the root activity are rebuilt from their offline XML.
            if (proxy != null)
            {
                if (proxy is IWorkflowProfile)
                {
                    embedded = true;
                    connectionProfile = ((IConnectionProfile)proxy).ConnectionProfile;

                    if (connectionProfile != null)
                    {
                        profiles.Add(connectionProfile);
                    }
                }
                else if (proxy.RootActivity is IAttachedPropertyContainer)
                {
                    WorkflowConnectionProfileCollection activityProfiles = AttachedPropertyUtils.GetProfiles((IAttachedPropertyContainer)proxy.RootActivity, false);

                    if (activityProfiles != null)
                    {
                        foreach (WorkflowConnectionProfile wrappedProfile in activityProfiles)
                        {
                            ConnectionProfile tempProfile = new ConnectionProfile();
                            tempProfile.FromXML(wrappedProfile.OfflineXml);
                            profiles.Add(tempProfile);
                        }
                    }
                    // An empty attached list becomes null so the other overload falls back to the
                    // user and system profiles. When proxy is null, or the embedded profile is
                    // null, the list stays empty and no fallback happens.
                    if (profiles.Count == 0)
                    {
                        profiles = null;
                    }
                }
            }

            // The field is set directly, and the embedded profile, if any, is passed on as the
            // preselection.
            dialog.singleProfileMode = embedded;
            ProcessProfilesForSingleDirectoryConfiguration(dialog, directory, profiles, connectionProfile);
        }

        /// <summary>
        /// Scans through the passed in profiles to only show group and user searches on the user searching dialog
        /// for the passed in directory.
        /// </summary>
        /// <param name="dialog">The global WorkflowUserSearchDialog</param>
        /// <param name="directory">TrusteeDirectory to filter the profiles by, usually an SSO directory.</param>
        /// <param name="profiles">List of ConnectionProfiles to choose from.</param>
        /// <param name="selectedProfile">The initially selected profile in the ProfileList.</param>
        public static void ProcessProfilesForSingleDirectoryConfiguration(WorkflowUserSearchDialog dialog, TrusteeDirectory directory, List<ConnectionProfile> profiles = null, ConnectionProfile selectedProfile = null)
        {
            // If the activity using this dialog doesn't have a context activity, load profiles from user and system preferences
            if (profiles == null)
            {
                // The manager is disposed once the user profiles and then the system profiles have
                // been copied.
                profiles = new List<ConnectionProfile>();
                using(ConnectionProfileManager profileManager = new ConnectionProfileManager())
                {
                    profiles.AddRange(profileManager.UserProfiles);
                    profiles.AddRange(profileManager.SystemProfiles);
                }
            }

            // Only Active Directory directories get a profile matched by repository: when nothing
            // was preselected, the first profile whose Repository equals the directory's Domain,
            // ignoring case, is taken. Other directory types keep the passed profile, which may be
            // null.
            if (directory.Type == TrusteeDirectoryType.ActiveDirectory)
            {
                string repositoryName = directory.Domain;
                foreach (ConnectionProfile profile in profiles)
                {
                    if (selectedProfile == null
                        && String.Equals(repositoryName, profile.Repository, StringComparison.OrdinalIgnoreCase))
                    {
                        selectedProfile = profile;
                        break;
                    }
                }
            }
            // The result, possibly null, replaces the dialog's selected profile.
            dialog.SelectedProfile = selectedProfile;
        }

        /// <summary>
        /// Shows a folder browser that allows the user to select a valid path after selecting a repository.
        /// </summary>
        /// <param name="sender">The WorkflowUserSearchDialog that requested the OnFolderBrowse event.</param>
        /// <param name="args">Required argument for the EventHandler that calls this function. Not used elsewhere.</param>
        public static void DefaultFolderBrowserHandler(object sender, EventArgs args)
        {
            // Get a connection to the repository
            WorkflowUserSearchDialog dialog = sender as WorkflowUserSearchDialog;
            // sender has to be a WorkflowUserSearchDialog; OnFolderBrowse passes the dialog
            // itself.
            ConnectionProfile profile = dialog.SelectedProfile;

            // Without a profile the user chooses one through a dialog built from ContextActivity;
            // cancelling leaves it null and skips the browser.
            if (profile == null)
            {
                // Display the repository chooser box
                using (ChooseConnectionProfileDialog chooser = new ChooseConnectionProfileDialog(dialog.ContextActivity))
                {
                    if (chooser.ShowDialogRtl(dialog) == DialogResult.OK)
                    {
                        profile = chooser.SelectedConnectionProfile;
                    }
                }
            }

            // Get reference to the selected repository and show the browser
            if (profile != null)
            {
                try
                {
                    // The connection is opened from the profile and disposed after the browser
                    // closes; the browser starts at the current folder text and is parented to the
                    // dialog.
                    using (Obnevio.Connection.Lfso.LFConnection repository = LFConnection.OpenConnection(profile.ToConnectionInfo()))
                    {
                        // Display the folder browser
                        FolderBrowserOptions options = new FolderBrowserOptions();
                        options.RightToLeft = dialog.RightToLeft;
                        options.InitialPath = dialog.FolderPath;
                        options.ParentWindow = dialog;
                        Cursor.Current = Cursors.Default;
                        FolderBrowserResults results = repository.Repository.ShowFolderBrowser(options);

                        if (results.Result == DialogResult.OK)
                        {
                            // Writing FolderPath raises TextChanged, so the new folder becomes a
                            // pending change for ApplyChanges.
                            dialog.FolderPath = results.SelectedPath;
                        }
                        else if (results.Error != null)
                        {
                            // An error carried in the results, or any exception while connecting
                            // or browsing, is shown against the dialog.
                            ShortErrorDialog.ShowDialog(results.Error, dialog);
                        }
                    }
                }
                catch (Exception error)
                {
                    ShortErrorDialog.ShowDialog(error, dialog);
                }
            }

            // The profile is stored back so the next browse reuses it without asking, including
            // after a failed connection.
            if (dialog.SelectedProfile != profile)
            {
                dialog.SelectedProfile = profile;
            }
        }


        #endregion OnFolderBrowse Handling

        #region Additional UI Handling

        private void HandleAdditionalPropertiesCollapsedChanged(object sender, EventArgs e)
        {
            // Any exception from resizing is ignored and the form keeps whatever size it reached.
            try
            {
                // The first call records the current size as the minimum, so later adjustments
                // start from a real value.
                if (this.MinimumSize.IsEmpty)
                    this.MinimumSize = this.Size;

                // The difference between the group's expanded and collapsed heights is how far the
                // form grows or shrinks: with 300 and 40 the form changes by 260 pixels.
                int additionalPropertyHeight = uxGroupAdditionalProperties.ExpandedHeight - uxGroupAdditionalProperties.CollapsedHeight;

                // Collapsing lowers the minimum before shrinking so the new height is not held up
                // by it, then caps the maximum at the new height. Expanding raises the maximum
                // first so the taller height is not clamped, then grows, then raises the minimum
                // so the form cannot be dragged smaller than its content.
                if (!uxGroupAdditionalProperties.Expanded)
                {
                    // Update the minimum size of the dialog panel

                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height - additionalPropertyHeight);

                    // shrink to fit the extra space
                    this.Height -= additionalPropertyHeight;

                    // Update the max size to be our new window size.
                    this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, this.Height);
                }
                else
                {
                    // Update the max size to be our new window size.
                    this.MaximumSize = new System.Drawing.Size(this.MaximumSize.Width, this.Height + additionalPropertyHeight);

                    this.Height += additionalPropertyHeight;

                    // Update the minimum size of the dialog panel
                    this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, this.MinimumSize.Height + additionalPropertyHeight);
                }
            }
            catch
            {
                // If this throws, it's fine
            }
        }

        #endregion

        private void uxProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A trustee loaded from one directory is cleared, with its pending edits, when another
            // directory is picked.
            ClearUser();
        }

        #region Disposing

        protected override void Dispose(bool disposing)
        {
            // The help registration from the constructor is undone before the designer components
            // are released, and the context activity reference is dropped so the dialog no longer
            // holds it.
            LfHelpProvider.UnregisterControl(this);

            if (disposing && (components != null))
                components.Dispose();

            contextActivity = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Holds designer-created components, disposed in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxViewMember;
        private System.Windows.Forms.ListBox uxGroups;
        private Obnevio.UI.RtlTabPage uxMembersPage;
        private System.Windows.Forms.ListBox uxMembers;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private Obnevio.UI.RtlTabPage uxGroupPage;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.Button uxViewManager;
        private Obnevio.UI.RtlTabPage uxManagersPage;
        private System.Windows.Forms.ListBox uxManagers;
        private System.Windows.Forms.Button uxFind;
        private Obnevio.UI.RtlGroupBox uxProperties;
        private System.Windows.Forms.Button uxBrowse;
        private Obnevio.UI.LfTextBox uxWorkingFolder;
        private Obnevio.UI.LfTextBox uxEmail;
        private System.Windows.Forms.Label uxDefaultFolderLabel;
        private System.Windows.Forms.Label uxEmailLabel;
        private Obnevio.UI.LfTextBox uxDisplayName;
        private Obnevio.UI.LfTextBox uxAccountName;
        private System.Windows.Forms.Label uxAccountNameLabel;
        private System.Windows.Forms.Label uxDisplayNameLabel;
        private System.Windows.Forms.Label uxSearchValueLabel;
        private Obnevio.UI.RtlTabPage uxPropertiesPage;
        private System.Windows.Forms.ListView uxAdditionalProperties;
        private System.Windows.Forms.TabControl uxPropertiesTabControl;
        private System.Windows.Forms.Label uxProviderLabel;
        private System.Windows.Forms.Button uxNewSearch;
        private System.Windows.Forms.ComboBox uxProviders;
        private Obnevio.UI.LfTextBox uxSearchValue;
        private System.Windows.Forms.Button uxViewGroup;
        private System.Windows.Forms.Button uxApply;
        private Obnevio.UI.LfTextBox uxPropertyValue;
        private System.Windows.Forms.Label uxPropertyValueLabel;
        private System.Windows.Forms.Button uxRemoveManager;
        private System.Windows.Forms.Button uxAddManager;
        /// <summary>
        /// Its ExpandedChanged event drives HandleAdditionalPropertiesCollapsedChanged, which uses
        /// its expanded and collapsed heights.
        /// </summary>
        private Obnevio.UI.CollapsibleGroupBox2 uxGroupAdditionalProperties;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label uxTrusteeResultLabel;
        private System.Windows.Forms.Label uxTrusteeLabel;
        private Obnevio.UI.FlowPanelWithLabels uxPropertyValueFlowPanel;
        private Obnevio.UI.FlowPanelWithLabels uxPropertiesFlowPanel;
        private System.Windows.Forms.Label uxDirectoryLabel;
        /// <summary>
        /// Its first slot holds the provider combo box or label and its second the search box or
        /// result label, swapped by SetProviders, UpdateUser and ClearUser.
        /// </summary>
        private Obnevio.UI.FlowPanelWithLabels uxSearchFlowPanel;

        /// <summary>
        /// Builds the control tree, applies localized layout from resources and attaches the
        /// handlers; OK and Cancel carry their DialogResult values and serve as the form's accept
        /// and cancel buttons, and Help is its help button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowUserSearchDialog));
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxFind = new System.Windows.Forms.Button();
            this.uxProperties = new Obnevio.UI.RtlGroupBox();
            this.uxBrowse = new System.Windows.Forms.Button();
            this.uxPropertiesFlowPanel = new Obnevio.UI.FlowPanelWithLabels();
            this.uxAccountName = new Obnevio.UI.LfTextBox();
            this.uxDisplayName = new Obnevio.UI.LfTextBox();
            this.uxEmail = new Obnevio.UI.LfTextBox();
            this.uxWorkingFolder = new Obnevio.UI.LfTextBox();
            this.uxAccountNameLabel = new System.Windows.Forms.Label();
            this.uxDisplayNameLabel = new System.Windows.Forms.Label();
            this.uxEmailLabel = new System.Windows.Forms.Label();
            this.uxDefaultFolderLabel = new System.Windows.Forms.Label();
            this.uxTrusteeResultLabel = new System.Windows.Forms.Label();
            this.uxSearchValueLabel = new System.Windows.Forms.Label();
            this.uxProviderLabel = new System.Windows.Forms.Label();
            this.uxNewSearch = new System.Windows.Forms.Button();
            this.uxProviders = new System.Windows.Forms.ComboBox();
            this.uxSearchValue = new Obnevio.UI.LfTextBox();
            this.uxApply = new System.Windows.Forms.Button();
            this.label8 = new System.Windows.Forms.Label();
            this.uxTrusteeLabel = new System.Windows.Forms.Label();
            this.uxGroupAdditionalProperties = new Obnevio.UI.CollapsibleGroupBox2();
            this.uxPropertiesTabControl = new System.Windows.Forms.TabControl();
            this.uxPropertiesPage = new Obnevio.UI.RtlTabPage();
            this.uxAdditionalProperties = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.uxPropertyValueFlowPanel = new Obnevio.UI.FlowPanelWithLabels();
            this.uxPropertyValue = new Obnevio.UI.LfTextBox();
            this.uxPropertyValueLabel = new System.Windows.Forms.Label();
            this.uxGroupPage = new Obnevio.UI.RtlTabPage();
            this.uxViewGroup = new System.Windows.Forms.Button();
            this.uxGroups = new System.Windows.Forms.ListBox();
            this.uxMembersPage = new Obnevio.UI.RtlTabPage();
            this.uxViewMember = new System.Windows.Forms.Button();
            this.uxMembers = new System.Windows.Forms.ListBox();
            this.uxManagersPage = new Obnevio.UI.RtlTabPage();
            this.uxRemoveManager = new System.Windows.Forms.Button();
            this.uxAddManager = new System.Windows.Forms.Button();
            this.uxViewManager = new System.Windows.Forms.Button();
            this.uxManagers = new System.Windows.Forms.ListBox();
            this.uxDirectoryLabel = new System.Windows.Forms.Label();
            this.uxSearchFlowPanel = new Obnevio.UI.FlowPanelWithLabels();
            this.uxProperties.SuspendLayout();
            this.uxPropertiesFlowPanel.SuspendLayout();
            this.uxGroupAdditionalProperties.SuspendLayout();
            this.uxPropertiesTabControl.SuspendLayout();
            this.uxPropertiesPage.SuspendLayout();
            this.uxPropertyValueFlowPanel.SuspendLayout();
            this.uxGroupPage.SuspendLayout();
            this.uxMembersPage.SuspendLayout();
            this.uxManagersPage.SuspendLayout();
            this.uxSearchFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.HandleOKClicked);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            // 
            // uxFind
            // 
            resources.ApplyResources(this.uxFind, "uxFind");
            this.uxFind.Name = "uxFind";
            this.uxFind.UseVisualStyleBackColor = true;
            this.uxFind.Click += new System.EventHandler(this.HandleFindClicked);
            // 
            // uxProperties
            // 
            resources.ApplyResources(this.uxProperties, "uxProperties");
            this.uxProperties.Controls.Add(this.uxBrowse);
            this.uxProperties.Controls.Add(this.uxPropertiesFlowPanel);
            this.uxProperties.Name = "uxProperties";
            this.uxProperties.RightToLeftLayout = false;
            this.uxProperties.TabStop = false;
            // 
            // uxBrowse
            // 
            resources.ApplyResources(this.uxBrowse, "uxBrowse");
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.UseVisualStyleBackColor = true;
            this.uxBrowse.Click += new System.EventHandler(this.HandleBrowseClicked);
            // 
            // uxPropertiesFlowPanel
            // 
            resources.ApplyResources(this.uxPropertiesFlowPanel, "uxPropertiesFlowPanel");
            this.uxPropertiesFlowPanel.Control1 = this.uxAccountName;
            this.uxPropertiesFlowPanel.Control2 = this.uxDisplayName;
            this.uxPropertiesFlowPanel.Control3 = this.uxEmail;
            this.uxPropertiesFlowPanel.Control4 = this.uxWorkingFolder;
            this.uxPropertiesFlowPanel.Controls.Add(this.uxAccountName);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxDisplayName);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxEmail);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxWorkingFolder);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxAccountNameLabel);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxDisplayNameLabel);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxEmailLabel);
            this.uxPropertiesFlowPanel.Controls.Add(this.uxDefaultFolderLabel);
            this.uxPropertiesFlowPanel.Label1 = this.uxAccountNameLabel;
            this.uxPropertiesFlowPanel.Label2 = this.uxDisplayNameLabel;
            this.uxPropertiesFlowPanel.Label3 = this.uxEmailLabel;
            this.uxPropertiesFlowPanel.Label4 = this.uxDefaultFolderLabel;
            this.uxPropertiesFlowPanel.Name = "uxPropertiesFlowPanel";
            // 
            // uxAccountName
            // 
            resources.ApplyResources(this.uxAccountName, "uxAccountName");
            this.uxAccountName.Name = "uxAccountName";
            this.uxAccountName.UseInternalContextMenu = true;
            // 
            // uxDisplayName
            // 
            resources.ApplyResources(this.uxDisplayName, "uxDisplayName");
            this.uxDisplayName.Name = "uxDisplayName";
            this.uxDisplayName.UseInternalContextMenu = true;
            this.uxDisplayName.TextChanged += new System.EventHandler(this.HandleDisplayNameChanged);
            // 
            // uxEmail
            // 
            resources.ApplyResources(this.uxEmail, "uxEmail");
            this.uxEmail.Name = "uxEmail";
            this.uxEmail.UseInternalContextMenu = true;
            this.uxEmail.TextChanged += new System.EventHandler(this.HandleEmailChanged);
            // 
            // uxWorkingFolder
            // 
            resources.ApplyResources(this.uxWorkingFolder, "uxWorkingFolder");
            this.uxWorkingFolder.Name = "uxWorkingFolder";
            this.uxWorkingFolder.UseInternalContextMenu = true;
            this.uxWorkingFolder.TextChanged += new System.EventHandler(this.HandleWorkflowFolderChanged);
            // 
            // uxAccountNameLabel
            // 
            resources.ApplyResources(this.uxAccountNameLabel, "uxAccountNameLabel");
            this.uxAccountNameLabel.Name = "uxAccountNameLabel";
            // 
            // uxDisplayNameLabel
            // 
            resources.ApplyResources(this.uxDisplayNameLabel, "uxDisplayNameLabel");
            this.uxDisplayNameLabel.Name = "uxDisplayNameLabel";
            // 
            // uxEmailLabel
            // 
            resources.ApplyResources(this.uxEmailLabel, "uxEmailLabel");
            this.uxEmailLabel.Name = "uxEmailLabel";
            // 
            // uxDefaultFolderLabel
            // 
            resources.ApplyResources(this.uxDefaultFolderLabel, "uxDefaultFolderLabel");
            this.uxDefaultFolderLabel.Name = "uxDefaultFolderLabel";
            // 
            // uxTrusteeResultLabel
            // 
            resources.ApplyResources(this.uxTrusteeResultLabel, "uxTrusteeResultLabel");
            this.uxTrusteeResultLabel.Name = "uxTrusteeResultLabel";
            // 
            // uxSearchValueLabel
            // 
            resources.ApplyResources(this.uxSearchValueLabel, "uxSearchValueLabel");
            this.uxSearchValueLabel.Name = "uxSearchValueLabel";
            // 
            // uxProviderLabel
            // 
            resources.ApplyResources(this.uxProviderLabel, "uxProviderLabel");
            this.uxProviderLabel.Name = "uxProviderLabel";
            // 
            // uxNewSearch
            // 
            resources.ApplyResources(this.uxNewSearch, "uxNewSearch");
            this.uxNewSearch.AutoEllipsis = true;
            this.uxNewSearch.Name = "uxNewSearch";
            this.uxNewSearch.UseVisualStyleBackColor = true;
            this.uxNewSearch.Click += new System.EventHandler(this.HandleNewSearchClicked);
            // 
            // uxProviders
            // 
            this.uxProviders.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.uxProviders.FormattingEnabled = true;
            resources.ApplyResources(this.uxProviders, "uxProviders");
            this.uxProviders.Name = "uxProviders";
            this.uxProviders.SelectedIndexChanged += new System.EventHandler(this.uxProviders_SelectedIndexChanged);
            // 
            // uxSearchValue
            // 
            resources.ApplyResources(this.uxSearchValue, "uxSearchValue");
            this.uxSearchValue.Name = "uxSearchValue";
            this.uxSearchValue.UseInternalContextMenu = true;
            this.uxSearchValue.TextChanged += new System.EventHandler(this.HandleSearchValueTextChanged);
            this.uxSearchValue.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HandleSearchValueKeyDown);
            // 
            // uxApply
            // 
            resources.ApplyResources(this.uxApply, "uxApply");
            this.uxApply.Name = "uxApply";
            this.uxApply.UseVisualStyleBackColor = true;
            this.uxApply.Click += new System.EventHandler(this.HandleApplyClicked);
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // uxTrusteeLabel
            // 
            resources.ApplyResources(this.uxTrusteeLabel, "uxTrusteeLabel");
            this.uxTrusteeLabel.AutoEllipsis = true;
            this.uxTrusteeLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.uxTrusteeLabel.Name = "uxTrusteeLabel";
            // 
            // uxGroupAdditionalProperties
            // 
            resources.ApplyResources(this.uxGroupAdditionalProperties, "uxGroupAdditionalProperties");
            this.uxGroupAdditionalProperties.Controls.Add(this.uxPropertiesTabControl);
            this.uxGroupAdditionalProperties.Name = "uxGroupAdditionalProperties";
            this.uxGroupAdditionalProperties.RightToLeftLayout = false;
            this.uxGroupAdditionalProperties.ExpandedChanged += new System.EventHandler(this.HandleAdditionalPropertiesCollapsedChanged);
            // 
            // uxPropertiesTabControl
            // 
            resources.ApplyResources(this.uxPropertiesTabControl, "uxPropertiesTabControl");
            this.uxPropertiesTabControl.Controls.Add(this.uxPropertiesPage);
            this.uxPropertiesTabControl.Controls.Add(this.uxGroupPage);
            this.uxPropertiesTabControl.Controls.Add(this.uxMembersPage);
            this.uxPropertiesTabControl.Controls.Add(this.uxManagersPage);
            this.uxPropertiesTabControl.Name = "uxPropertiesTabControl";
            this.uxPropertiesTabControl.SelectedIndex = 0;
            // 
            // uxPropertiesPage
            // 
            this.uxPropertiesPage.Controls.Add(this.uxAdditionalProperties);
            this.uxPropertiesPage.Controls.Add(this.uxPropertyValueFlowPanel);
            resources.ApplyResources(this.uxPropertiesPage, "uxPropertiesPage");
            this.uxPropertiesPage.Name = "uxPropertiesPage";
            this.uxPropertiesPage.RightToLeftLayout = false;
            this.uxPropertiesPage.UseVisualStyleBackColor = true;
            // 
            // uxAdditionalProperties
            // 
            resources.ApplyResources(this.uxAdditionalProperties, "uxAdditionalProperties");
            this.uxAdditionalProperties.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.uxAdditionalProperties.HideSelection = false;
            this.uxAdditionalProperties.Name = "uxAdditionalProperties";
            this.uxAdditionalProperties.UseCompatibleStateImageBehavior = false;
            this.uxAdditionalProperties.View = System.Windows.Forms.View.Details;
            this.uxAdditionalProperties.SelectedIndexChanged += new System.EventHandler(this.HandleSelectedPropertyChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // uxPropertyValueFlowPanel
            // 
            resources.ApplyResources(this.uxPropertyValueFlowPanel, "uxPropertyValueFlowPanel");
            this.uxPropertyValueFlowPanel.Control1 = this.uxPropertyValue;
            this.uxPropertyValueFlowPanel.Controls.Add(this.uxPropertyValue);
            this.uxPropertyValueFlowPanel.Controls.Add(this.uxPropertyValueLabel);
            this.uxPropertyValueFlowPanel.Label1 = this.uxPropertyValueLabel;
            this.uxPropertyValueFlowPanel.Name = "uxPropertyValueFlowPanel";
            // 
            // uxPropertyValue
            // 
            resources.ApplyResources(this.uxPropertyValue, "uxPropertyValue");
            this.uxPropertyValue.Name = "uxPropertyValue";
            this.uxPropertyValue.UseInternalContextMenu = true;
            this.uxPropertyValue.TextChanged += new System.EventHandler(this.HandlePropertyValueChanged);
            // 
            // uxPropertyValueLabel
            // 
            resources.ApplyResources(this.uxPropertyValueLabel, "uxPropertyValueLabel");
            this.uxPropertyValueLabel.Name = "uxPropertyValueLabel";
            // 
            // uxGroupPage
            // 
            this.uxGroupPage.Controls.Add(this.uxViewGroup);
            this.uxGroupPage.Controls.Add(this.uxGroups);
            resources.ApplyResources(this.uxGroupPage, "uxGroupPage");
            this.uxGroupPage.Name = "uxGroupPage";
            this.uxGroupPage.RightToLeftLayout = false;
            this.uxGroupPage.UseVisualStyleBackColor = true;
            // 
            // uxViewGroup
            // 
            resources.ApplyResources(this.uxViewGroup, "uxViewGroup");
            this.uxViewGroup.Name = "uxViewGroup";
            this.uxViewGroup.UseVisualStyleBackColor = true;
            this.uxViewGroup.Click += new System.EventHandler(this.HandleViewGroupClicked);
            // 
            // uxGroups
            // 
            resources.ApplyResources(this.uxGroups, "uxGroups");
            this.uxGroups.FormattingEnabled = true;
            this.uxGroups.Name = "uxGroups";
            this.uxGroups.SelectedIndexChanged += new System.EventHandler(this.HandleGroupSelectedIndexChanged);
            // 
            // uxMembersPage
            // 
            this.uxMembersPage.Controls.Add(this.uxViewMember);
            this.uxMembersPage.Controls.Add(this.uxMembers);
            resources.ApplyResources(this.uxMembersPage, "uxMembersPage");
            this.uxMembersPage.Name = "uxMembersPage";
            this.uxMembersPage.RightToLeftLayout = false;
            this.uxMembersPage.UseVisualStyleBackColor = true;
            // 
            // uxViewMember
            // 
            resources.ApplyResources(this.uxViewMember, "uxViewMember");
            this.uxViewMember.Name = "uxViewMember";
            this.uxViewMember.UseVisualStyleBackColor = true;
            this.uxViewMember.Click += new System.EventHandler(this.HandleViewMemberClicked);
            // 
            // uxMembers
            // 
            resources.ApplyResources(this.uxMembers, "uxMembers");
            this.uxMembers.FormattingEnabled = true;
            this.uxMembers.Name = "uxMembers";
            this.uxMembers.SelectedIndexChanged += new System.EventHandler(this.HandleMembersSelectedIndexChanged);
            // 
            // uxManagersPage
            // 
            this.uxManagersPage.Controls.Add(this.uxRemoveManager);
            this.uxManagersPage.Controls.Add(this.uxAddManager);
            this.uxManagersPage.Controls.Add(this.uxViewManager);
            this.uxManagersPage.Controls.Add(this.uxManagers);
            resources.ApplyResources(this.uxManagersPage, "uxManagersPage");
            this.uxManagersPage.Name = "uxManagersPage";
            this.uxManagersPage.RightToLeftLayout = false;
            this.uxManagersPage.UseVisualStyleBackColor = true;
            // 
            // uxRemoveManager
            // 
            resources.ApplyResources(this.uxRemoveManager, "uxRemoveManager");
            this.uxRemoveManager.Name = "uxRemoveManager";
            this.uxRemoveManager.UseVisualStyleBackColor = true;
            this.uxRemoveManager.Click += new System.EventHandler(this.HandleRemoveManagerClicked);
            // 
            // uxAddManager
            // 
            resources.ApplyResources(this.uxAddManager, "uxAddManager");
            this.uxAddManager.Name = "uxAddManager";
            this.uxAddManager.UseVisualStyleBackColor = true;
            this.uxAddManager.Click += new System.EventHandler(this.HandleAddManagerClicked);
            // 
            // uxViewManager
            // 
            resources.ApplyResources(this.uxViewManager, "uxViewManager");
            this.uxViewManager.Name = "uxViewManager";
            this.uxViewManager.UseVisualStyleBackColor = true;
            this.uxViewManager.Click += new System.EventHandler(this.HandleViewManagersClicked);
            // 
            // uxManagers
            // 
            resources.ApplyResources(this.uxManagers, "uxManagers");
            this.uxManagers.FormattingEnabled = true;
            this.uxManagers.Name = "uxManagers";
            this.uxManagers.SelectedIndexChanged += new System.EventHandler(this.HandleManagersSelectedIndexChanged);
            // 
            // uxDirectoryLabel
            // 
            resources.ApplyResources(this.uxDirectoryLabel, "uxDirectoryLabel");
            this.uxDirectoryLabel.Name = "uxDirectoryLabel";
            // 
            // uxSearchFlowPanel
            // 
            resources.ApplyResources(this.uxSearchFlowPanel, "uxSearchFlowPanel");
            this.uxSearchFlowPanel.Control1 = this.uxProviders;
            this.uxSearchFlowPanel.Control2 = this.uxSearchValue;
            this.uxSearchFlowPanel.Controls.Add(this.uxProviders);
            this.uxSearchFlowPanel.Controls.Add(this.uxSearchValue);
            this.uxSearchFlowPanel.Controls.Add(this.uxDirectoryLabel);
            this.uxSearchFlowPanel.Controls.Add(this.uxSearchValueLabel);
            this.uxSearchFlowPanel.Label1 = this.uxDirectoryLabel;
            this.uxSearchFlowPanel.Label2 = this.uxSearchValueLabel;
            this.uxSearchFlowPanel.Name = "uxSearchFlowPanel";
            // 
            // WorkflowUserSearchDialog
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.label8);
            this.Controls.Add(this.uxTrusteeResultLabel);
            this.Controls.Add(this.uxApply);
            this.Controls.Add(this.uxNewSearch);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxFind);
            this.Controls.Add(this.uxProperties);
            this.Controls.Add(this.uxGroupAdditionalProperties);
            this.Controls.Add(this.uxSearchFlowPanel);
            this.HelpButton = this.uxHelp;
            this.Name = "WorkflowUserSearchDialog";
            this.uxProperties.ResumeLayout(false);
            this.uxPropertiesFlowPanel.ResumeLayout(false);
            this.uxPropertiesFlowPanel.PerformLayout();
            this.uxGroupAdditionalProperties.ResumeLayout(false);
            this.uxPropertiesTabControl.ResumeLayout(false);
            this.uxPropertiesPage.ResumeLayout(false);
            this.uxPropertyValueFlowPanel.ResumeLayout(false);
            this.uxPropertyValueFlowPanel.PerformLayout();
            this.uxGroupPage.ResumeLayout(false);
            this.uxMembersPage.ResumeLayout(false);
            this.uxManagersPage.ResumeLayout(false);
            this.uxSearchFlowPanel.ResumeLayout(false);
            this.uxSearchFlowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

    }    

}
