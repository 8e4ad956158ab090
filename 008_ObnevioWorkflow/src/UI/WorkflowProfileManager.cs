/*
 * Runs a modal dialog for editing a list of workflow connection profiles: the caller sets
 * SelectedStartupProfileId, then Collection, which fills a list view with clones of each profile,
 * and reads Collection back once the dialog closes. Selecting a list entry loads its profile into
 * the name box and the repository control. Edits made there, or a pick in the copy-from drop-down,
 * are written back into the selected clone and mark the list as changed. The drop-down holds a
 * blank entry, optional header strings and the system and user profiles, and its key and wheel
 * handling steps around the headers. Removing a profile raises RemovingProfile; unless a listener
 * lets the removal go ahead, a replacement is chosen and announced through ProfileReassigned,
 * after which the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using Obnevio.ComponentModel;
using Obnevio.Connection;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Microsoft.Win32;

namespace Obnevio.Workflow.UI
{
    [HelpTopic("Custom Connection Info")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "Designers use long and short naming conventions")]
    public partial class WorkflowProfileManager : AbstractDialogForm
    {
        /// <summary>
        /// Cancel starts false. A handler sets it to true when the profile is still in use; the
        /// dialog then picks a replacement profile (and keeps the last one).
        /// </summary>
        public class RemovingProfileEventArgs 
            : CancelEventArgs<WorkflowConnectionProfile>
        {
            /// <summary>
            /// Wraps the profile that is about to be removed so that RemovingProfile listeners can
            /// inspect it.
            /// </summary>
            public RemovingProfileEventArgs(WorkflowConnectionProfile profile)
                : base(profile)
            {
                // Set explicitly so that, with no listener changing it, OnRemovingProfile reports
                // that the removal may go ahead without a replacement.
                Cancel = false;
            }
        }

        /// <summary>
        /// Carries only the ids of the removed profile and its replacement, so listeners can remap
        /// references by id without holding the dialog's cloned profile objects.
        /// </summary>
        public class ProfileReassignedEventArgs : EventArgs
        {
            private Guid oldProfileId;
            private Guid newProfileId;

            public ProfileReassignedEventArgs(Guid oldProfile, Guid newProfile)
            {
                this.oldProfileId = oldProfile;
                this.newProfileId = newProfile;
            }

            public Guid OldProfile
            {
                get { return oldProfileId; }
            }

            public Guid NewProfile
            {
                get { return newProfileId; }
            }
        }

        /// <summary>
        /// Copy-from combo box whose string items (a blank first entry and group headers) sit among
        /// ConnectionProfile items; arrow keys jump over a header, and the wheel moves onto one and
        /// flags the move.
        /// </summary>
        private class ProfileDropDown : Obnevio.UI.ComboBoxEx
        {
            /// <summary>
            /// Read and reset by HandleCopyFrom_SelectedIndexChanged, so that a wheel move onto a
            /// header is not advanced past it automatically.
            /// </summary>
            public bool ChangeWasFromMouseWheel { get; set; }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // Example with items [blank, header, system1, ...]: with system1 at index 2
                // selected, Items[1] is a header, so Up jumps to index 0 instead of landing on the
                // header.
                if (keyData == Keys.Up)
                {
                    if (this.SelectedIndex > 1 && this.Items[this.SelectedIndex - 1] is string)
                    {
                        this.SelectedIndex -= 2;
                        return true;
                    }
                }
                else if (keyData == Keys.Down)
                {
                    // The bound Count - 2 leaves room for the item two places down; from index 0
                    // with a header at index 1, Down lands on index 2, the first system profile.
                    if (this.SelectedIndex < this.Items.Count - 2 && this.Items[this.SelectedIndex + 1] is string)
                    {
                        this.SelectedIndex += 2;
                        return true;
                    }
                }

                // Only headers are special-cased; other keys, and moves between two profiles, keep
                // the standard combo box behaviour.
                return base.ProcessCmdKey(ref msg, keyData);
            }

            protected override void OnMouseWheel(MouseEventArgs e)
            {
                // A positive delta is a wheel move upward; the index changes by one onto the
                // header only when the neighbouring item is a string, and the flag is set before
                // the change event fires.
                if (e.Delta > 0)
                {
                    if (this.SelectedIndex > 1 && this.Items[this.SelectedIndex - 1] is string)
                    {
                        this.ChangeWasFromMouseWheel = true;
                        this.SelectedIndex--;
                    }
                }
                else
                {
                    if (this.SelectedIndex < this.Items.Count - 2 && this.Items[this.SelectedIndex + 1] is string)
                    {
                        this.ChangeWasFromMouseWheel = true;
                        this.SelectedIndex++;
                    }
                }
                base.OnMouseWheel(e);
            }
        }
        
        /// <summary>
        /// Delegates for the two public events, which let a host react to removals and to the
        /// reassignment of a removed profile's users.
        /// </summary>
        public delegate void RemovingProfileEventHandler(object sender, RemovingProfileEventArgs e);
        public delegate void ProfileReassignedEventHandler(object sender, ProfileReassignedEventArgs e);

        public event RemovingProfileEventHandler RemovingProfile;
        public event ProfileReassignedEventHandler ProfileReassigned;

        /// <summary>
        /// Set while LoadSelectedProfileIntoControls fills the controls, so that their change
        /// handlers do not write the loaded values back or mark the list as changed.
        /// </summary>
        private bool valueIsBeingSetToControls = false;
        /// <summary>
        /// Stays false until an add, remove, edit or copy-from pick; while false, Collection
        /// returns the caller's original instance instead of rebuilding one from the list.
        /// </summary>
        private bool isChanged = false;
        private WorkflowConnectionProfileCollection initialCollection = null;
        /// <summary>
        /// Recreated on every RefreshProfiles call; it supplies the system and user profiles shown
        /// in the copy-from drop-down.
        /// </summary>
        private ConnectionProfileManager connectionProfileManager = null;
        /// <summary>
        /// Backing field for SelectedStartupProfileId, which the Collection setter reads to choose
        /// the initially selected item.
        /// </summary>
        private Guid selectedProfileId;
        private Guid defaultId = Guid.Empty;

        /// <summary>
        /// Builds the controls, fills the copy-from drop-down, and sizes the single list column; no
        /// profiles are listed until Collection is assigned.
        /// </summary>
        public WorkflowProfileManager()
        {
            this.InitializeComponent();
            this.uxProfileName.MaxLength = 5000;

            this.RefreshProfiles();

            this.DoubleBuffered = true;
            
            // The icon is converted to a 32x32 bitmap and disposed straight away; the bitmap stays
            // on the picture box and is released in Dispose.
            using (Icon icon = new Icon(Resources.server1, 32, 32))
            {
                this.uxDlgIcon.Image = icon.ToBitmap();
            }

            LfHelpProvider.RegisterControl(this);
            UpdateColumnWidth();
        }

        /// <summary>
        /// The getter returns either the untouched original collection or a new collection built
        /// from the Tag of each list item, in list order, skipping any item whose Tag is not a
        /// WorkflowConnectionProfile.
        /// </summary>
        public WorkflowConnectionProfileCollection Collection
        {
            get
            {
                if (!isChanged)
                {
                    return this.initialCollection;
                }

                WorkflowConnectionProfileCollection collection = new WorkflowConnectionProfileCollection();

                foreach (ListViewItem item in this.uxProfiles.Items)
                {
                    WorkflowConnectionProfile profile = item.Tag as WorkflowConnectionProfile;
                    if (profile != null)
                    {
                        collection.Add(profile);
                    }
                }
                return collection;
            }
            set
            {
                // A null value is replaced by an empty collection, so the getter never returns
                // null while nothing has changed.
                this.initialCollection = value;
                if (initialCollection == null)
                {
                    initialCollection = new WorkflowConnectionProfileCollection();
                }

                foreach (WorkflowConnectionProfile profile in initialCollection)
                {
                    ListViewItem newItem = new ListViewItem(profile.ToString());
                    // Each item holds a clone, so edits in the dialog leave the caller's
                    // collection untouched unless the changed list is read back through the
                    // getter.
                    newItem.Tag = profile.Clone();
                    uxProfiles.Items.Add(newItem);

                    // Compared against the startup id as each item is added, so
                    // SelectedStartupProfileId has to be set before Collection for the
                    // preselection to happen.
                    if (profile.ProfileId == this.SelectedStartupProfileId)
                    {
                        newItem.Selected = true;
                    }
                }
                UpdateEnabledStates();
            }
        }

        /// <summary>
        /// Reads the first selected item's Tag; because MultiSelect is off, that is the only
        /// selected item, and the result is null when nothing is selected.
        /// </summary>
        public WorkflowConnectionProfile SelectedProfile
        {
            get
            {
                if (uxProfiles.SelectedItems.Count > 0)
                {
                    return uxProfiles.SelectedItems[0].Tag as WorkflowConnectionProfile;
                }
                else
                {
                    return null;
                }
            }

            // Selects the first item whose Tag compares equal to the value; when no item matches,
            // the current selection is left as it is.
            protected set
            {
                foreach (ListViewItem item in uxProfiles.Items)
                {
                    if (value == (WorkflowConnectionProfile)item.Tag)
                    {
                        item.Selected = true;
                        break;
                    }
                }
            }
        }

        public Guid SelectedStartupProfileId
        {
            get { return selectedProfileId; }
            set { selectedProfileId = value; }
        }

        /// <summary>
        /// Returns true only when a listener exists and leaves Cancel false; with no subscribers it
        /// returns false, so HandleRemove_Clicked still looks for a replacement profile.
        /// </summary>
        protected virtual bool OnRemovingProfile(WorkflowConnectionProfile profile)
        {
            if (RemovingProfile != null)
            {
                RemovingProfileEventArgs args = new RemovingProfileEventArgs(profile);

                RemovingProfile(this, args);

                return !args.Cancel;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sends only the two ProfileId values; both profiles must be non-null, since their ids are
        /// read unconditionally.
        /// </summary>
        protected virtual void OnProfileReassigned(WorkflowConnectionProfile oldProfile, WorkflowConnectionProfile newProfile)
        {
            if (ProfileReassigned != null)
            {
                ProfileReassigned(this, new ProfileReassignedEventArgs(oldProfile.ProfileId, newProfile.ProfileId));
            }
        }

        /// <summary>
        /// Cancel is disabled after a removal has been announced through ProfileReassigned, so any
        /// close, including the window's close box, then reports OK.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!this.uxCancel.Enabled)
            {
                this.DialogResult = DialogResult.OK;
            }
            base.OnFormClosing(e);
        }

        /// <summary>
        /// In read-only mode every editing control is disabled, OK is hidden and Cancel is
        /// relabelled as Close, so the only way out is to dismiss the dialog.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxAdd.Enabled = !base.ReadOnly;
            this.uxRemove.Enabled = !base.ReadOnly;
            this.uxCopyFrom.Enabled = !base.ReadOnly;
            this.uxManage.Enabled = !base.ReadOnly;
            this.uxProfileName.Enabled = !base.ReadOnly;
            this.uxRepositoryInfo.Enabled = !base.ReadOnly;
            this.uxOK.Visible = !base.ReadOnly;
            this.uxProfileNameLabel.Enabled = !base.ReadOnly;
            this.uxCopyFromLabel.Enabled = !base.ReadOnly;
            this.uxProfileDetailsLabel.Enabled = !base.ReadOnly;

            this.uxCancel.Text = base.ReadOnly ? CommonWorkflowStrings.Close : CommonWorkflowStrings.Cancel;

            base.OnReadOnlyChanged();
        }

        private void HandleProfiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            LoadSelectedProfileIntoControls();
            UpdateEnabledStates(); // Must go after loading information, to make sure things don't become enabled that shouldn't.
        }

        /// <summary>
        /// Recomputed after every selection change and removal; detail controls and Remove need a
        /// selected profile, while Add depends only on the read-only state.
        /// </summary>
        private void UpdateEnabledStates()
        {
            WorkflowConnectionProfile profile = this.SelectedProfile;
            this.uxCopyFrom.Enabled = (profile != null) && (!base.ReadOnly);
            this.uxRepositoryInfo.Enabled = (profile != null) && (!base.ReadOnly);
            this.uxProfileName.Enabled = (profile != null) && (!base.ReadOnly);
            this.uxAdd.Enabled = !base.ReadOnly;
            this.uxRemove.Enabled = (profile != null) && (uxProfiles.Items.Count > 0) && (!base.ReadOnly);
        }

        /// <summary>
        /// GetProfile(null, null) may yield null; both that case and having no selection clear the
        /// name box and the repository control.
        /// </summary>
        private void LoadSelectedProfileIntoControls()
        {
            this.valueIsBeingSetToControls = true;
            WorkflowConnectionProfile workflowProfile = this.SelectedProfile;
            ConnectionProfile profile = null;
            if (workflowProfile != null)
            {
                profile = workflowProfile.GetProfile(null, null);
            }

            if (workflowProfile != null && profile != null)
            {
                this.uxRepositoryInfo.LoadFromProfile(profile, false);
                this.uxProfileName.Text = profile.ProfileName;
            }
            else
            {
                this.uxRepositoryInfo.LoadFromProfile(null, false);
                this.uxProfileName.Text = string.Empty;
            }

            this.valueIsBeingSetToControls = false;
        }

        /// <summary>
        /// The new profile copies the selected drop-down profile; when the drop-down shows the
        /// blank entry or anything other than a ConnectionProfile, it gets an empty
        /// ConnectionProfile instead.
        /// </summary>
        private void HandleAdd_Clicked(object sender, EventArgs e)
        {
            WorkflowConnectionProfile profile = new WorkflowConnectionProfile();
            ConnectionProfile selectedProfile = this.uxCopyFrom.SelectedItem as ConnectionProfile;
            profile.SetProfile(selectedProfile);

            if (selectedProfile == null)
            {
                profile.SetProfile(new ConnectionProfile());
            }

            ListViewItem item = new ListViewItem(profile.ToString());
            item.Tag = profile;

            uxProfiles.Items.Add(item);
            // Selecting the new item raises the list's selection event, which loads the new
            // profile into the detail controls.
            item.Selected = true;
            UpdateColumnWidth();
            isChanged = true;
        }
        
        /// <summary>
        /// Rebuilds the drop-down as: blank entry, headers only when both lists are non-empty, then
        /// system and user profiles; a failure here is reported in an error dialog rather than
        /// thrown.
        /// </summary>
        private void RefreshProfiles()
        {
            try
            {
                ConnectionProfile selectedItem = uxCopyFrom.SelectedItem as ConnectionProfile;
                connectionProfileManager = new Obnevio.Connection.ConnectionProfileManager();
                bool areThereSystemProfiles = connectionProfileManager.SystemProfiles.Count > 0;
                bool areThereUserProfiles = connectionProfileManager.UserProfiles.Count > 0;
                bool bothLists = areThereUserProfiles && areThereSystemProfiles;
                uxCopyFrom.Items.Clear();
                uxCopyFrom.Items.Add(string.Empty);

                if (bothLists)
                {
                    uxCopyFrom.Items.Add(Resources.CommonProfiles);
                }
                uxCopyFrom.Items.AddRange(connectionProfileManager.SystemProfiles.ToArray());

                if (bothLists)
                {
                    uxCopyFrom.Items.Add(Resources.UserProfiles);
                }
                uxCopyFrom.Items.AddRange(connectionProfileManager.UserProfiles.ToArray());
                // Example: 2 system and 3 user profiles give 8 items; with an item height of 15,
                // the height is min(255, 15 * 8 + 4) = 124 pixels.
                this.uxCopyFrom.DropDownHeight = Math.Min(255, uxCopyFrom.ItemHeight * uxCopyFrom.Items.Count + 4);
                // Falls back to the blank entry at index 0 when nothing was selected before the
                // rebuild.
                uxCopyFrom.SelectedItem = selectedItem != null ? selectedItem : uxCopyFrom.Items[0];
                uxCopyFrom.Update();
            }
            catch (Exception e)
            {
                ShortErrorDialog.ShowDialog(e, this);
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "These small code backs are more readable and maintainable than a separate method call")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Workflow*UI requires a high level of coupling")]
        private ConnectionProfile GetInstanceEquivalentProfile(ConnectionProfile profile)
        {
            // Maps a profile to the drop-down item that stands for it: the same item if the list
            // contains it, otherwise the first ConnectionProfile item with the same ProfileName,
            // otherwise null.
            if (profile == null)
            {
                return null;
            }

            //If we've got a reference equal item, great
            if (uxCopyFrom.Items.Contains(profile))
            {
                return profile;
            }

            //Otherwise look for an item equal by assigned name.
            foreach (object item in uxCopyFrom.Items)
            {
                if (item is ConnectionProfile)
                {
                    ConnectionProfile itemAsProfile = (ConnectionProfile)item;
                    if (itemAsProfile.ProfileName == profile.ProfileName)
                    {
                        return (ConnectionProfile)item;
                    }
                }
            }

            return null;
        }

        private void HandleCopyFrom_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A non-empty string is a group header; a keyboard or mouse pick on it moves to the
            // profile just below, and that assignment raises this event again for the profile.
            if (uxCopyFrom.SelectedItem is string && !string.IsNullOrEmpty((string)uxCopyFrom.SelectedItem) && !uxCopyFrom.ChangeWasFromMouseWheel)
            {
                uxCopyFrom.SelectedIndex++;
            }

            // Cleared on every call, so the wheel flag only ever affects the single change event
            // that follows a wheel move.
            uxCopyFrom.ChangeWasFromMouseWheel = false;

            WorkflowConnectionProfile workflowProfile = this.SelectedProfile;

            if (workflowProfile != null)
            {
                // The blank entry is not a ConnectionProfile, so choosing it leaves the selected
                // profile's data as it was while still marking the list as changed.
                ConnectionProfile profile = uxCopyFrom.SelectedItem as ConnectionProfile;
                if (profile != null)
                {
                    workflowProfile.SetProfile(profile);
                }

                isChanged = true;
                UpdateSelectedProfile();
            }

            LoadSelectedProfileIntoControls();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "These small code backs are more readable and maintainable than a separate method call")]
        private void HandleRemove_Clicked(object sender, System.EventArgs e)
        {
            if (this.SelectedProfile != null)
            {
                ListViewItem itemToRemove = uxProfiles.SelectedItems[0];
                WorkflowConnectionProfile deletedProfile = (WorkflowConnectionProfile)itemToRemove.Tag;

                ListViewItem nextItem = null;

                if (!OnRemovingProfile(this.SelectedProfile))
                {
                    // The reassignment dialog offers every profile except the one being removed;
                    // cancelling it returns before anything is removed.
                    if (uxProfiles.Items.Count > 2)
                    {
                        using (ProfileReassignmentDialog dialog = new ProfileReassignmentDialog())
                        {
                            List<WorkflowConnectionProfile> currentProfiles = new List<WorkflowConnectionProfile>();
                            foreach (ListViewItem item in uxProfiles.Items)
                            {
                                WorkflowConnectionProfile profile = (WorkflowConnectionProfile)item.Tag;
                                if (profile.ProfileId != deletedProfile.ProfileId)
                                {
                                    currentProfiles.Add(profile);
                                }
                            }
                            dialog.SetProfiles(currentProfiles);
                            dialog.OldProfile = deletedProfile.ToString();
                            if (dialog.ShowDialogRtl(this) == DialogResult.OK)
                            {
                                foreach (ListViewItem item in uxProfiles.Items)
                                {
                                    if (dialog.SelectedProfile == (WorkflowConnectionProfile)item.Tag)
                                    {
                                        nextItem = item;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                return;
                            }
                        }
                    }
                    else if (uxProfiles.Items.Count == 1)
                    {
                        // With one profile left, nothing is removed and the list stays as it was.
                        RtlMessageBox.ShowError(this, Resources.LastProfile_NoRemove, "Obnevio Workflow Designer");
                        return;
                    }
                    else 
                    {
                        //This "else" means items == 2.
                        if (uxProfiles.SelectedIndices[0] == 0) //there are two profiles, select the second
                        {
                            nextItem = uxProfiles.Items[1];
                        }
                        else //there are two profiles, select the first
                        {
                            nextItem = uxProfiles.Items[0];
                        }
                    }
                }

                // The index is captured before removal, so that with no replacement the item that
                // moves up into this position becomes selected.
                int removeIndex = itemToRemove.Index;
                uxProfiles.Items.Remove(itemToRemove);
                if (nextItem != null)
                {
                    nextItem.Selected = true;
                    OnProfileReassigned(deletedProfile, (WorkflowConnectionProfile)nextItem.Tag);
                    // Disabling Cancel makes OnFormClosing report OK, because listeners have
                    // already been told that the removed profile was replaced.
                    this.uxCancel.Enabled = false;
                }
                else // Select the next one down.
                {
                    if (removeIndex >= 0 && removeIndex < uxProfiles.Items.Count)
                    {
                        uxProfiles.Items[removeIndex].Selected = true;
                    }
                    else if(uxProfiles.Items.Count > 0)
                    {
                        // Reached when the removed item was last in the list; the new last item is
                        // selected, and nothing is selected once the list is empty.
                        uxProfiles.Items[uxProfiles.Items.Count - 1].Selected = true;
                    }
                }

                isChanged = true;
            }
            UpdateEnabledStates();
            UpdateColumnWidth();
        }

        /// <summary>
        /// Writes the typed name into the selected profile, creating an empty ConnectionProfile if
        /// it has none, and refreshes the list text to match.
        /// </summary>
        private void HandleProfileName_TextChanged(object sender, EventArgs e)
        {
            if (this.SelectedProfile != null && !valueIsBeingSetToControls)
            {
                ConnectionProfile profile = this.SelectedProfile.GetProfile(null, null);
                if (profile == null)
                {
                    profile = new ConnectionProfile();
                }
                profile.ProfileName = this.uxProfileName.Text;
                this.SelectedProfile.SetProfile(profile);
                UpdateSelectedProfile();
                // Returning to the blank entry shows that the profile no longer matches a copy
                // source; the blank entry is not a ConnectionProfile, so the copy-from handler
                // leaves the edited data alone.
                this.uxCopyFrom.SelectedIndex = 0; // Don't trigger the Load path by assigning to the .SelectedItem
                isChanged = true;
            }
        }

        /// <summary>
        /// The list text comes from the profile's ToString, so it is refreshed after every edit
        /// that may change what ToString returns.
        /// </summary>
        private void UpdateSelectedProfile()
        {
            if (uxProfiles.SelectedItems.Count > 0)
            {
                WorkflowConnectionProfile workflowProfile = (WorkflowConnectionProfile)uxProfiles.SelectedItems[0].Tag;
                uxProfiles.SelectedItems[0].Text = workflowProfile.ToString();
            }
        }

        /// <summary>
        /// SetConnectionProfile writes the control's current values into the profile, which is then
        /// stored back into the selected workflow profile.
        /// </summary>
        private void HandleRepositoryInfo_ValueChanged(object sender, EventArgs e)
        {
            if (this.SelectedProfile != null && !valueIsBeingSetToControls)
            {
                ConnectionProfile profile = this.SelectedProfile.GetProfile(null, null);
                if (profile == null)
                {
                    profile = new ConnectionProfile();
                }
                this.uxRepositoryInfo.SetConnectionProfile(profile);
                this.SelectedProfile.SetProfile(profile);
                UpdateSelectedProfile();
                this.uxCopyFrom.SelectedIndex = 0; // Don't trigger the Load path by assigning to the .SelectedItem
                isChanged = true;
            }
        }

        /// <summary>
        /// The drop-down is rebuilt after the manager dialog closes, whatever its result, so
        /// profiles added or removed there show up.
        /// </summary>
        private void HandleManage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (ConnectionProfileMgrDlg dlg = new ConnectionProfileMgrDlg())
            {
                dlg.ShowDialogRtl(this);
                RefreshProfiles();
            }
        }

        /// <summary>
        /// Example: a list 300 pixels wide with six items and a 17-pixel scroll bar gives 300 - 4 -
        /// 17 = 279; with four or fewer items no scroll bar width is subtracted.
        /// </summary>
        private void UpdateColumnWidth()
        {
            uxColumn.Width = uxProfiles.Width - 4 - (uxProfiles.Items.Count > 4 ? SystemInformation.VerticalScrollBarWidth : 0);
        }

        private void WorkflowProfileManager_ResizeEnd(object sender, EventArgs e)
        {
            UpdateColumnWidth();
        }

        /// <summary>
        /// Keeps the manage link's right edge aligned with the copy-from drop-down's right edge as
        /// the form resizes.
        /// </summary>
        private void WorkflowProfileManager_SizeChanged(object sender, EventArgs e)
        {
            this.uxManage.Location = new Point(this.uxCopyFrom.Right - this.uxManage.Width, this.uxManage.Top);
        }

        /// <summary>
        /// Besides the designer components, this disposes the bitmap created in the constructor and
        /// removes the form from the help provider it joined there.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LfHelpProvider.UnregisterControl(this);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && this.uxDlgIcon.Image != null)
            {
                this.uxDlgIcon.Image.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
