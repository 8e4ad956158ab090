namespace Obnevio.Project
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.Connection;
    using Obnevio.UI;

    /// <summary>
    /// Lists the connection profiles and lets the user add, change and remove their own; OK saves
    /// them.
    /// </summary>
    public class ConnectionProfileMgrDlg : AbstractDialogForm
    {
        private readonly ConnectionProfileManager manager = new ConnectionProfileManager();
        private readonly ListBox profiles = new ListBox();
        private readonly TextBox profileName = new TextBox(), server = new TextBox(), repository = new TextBox(), user = new TextBox(), password = new TextBox();
        private readonly CheckBox windowsAuthentication = new CheckBox();
        private readonly Button add = new Button(), remove = new Button();
        /// <summary>
        /// Set while ShowProfile fills the controls. Their change events call StoreProfile, which
        /// would otherwise copy half-loaded fields (the new name with the old server) into the
        /// newly selected profile.
        /// </summary>
        private bool showing;

        public ConnectionProfileMgrDlg()
        {
            Text = UIStrings.Profiles_Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(520, 300);

            profiles.SetBounds(12, 12, 200, 244);
            profiles.SelectedIndexChanged += delegate { ShowProfile(); };
            Controls.Add(profiles);
            add.Text = UIStrings.Profiles_Add;
            add.SetBounds(12, 265, 95, 23);
            add.Click += HandleAddClicked;
            remove.Text = UIStrings.Profiles_Remove;
            remove.SetBounds(117, 265, 95, 23);
            remove.Click += HandleRemoveClicked;
            Controls.Add(add);
            Controls.Add(remove);

            string[] labels = { UIStrings.Profiles_Name, UIStrings.Profiles_Server, UIStrings.Profiles_Repository, UIStrings.Profiles_User, UIStrings.Profiles_Password };
            TextBox[] boxes = { profileName, server, repository, user, password };
            // The rows are 30 pixels apart, with each label 3 pixels lower than its box. For the
            // fifth row (i = 4) the box is at y 132, and the check box at 162 continues the
            // pattern.
            for (int i = 0; i < boxes.Length; i++)
            {
                Controls.Add(new Label { Text = labels[i], Location = new Point(225, 15 + i * 30), AutoSize = true });
                boxes[i].SetBounds(320, 12 + i * 30, 188, 20);
                boxes[i].TextChanged += delegate { StoreProfile(); };
                Controls.Add(boxes[i]);
            }
            password.UseSystemPasswordChar = true;
            windowsAuthentication.Text = UIStrings.Profiles_WindowsAuthentication;
            windowsAuthentication.SetBounds(320, 162, 188, 20);
            windowsAuthentication.CheckedChanged += delegate { StoreProfile(); };
            Controls.Add(windowsAuthentication);

            Button ok = new Button { Text = UIStrings.Button_OK, DialogResult = DialogResult.OK };
            ok.SetBounds(352, 265, 75, 23);
            Button cancel = new Button { Text = UIStrings.Button_Cancel, DialogResult = DialogResult.Cancel };
            cancel.SetBounds(433, 265, 75, 23);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;

            // System profiles are listed first and user profiles after them; both are shown, but
            // only user profiles are editable.
            profiles.Items.AddRange(manager.SystemProfiles.ToArray());
            profiles.Items.AddRange(manager.UserProfiles.ToArray());
            if (profiles.Items.Count > 0)
            {
                profiles.SelectedIndex = 0;
            }
            // Setting the selection above already shows the profile. This call covers an empty
            // list, clearing and disabling the fields.
            ShowProfile();
        }

        private ConnectionProfile Selected
        {
            get { return profiles.SelectedItem as ConnectionProfile; }
        }

        private bool IsEditable(ConnectionProfile profile)
        {
            // Profiles not in UserProfiles are system profiles and stay read-only, as does
            // everything while the dialog is read-only.
            return profile != null && manager.UserProfiles.Contains(profile) && !ReadOnly;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Edits are applied to the profile objects as the user types. Cancel only skips saving
            // them.
            if (DialogResult == DialogResult.OK && !ReadOnly)
            {
                manager.Save();
            }
            base.OnFormClosed(e);
        }

        protected override void OnReadOnlyChanged()
        {
            add.Enabled = !ReadOnly;
            ShowProfile();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The dialog owns the manager it creates.
                manager.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ShowProfile()
        {
            ConnectionProfile profile = Selected;
            showing = true;
            try
            {
                profileName.Text = profile != null ? profile.ProfileName : string.Empty;
                server.Text = profile != null ? profile.Server : string.Empty;
                repository.Text = profile != null ? profile.Repository : string.Empty;
                user.Text = profile != null ? profile.User : string.Empty;
                password.Text = profile != null ? profile.Password : string.Empty;
                windowsAuthentication.Checked = profile != null && profile.WindowsAuthentication;
                bool editable = IsEditable(profile);
                foreach (Control control in new Control[] { profileName, server, repository, user, password, windowsAuthentication })
                {
                    control.Enabled = editable;
                }
                remove.Enabled = editable;
            }
            finally
            {
                showing = false;
            }
        }

        private void StoreProfile()
        {
            ConnectionProfile profile = Selected;
            if (showing || !IsEditable(profile))
            {
                return;
            }
            profile.ProfileName = profileName.Text;
            profile.Server = server.Text;
            profile.Repository = repository.Text;
            profile.User = user.Text;
            profile.Password = password.Text;
            profile.WindowsAuthentication = windowsAuthentication.Checked;
            // Putting the item back makes the list redraw its text, so a renamed profile shows its
            // new name.
            profiles.Items[profiles.SelectedIndex] = profile;
        }

        private void HandleAddClicked(object sender, EventArgs e)
        {
            ConnectionProfile profile = new ConnectionProfile("localhost", string.Empty) { ProfileName = UIStrings.Profiles_NewName };
            // It must be in UserProfiles before it is selected, or the ShowProfile fired by the
            // selection would find it not editable.
            manager.AddUserProfile(profile);
            profiles.SelectedIndex = profiles.Items.Add(profile);
            profileName.Focus();
        }

        private void HandleRemoveClicked(object sender, EventArgs e)
        {
            ConnectionProfile profile = Selected;
            if (IsEditable(profile))
            {
                manager.UserProfiles.Remove(profile);
                profiles.Items.Remove(profile);
                // Refreshes the fields and buttons for whatever is selected after the removal, or
                // clears them if nothing is.
                ShowProfile();
            }
        }
    }
}
